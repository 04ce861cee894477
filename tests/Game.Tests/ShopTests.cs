// Shop jobs: buy gems through the store, spend gems, VIP, coupons, social follow rewards.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class ShopTests
	{
		const string UseGem = LobbyHome.Base + "Panel_MessageBox/Use_Gem/";
		const string Coupon = LobbyHome.Base + "Panel_MessageBox/Static_Coupon(Clone)/Base/Input_Base/";
		readonly ServerFixture m_Fixture;
		public ShopTests(ServerFixture fixture) { m_Fixture = fixture; }

		/// <summary>
		/// This is the server's account for the UID the client is logged in as.
		/// </summary>
		GameServer.Account Account() { return m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)); }
		string Gem(Game game) { return game.Label(LobbyHome.MyInfo + "Text_Gem"); }

		Game Shop(System.Action<GameServer.Account> arrange = null)
		{
			Game game = LobbyHome.Home(m_Fixture, arrange);
			game.Tab("3Shop", ELobbyType.eLobbyType_Shop);
			return game;
		}

		// The first-pay message, then a pack: the store answers unpaid and no gem comes; once the store pays,
		// buy_gem/pay adds the pack on the server and the lobby shows it.
		[Fact]
		public void BuyGems()
		{
			Game game = Shop();
			game.Row("Gem Shop");
			const string first = LobbyHome.Base + "Prefab_MessageBox_Scroll(Clone)/MessageBox_Base/Panel_Back/";
			// The first-purchase message shows on entering the Gem Shop and again when a pack is
			// chosen.
			game.WaitShown(first);
			Assert.Equal("First Purchase Bonus", game.Label(first + "TitleBase/Label_Title"));
			game.Play("click " + first + "ButtonBase/Sprite_Button");
			game.Row("6 Gems (+3 bonus)");
			game.WaitShown(first);
			game.Play("click " + first + "ButtonBase/Sprite_Button");
			Assert.True(LobbyHome.Now(ELobbyType.eLobbyType_GemMarket));
			// While the store does not pay, no gem arrives and no buy_gem/pay is sent with this
			// token.
			Assert.Equal("0", Gem(game));
			Assert.DoesNotContain(m_Fixture.Server.Requests, r => r.StartsWith("/buy_gem/pay/murodem/?token=" + PacketParser.m_strToken));
			InAppManager.m_bTestStorePays = true;
			game.Row("6 Gems (+3 bonus)");
			// The label goes from 0 to 6, and the server counts one payment.
			Assert.True(game.WaitFor(() => Gem(game) == "6", 10));
			Assert.Equal(6, Account().Gem);
			Assert.Equal(1, Account().PayCount);
			Assert.Empty(Host.Exceptions);
		}

		// In battle: a defeat with no gem offers the gem list (IngameGemstoneBuy); a pack goes to the store: unpaid, no gem and no
		// buy_gem/pay; once the store pays, buy_gem/pay adds the pack on the server and the continue offer shows it.
		[Fact]
		public void BuyGemsInBattle()
		{
			Game game = BattleTests.Lobby();
			Ingame_Manager m = BattleTests.Start(game);
			// The server and the client's copy are both set to 0, so the defeat offers the gem
			// list instead of a paid continue.
			Account().Gem = InfoMyChar.Info_iGem = 0;
			const string cont = BattleTests.Anchor + "Panel_Popup/Continue/", list = BattleTests.Anchor + "Panel_Popup/_GemBuy";
			Assert.True(BattleTests.Defeat(game, m, cont + "Text"), "no continue offer");
			System.Func<string, bool> Offer = str => game.Label(cont + "Text") == str && game.Find(cont).transform.localScale == Vector3.one;   // shown in full: it takes touches
			const string gems = "Spend 1 Gem to continue with full HP.\nGems: ";
			Assert.True(game.WaitFor(() => Offer(gems + 0), 5));
			// The same path runs twice: first with the store refusing, then paying.
			foreach (bool bPays in new[] { false, true })
			{
				InAppManager.m_bTestStorePays = bPays;
				game.Play("click " + cont + "101");
				Assert.True(game.WaitFor(() => Offer("You need Gems to continue."), 5));
				game.Play("click " + cont + "101");
				// The row is sent only once the list has been filled.
				Assert.True(game.WaitFor(() => game.Label(list + "/List_Base/Prefeb_GemBar(Clone)/Title") == "1 Gems (+1 bonus)", 10));
				game.Play("send " + list + " OnClick 1");
				// The limit covers the store round trip plus buy_gem/pay.
				Assert.True(game.WaitFor(() => Offer(gems + (bPays ? 6 : 0)), 20), bPays + ": " + game.Label(cont + "Text"));
				Assert.Equal(bPays ? 6 : 0, Account().Gem);
				Assert.Equal(bPays, m_Fixture.Server.Requests.Exists(r => r.StartsWith("/buy_gem/pay/murodem/?token=" + PacketParser.m_strToken)));
				// Renaming the spent list means the next pass's path finds the newly opened list,
				// not this one.
				game.Find(list).name += " (spent)";	// the spent list stays behind, see-through and off screen, where no touch reaches it
			}
			Assert.Empty(BattleTests.Errors());
		}

		// Energy, storage and friend slots for a gem each, through Lobby_Use_Gem; the server takes the gems.
		[Fact]
		public void SpendGems()
		{
			// Three gems pay for the three one-gem purchases. Energy 5 checks that the refill
			// lands on the maximum of 20.
			Game game = Shop(a => { a.Gem = 3; a.Energy = 5; a.FriendMaxBought = 50; });
			int iFriends = InfoMyChar.Info_iMaxFriend;
			foreach (string strRow in new[] { "Refill Stamina", "Expand Storage", "Expand Friends" })
			{
				game.Row(strRow);
				game.Play("click " + UseGem + "Sprite_Btn_OK");
				// A hidden OK button marks the purchase as done, and only then does Cancel close
				// the box.
				Assert.True(game.WaitFor(() => !game.Active(UseGem + "Sprite_Btn_OK"), 10), strRow);
				game.Play("click " + UseGem + "Sprite_Btn_Cancel");
				Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Shop), 10));
			}
			Assert.Equal("20 / 20", game.Label(LobbyHome.MyInfo + "Text_Energy"));
			Assert.Equal(55, InfoMyChar.GetMaxInventorySize());
			// A friend-slot purchase adds 5 slots.
			Assert.Equal(iFriends + 5, InfoMyChar.Info_iMaxFriend);
			Assert.Equal("0", Gem(game));
			Assert.Equal(0, Account().Gem);
			Assert.Equal(20, Account().Energy);
			Assert.Equal(55, Account().InvenMax);
			Assert.Empty(Host.Exceptions);
		}

		// With no gem the box offers the gem market; a full storage offers the slot purchase.
		[Fact]
		public void NoGemGoesToTheGemMarketAndFullStorageOffersSlots()
		{
			// InvenMax 0 makes the storage full at once, so the over-capacity box opens after the
			// notices.
			Game game = LobbyHome.Close(LobbyHome.Enter(m_Fixture, a => a.InvenMax = 0));
			Assert.True(game.WaitFor(() => game.Active(LobbyHome.Base + "Panel_MessageBox/InvenOverBase"), 10));
			game.Play("click " + LobbyHome.Base + "Panel_MessageBox/InvenOverBase/Btn_1");
			Assert.True(game.WaitFor(() => game.Label(UseGem + "Label_Title") == "Expand Storage", 10));
			game.Play("click " + UseGem + "Sprite_Btn_OK");
			Assert.True(game.WaitFor(() => game.Label(UseGem + "Label_Context") == "You do not have enough Gems. Visit the shop?", 10));
			game.Play("click " + UseGem + "Sprite_Btn_OK");
			Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_GemMarket), 10));
			// With no gem, nothing is consumed and consume_gem/inven_max is never sent.
			Assert.Equal(0, Account().InvenMax);
			Assert.DoesNotContain(m_Fixture.Server.Requests, r => r.StartsWith("/consume_gem/inven_max/murodem/?token=" + PacketParser.m_strToken));
			Assert.Empty(Host.Exceptions);
		}

		// A VIP period bought with gems: consume_gem/vip, the server's end time, the info popup and the buff icon.
		[Fact]
		public void BuyVip()
		{
			// Ten gems less the 7-day price of 7 leaves 3.
			Game game = Shop(a => a.Gem = 10);
			game.Row("VIP");
			game.Row("7-day VIP");
			const string vip = LobbyHome.Base + "Panel_AlwaysTop/VIP_Info(Clone)/";
			Assert.Equal("7", game.Label(vip + "Confirm_Base/Popup_Confirm/Purchase_Context/Label_Purchase_Price"));
			game.Play("click " + vip + "Confirm_Base/Popup_Confirm/Button_Purchase/Sprite_Purchase");
			Assert.True(game.WaitFor(() => Gem(game) == "3", 10));
			Assert.Equal(3, Account().Gem);
			// A day is 86400000 ms. The lower bound allows for time that passed between the
			// purchase and this check.
			Assert.InRange(Account().VipEnd - GameServer.Game.Now(), 6 * 86400000L, 7 * 86400000L);
			Assert.Equal(1, Lobby_VIP_Info.m_iVIP_Level);
			Assert.Equal("buff_icon_vip2", game.Find(vip + "Base/Info_VIP/Sprite_Icon_VIP").GetComponent<UISprite>().spriteName);
			game.WaitShown(vip + "Popup_Base");
			// A period just under seven days long reads as "6 days".
			Assert.Equal("6 days", game.Label(vip + "Popup_Base/Popup_Info_VIP/Text_VIP_Left/Label_VIP_Time_Left_Context"));
			Assert.Empty(Host.Exceptions);
		}

		void EnterCoupon(Game game, string strCode)
		{
			game.Play("click " + Coupon + "Sprite_Click");
			game.Play("type " + strCode);
			game.Play("click " + Coupon + "Button/Sprite_Button");
			// The wait lets the server's answer reach the label.
			game.Wait(1f);
		}

		// A typed code, upper-cased, redeemed by static_coupon; the server grants it.
		[Fact]
		public void RedeemCoupon()
		{
			Game game = Shop();
			game.Row("Coupon");
			// The code is typed in lower case and stored on the server in upper case.
			EnterCoupon(game, "robotgem10");
			Assert.Equal("Reward received.", game.Label(Coupon + "Label_Context"));
			Assert.Contains("ROBOTGEM10", Account().Coupons);
			Assert.Equal("10", Gem(game));
			Assert.Empty(Host.Exceptions);
		}

		// Coupon errors: a short code never leaves the client; the server's answers for a used and an unknown code.
		[Fact]
		public void CouponErrors()
		{
			Game game = Shop();
			game.Row("Coupon");
			EnterCoupon(game, "abc");
			// "abc" is too short to send, so no static_coupon request carries this UID.
			Assert.DoesNotContain(m_Fixture.Server.Requests, r => r.StartsWith("/static_coupon/coupon/murodem/" + InfoMyChar.Info_UID));
			EnterCoupon(game, "usedcode99");
			Assert.Equal("This coupon has already been used.", game.Label(Coupon + "Label_Context"));
			game.Play("click " + Coupon + "Button/Sprite_Button");
			EnterCoupon(game, "nosuchcode");
			Assert.Equal("The coupon code is not valid.", game.Label(Coupon + "Label_Context"));
			// Neither rejected code grants a gem.
			Assert.Equal("0", Gem(game));
			Assert.Empty(Host.Exceptions);
		}

		// Each follow item opens its page, sends its event, and is not listed again.
		[Fact]
		public void SocialFollowRewards()
		{
			Game game = Shop();
			// Each entry holds the row title, the social reward ID, and the game string whose text
			// is the page address.
			foreach (string[] s in new[] { new[] { "Facebook", "306", "9206" }, new[] { "Twitter", "307", "9207" }, new[] { "YouTube", "308", "9208" } })
			{
				game.Row(s[0]);
				game.WaitShown(LobbyHome.Dialog);
				Assert.Equal(StringManager.GetGameString(int.Parse(s[2])), LobbyHome.OpenedUrl(() =>
				{
					game.Play("click " + LobbyHome.Dialog + "Button_OK/Sprite_OK");
					game.WaitShown(LobbyHome.Box);
				}));
				Assert.Contains(int.Parse(s[1]), Account().SocialRewards);
				game.Play("click " + LobbyHome.Box + "Btn_OK");
				Assert.True(game.WaitFor(() => LobbyHome.Now(ELobbyType.eLobbyType_Shop), 10));
				// Finding "Gem Shop" shows the list has reloaded; the followed row must then be
				// gone.
				Assert.True(game.WaitFor(() => game.HasRow("Gem Shop") && !game.HasRow(s[0]), 10), s[0]);
			}
			// Three follows starting from 0 gems end at 3.
			Assert.Equal("3", Gem(game));
			Assert.Empty(Host.Exceptions);
		}
	}
}
