// The player: loads the first scene, "1_Logo", then runs the typed commands (Commands.cs) from standard input, one a
// line; at the end of the input it quits (OnApplicationQuit). Frames run only when a command asks for them.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = new System.Text.UTF8Encoding(false);
			SceneTable.Install();
			Host.LoadScene(args.Length > 0 ? args[0] : "1_Logo");
			bool echo = Console.IsInputRedirected;
			string line;
			bool running = true;
			while (running && (line = Console.ReadLine()) != null)
			{
				if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
				running = Commands.Execute(line, Console.Out);
			}
			if (running || !Host.QuitRequested || Host.Roots.Count > 0) Host.Quit();
			return 0;
		}
	}
}
