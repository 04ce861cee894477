// Battle jobs beside the clear and defeat ones: the result's drops, first
// clear, helper and clear time, the pause menu, resuming a battle the player quit, and the tutorial. A battle starts from
// the lobby with BattleTests' flows.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class BattleEndTests
	{
		/// <summary>
		/// This is the path of the pause menu, under the battle's anchor.
		/// </summary>
		const string Menu = BattleTests.Anchor + "Panel_Popup/InGame_Menu/";
		const string InGameTutorial = "InGame/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)/Panel_Tutorial_MessageBox/";

		readonly ServerFixture m_Fixture;
		public BattleEndTests(ServerFixture fixture) { m_Fixture = fixture; }

		/// <summary>
		/// The account is looked up by the UID the client holds.
		/// </summary>
		GameServer.Account Account() { return m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)); }
		string[] RequestsSince(int iMark) { return m_Fixture.Server.Requests.Skip(iMark).ToArray(); }
		static string Round(Game game) { return game.Label(BattleTests.Anchor + "Panel_HUD/BattleSet/Round"); }

		// What a save must bring back: the wave, the party's HP, the board's cores and the enemies' life (a dead one's as 0).
		static string State(Game game, Ingame_Manager m)
		{
			// Only the board's first 24 bubbles are compared, each by its image as a number.
			return Round(game) + " hp " + m.m_pHUDManager.m_pParty.GetNowHP() + " board " + string.Concat(m.m_pBubbleManager.GetBubble().Take(24).Select(b => (int)b.m_pScript.m_eBubbleImage))
				+ " life " + string.Join(",", Enumerable.Range(0, 6).Select(i => System.Math.Max(0, m.m_pScreenManager.GetMonsterLife(i))));
		}

		// The next start on the quit player's data folder: the title's Start goes straight into the battle.
		static Ingame_Manager Restart(Game game)
		{
			Flows.WaitTitle(game.Start());
			game.Play("click " + Flows.StartButton);
			Flows.WaitScene(game, "3_InGame");
			return BattleTests.Battle(game);
		}

		// The tutorial's message box at strBase shows this text; its OK closes it.
		static void Message(Game game, string strBase, string strText)
		{
			Assert.True(game.WaitFor(() => game.Active(strBase + "Tutorial_MessageBox") && game.Label(strBase + "Tutorial_MessageBox/Label_Context") == strText, 60), "no message: " + strText);
			game.Play("click " + strBase + "Tutorial_MessageBox/Sprite_Btn_OK");
		}

		public const string Result = "LobbyManager/Main/Camera/Anchor_Lobby/GameResult(Clone)/";

		// Turns until the clear's tip, which a touch closes, then the lobby's result screen loads.
		static void Clear(Game game, Ingame_Manager m, int iTurns)
		{
			Assert.True(BattleTests.PlayUntil(game, m, () => m.m_pPopupManager.IsPopupOpen(), iTurns), "no clear");
			game.Play("click " + BattleTests.Anchor + "Prefab_MessageBox_Scroll(Clone)/MessageBox_Base/Panel_Back/ButtonBase/Sprite_Button");
			Flows.WaitScene(game, "2_Lobby");
		}

		// Taps on the result, once it is up, until `pDone`, as a player taps through its counters and level-ups.
		static bool TapUntil(Game game, System.Func<bool> pDone)
		{
			Assert.True(game.WaitFor(() => UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Result, 30));
			// At most 60 taps half a second apart, so about 30 seconds. The final check decides
			// the result even if the loop stopped on the cap.
			for (int i = 0; i < 60 && !pDone(); i++)
			{
				game.Do("click " + Result + "BackGround");
				game.Wait(0.5f);
			}
			return pDone();
		}

		// From the lobby's screens: the dungeon tab's colonies, a colony's stages with their cost, the last stage's helpers (one
		// who is not a friend), the helper's popup, the ready screen with the party and the helper, a team over the cost refused,
		// and Try. The clear's tip, then the result: the gold and exp, the first-clear gem, the dropped capsule opened by a tap (a
		// new robot shown and its info), then the helper offered as a friend and the store review.
		[Fact]
		public void TheDungeonScreensStartAStageWithAHelperAndItsResultOpensTheDropAndOffersTheHelper()
		{
			// the ten who played last, alike: whichever the list draws as adventurers, the helper brings the same robot
			for (int i = 0; i < 10; i++) Lobby.Other(m_Fixture.Server, "Ace" + i).LastTs = GameServer.Game.Now();
			var game = LobbyHome.Home(m_Fixture, me =>
			{
				// A value of 2 is what a clear leaves, so marking Alpha-1 and Alpha-2 this way
				// opens Alpha-3 (Planet2).
				me.Dungeons[11] = 2; me.Dungeons[12] = 2;
				for (int i = 0; i < 3; i++) { var r = new GameServer.Robot { Slot = me.NextSlot++, Index = 17 }; me.Robots[r.Slot] = r; me.Teams[1, i] = r.Slot; }   // team 2: three robots of cost 10
			});
			game.Tab("3Shop", ELobbyType.eLobbyType_Shop);
			game.Tab("1Dungeon", ELobbyType.eLobbyType_Colony_Normal);
			game.Row("Alpha Colony");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_ColonySelect), 10));
			string strPlanet = LobbyHome.Base + "SelectColony(Clone)/Planet0/";
			Assert.Equal("Alpha-1", game.Label(strPlanet + "TextPos/Label_Title"));
			Assert.Equal("Stamina 3 / Battles 3", game.Label(strPlanet + "TextPos/Label_Temp"));
			game.Play("click " + LobbyHome.Base + "SelectColony(Clone)/Planet2/Sprite_Planet");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Friend_Select) && game.Find(Lobby.SubList).transform.childCount > 1, 10));
			_TFriendList h;
			// First throws if every listed helper is a friend. The ten recent players set up above
			// keep non-friends in the list.
			int iRow = Enumerable.Range(0, InfoMyChar.GetFriendCount()).First(i => { _TFriendList f; InfoMyChar.GetFriendData(i, out f); return !f.m_bIsFriend; });
			InfoMyChar.GetFriendData(iRow, out h);
			GameServer.Account helper = m_Fixture.Server.Account(h.m_lFriendIndex);
			// The list's OnClick index is one past the friend data's index.
			game.Play("send " + LobbyHome.Base + "Lobby_List_v2(Clone) OnClick " + (1 + iRow));   // the row's touch once scrolled to
			string strPopup = Lobby.Popup + "Friend_Popup(Clone)/";
			game.WaitShown(strPopup);
			Assert.Equal(helper.Nick, game.Label(strPopup + "Label_Nick"));
			string strIcon = game.Find(strPopup + "Sprite").GetComponent<UISprite>().spriteName;
			game.Play("click " + strPopup + "Btn1");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_GameReady), 10));
			string strReady = LobbyHome.Base + "GameReady(Clone)/";
			Assert.Equal("- Alpha Colony", game.Label(strReady + "_Text_MainTitle"));
			Assert.Equal("Alpha-3 -", game.Label(strReady + "_Text_SubTitle"));
			Assert.Equal("Hermes", game.Find(strReady + "Sprite_BattleShip").GetComponent<UISprite>().spriteName);   // the account's ship (10000)
			Assert.Equal(strIcon, game.Find(strReady + "Select/GameReadySelect(Clone)/Sprite_Char5").GetComponent<UISprite>().spriteName);
			int iEnergy = InfoMyChar.Info_iEnergy, iMark = m_Fixture.Server.Requests.Count;
			string strCard = strReady + "Select/GameReadySelect(Clone)/Sprite_CharBackGround", strBox = strReady + "ConfirmBox/";
			System.Action<int> swipe = dx => { game.Play("mouse 400 400"); game.Play("press " + strCard + " true"); game.Play("mouse " + (400 + dx) + " 400"); game.Wait(0.5f); game.Play("press " + strCard + " false"); game.Wait(1); };
			swipe(-100);   // to team 2, over the cost level 1 allows: refused with its message
			// Selected party indices start at 0, so team 2 reads as 1.
			Assert.Equal(1, InfoMyChar.GetSelectParty());
			game.Play("click " + strReady + "Btn_Try");
			Assert.Equal("Cost Over", game.Label(strBox + "Label_Title"));
			Assert.Equal("Over by 9", game.Label(strBox + "Label_Cause"));   // 30 + the ship 5 over level 1's 21 + the operator's 5
			game.Play("click " + strBox + "Sprite_Cancel");
			// A refused Try must send no start request.
			Assert.DoesNotContain(RequestsSince(iMark), r => r.Contains("/start/dungeon/"));
			swipe(100);
			Assert.Equal(0, InfoMyChar.GetSelectParty());
			// Both random sources get seed 13 before Try, because the drops are rolled at the
			// start; the capsule checks further on rely on this seed putting a robot first.
			UnityEngine.Random.InitState(13);
			lock (m_Fixture.Server.Game.Lock) m_Fixture.Server.Game.Rnd = new System.Random(13);
			game.Play("click " + strReady + "Btn_Try");
			Ingame_Manager m = BattleTests.Battle(Flows.WaitScene(game, "3_InGame"));
			Assert.Contains(RequestsSince(iMark), r => r.Contains("/start/dungeon/") && r.Contains("dungeon_id=13") && r.Contains("friend_id=" + helper.Uid));
			GameServer.Account a = Account();
			GameServer.Play p = a.Play;
			// The energy drops by exactly the stage's listed cost, with nothing else charged.
			Assert.Equal(iEnergy - InfoMyChar.Info_PlayGameEnergy[13], a.Energy);   // the cost the stage screen showed
			Assert.Equal("battle 1/" + p.Waves.Count, Round(game));
			// k is the first wave with a drop. If no wave drops, FindIndex gives -1 and the
			// DropIndex lookup throws, so this relies on seed 13 producing a drop.
			int k = p.Drop.FindIndex(d => d != 0), iDrop = p.DropIndex[k], iGem = a.Gem, iGold = a.Gold, iExp = a.Exp;
			Assert.Equal(0, p.Box[k]);   // seed 13: a robot first (then a chest of gold)
			iMark = m_Fixture.Server.Requests.Count;
			Assert.True(BattleTests.PlayUntil(game, m, () => m.m_pPopupManager.IsPopupOpen(), 80), "no clear");
			Assert.Equal("battle " + p.Waves.Count + "/" + p.Waves.Count, Round(game));
			string strTip = BattleTests.Anchor + "Prefab_MessageBox_Scroll(Clone)/MessageBox_Base/";
			Assert.NotEqual("", game.Label(strTip + "Panel_Text/MessageBase/Label_Context"));
			game.Play("click " + strTip + "Panel_Back/ButtonBase/Sprite_Button");
			Flows.WaitScene(game, "2_Lobby");
			Assert.Contains(RequestsSince(iMark), r => r.Contains("/done/dungeon/"));
			Assert.Null(a.Play);
			Assert.Equal(2, a.Dungeons[13]);
			// The result's gold is the stage's own gold plus the gold of every chest in the play.
			Assert.Equal(iGold + p.Gold + p.BoxGold.Sum(), a.Gold);
			Assert.Equal(iExp + p.Exp, a.Exp);
			// One gem for the stage's first clear.
			Assert.Equal(iGem + 1, a.Gem);
			Assert.True(game.WaitFor(() => game.Label(Result + "TitleObject/Label_Coin") == p.Gold.ToString(), 30), "no gold shown");
			Assert.True(game.WaitFor(() => game.Label(Result + "LvUpObject/Label_Contents") != null && game.Label(Result + "LvUpObject/Label_Contents").StartsWith("Max Cost +1"), 30), "no level-up bonus");
			// The clear's exp is enough to take level 1 to level 2. That level-up is the source of
			// the Max Cost bonus above.
			Assert.Equal(2, InfoMyChar.Info_iLevel);

			string strDrop = Result + "MonsterObject/DropItem(Clone)/";
			Assert.True(TapUntil(game, () => game.Active(strDrop + "Egg")), "no capsule");
			Assert.Equal(iGem + 1, InfoMyChar.Info_iGem);
			// Until it is tapped, the capsule shows only the dropped robot's rarity image, with
			// the robot itself hidden.
			Assert.Equal(Info.GetRareImageName(Info.GetRobotManager().GetRobot(iDrop).m_iRare), game.Find(strDrop + "Egg").GetComponent<UISprite>().spriteName);
			Assert.False(game.Active(strDrop + "Robo"));
			Assert.True(Lobby_Result.m_bIsNewMonster[0]);
			game.Play("click " + Result + "BackGround");
			string GetItem = Units.Base + "Panel_GetItem/";
			Assert.True(game.WaitFor(() => game.Active(GetItem + "SpriteBackGround") && !game.Find(GetItem + "Egg").GetComponent<Lobby_Egg_GetItem>().m_bAnimation, 20), "the new robot was not shown");
			Assert.True(game.Active(strDrop + "Robo"));
			game.Play("click " + GetItem + "SpriteBackGround");
			Assert.True(game.WaitFor(() => Lobby_RoboInfo_v2.m_bIsShow, 10));
			Assert.Equal(Info.GetRobotManager().GetRobot(iDrop).GetRobotName(), game.Label(Units.Info + "RoboInfo_Base/RoboInfo0/RoboInfo_Text_Base/Label_Robot_Name"));
			Units.CloseInfo(game);

			// the offer slides in from the right once the result is hidden
			Assert.True(TapUntil(game, () => game.Label(Result + "AddFriend/Text_Question") == StringManager.GetGameString(728)), "no helper offer");
			// The result of this wait is ignored on purpose: it only gives the slide time to
			// finish and never fails the test.
			game.WaitFor(() => game.Find(Result + "AddFriend").transform.localPosition.x == 0, 5);
			Assert.Equal(helper.Nick, game.Label(Result + "AddFriend/Text_Name"));
			Assert.Equal(string.Format(StringManager.GetGameString(726), 5), game.Label(Result + "AddFriend/Text_GetHelper"));
			game.Play("click " + Result + "AddFriend/OK");
			game.WaitShown(LobbyHome.Dialog);
			Assert.Equal("Review", game.Label(LobbyHome.Dialog + "Text_Title/Label_Title"));
			Assert.Equal(DevelopInfo.GetProjectURL(), LobbyHome.OpenedUrl(() =>
			{
				game.Play("click " + LobbyHome.Dialog + "Button_OK/Sprite_OK");
				Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Colony_Normal), 10), "not back at the colonies: " + UI_LobbyManager.GetNowLobbyType());
			}));
			Assert.Contains(RequestsSince(iMark), r => r.EndsWith("/add_friend/mail/murodem/?token=" + a.Token + "&to_uid=" + helper.Uid));
			// The friend offer arrives as a type-2 mail in the helper's box, sent from this
			// account.
			Assert.Contains(helper.Mails, x => x.Type == 2 && x.From == a.Uid);
			Assert.Empty(BattleTests.Errors());
		}

		// A time attack's result (x2): it shows the clear time the server measured for x2, x1's left alone, and no exp or gold,
		// then the time-attack menu.
		[Fact]
		public void ATimeAttackResultShowsTheServersClearTime()
		{
			var game = BattleTests.Lobby();
			// A value no clear would produce, so the later check proves x2's clear left x1's slot
			// unchanged.
			Account().ClearTime[0] = 99999;
			Ingame_Manager m = BattleTests.Start(game, 1000012, 5, m_Fixture.Server);
			int iExp = InfoMyChar.GetEXP(), iServerExp = Account().Exp, iServerGold = Account().Gold;
			Clear(game, m, 150);
			int iTime = Account().ClearTime[1];
			Assert.True(iTime > 0);
			Assert.Equal(99999, Account().ClearTime[0]);
			Assert.Equal(iServerExp, Account().Exp);
			Assert.Equal(iServerGold, Account().Gold);
			string strTime = Result + "ClearTimeObject/Base/";
			// ClearTime counts hundredths of a second, shown as minutes, seconds and hundredths in
			// two digits each: 12345 gives 02, 03 and 45, so "020345".
			string strShown = (iTime / 6000).ToString("00") + (iTime / 100 % 60).ToString("00") + (iTime % 100).ToString("00");
			Assert.True(TapUntil(game, () => string.Concat(Enumerable.Range(0, 3).Select(i => game.Label(strTime + "Timmer_Base/Label_Timmer_" + i))) == strShown), strShown);
			Assert.Equal("Clear Time", game.Label(strTime + "Label_Title"));
			Assert.True(TapUntil(game, () => LobbyHome.Now(ELobbyType.eLobbyType_BattleMenu_TimeAtk)));
			Assert.Equal(iExp, InfoMyChar.GetEXP());
			Assert.Empty(BattleTests.Errors());
		}

		[Fact]
		public void PauseMenuSetsTheOptionsShowsTheLootAndGivesUp()
		{
			var game = BattleTests.Lobby();
			Ingame_Manager m = BattleTests.Start(game, pSeed: m_Fixture.Server);
			GameServer.Play p = Account().Play;
			// Wait until the board accepts input, so the menu opens between turns.
			Assert.True(BattleTests.PlayUntil(game, m, () => Round(game) == "battle 2/3" && m.m_pBubbleManager.IsCanMouseInput()));
			game.Wait(1);
			game.Play("click " + BattleTests.Anchor + "Panel_HUD/Menu");
			Assert.True(game.WaitFor(() => game.Active(Menu + "Menu"), 5));
			Assert.Equal("Battle 2/3", game.Label(Menu + "Menu/Battle"));

			game.Play("click " + Menu + "Menu/1");
			game.Wait(0.5f);
			game.Play("click " + Menu + "Option/Group1/btn_BGM_cancel");
			game.Play("click " + Menu + "Option/Group5/btn_Fast_on");
			// The option buttons write PlayerPrefs straight away, before the option panel closes.
			Assert.Equal(0, PlayerPrefs.GetInt("Sound_BGM"));
			Assert.Equal(1, PlayerPrefs.GetInt("Ingame_Speed"));
			game.Play("click " + Menu + "Option/11");
			Assert.True(game.WaitFor(() => !game.Active(Menu + "Option"), 5));

			var wave = p.Waves[0].Select(i => Info.GetInGameManager().GetDungeon_MonsterInfo(i)).ToArray();
			game.Play("click " + Menu + "Menu/2");
			// Only wave 1 has been cleared, so the loot is its exp, a blank line, then its gold
			// together with its chest's gold.
			Assert.Equal(wave.Sum(x => x.m_iExp) + "\n\n" + (wave.Sum(x => x.m_iGold) + p.BoxGold[0]), game.Label(Menu + "GetItem/GetItemText"));
			// An item is shown only if wave 1 dropped one.
			Assert.Equal(p.Drop[0] != 0, game.Label(Menu + "GetItem/Item") != "");
			game.Play("key ESC");   // back to the menu
			Assert.True(game.WaitFor(() => !game.Active(Menu + "GetItem"), 5));

			int iMark = m_Fixture.Server.Requests.Count;
			game.Play("click " + Menu + "Menu/3");
			Assert.True(game.WaitFor(() => game.Active(Menu + "Message"), 5));
			Assert.Equal("Quit Battle", game.Label(Menu + "Message/MessageBoxTitle"));
			game.Wait(0.5f);
			game.Play("click " + Menu + "Message/31");
			Flows.WaitScene(game, "2_Lobby");
			Assert.Contains(RequestsSince(iMark), r => r.Contains("/cancel/dungeon/"));
			// Giving up makes the server drop the play.
			Assert.Null(Account().Play);
			Assert.Empty(BattleTests.Errors());
		}

		[Fact]
		public void AQuitBattleComesBackAtItsSavedWaveHpAndBoard()
		{
			var game = BattleTests.Lobby();
			Ingame_Manager m = BattleTests.Start(game, pSeed: m_Fixture.Server);
			Assert.True(BattleTests.PlayUntil(game, m, () => Round(game) == "battle 2/3" && m.m_pBubbleManager.IsCanMouseInput()));
			BattleTests.Turn(game, m);   // a turn into the wave: the enemies' life and the party's HP move
			Assert.True(game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 30));
			string strState = State(game, m);
			game.Play("quit");

			int iMark = m_Fixture.Server.Requests.Count;
			// The new Game shares the quit player's data folder, which is where the battle's save
			// lives.
			game = new Game(game.DataPath);
			m = Restart(game);
			Assert.Equal(strState, State(game, m));
			Assert.True(InfoMyChar.Info_IsDungeonPlaying);
			// A sound save restores the battle locally, without asking the server for a restart or
			// a new start.
			Assert.DoesNotContain(RequestsSince(iMark), r => r.Contains("/restart/dungeon/") || r.Contains("/start/dungeon/"));
			Assert.Empty(BattleTests.Errors());
		}

		[Fact]
		public void ABattleWhoseSaveFailsItsCheckRestartsThroughTheServer()
		{
			var game = BattleTests.Lobby();
			BattleTests.Start(game);
			GameServer.Play p = Account().Play;
			game.Play("quit");
			// Both the save and its backup are damaged, so neither one passes the check and only
			// the server can resume the battle.
			foreach (string f in new[] { "IngameData", "IngameData_bak" }) File.WriteAllText(Path.Combine(game.DataPath, f), "damaged");

			int iMark = m_Fixture.Server.Requests.Count;
			game = new Game(game.DataPath);
			Ingame_Manager m = Restart(game);
			Assert.Contains(RequestsSince(iMark), r => r.Contains("/restart/dungeon/"));
			// The server returns the same play rather than rolling a new one. The waves below must
			// therefore match it.
			Assert.Same(p, Account().Play);
			// Empty monster lists are left out, so only the play's real waves are compared.
			Assert.Equal(p.Waves.Select(w => w.ToArray()), GameManager.m_listDungeonMonster.Where(l => l.Count > 0).Select(l => l.ToArray()));
			Assert.Equal("battle 1/" + p.Waves.Count, Round(game));
			// A restart from the server begins the first wave at full HP. Nothing carries over
			// from before the quit.
			Assert.Equal(m.m_pHUDManager.m_pParty.GetMaxHP(), m.m_pHUDManager.m_pParty.GetNowHP());
			Assert.Empty(BattleTests.Errors());
		}

		// The played tutorial: its first dungeon from the lobby's click zone, then each drill from its message into its own
		// training dungeon and back through the result (a start between drills takes up the next), then the rare capsule that
		// the five first clears pay for. The next start has no tutorial and lists the colonies.
		[Fact]
		public void TheTutorialLeadsANewAccountThroughItsDungeonsToTheCapsule()
		{
			const string Tutorial = BattleTests.Tutorial;
			var game = Flows.NewAccountToLobby(new Game());
			game.WaitShown(Tutorial + "Tutorial_Skip");
			game.Wait(1);
			game.Play("click " + Tutorial + "Tutorial_Skip/Sprite_Btn_Proceed");
			Message(game, Tutorial, "Welcome, Commander! I am your operator.");
			Assert.True(game.WaitFor(() => game.Active(Tutorial + "Tutorial_Indicator/Sprite_Indicator"), 10));
			Assert.True(game.Active(Tutorial + "Tutorial_Blink_Arrow/Sprite_Blink_Arrow"));
			Assert.Equal("Btn_light01", game.Find(Tutorial + "Tutorial_Indicator/Sprite_Indicator").GetComponent<UISprite>().spriteName);
			Message(game, Tutorial, "Missions start here. Tap to begin your first sortie!");
			game.WaitShown(Tutorial + "Tutorial_Click_Zone/Sprite_Click_Zone", 10);
			game.Play("click " + Tutorial + "Tutorial_Click_Zone/Sprite_Click_Zone");
			Drill(game, 1, "Connect bubbles of the same colour to attack the enemy!");
			Message(game, Tutorial, "Well done! Training goes on: clear each drill in turn.");
			Message(game, Tutorial, "Next drill: longer lines.");
			Drill(game, 2, "Link as many bubbles of one colour as you can: the longer the line, the harder the hit!", "That is it! Now clear the drill.");

			// Quitting between drills checks that the next log-in resumes with drill 3.
			game.Play("quit");
			game = Flows.LoginToLobby(new Game(game.DataPath));
			Message(game, Tutorial, "Next drill: watch the numbers over the enemies and strike before they do.");
			Drill(game, 3);
			Message(game, Tutorial, "Next drill: your leader robot powers up the whole team.");
			Drill(game, 4);
			Message(game, Tutorial, "Last drill: when a robot's skill is charged, tap the robot to use it.");
			Drill(game, 5);
			// Each of the five drills' first clears pays one gem.
			Assert.Equal(5, Account().Gem);
			BattleTests.SkippedStage(game);
			// The skipped stage's rare capsule spends all five gems.
			Assert.Equal(new[] { 0, 1 }, new[] { Account().Gem, Account().CapsuleRare });

			game = Units.Again(game);
			Assert.Null(game.Find("LobbyManager/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)"));
			Assert.True(game.WaitFor(() => game.HasRow("Alpha Colony"), 10));
			Assert.Empty(BattleTests.Errors());
		}

		// A tutorial stage's dungeon played to the clear, its in-battle messages closed (the first before the first turn, each
		// next after one more turn), and its result tapped through until the tutorial speaks again.
		void Drill(Game game, int iStage, params string[] texts)
		{
			Flows.WaitScene(game, "3_InGame");
			// The first message comes before the battle takes input. Each later message comes
			// after one more turn.
			if (texts.Length > 0) Message(game, InGameTutorial, texts[0]);
			Ingame_Manager m = BattleTests.Battle(game);
			for (int i = 1; i < texts.Length; i++)
			{
				BattleTests.Turn(game, m);
				Message(game, InGameTutorial, texts[i]);
			}
			Clear(game, m, 80);
			Assert.True(TapUntil(game, () => game.Active(BattleTests.Tutorial + "Tutorial_MessageBox")), "the tutorial did not go on");
			// Tutorial dungeon ids are 9001 + stage × 10, running from 9011 for stage 1 to 9051
			// for stage 5.
			Assert.Equal(2, Account().Dungeons[9001 + iStage * 10]);
		}

		// The skip's stage ends with the rare capsule its gems pay for; the lobby's bar then works, and on a later start too.
		[Fact]
		public void SkippingTheTutorialTellsTheServerAndEndsIt()
		{
			int iMark = m_Fixture.Server.Requests.Count;
			var game = BattleTests.Lobby();   // a new account's lobby, the tutorial skipped
			GameServer.Account a = Account();
			Assert.Contains(RequestsSince(iMark), r => r.Contains("/skip/tutorial/"));
			Assert.DoesNotContain(RequestsSince(iMark), r => r.Contains("/start/dungeon/"));
			// The skip marks all five tutorial dungeons complete, even though none of them was
			// started.
			Assert.All(new[] { 9011, 9021, 9031, 9041, 9051 }, i => Assert.True(InfoMyChar.IsCompleteColony(i)));
			// After the capsule there are no gems left, one rare capsule has been counted, and the
			// account holds two robots.
			Assert.Equal(new[] { 0, 1, 2 }, new[] { a.Gem, a.CapsuleRare, a.Robots.Count });
			Assert.Equal(a.Gem, InfoMyChar.Info_iGem);
			Assert.Equal(20, InfoMyChar.Info_iEnergy);
			Assert.Null(game.Find("LobbyManager/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)"));
			game.Tab("1Dungeon", ELobbyType.eLobbyType_Colony_Normal);
			Assert.True(game.WaitFor(() => game.HasRow("Alpha Colony"), 10));
			game.Tab("2Monster", ELobbyType.eLobbyType_Robot);

			game = Units.Again(game);
			// On a later start the lobby builds no tutorial base at all.
			Assert.Null(game.Find("LobbyManager/TutorialBase"));
			game.Tab("2Monster", ELobbyType.eLobbyType_Robot);
			Assert.Empty(BattleTests.Errors());
		}

		// A start between the skip and its capsule: the log-in's tutorial stage (the last of the cleared tutorial dungeons)
		// leads into the skip's stage again.
		[Fact]
		public void AStartBeforeTheSkipsCapsuleTakesItsStageUpAgain()
		{
			var game = BattleTests.Skip(Flows.NewAccountToLobby(new Game()));
			game.WaitShown(BattleTests.Tutorial + "Tutorial_MessageBox", 10);
			game.Play("quit");
			// The stage played again still leaves exactly one rare capsule.
			BattleTests.SkippedStage(Flows.LoginToLobby(new Game(game.DataPath)));
			Assert.Equal(1, Account().CapsuleRare);
			Assert.Empty(BattleTests.Errors());
		}
	}
}
