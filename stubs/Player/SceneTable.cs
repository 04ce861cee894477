// Stand-in for the game's scenes (not in the project): which root objects each scene holds and their root script,
// as the code shows (README.md, "Start"). The roots are "scene objects": the parts the scripts look up under them
// (Find) and the components those parts carry (GetComponent) are handed out by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		/// <summary>Scene name -> its roots: (root object name, root script type or null).</summary>
		public static readonly Dictionary<string, KeyValuePair<string, Type>[]> Scenes = new Dictionary<string, KeyValuePair<string, Type>[]>
		{
			// UI_WarmProject.OnStart; StartButtonClick and LangaugeButtonClick look it up with GameObject.Find("WarmingUp")
			{ "1_Logo", new[] { Root("WarmingUp", typeof(UI_WarmProject)) } },
			// CharacterManager: its children reach it as transform.parent x5 (UI/Camera/Anchor/Panel/X)
			{ "1_1NewPlayer", new[] { Root("CharacterManager", typeof(CharacterManager)) } },
			// UI_LobbyManager: GameObject.Find("LobbyManager") in many lobby scripts
			{ "2_Lobby", new[] { Root("LobbyManager", typeof(UI_LobbyManager)) } },
			// Ingame_Manager: its children reach it walking up the parents (RUtil.GetIngameManager)
			{ "3_InGame", new[] { Root("InGame", typeof(Ingame_Manager)) } },
			// the transition scene between steps
			{ "empty", new KeyValuePair<string, Type>[0] },
			// loaded additively by UI_LobbyManager._WaitGallavelNotice, which waits for GameObject.Find("GallavelBanner")
			{ "GallavelBanner", new[] { Root("GallavelBanner", typeof(GallavelPopupNews)) } },
			// the GM panel (SupportUsing; the code names no scene for it): its packets need the server address the title sets
			// (UI_WarmProject._ServerSetting), so the scene holds the title beside it; the player starts it with `Player GM`
			{ "GM", new[] { Root("WarmingUp", typeof(UI_WarmProject)), Root("SupportUsing", typeof(SupportUsing)) } },
		};

		/// <summary>
		/// Names the game's code makes itself with `new GameObject` after looking them up with GameObject.Find, so the
		/// engine must not make them up (Info.GetActiveSkill_Ship: "ActiveSkill/Member_BattleShip"; Info.GetCustomScriptParent: "CustonScript").
		/// </summary>
		public static readonly string[] CodeMadeNames = { "Member_BattleShip", "CustonScript" };

		/// <summary>
		/// Prefab parts their prefab holds inactive, which the code shows only when it needs them (Host.InactiveParts):
		/// InGame_Unit shows "Enemy" (life bar, attack time) and "EnemyBuff" only on enemies (SetActive(true) in its setup);
		/// the battle's popups show the continue offer and the skill question when they are called (Ingame_PopupManager);
		/// the title shows its start button once the version check, patch and sign-in are done (UI_WarmProject.RoboAnimation);
		/// the lobby's Panel_GetItem shows itself for a new robot (Lobby_Egg_Main), and UI_LobbyManager.IsGetItemActive waits on it.
		/// </summary>
		public static readonly string[] InactiveParts = { "Prefeb_Unit(Clone)/Enemy", "Prefeb_Unit(Clone)/EnemyBuff", "Panel_Popup/Continue", "Panel_Popup/InGame_MessageBox", "Prefeb_Title(Clone)/Panel_Main/Button", "Anchor_Lobby/Panel_GetItem" };

		static KeyValuePair<string, Type> Root(string name, Type script) { return new KeyValuePair<string, Type>(name, script); }

		/// <summary>Makes this table the engine's scene loader.</summary>
		public static void Install()
		{
			Host.SceneLoader = Load;
			Resources.PrefabMade = PrefabParts.Make;
			foreach (KeyValuePair<string, Type>[] roots in Scenes.Values)
				foreach (KeyValuePair<string, Type> r in roots) { Host.SceneRootNames.Add(r.Key); if (r.Value != null) Host.SceneRootScripts.Add(r.Value); }
			foreach (string n in CodeMadeNames) Host.CodeMadeNames.Add(n);
			foreach (string n in InactiveParts) Host.InactiveParts.Add(n);
		}

		/// <summary>Creates the scene's roots and adds their scripts (Awake runs now, Start before their first Update).</summary>
		public static bool Load(string scene)
		{
			KeyValuePair<string, Type>[] roots;
			if (!Scenes.TryGetValue(scene, out roots)) return false;
			foreach (KeyValuePair<string, Type> r in roots)
			{
				GameObject go = Host.CreateSceneRoot(r.Key);
				if (r.Value != null) go.AddComponent(r.Value);
			}
			return true;
		}
	}
}

