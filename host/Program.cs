// The start: does the engine player's part. Sets the screen, platform and folders, loads the first scene,
// runs frames and takes typed commands from standard input.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost game;
			try { game = new GameHost(HostOptions.Parse(args)); }
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine(HostOptions.Usage);
				return 2;
			}
			game.Start();
			string line;
			while (!game.Quit && (line = Console.ReadLine()) != null) game.Execute(line);
			game.Stop();
			return 0;
		}
	}
}
