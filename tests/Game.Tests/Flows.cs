// Shared flows for the job tests: what a player does from a start to the lobby, through the player's commands.
// Each takes a Game that is not started yet (a fresh `new Game()`, or `new Game(dataPath)` for a second start).
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public static class Flows
	{
		public const string Title = "WarmingUp/UIMain/Camera/Anchor/";
		public const string Language = Title + "LangaugeOption(Clone)/";
		public const string Terms = Title + "Prefeb_Agreement(Clone)/Agreement_Body/Agreement_Base/";
		public const string StartButton = Title + "Prefeb_Title(Clone)/Panel_Main/Button";
		public const string Banner = Title + "Prefeb_Title(Clone)/Panel_Main/Banner";
		public const string NewChar = "CharacterManager/UI/Camera/Anchor/";

		// A player's command; fails the test if the player answers with an error or no script took the touch.
		public static string Play(this Game game, string strCommand)
		{
			string strAnswer = game.Do(strCommand);
			// "(no script has" is the player's answer when a click reached no handler. Such a
			// click would otherwise pass silently.
			Assert.False(strAnswer.StartsWith("error") || strAnswer.Contains("(no script has"), strCommand + ": " + strAnswer);
			return strAnswer;
		}

		public static bool Active(this Game game, string strPath)
		{
			GameObject go = game.Find(strPath);
			return go != null && go.activeInHierarchy;
		}

		public static void WaitShown(this Game game, string strPath, float fSeconds = 60f)
		{
			Assert.True(game.WaitFor(() => game.Active(strPath), fSeconds), "never shown: " + strPath);
		}

		// First start: choose the language, accept the terms, and wait until the title shows its start button.
		public static Game FirstStartToTitle(Game game, int iLanguage = 1, string strScene = "1_Logo")
		{
			game.Start(strScene);
			game.WaitShown(Language + "Panel_Langauge");
			game.Play("click " + Language + "Panel_Langauge/" + iLanguage);
			game.Play("click " + Language + "Panel_Popup/Y");
			game.WaitShown(Terms);
			// Only language 0 shows the two check boxes that must be ticked before Agree works.
			if (iLanguage == 0)
			{
				game.Play("click " + Terms + "Sprite_CheckClick0");
				game.Play("click " + Terms + "Sprite_CheckClick1");
			}
			game.Play("click " + Terms + "Sprite_Agree");
			return WaitTitle(game);
		}

		// The title is ready when its start button shows (the title shows it once version check, patch and sign-in are done).
		public static bool TitleReady(Game game) { return game.Active(StartButton); }

		public static Game WaitTitle(Game game)
		{
			Assert.True(game.WaitFor(() => TitleReady(game), 60), "the title's start button never showed");
			return game;
		}

		// First start up to the lobby: a new account with this nickname and starting unit (1, 5 or 9). A new account's lobby
		// boots into the tutorial. Given the server, the account is made one that finished the tutorial (the rare capsule
		// the tutorial ends with: RUtil.GetTutorial), `pArrange` sets it up further, and the game starts again on its data
		// folder to the lobby's notice (in the Kakao build of that settings copy, if given).
		public static Game NewAccountToLobby(Game game, string strNick = "Pilot", int iUnit = 1, int iLanguage = 1, GameServer.Server pServer = null,
			System.Action<GameServer.Account> pArrange = null, string strKakao = null)
		{
			NewAccount(game, strNick, iUnit, iLanguage, strKakao);
			if (pServer == null) return WaitLobby(game);
			// The game is quit before the account is edited. The server's lock is held because its
			// request threads use the same accounts.
			game.Play("quit");
			lock (pServer.Game.Lock)
			{
				// The uid must be read here: the new Game below wipes InfoMyChar's statics.
				GameServer.Account a = pServer.Account(long.Parse(InfoMyChar.Info_UID));
				a.CapsuleRare = 1;
				if (pArrange != null) pArrange(a);
			}
			// The same data folder keeps the stored sign-in, so the second start logs in as this
			// account rather than making a new one.
			return WaitLobby(Login(new Game(game.DataPath), strKakao));
		}

		// The same up to the lobby scene's load, before the lobby boots (in the Kakao build of that settings copy, if given).
		public static Game NewAccount(Game game, string strNick = "Pilot", int iUnit = 1, int iLanguage = 1, string strKakao = null)
		{
			if (strKakao == null) FirstStartToTitle(game, iLanguage);
			else KakaoStart(game, strKakao);
			game.Play("click " + StartButton);
			NewCharacter(game, strNick, iUnit);
			return WaitScene(game, "2_Lobby");
		}

		// In 1_1NewPlayer: type the nickname, confirm it, pick the unit and confirm.
		public static void NewCharacter(Game game, string strNick, int iUnit)
		{
			game.WaitShown(NewChar + "Panel/NickName/Main");
			game.Wait(0.5f);
			game.Play("click " + NewChar + "Panel/NickName/Main/NickNameChange");
			game.Play("type " + strNick);
			game.Play("click " + NewChar + "Panel/NickName/Main/OK");
			game.WaitShown(NewChar + "Panel/background_black");
			game.Wait(0.5f);
			game.Play("click " + NewChar + "Panel/background_black/nick_ok");
			game.Wait(0.5f);
			game.Play("click " + NewChar + "Panel/StartUnit/Main/" + iUnit);
			game.Wait(0.5f);
			game.Play("click " + NewChar + "Panel_Popup/Popup/Y");
		}

		// A second start on the data folder of a stored account (`new Game(dataPath)`): the title, Start, the lobby.
		public static Game LoginToLobby(Game game)
		{
			return WaitLobby(Login(game));
		}

		// The same up to the lobby scene's load, before the lobby boots (in the Kakao build of that settings copy, if given).
		public static Game Login(Game game, string strKakao = null)
		{
			if (strKakao == null) WaitTitle(game.Start());
			else KakaoStart(game, strKakao);
			game.Play("click " + StartButton);
			return WaitScene(game, "2_Lobby");
		}

		// A Kakao build: a settings copy for the caller's own use (the shipped settings stay the free build) with only the
		// Kakao build flag changed. A start uses it by Host.ResourcesPath (see KakaoStart).
		public static string KakaoSettings()
		{
			// Everything in Text is copied into a fresh temp folder, so the shipped files are
			// never written.
			string strResources = Directory.CreateTempSubdirectory("kakao").FullName, strText = Path.Combine(strResources, "Text");
			Directory.CreateDirectory(strText);
			foreach (string f in Directory.GetFiles(Path.Combine(Game.Resources, "Text"))) File.Copy(f, Path.Combine(strText, Path.GetFileName(f)));
			// Only DEVELOP_INFO differs from the shipped copy.
			File.WriteAllText(Path.Combine(strText, "DEVELOP_INFO.txt"), "0\t1.0.0\t0\t1\t0\n");
			return strResources;
		}

		// A start of the Kakao build (a Game not started yet, on those settings) to its title: no language choice, both terms
		// checks, the Kakao sign-in button when not signed in.
		public static Game KakaoStart(Game game, string strKakao)
		{
			// This must come after the Game's constructor, which sets ResourcesPath to the shipped
			// folder, and before Start.
			Host.ResourcesPath = strKakao;
			game.Start();
			// The key is stored once the terms are agreed. A later start on the same data folder
			// skips the terms and the sign-in.
			if (!PlayerPrefs.HasKey("UserAgreement"))
			{
				game.WaitShown(Terms);
				game.Play("click " + Terms + "Sprite_CheckClick0");
				game.Play("click " + Terms + "Sprite_CheckClick1");
				game.Play("click " + Terms + "Sprite_Agree");
				game.WaitShown(Title + "Prefab_KakaoLogin(Clone)/Base");
				game.Play("click " + Title + "Prefab_KakaoLogin(Clone)/Base/Sprite_KakaoLogin");
			}
			return WaitTitle(game);
		}

		public static Game WaitScene(Game game, string strScene)
		{
			Assert.True(game.WaitFor(() => Application.loadedLevelName == strScene, 60), "scene " + Application.loadedLevelName + ", not " + strScene);
			return game;
		}

		// The lobby has booted: its first page is open, or (first visit of the run) the notice box is up, or (tutorial not
		// done) the tutorial has started.
		public static bool LobbyReady(Game game)
		{
			if (Application.loadedLevelName != "2_Lobby") return false;
			GameObject go = game.Find("LobbyManager");
			UI_LobbyManager lobby = go == null ? null : go.GetComponent<UI_LobbyManager>();
			if (lobby == null) return false;
			// eLobbyType_Size stands for "no page open yet".
			return UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Size
				|| game.Find("LobbyManager/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)") != null
				|| (lobby.m_pLobbyMessageBox != null && lobby.m_pLobbyMessageBox.gameObject.activeInHierarchy);
		}

		public static Game WaitLobby(Game game)
		{
			Assert.True(game.WaitFor(() => LobbyReady(game), 120), "the lobby did not finish booting (scene " + Application.loadedLevelName + ")");
			return game;
		}
	}
}
