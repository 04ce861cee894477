// Robot (unit) jobs (notes C): storage and sort, the robot popup and info, favorites, sell, power up, evolve, teams,
// operators, battleships and the robot book, from the robot menu (bottom button 2) and the shop and ETC menus.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A returning player in the lobby with the robots the test gives the account, driven through the lobby's parts.
	public static class Lobby
	{
		public const string Base = "LobbyManager/Main/Camera/Anchor_Lobby/";
		public const string List = Base + "Panel_List", Cells = Base + "Panel_Inventory/Inventory_Center/Inventory_Base/";
		public const string Popup = Base + "Panel_MessageBox/Inventory_Popup(Clone)/Base/", Info = Base + "Prefab_RoboInfo(Clone)/Panel/Base/";

		// A new account that finished the tutorial, given the robots (index, level) and set up by `setup`, logged in again.
		public static Game Start(GameServer.Server server, Action<GameServer.Account> setup = null, params int[] robots)
		{
			var game = Flows.NewAccount(new Game());
			game.Play("quit");
			GameServer.Account a = server.Account(long.Parse(InfoMyChar.Info_UID));
			a.CapsuleRare = 1;
			for (int i = 0; i + 1 < robots.Length; i += 2) Give(server, a, robots[i], robots[i + 1]);
			if (setup != null) setup(a);
			return Home(Flows.LoginToLobby(new Game(game.DataPath)));
		}

		public static GameServer.Robot Give(GameServer.Server server, GameServer.Account a, int iIndex, int iLevel)
		{
			var r = new GameServer.Robot { Slot = a.NextSlot++, Index = iIndex, Exp = GameServer.Tables.RobotExp(iLevel, server.Tables.Robots[iIndex].ExpType) };
			a.Robots[r.Slot] = r;
			return r;
		}

		// Closes the notice and the login bonuses the first visit shows, up to the colony list.
		public static Game Home(Game game)
		{
			string[] boxes = { "MessageBox(Clone)/Base/Btn_OK/Btn_OK", "LogIn_Bonus_Beginer(Clone)/Panel_LogIn_Bonus/BackGround_Base/Button_OK/Sprite_OK", "LogIn_Bonus(Clone)/Panel_LogIn_Bonus/Background_Base/Button_OK" };
			Assert.True(game.WaitFor(() =>
			{
				foreach (string b in boxes) if (game.Active(Base + "Panel_MessageBox/" + b)) { game.Play("click " + Base + "Panel_MessageBox/" + b); return false; }
				return UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Size;
			}, 60), "the lobby's first page never opened");
			game.Wait(1);
			return game;
		}

		// A bottom button (2Monster, 3Shop, 4Egg, 6Etc), then the row of its menu (the rows report their place in the list).
		public static void Menu(this Game game, string strButton, int iRow)
		{
			game.Play("click " + Base + "Panel_MainButton/MainButton/MainButton/" + strButton);
			game.Wait(2);
			game.Play("send " + List + " OnClick " + iRow);
			game.Wait(2);
		}

		public static void Tap(this Game game, int iCell) { game.Play("click " + Cells + iCell + "/Base/Sprite"); game.Wait(0.5f); }
		public static string Icon(this Game game, int iCell) { return game.Find(Cells + iCell + "/Base/Sprite").GetComponent<UISprite>().spriteName; }
		public static float Alpha(this Game game, int iCell) { return game.Find(Cells + iCell + "/Base/Sprite").GetComponent<UISprite>().alpha; }
		public static string Mark(this Game game, int iCell)
		{
			GameObject go = game.Find(Cells + iCell + "/Base/Sprite_Mark");
			return go != null && go.activeSelf ? go.GetComponent<UISprite>().spriteName : "";
		}
		// The robot a cell shows, by its server slot.
		public static long Slot(int iCell) { return InfoMyChar.GetRobotData(InfoMyChar.ConvertSlotIndexToSort(iCell)).m_lServerIndex; }

		public static void Popup1(this Game game, int iCell, int iButton)
		{
			game.Tap(iCell);
			game.Play("click " + Popup + "Button_" + (iButton - 1) + "/Menu" + iButton);
			game.Wait(2);
		}

		public static string LastRequest(GameServer.Server server, string strCommand) { return server.Requests.LastOrDefault(r => r.StartsWith("/" + strCommand + "/")); }
	}

	[Collection("Game")]
	public class UnitTests
	{
		readonly GameServer.Server m_Server;
		public UnitTests(ServerFixture fixture) { m_Server = fixture.Server; }
		GameServer.Account Account { get { return m_Server.Account(long.Parse(InfoMyChar.Info_UID)); } }

		[Fact]
		public void StorageShowsEachRobotAndSortsThem()
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", 5);
			Assert.Equal("Owned: 4/50", game.Label(Lobby.Base + "Panel_Inventory/HaveNum/Label_Num"));
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0005", "robo_icon_0013", "robo_icon_0016", "robo_icon_0000" }, Enumerable.Range(0, 5).Select(game.Icon));
			Assert.Equal("Lv.10", game.Label(Lobby.Cells + "3/Base/Text"));

			game.Play("click " + Lobby.Base + "PanelMainBackGround/Title(Clone)/_TitleRight");
			game.Wait(1);
			game.Play("click " + Lobby.Base + "Panel_Inventory/SortMenu/Sprite_Btn_04");
			game.Wait(1);
			// by attack, strongest first; the representative keeps the first cell
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0016", "robo_icon_0013", "robo_icon_0005" }, Enumerable.Range(0, 4).Select(game.Icon));
			Assert.Equal(InfoMyChar.GetRobotData(InfoMyChar.ConvertSlotIndexToSort(1)).GetLevelAtk(true).ToString(), game.Label(Lobby.Cells + "1/Base/Text"));
			Assert.Equal(EInventory_Sort.By_Atk, (EInventory_Sort)RUtil.GetInventorySort());
			Assert.Empty(Host.Exceptions);
		}

		// Every sort option orders as InfoMyChar's rules say: party and favorites ahead, then the option's key.
		[Theory]
		[InlineData(EInventory_Sort.By_Rare, new[] { 1, 16, 2, 5 })]
		[InlineData(EInventory_Sort.By_Hp, new[] { 1, 16, 2, 5 })]
		[InlineData(EInventory_Sort.By_GetTime, new[] { 1, 5, 2, 16 })]
		[InlineData(EInventory_Sort.By_Attribute, new[] { 1, 2, 5, 16 })]
		public void SortOptionsOrderTheCells(EInventory_Sort eSort, int[] robots)
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 2, 5, 16, 10);
			game.Menu("2Monster", 5);
			game.Play("click " + Lobby.Base + "PanelMainBackGround/Title(Clone)/_TitleRight");
			game.Wait(1);
			game.Play("click " + Lobby.Base + "Panel_Inventory/SortMenu/Sprite_Btn_" + ((int)new[] { 1, 2, 3, 4, 5, 6, 7, 8, 11, 10, 9 }[(int)eSort]).ToString("00"));
			game.Wait(1);
			Assert.Equal(robots.Select(r => "robo_icon_" + r.ToString("0000")), Enumerable.Range(0, 4).Select(game.Icon));
		}

		[Fact]
		public void PopupShowsTheRobotAndSetsTheRepresentative()
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 16, 10);
			game.Menu("2Monster", 5);
			game.Tap(2);
			Assert.Equal("Tidal", game.Label(Lobby.Popup + "Label_Title"));
			Assert.Equal("10\n1\n957\n218\n95", game.Label(Lobby.Popup + "Label_Data"));
			game.Play("click " + Lobby.Popup + "Button_1/Menu2");
			game.Wait(2);
			Assert.Equal("Tidal", game.Label(Lobby.Info + "RoboInfo_Base/RoboInfo0/RoboInfo_Text_Base/Label_Robot_Name"));
			Assert.StartsWith("Skill: ", game.Label(Lobby.Info + "RoboInfo_Base/RoboInfo1/RoboInfo_Text_Base/Label_ASkill_Title"));
			Assert.StartsWith("Leader Skill: ", game.Label(Lobby.Info + "RoboInfo_Base/RoboInfo1/RoboInfo_Text_Base/Label_LSkill_Title"));
			game.Play("click " + Lobby.Info + "RoboInfo_TitleLeft_Base/Sprite_Back");
			game.Wait(2);

			long lSlot = Lobby.Slot(2);
			game.Popup1(2, 4);
			Assert.Equal("/set/leader/murodem/" + InfoMyChar.Info_UID + "?slot_index=" + lSlot, Lobby.LastRequest(m_Server, "set/leader"));
			Assert.Equal(lSlot, Account.Leader);
			Assert.Equal("robo_icon_0016", game.Icon(0));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void FavoriteIsKeptLocallyAndLeftOutOfSale()
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 13, 5);
			game.Menu("2Monster", 5);
			game.Popup1(1, 1);
			Assert.Equal("star_white", game.Mark(1));
			long lSlot = Lobby.Slot(1);
			Assert.Contains("\t" + lSlot, File.ReadAllText(Path.Combine(game.DataPath, "MyFavorite")));

			game.Play("quit");
			game = Lobby.Home(Flows.LoginToLobby(new Game(game.DataPath)));
			game.Menu("2Monster", 4);
			int iCell = Enumerable.Range(0, 3).First(i => Lobby.Slot(i) == lSlot);
			Assert.Equal("star_white", game.Mark(iCell));
			Assert.Equal(0.2f, game.Alpha(iCell));
			game.Tap(iCell);
			Assert.Equal(0, InfoMyChar.GetSellListCount());
		}

		[Fact]
		public void SellRemovesThePicksAndPaysThePriceShown()
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", 4);
			game.Tap(0);   // the representative in party 1: refused
			game.Tap(1);
			game.Tap(2);
			Assert.Equal(new[] { "", "icon_sell_1", "icon_sell_2" }, Enumerable.Range(0, 3).Select(game.Mark));
			game.Play("click " + Lobby.Base + "Panel_Inventory/SelectOptionWnd/Btn_Sell");
			game.Wait(1);
			string Confirm = Lobby.Base + "Inventory_Sell(Clone)/Panel_Confirm/Confirm_Base/";
			Assert.Equal("You will receive 800 Gold.", game.Label(Confirm + "Label_Text2"));   // Lv.3 and Lv.5, 100 a level

			int iGold = Account.Gold;
			game.Play("click " + Confirm + "Btn_OK");
			game.Wait(2);
			Assert.EndsWith("?slot_index=2;3&gold=800", Lobby.LastRequest(m_Server, "sell/user_monster"));
			Assert.Equal(iGold + 800, Account.Gold);
			Assert.Equal(new long[] { 1, 4 }, Account.Robots.Keys);
			Assert.Equal(new[] { "robo_icon_0001", "robo_icon_0016" }, Enumerable.Range(0, 2).Select(game.Icon));
			Assert.Equal(iGold + 800, InfoMyChar.Info_iGold);
		}

		[Fact]
		public void PowerUpFeedsTheMaterialsToTheBase()
		{
			var game = Lobby.Start(m_Server, null, 5, 3, 13, 5, 16, 10);
			game.Menu("2Monster", 2);
			game.Popup1(3, 1);
			string LevelUp = Lobby.Base + "Inventory_LevelUp(Clone)/Inventory_LevelUp/";
			game.Play("click " + LevelUp + "Btn_Select");
			game.Wait(1);
			game.Tap(1);
			game.Tap(2);
			game.Play("click " + Lobby.Base + "Panel_Inventory/SelectOptionWnd/Btn_OK");
			game.Wait(1);
			// exp: Lv.3 same colour x1.5 + Lv.5 = 45 + 50; gold: base Lv.10 x 100 x 2 materials
			Assert.Equal("95", game.Label(LevelUp + "Label_ExpGet"));
			Assert.EndsWith("2,000", game.Label(LevelUp + "Label_ExpData"));

			int iExp = Account.Robots[4].Exp, iGold = Account.Gold;
			game.Play("click " + LevelUp + "Btn_Start");
			game.Wait(5);
			Assert.EndsWith("?base_monster=4&used_monster=2;3&gold=2000&exp=95&skill_max=8&leader=0", Lobby.LastRequest(m_Server, "reinforce/user_monster"));
			Assert.Equal(new long[] { 1, 4 }, Account.Robots.Keys);
			Assert.Equal(iGold - 2000, Account.Gold);
			Assert.True(Account.Robots[4].Exp >= iExp + 95);
			_TInventoryRobot tBase = InfoMyChar.GetRobotData(InfoMyChar.GetSlotIndexByServerIndex(4));
			Assert.Equal(Account.Robots[4].Exp, tBase.m_iEXP);
			Assert.Equal(tBase.m_iLevel.ToString(), game.Label(Lobby.Base + "PanelMainBackGround/LevelUp_Log(Clone)/LevelUp_Log_Base/LevelUp_Main/Label_Lv"));
			Assert.True(tBase.m_iLevel > 10);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void EvolveReplacesTheRobot()
		{
			var game = Lobby.Start(m_Server, a => a.Gold = 5000, 1, 20, 21, 1);
			game.Menu("2Monster", 3);
			Assert.Equal(0.2f, game.Alpha(2));   // the material has nothing to evolve into
			game.Popup1(1, 1);
			string Upgrade = Lobby.Base + "Inventory_Upgrade(Clone)/Inventory_Upgrade/";
			Assert.Equal("robo_icon_0021", game.Find(Upgrade + "Resource/0").GetComponent<UISprite>().spriteName);
			Assert.Equal("2000", game.Label(Upgrade + "Resource/Label_Price"));
			game.Play("click " + Lobby.Base + "Inventory_Upgrade(Clone)/Btn_Start");
			game.Wait(8);
			Assert.EndsWith("?base_monster=2&used_monster=3&evolved_monster=2&gold=2000&leader=0", Lobby.LastRequest(m_Server, "evolve/user_monster"));
			Assert.Equal(2, Account.Robots[2].Index);
			Assert.False(Account.Robots.ContainsKey(3));
			Assert.Equal(3000, Account.Gold);
			Assert.Equal("robo_0002", game.Find(Lobby.Base + "Panel_GetItem/Egg/Sprite_Robo").GetComponent<UISprite>().spriteName);
			Assert.Equal(2, InfoMyChar.GetRobotData(InfoMyChar.GetSlotIndexByServerIndex(2)).m_iRobotIndex);
			Assert.Equal(-1, InfoMyChar.GetSlotIndexByServerIndex(3));
			Assert.Empty(Host.Exceptions);
		}
	}
}
