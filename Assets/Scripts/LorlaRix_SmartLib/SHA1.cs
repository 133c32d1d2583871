using System.Text;

namespace LorlaRix_SmartLib
{
	public static class SHA1
	{
		/// <summary>
		/// SHA-1 tekstu w UTF-8, szesnastkowo małymi literami.
		/// </summary>
		public static string Hash(string input)
		{
			byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(input));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
