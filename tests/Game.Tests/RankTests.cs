// League and time-attack ranks, battle messages, achievements and recommendation, from the player.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class RankTests
	{
		const int Level10 = 450;   // Text/LevelTable: the battle menu's open rank (DevelopInfo.m_iBattleMenuOpenRank)
		/// <summary>
		/// The battle message popup. The intro, the season reward tables and the closed notice all
		/// show in it, so Close and Claim press its buttons.
		/// </summary>
		const string Message = Lobby.Base + "Battle_Message(Clone)/Panel_Battle_Message_UI/Base/";
		readonly ServerFixture m_Fixture;
		GameServer.Server Server { get { return m_Fixture.Server; } }
		public RankTests(ServerFixture fixture) { m_Fixture = fixture; }

		// A rank-10 player's lobby: the battle menu's intro message, shown once, closed.
		Game Battler(string strNick, Action<GameServer.Account> pSetup = null)
		{
			// Exp is set before pSetup runs, so a caller's setup can still change it.
			Game game = Lobby.Enter(Server, strNick, me => { me.Exp = Level10; if (pSetup != null) pSetup(me); });
			game.WaitShown(Message + "Label_Title");
			Assert.Equal("Battle Menu Open", game.Label(Message + "Label_Title"));
			// The intro is recorded in PlayerPrefs once it has shown. The below-level test checks
			// that this key stays absent.
			Assert.Equal(1, PlayerPrefs.GetInt("BattleMenuOpen"));
			Close(game);
			return game;
		}
		/// <summary>
		/// Presses the popup's first button and gives its close a second to finish.
		/// </summary>
		static void Close(Game game) { game.Play("click " + Message + "Button_0/Sprite_Button_0"); game.Wait(1); }
		/// <summary>
		/// Sends each index to the list in turn, waiting 1.5 s each so the next screen's list is
		/// built before the next index. For example, Rows(game, 0, 1) picks row 0 of the battle
		/// menu and then row 1 of the screen it opens.
		/// </summary>
		static void Rows(Game game, params int[] rows) { foreach (int i in rows) { game.Play("send " + Lobby.List + " OnClick " + i); game.Wait(1.5f); } }
		// The title's right button (Text/TitleData): on a ranking screen it shows the season's rewards, claimable while one is pending.
		static void Claim(Game game)
		{
			game.Play("click " + Lobby.Base + "PanelMainBackGround/Title(Clone)/Title/_TitleRight");
			game.WaitShown(Message + "Button_1/Sprite_Button_1");
			game.Wait(1);   // a touch counts once the table has opened
			Host.WwwLatency = 0.5f;   // the answer comes after the table's close animation, as over a real network
			game.Play("click " + Message + "Button_1/Sprite_Button_1");
			game.Wait(2);
		}

		[Fact]
		public void LeagueRankingShowsMyStandingAndTheTopAndClaimsThePendingReward()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			bob.LeaguePoint = 100000;
			// Bob has 100000 points and Alice 99999, so Bob heads the list and Alice stands
			// second, one point behind. Alice also has a pending reward from finishing first last
			// season.
			Game game = Battler("Alice", me => { me.LeaguePoint = 99999; me.LeagueReward = true; me.LastLeagueRank = 1; });
			game.Play("click " + Lobby.Tabs + "7Battle");
			game.Wait(1.5f);
			Rows(game, 0, 1);
			Assert.Equal(ELobbyType.eLobbyType_LeagueRank, UI_LobbyManager.GetNowLobbyType());
			string strMine = Lobby.Base + "LeagueRank(Clone)/Base/Panel_League_UI/My_Rank_Base/";
			Assert.Equal("99999 pts", game.Label(strMine + "Label_My_LeaguePoint"));
			Assert.Equal("2", game.Label(strMine + "Label_My_Ranking"));
			Assert.Equal("Tier_02", game.Find(strMine + "Sprite_My_Tier").GetComponent<UISprite>().spriteName);
			Assert.Equal("Bob", game.Label(Lobby.Base + "LeagueRank(Clone)/Base/Panel_Rank_List/Rank_List_Base/LeagueRank_Item(Clone)/Base/Label_NickName"));
			Close(game);   // tier 0 -> 2: promoted

			// Energy is read before the claim, so the later check measures the reward alone.
			int iEnergy = Server.Account(long.Parse(InfoMyChar.Info_UID)).Energy;
			Claim(game);
			Assert.Equal("Last season rank: 1", game.Label(Message + "Label_Title"));
			Assert.Equal("10", game.Label(Lobby.Base + "Battle_Message(Clone)/Panel_Battle_Message_Image/Base/Reward_Item_Base/Battle_Message_Item_Reward(Clone)/Base/Item_0/Label_Item"));
			GameServer.Account a = Server.Account(long.Parse(InfoMyChar.Info_UID));
			Assert.False(a.LeagueReward);
			Assert.Equal(iEnergy + 10, a.Energy);   // Text/League_Rewards rank 1
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TimeAttackRankingShowsEachCourseAndClaimsItsReward()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			bob.ClearTime = new[] { 1500, 2500, 3500 };
			// Index 1 is course 2. Alice has 0 there, which shows as a zero time with rank "-",
			// and her pending reward and last rank are on that course.
			Game game = Battler("Alice", me => { me.ClearTime = new[] { 6789, 0, 4000 }; me.TimeReward[1] = true; me.LastTimeRank[1] = 2; });
			string strMine = Lobby.Base + "TimeAttackRank(Clone)/Base/Panel_League_UI/My_Rank_Base/";
			string strTop = Lobby.Base + "TimeAttackRank(Clone)/Base/Panel_Rank_List/Rank_List_Base/TimeAttackRank_Item(Clone)/Base/";
			// Times are in hundredths of a second, shown without padding. For example, 6789 is "1
			// \" 7 ' 89" (1 min 7 s 89), and Bob's 1500 is "0 \" 15 ' 0". Alice is second wherever
			// she has a time, behind Bob's faster one.
			string[] mine = { "1 \" 7 ' 89|2", "0 \" 0 ' 0|-", "0 \" 40 ' 0|2" }, top = { "0 \" 15 ' 0", "0 \" 25 ' 0", "0 \" 35 ' 0" };
			for (int i = 0; i < 3; i++)
			{
				game.Play("click " + Lobby.Tabs + "7Battle");
				game.Wait(1.5f);
				// The battle menu's row 1, then row 1 again, then course i. The menu is reopened
				// each pass, because a course screen stays open after the checks.
				Rows(game, 1, 1, i);
				Assert.Equal(ELobbyType.eLobbyType_TimeAttackRank_Child, UI_LobbyManager.GetNowLobbyType());
				Assert.Equal(mine[i], game.Label(strMine + "Label_My_ClearTime") + "|" + game.Label(strMine + "Label_My_Ranking"));
				Assert.Equal(top[i], game.Label(strTop + "Label_ClearTime"));
				Assert.Equal("Bob", game.Label(strTop + "Label_NickName"));
			}
			// course 2's season reward: message 172
			game.Play("click " + Lobby.Tabs + "7Battle");
			game.Wait(1.5f);
			Rows(game, 1, 1, 1);
			Claim(game);
			Assert.Equal("Last season rank: 2", game.Label(Message + "Label_Title"));
			Assert.False(Server.Account(long.Parse(InfoMyChar.Info_UID)).TimeReward[1]);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void BelowItsLevelTheBattleMenuSaysSoAndStaysShut()
		{
			// A default account starts below Level10's experience, so no intro shows.
			Game game = Lobby.Enter(Server, "Alice");
			game.Play("click " + Lobby.Tabs + "7Battle");
			game.WaitShown(Message + "Text_Base/Label_Context");
			Assert.Equal("Battle is not open yet.", game.Label(Message + "Text_Base/Label_Context"));
			Assert.False(PlayerPrefs.HasKey("BattleMenuOpen"));
			Assert.Equal(ELobbyType.eLobbyType_Colony_Normal, UI_LobbyManager.GetNowLobbyType());
		}

		[Fact]
		public void AtItsLevelTheBattleMenuOpensButNotInTheLeaguesClosedHour()
		{
			Game game = Battler("Alice");
			game.Play("click " + Lobby.Tabs + "7Battle");
			Assert.True(game.WaitFor(() => UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_BattleMenu, 5));
			// Monday 17:30 on the clock the client keeps from the server's time
			DateTime now = DateTime.Now, monday = now.Date.AddDays(((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7).AddHours(17.5);
			// Shifts the client's server clock to that time. The one-second wait lets the lobby
			// run on the new clock before the league row is picked.
			RUtil.SetServerTimeGap(monday);
			game.Wait(1);
			Rows(game, 0, 1);
			Assert.Equal("Closed", game.Label(Message + "Label_Title"));
			Assert.Equal(ELobbyType.eLobbyType_BattleMenu_League, UI_LobbyManager.GetNowLobbyType());
			// No league ranking request went out with this session's token, so the closed hour is
			// decided on the client before the server is asked.
			Assert.DoesNotContain(Server.Requests, r => r.StartsWith("/get_rank/league/murodem/?token=" + PacketParser.m_strToken));
		}

		[Fact]
		public void AchievementsMetAreCompletedAndTheirRewardTaken()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice", me => { me.Exp = 100; Lobby.Friends(me, bob); });   // rank 5, a friend, a rare capsule
			GameServer.Account a = Server.Account(long.Parse(InfoMyChar.Info_UID));
			// The server records the achievements after login, so the test waits up to 10 s for
			// all four before comparing their ids.
			Assert.True(game.WaitFor(() => a.AchvTs.Count == 4, 10));
			Assert.Equal(new[] { 1, 2, 5, 7 }, a.AchvTs.Keys.OrderBy(i => i));
			Assert.Equal("4", game.Label(Lobby.Base + "Panel_AlwaysTop/MyInfo(Clone)/AchieveCount_Base/Label_AchieveCount"));

			Lobby.Menu(game, "6Etc", 4, ELobbyType.eLobbyType_Achievement);
			Assert.Equal("Rookie", game.Label(Lobby.List + "/Item_Base/pf_Context(Clone)/Title"));
			Rows(game, 0);
			string strPopup = "GameManager/Prefab_Achievement(Clone)/UI Root/Camera/Anchor/Panel/Achievement/Base/";
			game.WaitShown(strPopup + "Label_Title");
			Assert.Equal("Rookie", game.Label(strPopup + "Label_Title"));
			Assert.Equal("Receive your reward.", game.Label(strPopup + "Item_Base/Label_ItemGet"));
			Assert.Equal("1,000", game.Label(strPopup + "Item_Base/Item_0/Label_Item"));
			// Gold is read before the reward is taken, so the check below measures the reward's
			// 1,000 alone.
			int iGold = a.Gold;
			game.Play("click " + strPopup + "Button_Base/Button_0/Sprite_Button_0");
			game.Wait(2);
			Assert.Equal(iGold + 1000, a.Gold);
			Assert.True(a.AchvGetTs.ContainsKey(1));
			Assert.Equal("Achievement", game.Label(strPopup + "Label_Title"));
			// The count of achievements still to claim drops from 4 to 3 once achievement 1's
			// reward is taken.
			Assert.Equal("3", game.Label(Lobby.Base + "Panel_AlwaysTop/MyInfo(Clone)/AchieveCount_Base/Label_AchieveCount"));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void RecommendationTakesAnotherPlayersIdAndARewardStep()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice");
			GameServer.Account a = Server.Account(long.Parse(InfoMyChar.Info_UID));
			// Bob recommends Alice through the server handler before her screen opens, so the
			// screen's count already shows one.
			Server.Game.Handle(false, "recommend_user/recommend", "", GameServer.Server.Query("token=" + bob.Token + "&to_uid=" + a.Uid));
			Lobby.Menu(game, "6Etc", 13, ELobbyType.eLobbyType_Recommend);   // "Recommend", the More menu's last entry
			string strBase = Lobby.Popup + "Lobby_Recommendation(Clone)/Base/", strTop = strBase + "Main/Panel_Main/Main_Base/Gap/Top/";
			game.WaitShown(strTop + "Top_Text/Label_Top_Text_Context");
			Assert.Equal("Friends recommended: 1", game.Label(strTop + "Top_Text/Label_Top_Text_Context"));

			// Alice's own ID is typed first and refused, then Bob's is accepted. After the loop
			// the popup's label still holds the refusal's text, while the account records Bob.
			foreach (long lUid in new[] { a.Uid, bob.Uid })   // my own ID is refused
			{
				game.Play("click " + strTop + "Top_Input/Sprite_Input_Back");
				game.Play("type " + lUid);
				game.Play("click " + strTop + "Button_Check/Sprite_Check");
				game.Wait(2);
			}
			Assert.Equal("The player ID is not valid.", game.Label(strBase + "Popup_Message/Panel_Popup_Message/Popup_Message_Base/Label_Popup_Message_Context"));
			Assert.Equal(bob.Uid, a.RecommendedUid);
			Assert.Equal(1, bob.RecommendCount);
			string strReward = strBase + "Popup_Reward/Panel_Popup_Reward/Popup_Reward_Base/";
			// Closes the reward popup before the first step of the reward list is touched.
			game.Play("click " + strReward + "Button_Popup_Reward_Close/Sprite_Popup_Reward_Close");
			game.Wait(1);

			// the first step of Text/Recommend: 5 gems
			game.Play("click " + strBase + "Main/Panel_Main/Main_Base/Gap/Bottom/List_Base/Item_List/Lobby_Recommendation_Reward_Item(Clone)/Item_Base/Sprite_Invite_Reward_Back");
			game.WaitShown(strReward + "Button_Popup_Reward_Get/Sprite_Popup_Reward_Get");
			game.Play("click " + strReward + "Button_Popup_Reward_Get/Sprite_Popup_Reward_Get");
			game.Wait(2);
			Assert.Equal("Reward received.", game.Label(strReward + "Label_Popup_Reward_Context"));
			Assert.Contains(1, a.RecommendRewards);
			Assert.Equal(5, a.Gem);
			Assert.Empty(Host.Exceptions);
		}
	}
}
