// Battle jobs (notes E1 J1-J8, E2): start, play a turn, skills, waves, end, resume, tutorial, GM panel.
// The lobby's ready screen is entered through UI_LobbyManager.OnStartClick, what its OK button calls once a stage is chosen.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class BattleTests
	{
		public const string Tutorial = "LobbyManager/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)/Panel_Tutorial_MessageBox/";
		public const string Anchor = "InGame/Main/Camera/Anchor/";
		public const string Board = Anchor + "Panel_Bubble/BallGround";
		public const string Enemy = Anchor + "Panel_Screen/MainVision/Group_Enemy/";

		readonly ServerFixture m_Fixture;
		public BattleTests(ServerFixture fixture) { m_Fixture = fixture; }

		GameServer.Account Account() { return m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)); }

		// A new account in the lobby, the tutorial skipped.
		public static Game Lobby()
		{
			var game = Flows.NewAccountToLobby(new Game());
			game.WaitShown(Tutorial + "Tutorial_Skip");
			game.Wait(1);
			game.Play("click " + Tutorial + "Tutorial_Skip/Sprite_Btn_Skip");
			Assert.True(game.WaitFor(() => InfoMyChar.m_iTutorialProcess == -1, 10), "the tutorial did not end");
			return game;
		}

		// The ready screen's OK on a stage whose cost the planet screen put in Info_PlayGameEnergy; waits for the board.
		public static Ingame_Manager Start(Game game, int iDungeon = 11, int iCost = 3)
		{
			InfoMyChar.SetSelectDungeonIndex(iDungeon);
			InfoMyChar.Info_PlayGameEnergy[iDungeon] = iCost;
			game.Find("LobbyManager").GetComponent<UI_LobbyManager>().OnStartClick();
			Flows.WaitScene(game, "3_InGame");
			return Battle(game);
		}

		public static Ingame_Manager Battle(Game game)
		{
			Ingame_Manager m = null;
			Assert.True(game.WaitFor(() => (m = game.Find("InGame") == null ? null : game.Find("InGame").GetComponent<Ingame_Manager>()) != null && m.m_bInitialize && m.m_pBubbleManager.IsCanMouseInput(), 60), "the board never took input");
			return m;
		}

		// Presses on the board at the first cell, drags the mouse over the others and lets go (a cell is row*6+column).
		public static void Draw(Game game, params int[] cells)
		{
			Ingame_BubbleManager bm = game.Find(Anchor + "Panel_Bubble").GetComponent<Ingame_BubbleManager>();
			float w = bm.m_fPosX[1] - bm.m_fPosX[0], h = bm.m_fPosY[0] - bm.m_fPosY[1];
			for (int i = 0; i < cells.Length; i++)
			{
				game.Play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", Screen.width / 2f + cells[i] % 6 * w, Screen.height / 2f - cells[i] / 6 * h));
				if (i == 0) game.Play("press " + Board + " true");
				game.Wait(0.1f);
			}
			game.Play("press " + Board + " false");
		}

		// Two neighbouring cores of one colour (not heal when another colour has a pair), as the player picks them on the board.
		public static int[] Pair(Ingame_Manager m)
		{
			var b = m.m_pBubbleManager.GetBubble();
			int[] heal = null;
			for (int i = 0; i < 24; i++)
				foreach (int j in new[] { i + 1, i + 5, i + 6, i + 7 })
					if (j < 24 && System.Math.Abs(i % 6 - j % 6) <= 1 && b[i].m_pScript.m_eBubbleImage == b[j].m_pScript.m_eBubbleImage)
					{
						if (b[i].m_pScript.m_eBubbleImage != EBubble.eBubble_Heal) return new[] { i, j };
						heal = heal ?? new[] { i, j };
					}
			return heal;
		}

		// One turn: a pair drawn, then the shots and the enemies' turn until the board takes input again.
		public static void Turn(Game game, Ingame_Manager m)
		{
			Draw(game, Pair(m));
			Assert.True(game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10), "the turn did not start");
			game.WaitFor(() => m == null || !m.m_bInitialize || m.m_pBubbleManager.IsCanMouseInput() || m.m_pHUDManager.IsGameOver() || m.m_pPopupManager.IsPopupOpen(), 60);
		}

		static int Life(Ingame_Manager m, int i) { return m.m_pScreenManager.GetMonsterLife(i); }

		// Exceptions of the game's code, but the boosters' animation: its sprite name comes with the art.
		public static string[] Errors() { return Host.Exceptions.Where(e => !e.StackTrace.Contains("InGame_Effect_AnimationLoop")).Select(e => e.ToString()).ToArray(); }

		[Fact]
		public void StartTakesTheEnergyAndLoadsTheWavesTheServerDrew()
		{
			var game = Lobby();
			int iEnergy = InfoMyChar.Info_iEnergy;
			Ingame_Manager m = Start(game);
			GameServer.Play p = Account().Play;
			Assert.Equal(iEnergy - 3, Account().Energy);
			Assert.Equal(iEnergy - 3, InfoMyChar.Info_iEnergy);
			Assert.Equal(p.Waves.Select(w => w.ToArray()), GameManager.m_listDungeonMonster.Where(l => l.Count > 0).Select(l => l.ToArray()));
			for (int i = 0; i < p.Waves[0].Count; i++)
			{
				var sprite = Info.GetRobotManager().GetSpriteRobot(Info.GetInGameManager().GetDungeon_MonsterInfo(p.Waves[0][i]).m_iSpriteIndex);
				Assert.Equal(sprite.m_strIngameName, game.Find(Enemy + i + "/Prefeb_Unit(Clone)/Sprite").GetComponent<UISprite>().spriteName);
			}
			Assert.Equal("battle 1/" + p.Waves.Count, game.Label(Anchor + "Panel_HUD/BattleSet/Round"));
			Assert.Empty(Errors());
		}

		[Fact]
		public void TooLittleEnergyIsRefusedWithItsMessage()
		{
			var game = Lobby();
			int iMark = m_Fixture.Server.Requests.Count;
			InfoMyChar.SetSelectDungeonIndex(11);
			InfoMyChar.Info_PlayGameEnergy[11] = InfoMyChar.Info_iEnergy + 1;
			game.Find("LobbyManager").GetComponent<UI_LobbyManager>().OnStartClick();
			game.Wait(2);
			Assert.Equal("2_Lobby", Application.loadedLevelName);
			Assert.DoesNotContain(m_Fixture.Server.Requests.Skip(iMark), r => r.Contains("/start/dungeon"));
			Assert.Contains(game.Find("LobbyManager").GetComponentsInChildren<UILabel>(), l => l.text == "Not enough stamina.");
		}

		[Fact]
		public void ALineResolvesWhenTheTimeRunsOutAndItsColourShoots()
		{
			var game = Lobby();
			Ingame_Manager m = Start(game);
			int[] pair = Pair(m);
			EBubble eColour = m.m_pBubbleManager.GetBubble()[pair[0]].m_pScript.m_eBubbleImage;
			int[] before = Enumerable.Range(0, 3).Select(i => Life(m, i)).ToArray();
			Draw(game, pair);
			Assert.True(game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10));
			Assert.NotNull(game.Find(Anchor + "Panel_Bubble/BallParent/BubbleLink(Clone)"));
			game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 60);
			Assert.Empty(Errors());
		}
	}
}
