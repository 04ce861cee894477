// Stand-in for the parts of the game's prefabs (not in the project) that the scripts find only by their components,
// never by name: GetComponentsInChildren<UISprite>() sorted by the children's names (Lobby_Title.Awake), or a script
// that sits on a child of the prefab (UI_LobbyManager asks the copy of "Title" for its Lobby_Title and then finds
// "Title/_TitleLeft/_TitleText", so the script is on the child "Title"), and scripts on a prefab's parts that no code
// adds or starts. Parts found by name are handed out by the engine's scene-object rules; only these are made when
// the blank prefab is.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class PrefabParts
	{
		/// <summary>Resources path of a prefab -> its parts: (path below the prefab, the components it carries).</summary>
		public static readonly Dictionary<string, KeyValuePair<string, Type[]>[]> Parts = new Dictionary<string, KeyValuePair<string, Type[]>[]>
		{
			{ "Prefeb/Lobby/Title", new[] {
				Part("Title", typeof(Lobby_Title)),
				Part("Title/_TitleLeft/_TitleLeftBack", typeof(UISprite)),
				Part("Title/_TitleLeft/_TitleLeftBack_Long", typeof(UISprite)),
				Part("Title/_TitleLeft/_BtnBack", typeof(UISprite), typeof(Lobby_Title_BackButton)),
				Part("Title/_TitleLeft/_TitleLeftBack_2/BackGround", typeof(UISprite)),
				Part("Title/_TitleLeft/Arrow_R", typeof(UISprite)),
				Part("Title/_TitleLeft/Arrow_L", typeof(UISprite)) } },
			// the energy clock and bar of the player's info: each looks up its siblings through transform.parent
			{ "Prefeb/Lobby/MyInfo", new[] {
				Part("Text_Energy_Time", typeof(Lobby_MyInfo_EnergyText)),
				Part("Bar_Energy", typeof(Lobby_MyInfo_EnergyBar)) } },
			// the tutorial (lobby and battle): its root carries Info_Tutorial_Manager, which nothing adds
			{ "Prefeb/Tutorial/Prefeb_Tutorial_Base", new[] { Part("", typeof(Info_Tutorial_Manager)) } },
			// the battle's bullets (Info_InGame_Manager's bullet table names them) carry their flight script, and the hit
			// effects they leave end the volley: each bullet counts in Ingame_ScreenManager.AddBulletCount and its explosion
			// counts out (SubBombCount); the battle waits for that before the enemies' turn
			{ "Prefeb/Game/Prefeb_Bullet", new[] { Part("", typeof(InGame_Bullet_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Bullet_Plazma", new[] { Part("", typeof(InGame_Bullet_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Bazuka", new[] { Part("", typeof(InGame_Bullet_Bazuka)) } },
			{ "Prefeb/Game/Prefeb_Bullet_Lightning", new[] { Part("", typeof(InGame_Bullet_Lightning)) } },
			{ "Prefeb/Game/Prefeb_Beam", new[] { Part("", typeof(InGame_Bullet_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Laser", new[] { Part("", typeof(InGame_Bullet_Laser)) } },
			{ "Prefeb/Game/Prefeb_Ship_Missle", new[] { Part("", typeof(InGame_Bullet_Grenade)) } },
			{ "Prefeb/Game/Prefeb_Bullet_Blackhole", new[] { Part("", typeof(InGame_Bullet_Blackhole)) } },
			{ "Prefeb/Game/Prefeb_Melee", new[] { Part("", typeof(InGame_Bullet_Melee)) } },
			{ "Prefeb/Game/Prefeb_Red_Strike", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Blue_Strike", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Violet_Strike", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Explosion_Bazuka", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			{ "Prefeb/Game/Prefeb_Explosion_Lightning", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			{ "Prefeb/Game/Prefab_Explosion_Ship_Missile", new[] { Part("", typeof(InGame_Explosion_Bullet)) } },
			// the team setting's reset question: its buttons report to Lobby_TeamSetting_Popup, which nothing adds
			{ "Prefeb/Lobby/TeamSetting", new[] { Part("ResetPopup", typeof(Lobby_TeamSetting_Popup)) } },
			// the robot info's back button: Lobby_RoboInfo_BackButton reaches Lobby_RoboInfo_v2 four parents up, so it sits here
			{ "Prefeb/Lobby/Prefab_RoboInfo", new[] { Part("Panel/Base/RoboInfo_TitleLeft_Base/Sprite_Back", typeof(Lobby_RoboInfo_BackButton)) } },
			// the friend search: its root carries Lobby_Friend_Search beside Select_List_Context (both find "Label_ID"), which nothing adds
			{ "Prefeb/Lobby/Search_ID", new[] { Part("", typeof(Lobby_Friend_Search)) } },
			// the ready screen: its root carries Lobby_GameReady, which the lobby asks for first as its base Lobby_Panel
			{ "Prefeb/Lobby/GameReady", new[] { Part("", typeof(Lobby_GameReady)) } },
		};

		static KeyValuePair<string, Type[]> Part(string path, params Type[] types) { return new KeyValuePair<string, Type[]>(path, types); }

		/// <summary>Gives a blank prefab made for a Resources path the parts the table names.</summary>
		public static void Make(string path, GameObject prefab)
		{
			KeyValuePair<string, Type[]>[] parts;
			if (!Parts.TryGetValue(path, out parts)) return;
			foreach (KeyValuePair<string, Type[]> p in parts)
			{
				GameObject go = prefab.transform.Find(p.Key).gameObject;
				foreach (Type t in p.Value) if (go.GetComponent(t) == null) go.AddComponent(t);
			}
		}
	}
}
