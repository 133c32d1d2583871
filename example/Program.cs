using System;
using System.IO;

namespace Example
{
	public static class Program
	{
		/// <summary>dotnet run --project example -- [script] [options]; without a script file the commands come from standard input.</summary>
		public static int Main(string[] args)
		{
			Settings settings = new Settings(args);
			Runner runner = new Runner(settings);
			runner.Run(settings.Script != null ? File.ReadLines(settings.Script) : ReadLines(Console.In));
			return 0;
		}

		static System.Collections.Generic.IEnumerable<string> ReadLines(TextReader reader)
		{
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) yield return line;
		}
	}
}
