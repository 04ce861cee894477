// Friends and mail jobs, from the player: a second account on the server stand-in plays the other side.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The lobby as the social, chat and rank tests reach it.
	public static class Lobby
	{
		/// <summary>
		/// Popup, List, SubList and Tabs are all built on Base, so a renamed lobby root needs a
		/// change here only.
		/// </summary>
		public const string Base = "LobbyManager/Main/Camera/Anchor_Lobby/";
		public const string Popup = Base + "Panel_MessageBox/";
		/// <summary>
		/// List has no trailing slash, unlike the others: callers add "/..." themselves, and Menu
		/// uses it bare as the object a "send" addresses.
		/// </summary>
		public const string List = Base + "Panel_List";
		/// <summary>
		/// Rows of the lobby's second list: callers append a row prefab, with an index such as
		/// "[4]" to pick the fourth clone rather than the first.
		/// </summary>
		public const string SubList = Base + "Lobby_List_v2(Clone)/Panel_List/Base/Item_Base/";
		/// <summary>
		/// Menu appends a button name to this path, e.g. "5Friend" for the friend menu.
		/// </summary>
		public const string Tabs = Base + "Panel_MainButton/MainButton/MainButton/";

		// Another player, made on the server as its own client would make it.
		public static GameServer.Account Other(GameServer.Server s, string strNick, int iExp = 0)
		{
			GameServer.Game g = s.Game;
			// Each call passes the same password and udid, so several others can be made in a row,
			// as the scrolling test does with six.
			g.Handle(true, "new", "", GameServer.Server.Query("password=pw&udid=other"));
			// The account just made is taken as the last value of Accounts.
			GameServer.Account a = g.Accounts.Values.Last();
			// init/user below is addressed by a.Token, so it comes after the login that the
			// account's Token is used from.
			g.Handle(true, "login", a.Uid.ToString(), GameServer.Server.Query("password=pw&udid=other"));
			// The nick set here is the one the player side sees, e.g. "Bob" in friend rows, mail
			// popups and chat lines.
			g.Handle(false, "init/user", "", GameServer.Server.Query("token=" + a.Token + "&nick=" + strNick + "&base_type=5"));
			// Exp is written straight on the server object, with no request; Carol's 5000 is what
			// shows her as "Rank 32" in the friend list.
			a.Exp = iExp;
			return a;
		}

		// A new account that finished the tutorial, the server state set up, then a start to its lobby's first page.
		// (In the Kakao build of that settings copy, if given.)
		public static Game Enter(GameServer.Server s, string strNick, Action<GameServer.Account> pSetup = null, string strKakao = null)
		{
			// pSetup is handed on as pArrange and gets the player's own server account; the tests
			// use it to add friends and gift times that the lobby then shows.
			Game game = Flows.NewAccountToLobby(new Game(), strNick, pServer: s, pArrange: pSetup, strKakao: strKakao);
			// the notice, the beginner and the daily login bonus close with a touch each
			foreach (string strButton in new[] { "MessageBox(Clone)/Base/Btn_OK/Btn_OK", "LogIn_Bonus_Beginer(Clone)/Panel_LogIn_Bonus/BackGround_Base/Button_OK/Sprite_OK",
			                                     "LogIn_Bonus(Clone)/Panel_LogIn_Bonus/Background_Base/Button_OK/Sprite_OK" })
			{
				// Each button is waited for, up to 10 s, before its click, in the order the array
				// lists them.
				game.WaitShown(Popup + strButton, 10);
				game.Play("click " + Popup + strButton);
			}
			// The lobby counts as entered only once its type is Colony_Normal within 10 s;
			// otherwise the assertion fails.
			Assert.True(game.WaitFor(() => UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Colony_Normal, 10));
			return game;
		}

		// A tab of the main menu, then the n-th row of the menu it lists (a row's touch sends OnClick(row) to the list).
		public static void Menu(Game game, string strTab, int iRow, ELobbyType eOpens)
		{
			// The 1.5 s after the tab's click leaves the list time to come up before a row is
			// picked.
			game.Play("click " + Tabs + strTab);
			game.Wait(1.5f);
			// The row is picked by sending OnClick with its index straight to the list, not by a
			// click on a row object; for "5Friend" row 0 opens Friend_List (KakaoFriend in that
			// build), 1 Search_ID, 2 Check_Mail, 3 Send_Mail.
			game.Play("send " + List + " OnClick " + iRow);
			// On failure the message names the lobby type that was reached instead.
			Assert.True(game.WaitFor(() => UI_LobbyManager.GetNowLobbyType() == eOpens, 10), "not " + eOpens + ": " + UI_LobbyManager.GetNowLobbyType());
			// The opened screen gets more time before callers read its labels.
			game.Wait(1.5f);
		}

		/// <summary>
		/// Both accounts get the other with the same time, so the friendship is mutual; it is
		/// written on the server objects with no request, and a second call for the same pair only
		/// overwrites the time.
		/// </summary>
		public static void Friends(GameServer.Account a, GameServer.Account b) { long t = GameServer.Game.Now(); a.Friends[b.Uid] = t; b.Friends[a.Uid] = t; }
	}

	/// <summary>
	/// Tests in the same xUnit collection run one at a time and share the fixture, so the server
	/// keeps the accounts every earlier test made; new players are therefore found as the last
	/// account, and checks on a player's mails use only accounts made in that test.
	/// </summary>
	[Collection("Game")]
	public class SocialTests
	{
		readonly ServerFixture m_Fixture;
		GameServer.Server Server { get { return m_Fixture.Server; } }
		public SocialTests(ServerFixture fixture) { m_Fixture = fixture; }

		[Fact]
		public void FriendListShowsFriendsSortsAndMarksAFavorite()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob"), carol = Lobby.Other(Server, "Carol", 5000);
			Game game = Lobby.Enter(Server, "Alice", me => { Lobby.Friends(me, bob); Lobby.Friends(me, carol); });
			Lobby.Menu(game, "5Friend", 0, ELobbyType.eLobbyType_Friend_List);
			// Two friends out of a limit of 20.
			Assert.Equal("2/20", game.Label(Lobby.List + "/Lobby_FriendCount(Clone)/Label"));
			string strRow = Lobby.SubList + "Lobby_List_ItemFriend(Clone)/Base/";
			Assert.Equal("Friend", game.Label(strRow + "Label_Friend"));
			// Before any sort the first row is checked; Bob and Carol were both made at level 1.
			Assert.Equal("Lv.1", game.Label(strRow + "Label_Lv"));
			Assert.StartsWith("Played ", game.Label(strRow + "Label_TimeSpan"));

			// the title's Sort button opens the options; by rank puts Carol (rank 32) first
			game.Play("click " + Lobby.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.Wait(1);
			game.Play("click " + Lobby.List + "/SortMenu/Sprite_Btn_07");
			game.Wait(2);
			// Carol's 5000 Exp puts her first when sorting by rank.
			Assert.Equal("Carol", game.Label(strRow + "Label_ID"));
			Assert.Equal("Rank 32", game.Label(strRow + "Label_Rank"));

			// her popup's first button makes her a favorite, kept on this device only
			game.Play("click " + strRow + "Sprite_BackGround");
			game.WaitShown(Lobby.Popup + "Friend_Popup(Clone)");
			Assert.Equal(carol.Uid.ToString(), game.Label(Lobby.Popup + "Friend_Popup(Clone)/Label_ID"));
			game.Play("click " + Lobby.Popup + "Friend_Popup(Clone)/Btn1");
			// The favorite mark is checked in InfoMyChar, the device's data, and no server state
			// is asserted.
			game.WaitShown(strRow + "Sprite_Favorit");
			Assert.True(InfoMyChar.GetFriend(carol.Uid).m_bIsFavorite);
			Assert.Empty(Host.Exceptions);
		}

		// A list longer than its four rows scrolls to its last friend and back to its first: a row takes the data of its place.
		[Fact]
		public void FriendListScrollsToItsLastFriendAndBack()
		{
			// Six friends for four row objects, so the list has to scroll to show the last two.
			GameServer.Account[] others = Enumerable.Range(0, 6).Select(i => Lobby.Other(Server, "Pal" + i)).ToArray();
			Game game = Lobby.Enter(Server, "Alice", me => { foreach (GameServer.Account a in others) Lobby.Friends(me, a); });
			Lobby.Menu(game, "5Friend", 0, ELobbyType.eLobbyType_Friend_List);
			// Labels of the four row clones, sorted, since the order of the row objects need not
			// match the order of the friends they show.
			Func<string[]> Shown = () => Enumerable.Range(1, 4).Select(n => game.Label(Lobby.SubList + "Lobby_List_ItemFriend(Clone)[" + n + "]/Base/Label_ID")).OrderBy(x => x).ToArray();
			// The name of the i-th friend in the device's friend data, the order the list shows.
			Func<int, string> Friend = i => { _TFriendList t; InfoMyChar.GetFriendData(i, out t); return t.m_strFriendName; };
			foreach (int iDirection in new[] { 1, -1 })
			{
				// A drag: press at (360, 640), then 20 steps of 50 px (1000 px in all), up for 1
				// and down for -1, then release.
				game.Play("mouse 360 640");
				game.Play("send " + Lobby.Base + "Lobby_List_v2(Clone) OnPress 0");
				for (int y = 1; y <= 20; y++) { game.Play("mouse 360 " + (640 + iDirection * 50 * y)); game.Wait(0.05f); }
				game.Play("send " + Lobby.Base + "Lobby_List_v2(Clone) OnRelease 0");
				game.Wait(2);
				// After the drag up the rows must hold friends 2 to 5 (Range(2, 4)), the last four
				// of six; after the drag back, friends 0 to 3.
				Assert.Equal(Enumerable.Range(iDirection > 0 ? 2 : 0, 4).Select(Friend).OrderBy(x => x), Shown());
			}
			Assert.Empty(Host.Exceptions);
		}

		// The search box of "Add Friend": a 10-digit ID, then its OK.
		static void Search(Game game, long lUid)
		{
			string strBox = Lobby.List + "/Item_Base/Search_ID(Clone)/";
			game.Play("click " + strBox + "Text_Input_Back");
			// The ID is typed as its digits.
			game.Play("type " + lUid);
			game.Play("click " + strBox + "Btn_OK");
			// Waits for the search's answer before the caller reads the popup.
			game.Wait(2);
		}
		/// <summary>
		/// The text of the generic message box that the friend and mail answers show.
		/// </summary>
		static string Message(Game game) { return game.Label(Lobby.Popup + "MessageBox(Clone)/Base/Panel_Contents/Grid/Text"); }

		[Fact]
		public void SearchShowsTheUserAndSendsAFriendRequest()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice");
			Lobby.Menu(game, "5Friend", 1, ELobbyType.eLobbyType_Search_ID);
			Search(game, bob.Uid);
			string strPopup = Lobby.Base + "PanelMainBackGround/AddFriend_Popup(Clone)/";
			game.WaitShown(strPopup + "Text_Name");
			Assert.Equal("Bob", game.Label(strPopup + "Text_Name"));
			Assert.Equal("ID: " + bob.Uid, game.Label(strPopup + "Text_ID"));
			// Bob's own friend count, 0 of 20.
			Assert.Equal("Friends 0/20", game.Label(strPopup + "Text_Friend"));
			game.Play("click " + strPopup + "OK/OK");
			game.Wait(2);
			Assert.Equal("A friend request was sent to ID " + bob.Uid + ".", Message(game));
			// A friend request arrives as a Type 2 mail from the player's uid; a written mail is
			// Type 1 and a gift Type 7.
			Assert.Equal(InfoMyChar.Info_UID, bob.Mails.Single(m => m.Type == 2).From.ToString());
		}

		[Fact]
		public void SearchRefusesMyOwnIdAFriendAndAnUnknownId()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice", me => Lobby.Friends(me, bob));
			Lobby.Menu(game, "5Friend", 1, ELobbyType.eLobbyType_Search_ID);
			// Requests from here on are checked below.
			int iMark = Server.Requests.Count;
			// Three refused IDs: the player's own, a friend's, and one no account has.
			foreach (var c in new[] { Tuple.Create(long.Parse(InfoMyChar.Info_UID), "You cannot add yourself."), Tuple.Create(bob.Uid, "This player is already your friend."),
			                          Tuple.Create(1999999999L, "Player not found.") })
			{
				Search(game, c.Item1);
				Assert.Equal(c.Item2, Message(game));
				game.Play("click " + Lobby.Popup + "MessageBox(Clone)/Base/Btn_OK/Btn_OK");
				game.Wait(1);
			}
			// && binds tighter than ||: no add_friend request may have been sent, and of the
			// searches only the unknown ID may reach the server, so the first two are refused on
			// the device.
			Assert.DoesNotContain(Server.Requests.Skip(iMark), r => r.StartsWith("/add_friend/mail/") || r.StartsWith("/search/friend/" ) && !r.EndsWith("=1999999999"));
		}

		[Fact]
		public void AcceptingARequestMakesBothFriendsAndRefusingDeletesIt()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob"), carol = Lobby.Other(Server, "Carol");
			Game game = Lobby.Enter(Server, "Alice");
			// Bob and Carol send their requests while the player is already in the lobby, Bob
			// first, so his row comes first.
			foreach (GameServer.Account a in new[] { bob, carol }) Server.Game.Handle(false, "add_friend/mail", "", GameServer.Server.Query("token=" + a.Token + "&to_uid=" + InfoMyChar.Info_UID));
			string strRow = Lobby.SubList + "Lobby_List_ItemMail(Clone)/Base/", strShow = Lobby.List + "/Item_Base/Show_Friend_Reception(Clone)/";
			Lobby.Menu(game, "5Friend", 2, ELobbyType.eLobbyType_Check_Mail);
			Assert.Equal("Bob", game.Label(strRow + "Label_ID"));
			game.Play("click " + strRow + "Btn_Accept");
			game.WaitShown(strShow + "Label_Context");
			Assert.Equal("Accept this friend request?", game.Label(strShow + "Label_Context"));
			game.Wait(1);
			Assert.Equal("Lobby_02", game.Find(strShow + "Sprite_Attribute").GetComponent<UISprite>().atlas.name);
			Assert.Equal(Info.GetRobotManager().GetSpriteRobot(bob.Robots.Values.First().Index).m_strIconAtlas, game.Find(strShow + "Robo_Sprite").GetComponent<UISprite>().atlas.name);
			game.Play("click " + strShow + "Btn_OK");
			game.Wait(2);
			Assert.Contains(bob.Uid, Server.Account(long.Parse(InfoMyChar.Info_UID)).Friends.Keys);
			// The device's friend list holds only Bob, as the accept's answer carries it.
			Assert.Equal("Bob", InfoMyChar.Info_FriendList.Single().m_strFriendName);   // from the 45 list the answer carries

			// the mailbox lists again from the server once its minute has passed on the device's clock: Carol's request is left, refused
			InfoMyChar.Info_LastMailBoxOpenTime = InfoMyChar.Info_LastMailBoxOpenTime.AddMinutes(-1);
			Lobby.Menu(game, "5Friend", 2, ELobbyType.eLobbyType_Check_Mail);
			Assert.Equal("Carol", game.Label(strRow + "Label_ID"));
			game.Play("click " + strRow + "Btn_Refuse");
			game.WaitShown(strShow + "Label_Context");
			game.Play("click " + strShow + "Btn_OK");
			game.Wait(2);
			GameServer.Account me = Server.Account(long.Parse(InfoMyChar.Info_UID));
			// After the refusal no mail is left on the server, and Carol was not added as a
			// friend.
			Assert.Empty(me.Mails);
			Assert.DoesNotContain(carol.Uid, me.Friends.Keys);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void RemovingAFriendTakesHimOffTheList()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob"), carol = Lobby.Other(Server, "Carol");
			Game game = Lobby.Enter(Server, "Alice", me => { Lobby.Friends(me, bob); Lobby.Friends(me, carol); });
			Lobby.Menu(game, "5Friend", 0, ELobbyType.eLobbyType_Friend_List);
			string strRow = Lobby.SubList + "Lobby_List_ItemFriend(Clone)/Base/";
			// Bob's row comes first, so Btn3 on it removes him and Carol moves up.
			Assert.Equal("Bob", game.Label(strRow + "Label_ID"));
			game.Play("click " + strRow + "Sprite_BackGround");
			game.WaitShown(Lobby.Popup + "Friend_Popup(Clone)");
			game.Play("click " + Lobby.Popup + "Friend_Popup(Clone)/Btn3");
			game.Wait(2);
			Assert.Equal("Carol", game.Label(strRow + "Label_ID"));
			Assert.Equal("1/20", game.Label(Lobby.List + "/Lobby_FriendCount(Clone)/Label"));
			// The removal reaches Bob's side too: his friend list is empty.
			Assert.Empty(bob.Friends);
		}

		[Fact]
		public void AMailWrittenToAFriendReachesHisMailbox()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice", me => Lobby.Friends(me, bob));
			Lobby.Menu(game, "5Friend", 3, ELobbyType.eLobbyType_Send_Mail);
			game.Play("click " + Lobby.SubList + "Lobby_List_ItemFriend(Clone)/Base/Sprite_BackGround");
			string strPopup = Lobby.Popup + "Send_Mail_Popup(Clone)/Base/Panel/";
			game.WaitShown(strPopup + "Label_To");
			Assert.Equal("To: Bob", game.Label(strPopup + "Label_To"));
			// No click on an input first: the text goes into the field the popup opened with.
			game.Play("type Hello Bob!");   // the keyboard opens with the popup
			game.Play("click " + strPopup + "Sprite_Send");
			game.Wait(2);
			Assert.Equal("Your mail has been sent.", Message(game));
			GameServer.Mail m = bob.Mails.Single();
			Assert.Equal(1, m.Type);
			Assert.Equal("Hello Bob!", m.Content);
		}

		[Fact]
		public void ClaimingMailsTakesTheirItemsAndTakesThemOffTheList()
		{
			Game game = Lobby.Enter(Server, "Alice");
			GameServer.Account me = Server.Account(long.Parse(InfoMyChar.Info_UID));
			// The content string carries its own attach_type and attach_num, so each mail is e.g.
			// content "Gold" with type 3 and 500, and content "Gems" with type 1 and 3.
			foreach (string s in new[] { "Gold&attach_type=3&attach_num=500", "Gems&attach_type=1&attach_num=3" })
				Server.Game.Handle(false, "reward_mail/gm", "", GameServer.Server.Query("gm_id=" + Server.Game.GmId + "&gm_password=" + Server.Game.GmPassword + "&to_uid=" + me.Uid + "&content=" + s));
			// Gold and gems before any claim, for the sums checked at the end.
			int iGold = me.Gold, iGem = me.Gem;
			Lobby.Menu(game, "5Friend", 2, ELobbyType.eLobbyType_Check_Mail);
			string strRow = Lobby.SubList + "Lobby_List_ItemMail(Clone)/Base/", strMail = Lobby.Base + "Show_Mail(Clone)/";
			// The context labels of all mail rows, joined with commas; "" once the list is empty.
			Func<string> Rows = () => string.Join(",", game.Find(Lobby.SubList).transform.Cast<Transform>().Select(t => t.Find("Base/Label_Context").GetComponent<UILabel>().text));
			// each claim's answer lists the mailbox again: the claimed mail leaves the list in the same visit
			foreach (string[] s in new[] { new[] { "Gold...,Gems...", "Gold" }, new[] { "Gems...", "Gems" } })
			{
				Assert.Equal(s[0], Rows());
				game.Play("click " + strRow + "Btn_Reception");
				game.WaitShown(strMail + "Panel_Text/Center/Label_Context");
				Assert.Equal(s[1], game.Label(strMail + "Panel_Text/Center/Label_Context"));
				game.Play("click " + strMail + "Btn_OK");
				game.Wait(2);
			}
			Assert.Equal("", Rows());
			// "#,#" groups thousands, e.g. 1500 becomes "1,500".
			Assert.Equal((iGold + 500).ToString("#,#"), game.Label(Lobby.Base + "Panel_AlwaysTop/MyInfo(Clone)/Text_Gold"));
			Assert.Equal((iGem + 3).ToString(), game.Label(Lobby.Base + "Panel_AlwaysTop/MyInfo(Clone)/Text_Gem"));
			Assert.Empty(me.Mails);
			Assert.Empty(Host.Exceptions);
		}

		// The Kakao build's friend list: the stand-in's friends who play (gift, friend request), then the others (invite).
		const string KakaoRow = Lobby.SubList + "Lobby_List_ItemKakaoFriend(Clone)/Base/";
		const string Dialog = "GameManager/Prefeb_Dialog(Clone)/UI_Root/Camera/Anchor/Dialog/Panel_Dialog/Dialog_Base/";
		/// <summary>
		/// Hash(1) hashes "20000000000000001", the same id the gift message at the check below is
		/// sent to.
		/// </summary>
		static string Hash(int i) { return RUtil.MD5HashCrypt("2000000000000000" + i); }

		// A row's button, the dialog it opens (its text), then its OK.
		static string Confirm(Game game, string strButton, string strRow = KakaoRow)
		{
			// Returns the dialog's text, read before its OK is clicked.
			game.Play("click " + strRow + strButton);
			game.WaitShown(Dialog + "Button_OK", 10);
			string strText = game.Label(Dialog + "Text_Context/Label_Context");
			game.Play("click " + Dialog + "Button_OK/Sprite_OK");
			game.Wait(2);
			return strText;
		}

		[Fact]
		public void KakaoFriendsShowAndTakeAGiftAndAnInviteOnceEach()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			// With this KakaoId the first row counts as a friend who plays the game as Bob.
			bob.KakaoId = Hash(1);   // Kakao Friend 1 plays the game as Bob
			// No server setup; the Kakao settings make the lobby's friend list the Kakao one.
			Game game = Lobby.Enter(Server, "Alice", null, Flows.KakaoSettings());
			Lobby.Menu(game, "5Friend", 0, ELobbyType.eLobbuType_KakaoFriend);
			Transform rows = game.Find(Lobby.SubList).transform;
			Assert.Equal(new[] { "Kakao Friend 1", "Kakao Friend 2", "Kakao Friend 3", "Kakao Friend 4" },
				Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).Find("Base/Label_KakaoNickName").GetComponent<UILabel>().text));
			// The first row's gift button before any gift.
			Assert.Equal("Gift (3)", game.Label(KakaoRow + "Label_Present"));

			// The log is caught in a StringWriter so the message sent can be checked below.
			var log = new System.IO.StringWriter(); Host.LogWriter = log;   // the Kakao stand-in logs each message it sends
			Assert.Equal("Send a gift?", Confirm(game, "Btn_Present"));
			Assert.Contains("Kakao image message to '20000000000000001': I sent you a gift! Open the game to receive it.", log.ToString());
			GameServer.Account me = Server.Account(long.Parse(InfoMyChar.Info_UID));
			// The gift is kept on the player's account, keyed by the friend's hash.
			Assert.Equal(new[] { Hash(1) }, me.KakaoGifts.Keys);
			// Bob gets a Type 7 mail with one attachment of 10.
			Assert.Equal(10, bob.Mails.Single(m => m.Type == 7).Attach.Single().Number);
			// After the gift the label loses its count and the button shows another sprite.
			Assert.Equal("Gift", game.Label(KakaoRow + "Label_Present"));
			Assert.Equal("btn_addfriend_02", game.Find(KakaoRow + "Btn_Present").GetComponent<UISprite>().spriteName);

			// the fourth row, a friend who does not play
			string strFourth = Lobby.SubList + "Lobby_List_ItemKakaoFriend(Clone)[4]/Base/";
			Assert.Equal("Invite Kakao Friend 4?", Confirm(game, "Btn_InviteGame", strFourth));
			// The invite is kept on the account by the friend's hash.
			Assert.Equal(new[] { Hash(4) }, me.KakaoInvites);
			Assert.Equal("btn_addfriend_02", game.Find(strFourth + "Btn_InviteGame").GetComponent<UISprite>().spriteName);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void KakaoGiftsStopAtTwentyADay()
		{
			long lNow = GameServer.Game.Now();
			Game game = Lobby.Enter(Server, "Alice", me =>
			{
				// Two days old, so this gift is not counted for today and row 1 can give again.
				me.KakaoGifts[Hash(1)] = lNow - 2 * 86400000L;   // two days ago: free again
				// Friend 2 was given a gift today, so the second row shows "Gift" with no count.
				me.KakaoGifts[Hash(2)] = lNow;
				// 19 more today plus Hash(2) make 20 gifts today, the daily limit.
				for (int i = 0; i < 19; i++) me.KakaoGifts["other" + i] = lNow;
			}, Flows.KakaoSettings());
			Lobby.Menu(game, "5Friend", 0, ELobbyType.eLobbuType_KakaoFriend);
			Transform rows = game.Find(Lobby.SubList).transform;
			Assert.Equal("Gift", rows.GetChild(1).Find("Base/Label_Present").GetComponent<UILabel>().text);
			Assert.Equal("Gift (3)", game.Label(KakaoRow + "Label_Present"));
			int iMark = Server.Requests.Count;
			// The 21st gift is refused on the device: the dialog shows the limit and no /kakao/
			// request is sent.
			Assert.Equal("You can send up to 20 gifts a day.", Confirm(game, "Btn_Present"));
			Assert.DoesNotContain(Server.Requests.Skip(iMark), r => r.StartsWith("/kakao/"));
		}
	}
}
