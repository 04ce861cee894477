// Gacha jobs: the friend-point, rare, ticket and zeta-ticket capsules from the capsule menu (bottom
// button 4). The server stand-in draws from Text/gacha; the machine's lever is turned with the mouse as a player does.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class GachaTests
	{
		const string Box = Units.Base + "Panel_MessageBox/Gacha_MessageBox_v2/", Box1 = Units.Base + "Panel_MessageBox/Gacha_MessageBox/";
		const string Machine = Units.Base + "Panel_Animation/Gacha(Clone)/Base/", GetItem = Units.Base + "Panel_GetItem/";
		readonly ServerFixture m_Fixture;
		public GachaTests(ServerFixture fixture) { m_Fixture = fixture; }
		GameServer.Account Account { get { return m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)); } }

		// Drags the machine's lever a full turn clockwise around its hub, then lets go.
		internal static void TurnLever(Game game)
		{
			Vector3 c = new Vector3(Screen.width / 2f, Screen.height / 2f) + game.Find(Machine + "Lever").transform.localPosition * Info.fScaleRate;
			float r = 80 * Info.fScaleRate;
			System.Action<int> At = d => game.Play(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", c.x + r * Mathf.Cos(d * Mathf.Deg2Rad), c.y + r * Mathf.Sin(d * Mathf.Deg2Rad)));
			At(0);
			game.Play("press " + Machine + "Lever/Lever true");
			for (int d = 15; d <= 420; d += 15) { At(-d); game.Wait(0.1f); }
			game.Play("press " + Machine + "Lever/Lever false");
			game.Wait(3);
		}

		static string Drawn(Game game) { return game.Find(GetItem + "Egg/Sprite_Robo").GetComponent<UISprite>().spriteName; }

		// The result's robot info (a touch once the capsule has opened), then back to the capsule dialog.
		internal static string ShowAndClose(Game game)
		{
			string Name = Units.Info + "RoboInfo_Base/RoboInfo0/RoboInfo_Text_Base/Label_Robot_Name";
			Assert.True(game.WaitFor(() =>
			{
				if (game.Active(GetItem + "SpriteBackGround") && !game.Find(GetItem + "Egg").GetComponent<Lobby_Egg_GetItem>().m_bAnimation) game.Play("click " + GetItem + "SpriteBackGround");
				return game.Active(Name) && Lobby_RoboInfo_v2.m_bIsShow;
			}, 20), "the drawn robot's info never showed");
			string strName = game.Label(Name);
			Units.CloseInfo(game);
			return strName;
		}

		[Fact]
		public void FriendCapsuleDrawsARobotForFriendPoints()
		{
			var game = Units.Start(m_Fixture, a => a.FriendPoint = 300);
			game.Menu("4Egg", ELobbyType.eLobbyType_Capsule, "Friend Capsule");
			Assert.Equal("Friend Points: 300", game.Label(Box + "Label_Get"));
			game.Play("click " + Box + "OK_Normal");
			game.Wait(2);
			Assert.EndsWith("&&gacha_num=1", Units.LastRequest(m_Fixture.Server, "gacha/helper"));
			GameServer.Robot r = Account.Robots.Values.Last();
			Assert.Equal(100, Account.FriendPoint);
			Assert.Equal(100, InfoMyChar.Info_iFriendPoint);

			TurnLever(game);
			Assert.Equal("robo_" + r.Index.ToString("0000"), Drawn(game));
			Assert.Equal(StringManager.GetGameString(1000000 + r.Index), ShowAndClose(game));
			Assert.True(InfoMyChar.GetSlotIndexByServerIndex(r.Slot) >= 0);

			// 100 points are too few: the dialog stays, nothing is sent
			int iSent = m_Fixture.Server.Requests.Count;
			game.Play("click " + Box + "OK_Normal");
			game.Wait(1);
			Assert.Equal(iSent, m_Fixture.Server.Requests.Count);
			Assert.Equal("Friend Points: 100", game.Label(Box + "Label_Get"));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void RareCapsuleTakesGemsForOneAndForTenPlusOne()
		{
			var game = Units.Start(m_Fixture, a => a.Gem = 60);
			game.Menu("4Egg", ELobbyType.eLobbyType_Capsule, "Rare Capsule");
			game.Play("click " + Box + "OK");
			game.Wait(2);
			Assert.EndsWith("&gacha_type=2&gacha_num=1", Units.LastRequest(m_Fixture.Server, "consume_gem/gacha"));
			Assert.Equal(55, Account.Gem);
			TurnLever(game);
			Assert.Equal("robo_" + Account.Robots.Values.Last().Index.ToString("0000"), Drawn(game));
			ShowAndClose(game);

			int iSent = m_Fixture.Server.Requests.Count;
			game.Play("click " + Box + "OK2");
			game.Play("click " + Box + "NoticeGacha/Sprite_Btn_OK");
			game.Play("click " + Box + "NoticeGacha/Sprite_Btn_OK");   // a second tap while the box slides away starts nothing
			game.Wait(2);
			Assert.Single(m_Fixture.Server.Requests.Skip(iSent), r => r.StartsWith("/consume_gem/gacha/"));
			Assert.EndsWith("&gacha_type=2&gacha_num=10", Units.LastRequest(m_Fixture.Server, "consume_gem/gacha"));
			Assert.Equal(5, Account.Gem);
			Assert.Equal(13, Account.Robots.Count);   // the starter, one, then eleven
			var drawn = Account.Robots.Values.Skip(2).Select(x => "robo_" + x.Index.ToString("0000")).ToList();
			TurnLever(game);
			var shown = drawn.Select(x => { Assert.True(game.WaitFor(() => game.Active(GetItem + "Egg"), 20)); string s = Drawn(game); ShowAndClose(game); return s; }).ToList();
			Assert.Equal(drawn, shown);
			Assert.Equal(13, InfoMyChar.GetInventoryRobotCount());

			// 5 gems are too few for ten: the gem market is offered
			game.Play("click " + Box + "OK2");
			game.Wait(1);
			Assert.Equal("You do not have enough Gems. Visit the shop?", game.Label(Units.Base + "Panel_MessageBox/Use_Gem/Label_Context"));
			game.Play("click " + Units.Base + "Panel_MessageBox/Use_Gem/Sprite_Btn_OK");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_GemMarket), 10));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void FullInventoryOffersSlotsBeforeTheCapsules()
		{
			var game = Units.Start(m_Fixture, a => { a.FriendPoint = 200; a.Gem = 1; a.InvenMax = 2; }, 5, 1);
			game.Menu("4Egg", ELobbyType.eLobbyType_Capsule, "Friend Capsule");
			game.Play("click " + Box + "OK_Normal");
			game.Wait(2);
			TurnLever(game);
			ShowAndClose(game);
			Assert.Equal(3, InfoMyChar.GetInventoryRobotCount());   // one over the 2 slots

			game.Play("click " + Units.Base + "Panel_MainButton/MainButton/MainButton/4Egg");
			game.Wait(1);
			string Over = Units.Base + "Panel_MessageBox/InvenOverBase/";
			Assert.Equal(StringManager.GetGameString(733), game.Label(Over + "Label_Context_1"));
			game.Play("click " + Over + "Btn_1");   // buy slots
			game.Wait(1);
			game.Play("click " + Units.Base + "Panel_MessageBox/Use_Gem/Sprite_Btn_OK");
			game.Wait(2);
			Assert.NotNull(Units.LastRequest(m_Fixture.Server, "consume_gem/inven_max"));
			Assert.Equal(7, Account.InvenMax);
			Assert.Equal(7, InfoMyChar.GetMaxInventorySize());
			Assert.False(InfoMyChar.GetIsOverInventory());
		}

		// A draw from the older dialog (special, ticket, zeta ticket): its button, the request, the lever, the robot shown.
		GameServer.Robot DrawFromBox1(Game game, string strButton, string strCommand)
		{
			game.Play("click " + Box1 + strButton);
			game.Wait(2);
			Assert.NotNull(Units.LastRequest(m_Fixture.Server, strCommand));
			GameServer.Robot r = Account.Robots.Values.Last();
			TurnLever(game);
			Assert.Equal("robo_" + r.Index.ToString("0000"), Drawn(game));
			ShowAndClose(game);
			return r;
		}

		// The server's start offers the ticket row (its ticket period, 212, from Text/ServerSchedule).
		[Fact]
		public void TicketAndZetaTicketCapsulesTakeATicketEach()
		{
			var game = Units.Start(m_Fixture, a => { a.Ticket = 1; a.ZetaTicket = 1; });
			game.Menu("4Egg", ELobbyType.eLobbyType_Capsule, "Capsule Ticket");
			Assert.Equal("Tickets: 1", game.Label(Box1 + "Label_Get"));
			DrawFromBox1(game, "OK_Ticket", "gacha/ticket");
			Assert.Equal(0, Account.Ticket);
			Assert.Equal(0, InfoMyChar.Info_iTicket);
			game.Play("click " + Box1 + "OK_Ticket");   // none left
			game.Wait(1);
			Assert.Equal("You have no capsule tickets.", game.Label(Units.Base + "Panel_MessageBox/Use_Gem/Label_Context"));
			game.Play("click " + Units.Base + "Panel_MessageBox/Use_Gem/Sprite_Btn_Cancel");
			game.Wait(1);

			// the menu lists no zeta row (410004's special-event branch skips the next id): the player's message is the row's call
			game.Play("send LobbyManager OnContextClick 410005");
			game.Wait(2);
			Assert.Equal("Z tickets: 1", game.Label(Box1 + "Label_Get"));
			DrawFromBox1(game, "OK_ZetaTicket", "gacha/zeta_ticket");
			Assert.Equal(0, Account.ZetaTicket);
			Assert.Equal(0, InfoMyChar.Info_iZetaTicket);
			Assert.Empty(Host.Exceptions);
		}

		// The shipped special capsule event (301, gacha type 3) adds its row with the event's title; a god pass (type 2, event 21) marks the rare row.
		[Fact]
		public void EventsOfferTheSpecialCapsuleAndMarkTheGodPass()
		{
			GameServer.Game server = m_Fixture.Server.Game;
			var pGodPass = new System.Collections.Generic.Dictionary<string, object> { { "gacha_type", 2 }, { "event_type", 21 }, { "event_sub_type", 0 }, { "start_ts", GameServer.Game.Now() - 86400000L }, { "end_ts", GameServer.Game.Now() + 86400000L } };
			lock (server.Lock) server.GachaEvents.Add(pGodPass);
			try
			{
				var game = Units.Start(m_Fixture, a => a.Gem = 5);
				game.Tab("4Egg", ELobbyType.eLobbyType_Capsule);
				Transform rows = game.Find(Units.List + "/Item_Base").transform;
				Assert.Contains(Enumerable.Range(0, rows.childCount).Select(rows.GetChild), r => r.Find("Title").GetComponent<UILabel>().text == "Rare Capsule" && r.Find("GodPassIcon(Clone)") != null);
				game.Row("Special Capsule");
				game.Wait(1);
				Assert.Equal("Draw a robot from the special lineup.", game.Label(Box1 + "Label_Text"));
				DrawFromBox1(game, "OK_Special", "consume_gem/gacha");
				Assert.EndsWith("&gacha_type=3&gacha_num=1", Units.LastRequest(m_Fixture.Server, "consume_gem/gacha"));
				Assert.Equal(0, Account.Gem);
				Assert.Equal(1, Account.CapsuleSpecial);
				Assert.Empty(Host.Exceptions);
			}
			finally { lock (server.Lock) server.GachaEvents.Remove(pGodPass); }
		}
	}
}