namespace Player
{
	/// <summary>
	/// The scripts the game's prefabs put on their buttons, which no code adds (the prefabs are not in the project).
	/// A touch on a blank prefab part that no script receives gets, before the message is sent:
	///  1. the script this table names for its path (the path ends with the key), else
	///  2. OnClick_Child when an ancestor holds an OnClick_Parent: every popup of the game is built so
	///     (each clickable child has an OnClick_Child, which walks up to the first OnClick_Parent).
	/// The player's `attach PATH SCRIPT` adds any other script a prefab part would carry.
	/// </summary>
	public static class PrefabButtons
	{
		public static readonly List<KeyValuePair<string, Type>> Scripts = new List<KeyValuePair<string, Type>>
		{
			// the start button of the title (StartButtonClick: "UI_WarmingUp에 떠있는 시작하기 버튼")
			new KeyValuePair<string, Type>("Prefeb_Title(Clone)/Panel_Main/Button", typeof(StartButtonClick)),
			// the title's option button (LangaugeButtonClick: opens Prefeb/Public/Option through UI_WarmProject.ShowOptionClick)
			new KeyValuePair<string, Type>("Prefeb_Title(Clone)/Panel_Main/Button_Option", typeof(LangaugeButtonClick)),
			// the popup whose Y/N buttons report to it (Char_MessageBox: no code adds or looks it up; it forwards to CharacterManager)
			new KeyValuePair<string, Type>("CharacterManager/UI/Camera/Anchor/Panel_Popup/Popup", typeof(Char_MessageBox)),
			// the forced-update popup (GameManager.CheckServerVersion instantiates it and looks nothing up)
			new KeyValuePair<string, Type>("Prefeb_DownloadNewVer(Clone)", typeof(DownLoadNewVer)),
		};

		/// <summary>Gives a blank prefab part the script its prefab would have carried for <paramref name="method"/>; true if it added one.</summary>
		public static bool Ensure(GameObject go, string method)
		{
			if (!Host.IsSceneObject(go) || (method != "OnClick" && method != "OnPress")) return false;
			foreach (Component c in go.GetComponents<Component>())
				if (c is MonoBehaviour && HasMethod(c.GetType(), method)) return false;
			string path = Path(go.transform);
			foreach (KeyValuePair<string, Type> kv in Scripts)
				if ((path == kv.Key || path.EndsWith("/" + kv.Key)) && go.GetComponent(kv.Value) == null) { go.AddComponent(kv.Value); return true; }
			// an OnClick_Parent the table names for an ancestor: the popup script the touched button reports to
			for (Transform p = go.transform.parent; p != null; p = p.parent)
				foreach (KeyValuePair<string, Type> kv in Scripts)
					if (typeof(OnClick_Parent).IsAssignableFrom(kv.Value) && (Path(p) == kv.Key || Path(p).EndsWith("/" + kv.Key)) && !p.GetComponents<Component>().Any(c => kv.Value.IsInstanceOfType(c)))
						p.gameObject.AddComponent(kv.Value);
			for (Transform p = go.transform.parent; p != null; p = p.parent)
				if (p.GetComponent<OnClick_Parent>() != null)
				{
					if (go.GetComponent<OnClick_Child>() != null) return false;
					go.AddComponent<OnClick_Child>();
					return true;
				}
			return false;
		}

		static bool HasMethod(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly).Any(m => m.Name == name)) return true;
			return false;
		}
		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
	}
}
