// Robot (unit) jobs: storage and sort, the robot popup and info, favorites, sell, power up, evolve, teams,
// operators, battleships and the robot book, from the robot menu (bottom button 2) and the shop and ETC menus.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The robot menu's parts as the unit and gacha tests touch them, from a returning player's lobby (LobbyHome).
	public static class Units
	{
		/// <summary>
		/// Base and List reuse LobbyHome's paths. Cells is the inventory grid, where cell N is
		/// reached as Cells + N followed by "/Base/…".
		/// </summary>
		public const string Base = LobbyHome.Base, List = LobbyHome.List;
		public const string Cells = Base + "Panel_Inventory/Inventory_Center/Inventory_Base/";
		/// <summary>
		/// Popup is the box that a tapped cell opens, and Info is the robot info page; both sit
		/// under Base.
		/// </summary>
		public const string Popup = Base + "Panel_MessageBox/Inventory_Popup(Clone)/Base/", Info = Base + "Prefab_RoboInfo(Clone)/Panel/Base/";

		// The lobby of an account past the tutorial, given the robots (index, level pairs) and set up by `setup`.
		public static Game Start(ServerFixture fixture, Action<GameServer.Account> setup = null, params int[] robots)
		{
			// The robots argument is read as flat index, level pairs, so (5, 3, 13, 5) gives a
			// Lv.3 robot 5 and a Lv.5 robot 13. The i + 1 bound skips a trailing odd value. setup
			// runs after the robots are added, so it can change them too.
			return LobbyHome.Home(fixture, a =>
			{
				for (int i = 0; i + 1 < robots.Length; i += 2) Give(fixture.Server, a, robots[i], robots[i + 1]);
				if (setup != null) setup(a);
			});
		}

		public static GameServer.Robot Give(GameServer.Server server, GameServer.Account a, int iIndex, int iLevel)
		{
			// Each robot takes NextSlot and advances it, so slots never repeat within an account.
			// Exp is the total the exp table gives for that level under the robot's ExpType, so
			// the game shows exactly that level.
			var r = new GameServer.Robot { Slot = a.NextSlot++, Index = iIndex, Exp = GameServer.Tables.RobotExp(iLevel, server.Tables.Robots[iIndex].ExpType) };
			a.Robots[r.Slot] = r;
			return r;
		}

		// A second start on the same data folder, past whatever notices it shows, to the colony list.
		public static Game Again(Game game)
		{
			// Quitting first lets the next Game reopen the same data folder, which keeps local
			// files such as the favorites.
			game.Play("quit");
			game = Flows.LoginToLobby(new Game(game.DataPath));
			string[] closes = { LobbyHome.Notice + "Sprite_Button_Close", LobbyHome.Box + "Btn_OK" };
			// Each poll clicks at most one open notice or box and reports not ready. Stacked
			// notices are thus closed one by one until the lobby reaches its normal colony state.
			Assert.True(game.WaitFor(() =>
			{
				foreach (string c in closes) if (game.Active(c)) { game.Play("click " + c); return false; }
				return LobbyHome.Now(ELobbyType.eLobbyType_Colony_Normal);
			}));
			return game;
		}

		// A tab of the main menu (2Monster, 3Shop, 4Egg, 6Etc), then the row with that title.
		public static void Menu(this Game game, string strTab, ELobbyType eScreen, string strRow)
		{
			// The waits after the tab and the row let each screen settle before a test taps cells.
			game.Tab(strTab, eScreen);
			game.Wait(1);
			game.Row(strRow);
			game.Wait(1);
		}

		public static void Tap(this Game game, int iCell) { game.Play("click " + Cells + iCell + "/Base/Sprite"); game.Wait(0.5f); }
		public static string Icon(this Game game, int iCell) { return game.Find(Cells + iCell + "/Base/Sprite").GetComponent<UISprite>().spriteName; }
		public static float Alpha(this Game game, int iCell) { return game.Find(Cells + iCell + "/Base/Sprite").GetComponent<UISprite>().alpha; }
		/// <summary>
		/// Returns "" for a missing or hidden mark, so an unmarked cell compares equal to "".
		/// </summary>
		public static string Mark(this Game game, int iCell)
		{
			GameObject go = game.Find(Cells + iCell + "/Base/Sprite_Mark");
			return go != null && go.activeSelf ? go.GetComponent<UISprite>().spriteName : "";
		}
		// The robot a cell shows, by its server slot.
		public static long Slot(int iCell) { return InfoMyChar.GetRobotData(InfoMyChar.ConvertSlotIndexToSort(iCell)).m_lServerIndex; }

		// A cell, then button N of its popup (1 favorite/base/select, 2 info, 4 representative).
		public static void PopupButton(this Game game, int iCell, int iButton)
		{
			game.Tap(iCell);
			// Button N is found as Button_(N-1)/MenuN, so button 4 clicks "Button_3/Menu4".
			game.Play("click " + Popup + "Button_" + (iButton - 1) + "/Menu" + iButton);
			game.Wait(2);
		}

		// The robot info's back button, once the info has finished opening.
		public static void CloseInfo(Game game)
		{
			// Cutting "/Panel/Base/" from Info leaves the info object itself, whose
			// Lobby_RoboInfo_v2 tells when the page may change state.
			var info = game.Find(Info.Substring(0, Info.Length - "/Panel/Base/".Length)).GetComponent<Lobby_RoboInfo_v2>();
			// Back is clicked only while m_bCanChangeState is set, and polling repeats until
			// GetPanelShow turns false. A click during the opening animation is therefore retried
			// rather than lost. After 10 the assertion fails with its message.
			Assert.True(game.WaitFor(() => { if (info.m_bCanChangeState) game.Play("click " + Info + "RoboInfo_TitleLeft_Base/Sprite_Back"); return !info.GetPanelShow(); }, 10), "the robot info did not close");
			game.Wait(1);
		}

		/// <summary>
		/// Requests are matched on "/" + command + "/", so "set/leader" finds
		/// "/set/leader/murodem/?token=…". The result is null when no such request was sent.
		/// </summary>
		public static string LastRequest(GameServer.Server server, string strCommand) { return server.Requests.LastOrDefault(r => r.StartsWith("/" + strCommand + "/")); }
	}

	[Collection("Game")]
	public class UnitTests
	{
		readonly ServerFixture m_Fixture;
		readonly GameServer.Server m_Server;
		public UnitTests(ServerFixture fixture) { m_Fixture = fixture; m_Server = fixture.Server; }
		/// <summary>
		/// The account is looked up again on every read, by the UID the client holds, so it follows
		/// the client after a relogin or a transfer.
		/// </summary>
		GameServer.Account Account { get { return m_Server.Account(long.Parse(InfoMyChar.Info_UID)); } }

		[Fact]
		public void StorageShowsEachRobotAndSortsThem()
		{
			// Three robots are given besides the starting one, hence "Owned: 4/50". Cell 4 lies
			// past the robots and shows the empty icon 0000.
			var game = Units.Start(m_Fixture, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Robot Storage");
			Assert.Equal("Owned: 4/50", game.Label(Units.Base + "Panel_Inventory/HaveNum/Label_Num"));
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0005", "robo_icon_0013", "robo_icon_0016", "robo_icon_0000" }, Enumerable.Range(0, 5).Select(game.Icon));
			Assert.Equal("Lv.10", game.Label(Units.Cells + "3/Base/Text"));

			// The title's right button opens the sort menu, and button 04 picks the attack sort,
			// which RUtil then reports as the stored sort.
			game.Play("click " + Units.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.Wait(1);
			game.Play("click " + Units.Base + "Panel_Inventory/SortMenu/Sprite_Btn_04");
			game.Wait(1);
			// by attack, strongest first; the representative keeps the first cell
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0016", "robo_icon_0013", "robo_icon_0005" }, Enumerable.Range(0, 4).Select(game.Icon));
			Assert.Equal(InfoMyChar.GetRobotData(InfoMyChar.ConvertSlotIndexToSort(1)).GetLevelAtk(true).ToString(), game.Label(Units.Cells + "1/Base/Text"));
			Assert.Equal(EInventory_Sort.By_Atk, (EInventory_Sort)RUtil.GetInventorySort());
			// a sort picked while the options still slide in closes them all the same
			game.Play("click " + Units.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.Play("click " + Units.Base + "Panel_Inventory/SortMenu/Sprite_Btn_04");
			Assert.True(game.WaitFor(() => !game.Find(Units.Base + "Panel_Inventory/SortMenu").activeSelf, 5));
			Assert.Empty(Host.Exceptions);
		}

		// Every sort option orders as InfoMyChar's rules say: party and favorites ahead, then the option's key.
		[Theory]
		[InlineData(EInventory_Sort.By_Rare, new[] { 1, 16, 2, 5 })]
		[InlineData(EInventory_Sort.By_Hp, new[] { 1, 16, 2, 5 })]
		[InlineData(EInventory_Sort.By_GetTime, new[] { 1, 5, 2, 16 })]
		[InlineData(EInventory_Sort.By_Attribute, new[] { 1, 2, 16, 5 })]
		public void SortOptionsOrderTheCells(EInventory_Sort eSort, int[] robots)
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 2, 5, 16, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Robot Storage");
			game.Play("click " + Units.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.Wait(1);
			// The array turns the enum value into a button number, which "00" pads to two digits:
			// value 8 clicks Sprite_Btn_11 and value 10 clicks Sprite_Btn_09.
			game.Play("click " + Units.Base + "Panel_Inventory/SortMenu/Sprite_Btn_" + ((int)new[] { 1, 2, 3, 4, 5, 6, 7, 8, 11, 10, 9 }[(int)eSort]).ToString("00"));
			game.Wait(1);
			Assert.Equal(robots.Select(r => "robo_icon_" + r.ToString("0000")), Enumerable.Range(0, 4).Select(game.Icon));
		}

		[Fact]
		public void PopupShowsTheRobotAndSetsTheRepresentative()
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 16, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Robot Storage");
			// Cell 2 holds robot 16 at Lv.10, after the starting robot and robot 5.
			game.Tap(2);
			Assert.Equal("Tidal", game.Label(Units.Popup + "Label_Title"));
			Assert.Equal("10\n1\n957\n218\n95", game.Label(Units.Popup + "Label_Data"));
			// Button_1/Menu2 is the info button, the same one that PopupButton(2, 2) would click.
			game.Play("click " + Units.Popup + "Button_1/Menu2");
			game.Wait(2);
			Assert.Equal("Tidal", game.Label(Units.Info + "RoboInfo_Base/RoboInfo0/RoboInfo_Text_Base/Label_Robot_Name"));
			Assert.StartsWith("Skill: ", game.Label(Units.Info + "RoboInfo_Base/RoboInfo1/RoboInfo_Text_Base/Label_ASkill_Title"));
			Assert.StartsWith("Leader Skill: ", game.Label(Units.Info + "RoboInfo_Base/RoboInfo1/RoboInfo_Text_Base/Label_LSkill_Title"));
			Units.CloseInfo(game);

			// The slot is read first because making the robot representative moves it to cell 0,
			// after which cell 2 shows another robot.
			long lSlot = Units.Slot(2);
			game.PopupButton(2, 4);
			// The request carries the session token and the server slot. The account's Leader then
			// follows, and the grid puts robot 16 first.
			Assert.Equal("/set/leader/murodem/?token=" + PacketParser.m_strToken + "&slot_index=" + lSlot, Units.LastRequest(m_Server, "set/leader"));
			Assert.Equal(lSlot, Account.Leader);
			Assert.Equal("robo_icon_0016", game.Icon(0));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void FavoriteIsKeptLocallyAndLeftOutOfSale()
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 13, 5);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Robot Storage");
			// In storage, popup button 1 marks a favorite. It is written to the MyFavorite file in
			// the data folder as a tab followed by the slot, with no server request checked.
			game.PopupButton(1, 1);
			Assert.Equal("star_white", game.Mark(1));
			long lSlot = Units.Slot(1);
			Assert.Contains("\t" + lSlot, File.ReadAllText(Path.Combine(game.DataPath, "MyFavorite")));

			// After a fresh login the cell order may differ, so the favorite's cell is found again
			// by its slot.
			game = Units.Again(game);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Sell");
			int iCell = Enumerable.Range(0, 3).First(i => Units.Slot(i) == lSlot);
			Assert.Equal("star_white", game.Mark(iCell));
			// In the sell grid a favorite is dimmed to 0.2, and tapping it adds nothing to the
			// sell list.
			Assert.Equal(0.2f, game.Alpha(iCell));
			game.Tap(iCell);
			Assert.Equal(0, InfoMyChar.GetSellListCount());
		}

		[Fact]
		public void SellRemovesThePicksAndPaysThePriceShown()
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Sell");
			game.Tap(0);   // the representative in party 1: refused
			game.Tap(1);
			game.Tap(2);
			// Picks are marked with their pick order, icon_sell_1 then icon_sell_2, while the
			// refused cell keeps "".
			Assert.Equal(new[] { "", "icon_sell_1", "icon_sell_2" }, Enumerable.Range(0, 3).Select(game.Mark));
			game.Play("click " + Units.Base + "Panel_Inventory/SelectOptionWnd/Btn_Sell");
			game.Wait(1);
			string Confirm = Units.Base + "Inventory_Sell(Clone)/Panel_Confirm/Confirm_Base/";
			Assert.Equal("You will receive 800 Gold.", game.Label(Confirm + "Label_Text2"));   // Lv.3 and Lv.5, 100 a level

			int iGold = Account.Gold;
			game.Play("click " + Confirm + "Btn_OK");
			game.Wait(2);
			// The given robots hold slots 2, 3 and 4, after the starting robot's slot 1. Selling
			// cells 1 and 2 therefore sends slots 2;3 and leaves keys 1 and 4.
			Assert.EndsWith("&slot_index=2;3&gold=800", Units.LastRequest(m_Server, "sell/user_monster"));
			Assert.Equal(iGold + 800, Account.Gold);
			Assert.Equal(new long[] { 1, 4 }, Account.Robots.Keys);
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0016" }, Enumerable.Range(0, 2).Select(game.Icon));
			// The client's gold must match the server's after the sale.
			Assert.Equal(iGold + 800, InfoMyChar.Info_iGold);
		}

		[Fact]
		public void PowerUpFeedsTheMaterialsToTheBase()
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Power Up");
			// Popup button 1 on cell 3 makes robot 16, in slot 4, the base. Btn_Select then
			// reopens the grid so cells 1 and 2 can be chosen as materials.
			game.PopupButton(3, 1);
			string LevelUp = Units.Base + "Inventory_LevelUp(Clone)/Inventory_LevelUp/";
			game.Play("click " + LevelUp + "Btn_Select");
			game.Wait(1);
			game.Tap(1);
			game.Tap(2);
			game.Play("click " + Units.Base + "Panel_Inventory/SelectOptionWnd/Btn_OK");
			game.Wait(1);
			// exp: Lv.3 same colour x1.5 + Lv.5 = 45 + 50; gold: base Lv.10 x 100 x 2 materials
			Assert.Equal("95", game.Label(LevelUp + "Label_ExpGet"));
			// The label ends with the gold cost, written with a thousands separator as 2,000.
			Assert.EndsWith("2,000", game.Label(LevelUp + "Label_ExpData"));

			int iExp = Account.Robots[4].Exp, iGold = Account.Gold;
			game.Play("click " + LevelUp + "Btn_Start");
			game.Wait(5);
			// The materials go as used_monster 2;3 and disappear from the account, leaving keys 1
			// and 4, while the base keeps slot 4.
			Assert.EndsWith("&base_monster=4&used_monster=2;3&gold=2000&exp=95&skill_max=8&leader=0", Units.LastRequest(m_Server, "reinforce/user_monster"));
			Assert.Equal(new long[] { 1, 4 }, Account.Robots.Keys);
			Assert.Equal(iGold - 2000, Account.Gold);
			// Only a gain of at least 95 exp is checked. The client's copy of the base must then
			// match the server's exp and show its level in the level-up log.
			Assert.True(Account.Robots[4].Exp >= iExp + 95);
			_TInventoryRobot tBase = InfoMyChar.GetRobotData(InfoMyChar.GetSlotIndexByServerIndex(4));
			Assert.Equal(Account.Robots[4].Exp, tBase.m_iEXP);
			Assert.Equal(tBase.m_iLevel.ToString(), game.Label(Units.Base + "PanelMainBackGround/LevelUp_Log(Clone)/LevelUp_Log_Base/LevelUp_Main/Label_Lv"));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void EvolveReplacesTheRobot()
		{
			// Gold 5000 covers the 2000 cost and leaves 3000. Robot 1 at Lv.20 takes slot 2 and
			// robot 21 at Lv.1 takes slot 3, so cell 1 is the base and cell 2 the material.
			var game = Units.Start(m_Fixture, a => a.Gold = 5000, 1, 20, 21, 1);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Evolve");
			Assert.Equal(0.2f, game.Alpha(2));   // the material has nothing to evolve into
			game.PopupButton(1, 1);
			string Upgrade = Units.Base + "Inventory_Upgrade(Clone)/Inventory_Upgrade/";
			Assert.Equal("robo_icon_0021", game.Find(Upgrade + "Resource/0").GetComponent<UISprite>().spriteName);
			Assert.Equal("2000", game.Label(Upgrade + "Resource/Label_Price"));
			game.Play("click " + Units.Base + "Inventory_Upgrade(Clone)/Btn_Start");
			game.Wait(8);
			// The base keeps slot 2, now holding robot index 2, and slot 3 is removed on both
			// sides. GetSlotIndexByServerIndex gives -1 for a slot the client no longer holds.
			Assert.EndsWith("&base_monster=2&used_monster=3&evolved_monster=2&gold=2000&leader=0", Units.LastRequest(m_Server, "evolve/user_monster"));
			Assert.Equal(2, Account.Robots[2].Index);
			Assert.False(Account.Robots.ContainsKey(3));
			Assert.Equal(3000, Account.Gold);
			Assert.Equal("robo_0002", game.Find(Units.Base + "Panel_GetItem/Egg/Sprite_Robo").GetComponent<UISprite>().spriteName);
			Assert.Equal(2, InfoMyChar.GetRobotData(InfoMyChar.GetSlotIndexByServerIndex(2)).m_iRobotIndex);
			Assert.Equal(-1, InfoMyChar.GetSlotIndexByServerIndex(3));
			Assert.Empty(Host.Exceptions);
		}
		[Fact]
		public void TeamSettingFillsThePartyWithinItsCostAndSavesIt()
		{
			var game = Units.Start(m_Fixture, null, 5, 3, 17, 10, 17, 10);
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Team Setting");
			string Party = Units.Base + "PanelMainBackGround/TeamSetting(Clone)/Main/TeamSetting_Party(Clone)";
			// Each party slot is opened by sending OnChildClick to the party object, then a cell's
			// popup button 1 fills it. Cell 1 (robot 5, slot 2) goes to the first slot and cell 2
			// (the first robot 17, slot 3) to the second.
			game.Play("send " + Party + " OnChildClick Sprite_Unit1");
			game.Wait(1);
			game.PopupButton(1, 1);
			game.Play("send " + Party + " OnChildClick Sprite_Unit2");
			game.Wait(1);
			game.PopupButton(2, 1);
			Assert.Equal("Lv.3\nCost 3", game.Label(Party + "/Level_02"));
			Assert.Equal("Leader Skill: Battle Spirit", game.Label(Party + "/Label_LeaderSkillTitle"));
			Assert.Equal("[000000]21/26", game.Label(Party + "/Label_Cost"));   // 3 + 3 + 10 and the battleship's 5
			game.Play("send " + Party + " OnChildClick Sprite_Unit3");
			game.Wait(1);
			// With 21 of 26 used, the second cost-10 robot is dimmed and tapping it opens no
			// popup.
			Assert.Equal(0.2f, game.Alpha(3));   // a second cost-10 robot would go over
			game.Tap(3);
			Assert.False(game.Active(Units.Popup));

			// The team is sent only when the page is left through the main button. Party 1 holds
			// the representative's slot 1 as leader, then slots 2 and 3, with the rest 0.
			game.Play("click " + Units.Base + "Panel_MainButton/MainButton/MainButton/2Monster");
			game.Wait(2);
			Assert.Contains("&leader_1=1&sub_1_1=2&sub_1_2=3&sub_1_3=0&sub_1_4=0&leader_2=0", Units.LastRequest(m_Server, "set/team"));
			Assert.Equal(new long[] { 1, 2, 3, 0, 0 }, Enumerable.Range(0, 5).Select(j => Account.Teams[0, j]));

			// reset empties the party but its leader
			game.Play("send " + Units.List + " OnClick 1");
			// Sending OnClick 1 to the list reopens team setting, and the title's right button
			// then shows the reset popup.
			game.Wait(2);
			game.Play("click " + Units.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.Wait(1);
			game.Play("click " + Units.Base + "PanelMainBackGround/TeamSetting(Clone)/ResetPopup/Sprite_Btn_OK");
			game.Wait(1);
			Assert.Equal("", game.Label(Party + "/Level_02"));
			game.Play("click " + Units.Base + "Panel_MainButton/MainButton/MainButton/2Monster");
			game.Wait(2);
			// After the reset, only the leader's slot 1 is left in party 1 on the server.
			Assert.Equal(new long[] { 1, 0, 0, 0, 0 }, Enumerable.Range(0, 5).Select(j => Account.Teams[0, j]));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void OperatorIsBoughtWithGemsAndSelected()
		{
			// 40 gems cover one operator at 30 but not a second.
			var game = Units.Start(m_Fixture, a => a.Gem = 40);
			game.Menu("3Shop", ELobbyType.eLobbyType_Shop, "Operator");
			string Op = Units.Base + "Operator(Clone)";
			// Pick selects operator i in the list and clicks the first button of its popup. That
			// button buys an operator that is not owned and selects one that is.
			Action<int> Pick = i => { game.Play("send " + Op + " OnClick " + i); game.Wait(1); game.Play("click " + Op + "/Panel_Popup_Menu/Popup_Menu/Btn_1/Sprite1"); game.Wait(1); };
			Pick(2);
			Assert.Equal("30", game.Label(Op + "/Panel_Popup_Confirm/Popup_Confirm/Label_Price"));
			game.Play("click " + Op + "/Panel_Popup_Confirm/Popup_Confirm/Sprite_OK");
			game.Wait(2);
			// The account starts with operator 1. The bought operator 2 is added, and the gems
			// fall from 40 to 10 on both server and client.
			Assert.Equal(new[] { 1, 2 }, Account.Operators);
			Assert.Equal(10, Account.Gem);
			Assert.Equal(10, InfoMyChar.Info_iGem);
			Pick(1);   // owned: select it as captain, saved when the page closes
			game.Play("click " + Units.Base + "Panel_MainButton/MainButton/MainButton/2Monster");
			game.Wait(2);
			// The captain choice is sent as set_pilot only when the page is left.
			Assert.EndsWith("&index=1", Units.LastRequest(m_Server, "set_pilot/pilot"));
			Assert.Equal(1, Account.Pilot);

			game.Menu("3Shop", ELobbyType.eLobbyType_Shop, "Operator");
			Pick(3);
			game.Play("click " + Op + "/Panel_Popup_Confirm/Popup_Confirm/Sprite_OK");
			game.Wait(1);
			// With 10 gems operator 3 cannot be bought, so the game offers the shop and the
			// operator list stays unchanged.
			Assert.Equal("You do not have enough Gems. Visit the shop?", game.Label(Units.Base + "Panel_MessageBox/Use_Gem/Label_Context"));
			Assert.Equal(new[] { 1, 2 }, Account.Operators);
		}

		[Fact]
		public void BattleshipIsChosenWhenUnlocked()
		{
			var game = Units.Start(m_Fixture, a => a.Exp = 100);   // rank 5
			game.Menu("2Monster", ELobbyType.eLobbyType_Robot, "Battleship");
			UILabel[] ranks = game.Find(Units.List + "/Item_Base").GetComponentsInChildren<UILabel>().Where(l => l.name == "Label_Rank").Reverse().ToArray();   // the list holds the last ship first
			Assert.Equal(new[] { "Rank 1", "Rank 5", "Rank 10", "Rank 15", "Rank 20", "Rank 25", "Rank 30" }, ranks.Select(l => l.text));
			// Ranks above the account's rank 5 are shown in red, so only the first two ships are
			// unlocked.
			Assert.Equal(new[] { false, false, true, true, true, true, true }, ranks.Select(l => l.color == Color.red));
			string Ship = Units.Base + "Panel_MessageBox/BattleShip_Popup(Clone)/";
			int iMark = m_Server.Requests.Count;
			// The list numbers its items from the end: with seven ships, OnClick i opens ship 7 -
			// i, so 4 opens the third ship and 5 the second.
			game.Play("send " + Units.List + " OnClick 4");   // the third ship: rank 10
			game.Wait(1);
			Assert.Equal("Unlocks at rank 10", game.Label(Ship + "Menu1"));
			game.Play("click " + Ship + "Btn1");
			game.Play("send " + Units.List + " OnClick 5");   // the second ship: rank 5
			game.Wait(1);
			Assert.Equal("Seres", game.Label(Ship + "Label_Title"));
			game.Play("click " + Ship + "Btn1");
			game.Wait(2);
			string strShip = "/set_ship/pilot/murodem/?token=" + PacketParser.m_strToken + "&index=";
			// Btn1 on the locked ship sends no request, so exactly one set_ship request is
			// expected after the mark, for ship 10001.
			Assert.Equal(new[] { strShip + "10001" }, m_Server.Requests.Skip(iMark).Where(r => r.StartsWith(strShip)));
			Assert.Equal(10001, Account.Ship);
			Assert.Equal(10001, InfoMyChar.Info_Ship);
		}

		[Fact]
		public void RobotBookShowsTheRobotsOwned()
		{
			var game = Units.Start(m_Fixture, null, 5, 3);
			game.Menu("6Etc", ELobbyType.eLobbyType_ETC, "Robot Book");
			// Owned robots show their own icon and the rest show robo_icon_9999.
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_9999", "robo_icon_0005", "robo_icon_9999" }, Enumerable.Range(0, 4).Select(game.Icon));
			Assert.Equal("No.3", game.Label(Units.Cells + "2/Base/Text"));
			game.Tap(2);
			game.Wait(1);
			Assert.Equal("Aqua", game.Label(Units.Info + "RoboInfo_Base/RoboInfo0/RoboInfo_Text_Base/Label_Robot_Name"));
			// The book is also kept in a RobotBook file in the data folder, read here line by
			// line.
			Assert.Contains("3\t2", File.ReadAllLines(Path.Combine(game.DataPath, "RobotBook")));
		}
	}
}
