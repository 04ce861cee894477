// Start-up and account jobs: language, terms, the back key, version check, patch, banner, new account, login, moving an
// account, Kakao login; each from a fresh data folder (or a stored one), as the player starts it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Classes in the "Game" collection share one ServerFixture, and xUnit runs a collection's
	/// tests one at a time. The server, its request list and static state such as PlayerPrefs and
	/// InfoMyChar are therefore shared from test to test.
	/// </summary>
	[Collection("Game")]
	public class StartupTests
	{
		/// <summary>
		/// The fixture's server keeps every request from earlier tests, so a test records
		/// Requests.Count as a mark before it acts and reads only the requests that came after it.
		/// </summary>
		readonly ServerFixture m_Fixture;
		public StartupTests(ServerFixture fixture) { m_Fixture = fixture; }

		[Fact]
		public void FirstStartMakesTheManagersAndAsksTheLanguage()
		{
			var game = new Game().Start();
			// With no stored language, the first screen is the language option popup, and the wait
			// allows 30 for it to appear.
			Assert.True(game.WaitFor(() => game.Find("WarmingUp/UIMain/Camera/Anchor/LangaugeOption(Clone)") != null, 30));

			GameObject network = game.Find("GameManager/Network");
			Assert.NotNull(network.GetComponent<PacketParser>());
			Assert.NotNull(network.GetComponent<NetworkManager>());
			// The client's version is 1.0.0, which the forced-update test compares with a server
			// version of 1.0.1.
			Assert.Equal("1.0.0", DevelopInfo.Version);
			Assert.False(PlayerPrefs.HasKey("Langauge"));
			Assert.Empty(Host.Exceptions);
		}

		const string MyInfo = "LobbyManager/Main/Camera/Anchor_Lobby/Panel_AlwaysTop/MyInfo(Clone)/";
		const string Dialog = "GameManager/Prefeb_Dialog(Clone)/UI_Root/Camera/Anchor/Dialog/Panel_Dialog/Dialog_Base/";

		// The commands the server received since the mark, by their result key order (the path without the uid and options).
		List<string> Sent(int iMark)
		{
			// The request is cut at '?', then everything from "/murodel/" or "/murodem/" onward is
			// removed, so "/login/murodel/?uid=…" becomes "/login" and
			// "/set/leader/murodem/?token=…" becomes "/set/leader".
			return m_Fixture.Server.Requests.Skip(iMark).Select(r => Regex.Replace(r.Split('?')[0], "/murode[lm]/.*$", "")).ToList();
		}

		/// <summary>
		/// This swaps in a fresh writer for the host log. It must be installed before the action
		/// whose OpenURL or WWW lines a test later searches for.
		/// </summary>
		static StringWriter Log() { var log = new StringWriter(); Host.LogWriter = log; return log; }

		[Fact]
		public void ChosenLanguageIsSavedAndTheTitleOptionReopensTheChoice()
		{
			// The second argument picks language button 1 on the first start, which the next
			// assertions read back as the stored value and the _01 title logo.
			var game = Flows.FirstStartToTitle(new Game(), 1);
			Assert.Equal(1, PlayerPrefs.GetInt("Langauge"));
			Assert.Equal("LZ_mainilogo_01", game.Find(Flows.Title + "Prefeb_Title(Clone)/Panel_Main/Title/Title_Text").GetComponent<UISprite>().spriteName);

			// The choice is reopened through the title's option menu. Picking button 2 and
			// confirming with Y stores 2 and sets StringManager.m_iLocal to the same value.
			game.Play("click " + Flows.Title + "Prefeb_Title(Clone)/Panel_Main/Button_Option");
			game.Play("click " + Flows.Title + "Option(Clone)/Option/Langauge");
			game.Play("click " + Flows.Title + "LangaugeOption/Panel_Langauge/2");
			game.Play("click " + Flows.Title + "LangaugeOption/Panel_Popup/Y");
			// The wait lets the title rebuild before WaitTitle, so the logo and banner checked
			// below already use the new language's sprite names.
			game.Wait(1);
			Flows.WaitTitle(game);
			Assert.Equal(2, PlayerPrefs.GetInt("Langauge"));
			Assert.Equal(2, StringManager.m_iLocal);
			Assert.Equal("LZ_mainilogo_02", game.Find(Flows.Title + "Prefeb_Title(Clone)/Panel_Main/Title/Title_Text").GetComponent<UISprite>().spriteName);
			Assert.Equal("banner03_jp", game.Find(Flows.Banner).GetComponent<UISprite>().spriteName);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void BackKeyOnTheTitleAsksToQuitAndCancelKeepsTheTitle()
		{
			var game = Flows.FirstStartToTitle(new Game());
			// ESC on the title opens the shared dialog with game string 2115. Cancel must remove
			// the whole dialog object and leave Host.QuitRequested unset.
			game.Play("key ESC");
			game.WaitShown(Dialog + "Button_Cancel/Sprite_Cancel");
			Assert.Equal(StringManager.GetGameString(2115), game.Label(Dialog + "Text_Context/Label_Context"));
			game.Play("click " + Dialog + "Button_Cancel/Sprite_Cancel");
			game.Wait(1);
			Assert.Null(game.Find("GameManager/Prefeb_Dialog(Clone)"));
			Assert.False(Host.QuitRequested);
			Assert.True(Flows.TitleReady(game));
		}

		[Fact]
		public void KoreanTermsNeedBothChecksAndOpenTheirLinks()
		{
			var game = new Game().Start();
			// The writer is installed before the terms screen, so the OpenURL lines from the two
			// show buttons are captured.
			StringWriter log = Log();
			game.WaitShown(Flows.Language + "Panel_Langauge");
			game.Play("click " + Flows.Language + "Panel_Langauge/0");
			game.Play("click " + Flows.Language + "Panel_Popup/Y");
			game.WaitShown(Flows.Terms);
			game.Play("click " + Flows.Terms + "Sprite_Show_1");
			game.Play("click " + Flows.Terms + "Sprite_Show_2");
			// With only the first box checked, Agree keeps the terms on screen and stores no
			// UserAgreement key.
			game.Play("click " + Flows.Terms + "Sprite_CheckClick0");
			game.Play("click " + Flows.Terms + "Sprite_Agree");
			game.Wait(2);
			Assert.True(game.Active(Flows.Terms));
			Assert.False(PlayerPrefs.HasKey("UserAgreement"));

			// Once the second box is also checked, Agree stores UserAgreement as 2 and moves on to
			// the title.
			game.Play("click " + Flows.Terms + "Sprite_CheckClick1");
			game.Play("click " + Flows.Terms + "Sprite_Agree");
			Flows.WaitTitle(game);
			Assert.Equal(2, PlayerPrefs.GetInt("UserAgreement"));
			Assert.False(game.Active(Flows.Terms));
			Assert.Equal("banner03_kr", game.Find(Flows.Banner).GetComponent<UISprite>().spriteName);
			Assert.Contains("Application.OpenURL: http://studio.example/kr/terms_of_service.php", log.ToString());
			Assert.Contains("Application.OpenURL: http://studio.example/kr/privacy.php", log.ToString());
		}

		[Fact]
		public void NewerServerVersionShowsTheForcedUpdateAndBlocksTheTitle()
		{
			string strVersion = m_Fixture.Server.ServerVersion;
			// The new value is one step above the client's 1.0.0, so the version check must demand
			// an update. The finally block restores the old value because later tests share this
			// server.
			m_Fixture.Server.ServerVersion = "1.0.1";
			try
			{
				var game = new Game().Start();
				StringWriter log = Log();
				game.WaitShown(Flows.Language + "Panel_Langauge");
				game.Play("click " + Flows.Language + "Panel_Langauge/1");
				game.Play("click " + Flows.Language + "Panel_Popup/Y");
				game.WaitShown(Flows.Terms);
				// For language 1, Agree alone passes the terms, unlike the two checks that
				// language 0 needs.
				game.Play("click " + Flows.Terms + "Sprite_Agree");
				game.WaitShown("Prefeb_DownloadNewVer(Clone)");
				// Ten more units of waiting show that the title never appears behind the update
				// popup.
				game.Wait(10);
				Assert.False(Flows.TitleReady(game));
				Assert.False(PlayerPrefs.HasKey("CLIENT_VER") && PlayerPrefs.GetString("CLIENT_VER") != "0.0.0.0");

				// OK opens the market link that the log records, and Cancel asks the host to quit.
				game.Play("click Prefeb_DownloadNewVer(Clone)/Sprite_OK");
				Assert.Contains("Application.OpenURL: market://details?id=com.example.robotcolony", log.ToString());
				game.Do("click Prefeb_DownloadNewVer(Clone)/Sprite_Cancel");
				Assert.True(Host.QuitRequested);
			}
			finally { m_Fixture.Server.ServerVersion = strVersion; }
		}

		[Fact]
		public void FirstStartDownloadsThePatchAndTheNextStartFetchesNothing()
		{
			int iMark = m_Fixture.Server.Requests.Count;
			var game = Flows.FirstStartToTitle(new Game());
			Dictionary<string, byte[]> files = m_Fixture.Server.Patch.Files();
			Assert.Contains("/version_info/common", Sent(iMark));
			// Every file the server's patch offers must be on disk under the data folder's
			// PatchData, byte for byte.
			foreach (var f in files) Assert.Equal(f.Value, File.ReadAllBytes(Path.Combine(game.DataPath, "PatchData", f.Key)));
			// The progress label ends at the file count over itself, inside colour tags; with 3
			// files it reads "[000000]3 / 3[FFFFFF]".
			Assert.Equal(string.Format("[000000]{0} / {0}[FFFFFF]", files.Count), game.Label(Flows.Title + "Prefeb_Download(Clone)/Label_Progress"));
			Assert.Equal(m_Fixture.Server.PatchVersion, PlayerPrefs.GetString("CLIENT_VER"));
			game.Play("quit");

			iMark = m_Fixture.Server.Requests.Count;
			// The second start reuses the data folder and the patch recorded by the first start.
			// The version check runs again, but no /patch/ request is sent.
			Flows.WaitTitle(new Game(game.DataPath).Start());
			Assert.DoesNotContain(Sent(iMark), r => r.Contains("/patch/"));
			Assert.Contains("/version_info/common", Sent(iMark));
		}

		[Fact]
		public void TitleBannerFailsAsTheCodeExpectsAndShowsItsSprite()
		{
			var game = new Game();
			// The writer is installed before the first start, so every banner download attempt is
			// logged.
			StringWriter log = Log();
			Flows.FirstStartToTitle(game);
			GameObject banner = game.Find(Flows.Banner);
			// The banner keeps its built-in sprite at full alpha and gets no UITexture, which is
			// the state left when its download is not made.
			Assert.Equal("banner03_en", banner.GetComponent<UISprite>().spriteName);
			Assert.Equal(1f, banner.GetComponent<UISprite>().alpha);
			Assert.Empty(banner.GetComponents<UITexture>());
			// Each "WWW: not sent" line ends with the URL that was not sent. The banner info XML
			// must be the only one.
			string[] tried = Regex.Matches(log.ToString(), "WWW: not sent [^:]*: (\\S+)").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(new[] { "http://mobileimg.publisher.example/data/xml/zeta_game_ad_BannerInfo.xml" }, tried);
		}

		[Fact]
		public void NewAccountAndCharacterReachTheLobby()
		{
			int iMark = m_Fixture.Server.Requests.Count;
			// The arguments are the nickname and the starting robot type 5.
			var game = Flows.NewAccountToLobby(new Game(), "Alice", 5);
			long lUid = long.Parse(InfoMyChar.Info_UID);
			// Version checks, event timestamps and patch files are filtered out. What remains is
			// the first nine commands, in the order the new-account flow sends them.
			Assert.Equal(new[] { "/new", "/login", "/login", "/init/user", "/set_ship/pilot", "/set/leader", "/login", "/login", "/info_all/united" },
				Sent(iMark).Where(r => !r.StartsWith("/version_info") && !r.StartsWith("/event_ts_all") && !r.Contains("/patch/")).Take(9));
			GameServer.Account a = m_Fixture.Server.Account(lUid);
			Assert.Equal("Alice", a.Nick);
			// The chosen type becomes both the account's Type and the index of its leader robot.
			Assert.Equal(5, a.Type);
			Assert.Equal(5, a.Robots[a.Leader].Index);
			Assert.Equal("Alice", game.Label(MyInfo + "Text_Nickname"));
			Assert.Equal("icon_skill_03", game.Find(MyInfo + "Img_Attribute").GetComponent<UISprite>().spriteName);
			Assert.Equal("Alice", PlayerPrefs.GetString("NickName"));
			// The private key stored on the device is the account's server password, which later
			// logins send.
			Assert.Equal(a.Password, PlayerPrefs.GetString("Player_PrivateKey"));
		}

		[Fact]
		public void NicknameIsFilteredAndAnEmptyOneIsRefused()
		{
			var game = Flows.FirstStartToTitle(new Game());
			game.Play("click " + Flows.StartButton);
			game.WaitShown(Flows.NewChar + "Panel/NickName/Main");
			game.Wait(0.5f);
			// OK with no nickname typed must not bring up the background_black confirm overlay.
			game.Play("click " + Flows.NewChar + "Panel/NickName/Main/OK");
			game.Wait(1);
			Assert.False(game.Active(Flows.NewChar + "Panel/background_black"));

			game.Play("click " + Flows.NewChar + "Panel/NickName/Main/NickNameChange");
			// Typed text passes through the nickname filter: "xAdminx" comes back as "x***x", and
			// the scene stays 1_1NewPlayer.
			game.Play("type xAdminx");
			game.Wait(0.1f);
			Assert.Equal("x***x", game.Label(Flows.NewChar + "Panel/NickName/Main/NickName"));
			Assert.Equal("scene 1_1NewPlayer", game.Do("scene").Trim());
		}

		[Fact]
		public void StoredAccountLogsInWithItsLevelGoldAndGem()
		{
			var game = Flows.NewAccount(new Game(), "Bob");
			GameServer.Account a = m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID));
			game.Play("quit");
			// The account is changed on the server after the game has quit, so the values checked
			// below can only come from the next login.
			a.Gold = 4321; a.Gem = 17; a.Exp = 100000; a.CapsuleRare = 1;
			int iMark = m_Fixture.Server.Requests.Count;

			game = Flows.LoginToLobby(new Game(game.DataPath));
			// Version checks and /list_ requests are dropped, the first remaining request is
			// skipped, and the next seven must be the returning player's login sequence.
			Assert.Equal(new[] { "/login", "/login", "/info_all/united", "/get/leader", "/event_ts_all/united", "/info/achievement", "/notice/common" },
				Sent(iMark).Where(r => !r.StartsWith("/version_info") && !r.Contains("/list_")).Skip(1).Take(7));
			// The stored password must be in the query of the first /login/murodel/ request after
			// the mark.
			Assert.Contains("password=" + a.Password, m_Fixture.Server.Requests.Skip(iMark).First(r => r.StartsWith("/login/murodel/")));
			Assert.Equal(a.Uid.ToString(), InfoMyChar.Info_UID);
			Assert.Equal("Bob", game.Label(MyInfo + "Text_Nickname"));
			Assert.Equal(m_Fixture.Server.Game.Level(a).ToString(), game.Label(MyInfo + "Text_Level"));
			// "#,#" groups thousands, so 4321 shows as "4,321" and 17 as "17".
			Assert.Equal(a.Gold.ToString("#,#"), game.Label(MyInfo + "Text_Gold"));
			Assert.Equal(a.Gem.ToString("#,#"), game.Label(MyInfo + "Text_Gem"));
		}

		[Fact]
		public void AccountMovesToANewDeviceOnlyWithTheRightTransferPassword()
		{
			// The first device makes the account, and its password is kept for the tries below.
			Flows.NewAccount(new Game(), "Carol").Play("quit");
			GameServer.Account a = m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID));
			string strPassword = a.Password;

			// The second device starts from a new data folder and takes the Continue path instead
			// of making a character.
			var game = Flows.FirstStartToTitle(new Game());
			game.Play("click " + Flows.StartButton);
			game.WaitShown(Flows.NewChar + "Panel/NickName/Main");
			game.Wait(0.5f);
			game.Play("click " + Flows.NewChar + "Panel/NickName/Main/Continue");
			game.WaitShown(Flows.NewChar + "Panel/Continue/Main");
			// the right code under another account's UID is refused like a wrong code
			string[][] tries = { new[] { (a.Uid + 1).ToString(), strPassword, "826" }, new[] { a.Uid.ToString(), strPassword, "828" },
				new[] { a.Uid.ToString(), "WRONG1234", "826" }, new[] { a.Uid.ToString(), strPassword.ToLower(), "824" } };
			// Each try holds a UID, a password and the id of the game string that the dialog title
			// must show.
			foreach (string[] t in tries)
			{
				// The account's transfer flag is cleared only for the try expecting 828, so that
				// try is refused even with the right UID and password.
				a.DataTransfer = t[2] != "828";
				game.Play("click " + Flows.NewChar + "Panel/Continue/Main/UID");
				game.Play("type " + t[0]);
				game.Play("click " + Flows.NewChar + "Panel/Continue/Main/Passwd");
				game.Play("type " + t[1]);
				game.Play("click " + Flows.NewChar + "Panel/Continue/Main/Button_OK");
				game.WaitShown(Dialog + "Button_OK");
				Assert.Equal(StringManager.GetGameString(int.Parse(t[2])), game.Label(Dialog + "Text_Title/Label_Title"));
				// Only the try expecting 824 stores PlayerUserID: the last one, with the password
				// lower-cased. That is the try that moves the account.
				Assert.Equal(t[2] == "824", PlayerPrefs.HasKey("PlayerUserID"));
				game.Play("click " + Dialog + "Button_OK/Sprite_OK");
				game.Wait(1);
			}
			// After the accepted try the game reaches the lobby as the moved account. The server
			// now holds a new password, and the device stores it too.
			Flows.WaitScene(game, "2_Lobby");
			Assert.Equal(a.Uid.ToString(), InfoMyChar.Info_UID);
			Assert.Equal("Carol", InfoMyChar.Info_Name);
			Assert.Equal(a.Password, PlayerPrefs.GetString("Player_PrivateKey"));
			Assert.NotEqual(strPassword, a.Password);
		}

		[Fact]
		public void KakaoBuildSignsInAndTheAccountLogsIn()
		{
			string strResources = Flows.KakaoSettings();   // a settings copy for this test only
			int iMark = m_Fixture.Server.Requests.Count;
			// This start sets the DevelopInfo flag checked on the next line. The nickname screen
			// then opens with a generated name instead of an empty one.
			var game = Flows.KakaoStart(new Game(), strResources);
			Assert.True(DevelopInfo.m_bKakao);
			game.Play("click " + Flows.StartButton);
			game.WaitShown(Flows.NewChar + "Panel/NickName/Main");
			string strNick = game.Label(Flows.NewChar + "Panel/NickName/Main/NickName");
			Assert.StartsWith("Kakao", strNick);
			game.Wait(0.5f);
			game.Play("click " + Flows.NewChar + "Panel/NickName/Main/OK");
			game.WaitShown(Flows.NewChar + "Panel/background_black");
			game.Wait(0.5f);
			game.Play("click " + Flows.NewChar + "Panel/background_black/nick_ok");
			game.Wait(0.5f);
			// Starting unit 9 is picked and confirmed, which ends the new-character flow.
			game.Play("click " + Flows.NewChar + "Panel/StartUnit/Main/9");
			game.Wait(0.5f);
			game.Play("click " + Flows.NewChar + "Panel_Popup/Popup/Y");
			Flows.WaitScene(game, "2_Lobby");
			string strHash = PlayerPrefs.GetString("Player_PrivateKey");
			GameServer.Account a = m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID));
			// In this build the stored private key equals the account's sign-in id rather than a
			// password.
			Assert.Equal(strHash, a.KakaoId);
			// The sign-in check comes before /new, and the user is linked to the new account
			// afterwards.
			Assert.Equal(new[] { "/kakao/check_user", "/new", "/kakao/set_user" }, Sent(iMark).Where(r => r.StartsWith("/kakao") || r == "/new"));
			game.Play("quit");

			iMark = m_Fixture.Server.Requests.Count;
			// A second start from the same folder needs only the start button. The check finds the
			// account and logs it in without /new, keeping the generated nickname.
			game = Flows.KakaoStart(new Game(game.DataPath), strResources);
			game.Play("click " + Flows.StartButton);
			Flows.WaitScene(game, "2_Lobby");
			Assert.Equal(new[] { "/kakao/check_user", "/login", "/login", "/info_all/united" }, Sent(iMark).Where(r => r.StartsWith("/kakao") || r.StartsWith("/login") || r == "/info_all/united"));
			Assert.Equal(a.Uid.ToString(), InfoMyChar.Info_UID);
			Assert.Equal(strNick, InfoMyChar.Info_Name);
		}
	}
}
