// Lobby home jobs: my info and the energy clock, the main menu and back, notices, login bonuses,
// options, nickname, transfer code and password, delete ID. Each from a second start of an account past the tutorial.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The lobby as the lobby and shop tests reach it, and the touches they use there.
	public static class LobbyHome
	{
		public const string Base = "LobbyManager/Main/Camera/Anchor_Lobby/";
		public const string Box = Base + "Panel_MessageBox/MessageBox(Clone)/Base/";
		public const string MyInfo = Base + "Panel_AlwaysTop/MyInfo(Clone)/";
		public const string Title = Base + "PanelMainBackGround/Title(Clone)/Title/_TitleLeft/";
		public const string List = Base + "Panel_List";
		public const string Notice = Base + "Lobby_Image_Notice(Clone)/Panel_ImageNotice/Base/UI_Base/";
		public const string Dialog = "GameManager/Prefeb_Dialog(Clone)/UI_Root/Camera/Anchor/Dialog/Panel_Dialog/Dialog_Base/";
		const string Beginner = Base + "Panel_MessageBox/LogIn_Bonus_Beginer(Clone)/Panel_LogIn_Bonus/";
		const string Daily = Base + "Panel_MessageBox/LogIn_Bonus(Clone)/Panel_LogIn_Bonus/";

		// A new account that has played the tutorial (the server counts its rare capsule), then a second start: the
		// first lobby visit of the run, with the notice up. `arrange` sets the account on the server before that start.
		public static Game Enter(ServerFixture fixture, Action<GameServer.Account> arrange = null)
		{
			return Flows.NewAccountToLobby(new Game(), pServer: fixture.Server, pArrange: arrange);
		}

		// Past the notices and the login bonuses to the colony list.
		public static Game Home(ServerFixture fixture, Action<GameServer.Account> arrange = null)
		{
			// Close expects the first visit's notice and both bonuses, so Home needs an account
			// that has not seen them yet in this run.
			Game game = Close(Enter(fixture, arrange));
			Assert.True(Now(ELobbyType.eLobbyType_Colony_Normal));
			return game;
		}

		// Closes the image notice, the notice and the login bonuses of the first visit, up to the page the lobby opens.
		public static Game Close(Game game)
		{
			// The order matters: the image notice comes first, then the notice box's OK, then the
			// beginner bonus, then the daily card. Each panel shows only after the one before it
			// closes, so each is waited for before its button is pressed.
			game.WaitShown(Notice + "ImageBase/Image0");
			game.Play("click " + Notice + "Sprite_Button_Close");
			game.Play("click " + Box + "Btn_OK");
			game.WaitShown(Beginner);
			game.Play("click " + Beginner + "BackGround_Base/Button_OK");
			game.WaitShown(Daily);
			game.Play("click " + Daily + "Background_Base/Button_OK");
			// Returns once the lobby reports a type other than eLobbyType_Size, meaning it has
			// opened a page.
			Assert.True(game.WaitFor(() => !Now(ELobbyType.eLobbyType_Size)));
			return game;
		}

		public static bool Now(ELobbyType e) { return UI_LobbyManager.GetNowLobbyType() == e; }

		// A tab of the main menu ("3Shop"), and the lobby has changed to its screen.
		public static void Tab(this Game game, string strTab, ELobbyType eScreen)
		{
			game.Play("click " + Base + "Panel_MainButton/MainButton/MainButton/" + strTab);
			// The tab name goes in as the assert message so a failure names the tab that did not
			// switch.
			Assert.True(game.WaitFor(() => Now(eScreen), 10), strTab);
		}

		// A touch on the list row with that title: the row reports its index to the list.
		public static void Row(this Game game, string strTitle)
		{
			int iRow = -1;
			// iRow is written inside the lambda, so the index sent is the one the last poll found.
			// It stays -1 until a row with that title exists.
			Assert.True(game.WaitFor(() => (iRow = RowIndex(game, strTitle)) >= 0, 10), "no row " + strTitle);
			game.Play("send " + List + " OnClick " + iRow);
			// The wait gives the row's screen time to open before the caller reads it.
			game.Wait(1f);
		}

		// The address the game opened (Application.OpenURL) while doing `act`.
		public static string OpenedUrl(Action act)
		{
			string strUrl = null;
			Action<string> f = u => strUrl = u;
			Application.OpenedURL += f;
			// The handler is removed in finally even when act throws, so no stray listener reaches
			// later tests. The result is null if nothing was opened, and the last address if
			// several were.
			try { act(); } finally { Application.OpenedURL -= f; }
			return strUrl;
		}

		public static bool HasRow(this Game game, string strTitle) { return RowIndex(game, strTitle) >= 0; }

		/// <summary>
		/// The index is the child position under Item_Base. A row matches when any UILabel named
		/// "Title" under it has exactly that text, and the first match wins.
		/// </summary>
		static int RowIndex(Game game, string strTitle)
		{
			Transform items = game.Find(List + "/Item_Base").transform;
			for (int i = 0; i < items.childCount; i++)
				foreach (UILabel l in items.GetChild(i).GetComponentsInChildren<UILabel>())
					if (l.name == "Title" && l.text == strTitle) return i;
			return -1;
		}
	}

	[Collection("Game")]
	public class LobbyTests
	{
		readonly ServerFixture m_Fixture;
		public LobbyTests(ServerFixture fixture) { m_Fixture = fixture; }

		// The account's values, and the energy clock adds one energy when the server's next-energy time passes.
		[Fact]
		public void MyInfoShowsTheAccountAndEnergyComesBack()
		{
			// EnergyTs lies 297 s back (5 × 60000 − 3000 ms). With a five-minute step, the next
			// energy falls due about 3 s after the start.
			var game = LobbyHome.Enter(m_Fixture, a => { a.Gem = 1234; a.Energy = 10; a.EnergyTs = GameServer.Game.Now() - 5 * 60000L + 3000; });
			// under the first visit's notices the lobby has switched MyInfo's buttons off: a touch does not reach them
			Assert.Contains("switched off", game.Do("click " + LobbyHome.MyInfo + "Chatting_Open_Button"));
			LobbyHome.Close(game);
			Assert.Equal("Pilot", game.Label(LobbyHome.MyInfo + "Text_Nickname"));
			Assert.Equal("1", game.Label(LobbyHome.MyInfo + "Text_Level"));
			Assert.Equal("1,234", game.Label(LobbyHome.MyInfo + "Text_Gem"));
			// "#,#" groups thousands and gives an empty string for 0, so the expected text follows
			// whatever gold the client holds.
			Assert.Equal(string.Format("{0:#,#}", InfoMyChar.Info_iGold), game.Label(LobbyHome.MyInfo + "Text_Gold"));
			Assert.Equal("10 / 20", game.Label(LobbyHome.MyInfo + "Text_Energy"));
			Assert.True(game.WaitFor(() => game.Label(LobbyHome.MyInfo + "Text_Energy_Time").StartsWith("Next stamina in 0:"), 15));
			// The loop polls on wall-clock time for up to 20 s and stops as soon as the label
			// reads 11.
			for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && game.Label(LobbyHome.MyInfo + "Text_Energy") != "11 / 20"; Thread.Sleep(100))
				game.Wait(1f);
			Assert.Equal("11 / 20", game.Label(LobbyHome.MyInfo + "Text_Energy"));
			Assert.Empty(Host.Exceptions);
		}

		// The tabs change the screen and its title; back goes to the parent screen, and ESC on a top screen asks and
		// returns to the title scene.
		[Fact]
		public void MenuTabsTitlesAndBack()
		{
			var game = LobbyHome.Home(m_Fixture);
			game.Tab("3Shop", ELobbyType.eLobbyType_Shop);
			Assert.Equal("Shop", game.Label(LobbyHome.Title + "_TitleText"));
			game.Tab("6Etc", ELobbyType.eLobbyType_ETC);
			game.Row("Help");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Help_Parent)));
			Assert.Equal("Help", game.Label(LobbyHome.Title + "_TitleText"));
			game.Play("click " + LobbyHome.Title + "_BtnBack");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_ETC)));
			Assert.Equal("More", game.Label(LobbyHome.Title + "_TitleText"));
			// ETC is a top screen, so ESC asks to quit rather than going back.
			game.Play("key ESC");
			game.WaitShown(LobbyHome.Dialog);
			Assert.Equal("Quit the game?", game.Label(LobbyHome.Dialog + "Text_Context/Label_Context"));
			game.Play("click " + LobbyHome.Dialog + "Button_OK/Sprite_OK");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "1_Logo"));
			Assert.Empty(Host.Exceptions);
		}

		// The server's notice and its image notice, whose unreachable banner is skipped; "today" stops it for the day.
		[Fact]
		public void NoticesOnTheFirstVisit()
		{
			var game = LobbyHome.Enter(m_Fixture);
			Assert.Equal("Welcome, commander!", game.Label(LobbyHome.Box + "Panel_Contents/Grid/Text"));
			game.WaitShown(LobbyHome.Notice + "ImageBase/Image0");
			// A texture as wide as the server's notice image proves the banner was actually
			// downloaded.
			Assert.Equal(GameServer.Notice.Width, game.Find(LobbyHome.Notice + "ImageBase/Image0").GetComponent<UITexture>().mainTexture.width);
			// Image1 gets no UITexture: the banner that cannot be fetched is skipped, not shown
			// empty.
			Assert.Null(game.Find(LobbyHome.Notice + "ImageBase/Image1").GetComponent<UITexture>());
			Assert.Equal("http://127.0.0.1:8111/notice/event.html", LobbyHome.OpenedUrl(() => game.Play("click " + LobbyHome.Notice + "ImageBase/Image0")));
			game.Play("click " + LobbyHome.Notice + "Today_Button_Base/Sprite_Button_Today");
			game.Play("click " + LobbyHome.Notice + "Sprite_Button_Close");
			// Once "today" is pressed, the image notice stays off.
			Assert.False(RUtil.IsShowImageNotice());
			Assert.Contains("/notice_xml/common/murodem/", string.Join("\n", m_Fixture.Server.Requests));
			Assert.Empty(Host.Exceptions);
		}

		// A new account sees the beginner bonus (Text/Newcomer), then the daily stamp card from 303, cached.
		[Fact]
		public void LoginBonusesOnTheFirstDay()
		{
			var game = LobbyHome.Enter(m_Fixture);
			// The beginner bonus appears only after the notice box is closed.
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			const string beginner = LobbyHome.Base + "Panel_MessageBox/LogIn_Bonus_Beginer(Clone)/Panel_LogIn_Bonus/";
			game.WaitShown(beginner);
			Assert.Equal("Day 1", game.Label(beginner + "BackGround_Base/BackGround/Label_LogInDay"));
			// The flag is stored as soon as the beginner bonus shows.
			Assert.Equal(1, PlayerPrefs.GetInt("LoginBeginnerBonusPlayed"));
			game.Play("click " + beginner + "BackGround_Base/Button_OK");
			const string daily = LobbyHome.Base + "Panel_MessageBox/LogIn_Bonus(Clone)/Panel_LogIn_Bonus/";
			game.WaitShown(daily + "BonusIcon_Base/DayIcon_01/Sprite_Mark");
			// On the first day only day 1 is stamped.
			Assert.False(game.Active(daily + "BonusIcon_Base/DayIcon_02/Sprite_Mark"));
			Assert.Equal("600", game.Label(daily + "BonusIcon_Base/DayIcon_01/Label_Quality"));
			// The stamp card is cached in the file Login_Bonus under the data path.
			Assert.True(File.Exists(Path.Combine(game.DataPath, "Login_Bonus")));
			game.Play("click " + daily + "Background_Base/Button_OK");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Colony_Normal)));
			Assert.Empty(Host.Exceptions);
		}

		// Each option button stores its setting, and the sound managers follow.
		[Fact]
		public void OptionsStoreTheirSettings()
		{
			var game = LobbyHome.Home(m_Fixture);
			game.Tab("6Etc", ELobbyType.eLobbyType_ETC);
			game.Row("Options");
			const string opt = LobbyHome.Base + "Option(Clone)/Option/Game_Opt/";
			foreach (string b in new[] { "Group1/btn_BGM_cancel", "Group2/btn_sound_cancel", "Group3/btn_attrib_cancel", "Group4/btn_skill_cancel", "Group5/btn_Fast_off", "Group6/btn_new_zm_cancel" })
				game.Play("click " + opt + b);
			// The default of -1 tells a key that was never written apart from a stored 0.
			foreach (string k in new[] { "Sound_BGM", "Sound_Effect", "Ingame_Show_Attrib_Sprite", "Ingame_Show_Skill_Question", "Ingame_Speed", "New_ZM_Effect" })
				Assert.Equal(0, PlayerPrefs.GetInt(k, -1));
			Assert.Equal(BGMManager.eBGMList.eBGM_None, GameManager.Instance.m_NowPlayBGM);
			Assert.False(GameManager.Instance.m_pSoundManager.m_bSoundPlay);
			Assert.False(GameManager.Instance.m_pVoiceManager.m_bVoicePlay);
			// Turning BGM back on restarts the lobby music.
			game.Play("click " + opt + "Group1/btn_BGM_ok");
			Assert.Equal(BGMManager.eBGMList.eBGM_Lobby, GameManager.Instance.m_NowPlayBGM);
			Assert.Empty(Host.Exceptions);
		}

		// Typed name, confirmed, sent as set/nick; the lobby and PlayerPrefs hold the new one.
		[Fact]
		public void ChangeNickname()
		{
			var game = LobbyHome.Home(m_Fixture);
			game.Tab("6Etc", ELobbyType.eLobbyType_ETC);
			game.Row("Change Nickname");
			game.Play("type Ace Pilot");
			// The wait lets the confirm box open before its text is read.
			game.Wait(1f);
			Assert.Equal("Change your nickname to Ace Pilot?", game.Label(LobbyHome.Box + "Panel_Contents/Grid/Text"));
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => game.Label(LobbyHome.MyInfo + "Text_Nickname") == "Ace Pilot", 10));
			Assert.Equal("Ace Pilot", PlayerPrefs.GetString("NickName"));
			// The server's account holds the new name too, not only the client.
			Assert.Equal("Ace Pilot", m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)).Nick);
			Assert.Empty(Host.Exceptions);
		}

		// The transfer code is issued on the login server and shown with the UID; the password screen copies it.
		[Fact]
		public void TransferCodeAndPassword()
		{
			var game = LobbyHome.Home(m_Fixture);
			// The key is read before the transfer so the box and the password screen can be
			// compared with it.
			string strKey = PlayerPrefs.GetString("Player_PrivateKey");
			game.Tab("6Etc", ELobbyType.eLobbyType_ETC);
			game.Row("Data Transfer");
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => game.Label(LobbyHome.Box + "Panel_Contents/Grid/Text").Contains(strKey), 10));
			Assert.Contains("ID: " + InfoMyChar.Info_UID, game.Label(LobbyHome.Box + "Panel_Contents/Grid/Text"));
			Assert.True(m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)).DataTransfer);
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_ETC)));
			game.Row("Support");
			const string pw = LobbyHome.Base + "User_Password(Clone)/Panel_Password/Upper_Context_2/";
			Assert.Equal(strKey, game.Label(pw + "Box/Code/Label_Code"));
			game.Play("click " + pw + "Sprite_Button2");
			Assert.Equal(strKey, InAppManager.m_strClipBoard);
			Assert.Empty(Host.Exceptions);
		}

		// Two confirmations, then only the kept settings stay and the title scene loads.
		[Fact]
		public void DeleteId()
		{
			var game = LobbyHome.Home(m_Fixture);
			game.Tab("6Etc", ELobbyType.eLobbyType_ETC);
			game.Row("Delete Account");
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => game.Label(LobbyHome.Box + "Panel_Contents/Grid/Text") == "Are you really sure?"));
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "1_Logo"));
			// Deleting the account drops the identity keys, while the language, the BGM setting
			// and CLIENT_VER survive.
			Assert.False(PlayerPrefs.HasKey("PlayerUserID") || PlayerPrefs.HasKey("Player_PrivateKey") || PlayerPrefs.HasKey("NickName"));
			Assert.Equal(1, PlayerPrefs.GetInt("Langauge"));
			Assert.Equal(1, PlayerPrefs.GetInt("Sound_BGM"));
			Assert.True(PlayerPrefs.HasKey("CLIENT_VER"));
			Assert.Empty(Host.Exceptions);
		}
	}
}
