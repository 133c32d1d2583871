/*
 * Field initializers first read the POTTERY_* environment variables or fall back to defaults, and
 * the constructor then overrides them from the arguments. A screen size is taken from the option
 * or POTTERY_SCREEN, with the option winning.
 */
using System;
using System.IO;

namespace Example
{
	/// <summary>
	/// The run's settings, from command-line options or the environment (option wins): the data
	/// folder, the Resources folder, the random seed, the screen size and the stand-ins' settings.
	/// </summary>
	public class Settings
	{
		public string Data = Env("POTTERY_DATA") ?? Path.Combine(Path.GetTempPath(), "pottery-data");
		public string Resources = Env("POTTERY_RESOURCES") ?? FindResources();
		/// <summary>
		/// A non-numeric value here makes construction throw.
		/// </summary>
		public int Seed = int.Parse(Env("POTTERY_SEED") ?? "1");
		public int Width = 1024, Height = 768;
		public int NewsVersion = int.Parse(Env("POTTERY_NEWS_VERSION") ?? "1");
		public bool SignInFails = Env("POTTERY_SIGNIN_FAILS") == "1";
		public string Script;

		static string Env(string name) { return Environment.GetEnvironmentVariable(name); }

		public Settings(params string[] args)
		{
			string screen = Env("POTTERY_SCREEN");
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					// Value options consume the next argument, and a missing value throws. Any
					// other argument becomes the script, with the last one winning.
					case "--data": Data = args[++i]; break;
					case "--resources": Resources = args[++i]; break;
					case "--seed": Seed = int.Parse(args[++i]); break;
					case "--screen": screen = args[++i]; break;
					case "--news-version": NewsVersion = int.Parse(args[++i]); break;
					case "--signin-fails": SignInFails = true; break;
					default: Script = args[i]; break;
				}
			}
			if (screen != null)
			{
				// "800x600" gives Width 800 and Height 600.
				string[] wh = screen.Split('x');
				Width = int.Parse(wh[0]);
				Height = int.Parse(wh[1]);
			}
		}

		/// <summary>
		/// Walks upward from the working directory, then from the application folder, returning the
		/// first Assets/Resources found; otherwise it gives that relative path.
		/// </summary>
		static string FindResources()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
						return Path.Combine(d.FullName, "Assets", "Resources");
			return Path.Combine("Assets", "Resources");
		}
	}
}
