// The shared test fixture: the server stand-in in-process on its loopback ports, and a fresh start of the game
// (fresh data folder, engine wiped, the game's static state as a new process has it) for each test.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public sealed class ServerFixture : IDisposable
	{
		/// <summary>
		/// One server serves the whole "Game" collection. xUnit runs that collection's tests one at
		/// a time, so they share its state in turn.
		/// </summary>
		public readonly GameServer.Server Server = new GameServer.Server(Path.Combine(Game.Resources, "Text"));
		public ServerFixture() { Server.Start(); }
		public void Dispose() { Server.Dispose(); }
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<ServerFixture> { }

	// A started player: the engine's clock, scenes and objects, driven through the player's own commands.
	public sealed class Game
	{
		// the game's Resources folder, found from this file's place in the project
		public static readonly string Resources = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "../../src/Assets/Resources"));
		/// <summary>
		/// CallerFilePath is the compile-time path of this file, so Resources depends on the source
		/// tree being where it was built.
		/// </summary>
		static string SourceFile([CallerFilePath] string strPath = null) { return strPath; }

		public readonly string DataPath;
		readonly StringWriter m_Output = new StringWriter();

		public Game(string strDataPath = null)
		{
			DataPath = strDataPath ?? Directory.CreateTempSubdirectory("game").FullName;
			Host.Reset();
			ResetStatics(typeof(GameManager).Assembly);
			ResetStatics(typeof(InAppManager).Assembly);
			Host.PersistentDataPath = DataPath;
			Host.ResourcesPath = Resources;
			Host.LogWriter = TextWriter.Null;
			Player.SceneTable.Install();
		}

		// Loads the first scene as the player does (another one as the player's first-scene argument names it).
		public Game Start(string strScene = "1_Logo") { Host.LoadScene(strScene); return this; }

		// Runs one of the player's commands and returns what it answered.
		public string Do(string strLine)
		{
			var w = new StringWriter();
			Player.Commands.Execute(strLine, w);
			return w.ToString();
		}

		public void Wait(float fSeconds) { Host.Run(fSeconds); }

		// Runs frames until the condition holds (or the game time runs out).
		public bool WaitFor(Func<bool> pCondition, float fMaxSeconds = 60f)
		{
			// Game time advances in 0.5 s steps. The condition is checked once more after the last
			// step.
			for (float t = 0; t < fMaxSeconds; t += 0.5f)
			{
				if (pCondition()) return true;
				Host.Run(0.5f);
			}
			return pCondition();
		}

		public GameObject Find(string strPath) { return Host.FindPath(strPath); }

		public string Label(string strPath)
		{
			GameObject go = Find(strPath);
			// A missing object gives null. An object without a UILabel throws.
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		// A new process starts with every static field as its initializer sets it.
		static void ResetStatics(Assembly pAssembly)
		{
			foreach (Type t in pAssembly.GetTypes())
			{
				// A generic type definition has no static fields of its own to set.
				if (t.IsGenericTypeDefinition) continue;
				// Constants can't be set, and readonly fields are not touched here. Every other
				// static goes back to its type's default value before the initializer reruns.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				// a type initializer runs once a process: call it again as plain code
				var pRerun = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = pRerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)pRerun.CreateDelegate(typeof(Action)))();
			}
		}
	}
}
