// Battle jobs: start, play a turn, skills, waves, end, resume, tutorial, GM panel.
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

		/// <summary>
		/// The server's account for the client's UID; long.Parse throws when the UID is not a
		/// number.
		/// </summary>
		GameServer.Account Account() { return m_Fixture.Server.Account(long.Parse(InfoMyChar.Info_UID)); }

		// A new account in the lobby, the tutorial skipped.
		public static Game Lobby() { return SkippedStage(Skip(Flows.NewAccountToLobby(new Game()))); }

		public static Game Skip(Game game)
		{
			game.WaitShown(Tutorial + "Tutorial_Skip");
			game.Wait(1);
			game.Play("click " + Tutorial + "Tutorial_Skip/Sprite_Btn_Skip");
			return game;
		}

		// The stage a skip leads to: zone by zone to the rare capsule its gems pay for (the capsule button, the rare capsule,
		// its OK); the drawn robot's info closed ends the tutorial, and its notice is closed.
		public static Game SkippedStage(Game game)
		{
			game.WaitShown(Tutorial + "Tutorial_MessageBox", 10);
			game.Play("click " + Tutorial + "Tutorial_MessageBox/Sprite_Btn_OK");
			// RareGacha appears twice: once for the rare capsule and once for its OK.
			foreach (ELobbyType e in new[] { ELobbyType.eLobbyType_Capsule, ELobbyType.eLobbyType_RareGacha, ELobbyType.eLobbyType_RareGacha })
			{
				game.WaitShown(Tutorial + "Tutorial_Click_Zone/Sprite_Click_Zone", 10);
				game.Play("click " + Tutorial + "Tutorial_Click_Zone/Sprite_Click_Zone");
				Assert.True(game.WaitFor(() => LobbyHome.Now(e), 10), e.ToString());
				game.Wait(2);
			}
			GachaTests.TurnLever(game);
			GachaTests.ShowAndClose(game);
			// A tutorial process of -1 marks the tutorial as done.
			Assert.True(game.WaitFor(() => InfoMyChar.m_iTutorialProcess == -1, 10), "the tutorial did not end");
			game.Play("click " + LobbyHome.Box + "Btn_OK");
			Assert.True(game.WaitFor(() => !game.Active(LobbyHome.Box), 10), "the notice did not close");
			return game;
		}

		// The ready screen's OK on a stage whose cost the planet screen put in Info_PlayGameEnergy; waits for the board.
		// The board's cores and the server's waves (given the server) come from fixed seeds: a test plays the same battle each run.
		public static Ingame_Manager Start(Game game, int iDungeon = 11, int iCost = 3, GameServer.Server pSeed = null)
		{
			UnityEngine.Random.InitState(iDungeon);
			// Rnd is replaced under the same lock the tests take for account edits.
			if (pSeed != null) lock (pSeed.Game.Lock) pSeed.Game.Rnd = new System.Random(iDungeon);
			InfoMyChar.SetSelectDungeonIndex(iDungeon);
			// The energy the start charges: the tests expect the energy to drop by exactly this
			// amount.
			InfoMyChar.Info_PlayGameEnergy[iDungeon] = iCost;
			game.Find("LobbyManager").GetComponent<UI_LobbyManager>().OnStartClick();
			Flows.WaitScene(game, "3_InGame");
			return Battle(game);
		}

		public static Ingame_Manager Battle(Game game)
		{
			Ingame_Manager m = null;
			// InGame is looked up on every poll, because it only exists after the scene loads. The
			// battle is ready once it is initialized and the board takes input.
			Assert.True(game.WaitFor(() => (m = game.Find("InGame") == null ? null : game.Find("InGame").GetComponent<Ingame_Manager>()) != null && m.m_bInitialize && m.m_pBubbleManager.IsCanMouseInput(), 60), "the board never took input");
			return m;
		}

		// Presses on the board at the first cell, drags the mouse over the others and lets go (a cell is row*6+column).
		internal static void Draw(Game game, params int[] cells)
		{
			Ingame_BubbleManager bm = game.Find(Anchor + "Panel_Bubble").GetComponent<Ingame_BubbleManager>();
			// w is the column spacing and h the row spacing; Y decreases row by row. Cell 0 sits
			// at the screen's centre. Cell 8 is column 2, row 1, at (W/2 + 2w, H/2 − h).
			// InvariantCulture keeps '.' as the decimal mark in any locale.
			float w = bm.m_fPosX[1] - bm.m_fPosX[0], h = bm.m_fPosY[0] - bm.m_fPosY[1];
			Draw(game, cells.Select(c => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", Screen.width / 2f + c % 6 * w, Screen.height / 2f - c / 6 * h)).ToArray());
		}

		// The same through the mouse's points ("X Y").
		internal static void Draw(Game game, params string[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				game.Play("mouse " + points[i]);
				// The press starts only once the mouse is on the first point, so the drag begins
				// on that cell.
				if (i == 0) game.Play("press " + Board + " true");
				game.Wait(0.1f);
			}
			game.Play("press " + Board + " false");
		}

		// Two neighbouring cores of one colour (not heal when another colour has a pair), as the player picks them on the board.
		public static int[] Pair(Ingame_Manager m, System.Func<EBubble, bool> pColour = null, params int[] not)
		{
			var b = m.m_pBubbleManager.GetBubble();
			int[] heal = null;
			// The board has 24 cells in 6 columns. Each pair is tried once, from its lower cell:
			// right, down-left, down and down-right.
			for (int i = 0; i < 24; i++)
				foreach (int j in new[] { i + 1, i + 5, i + 6, i + 7 })
				{
					EBubble e = b[i].m_pScript.m_eBubbleImage;
					// The column test rejects wraps across a row's edge, such as cells 5 and 6.
					// Cells listed in `not` are never used.
					if (j >= 24 || System.Math.Abs(i % 6 - j % 6) > 1 || e != b[j].m_pScript.m_eBubbleImage || not.Contains(i) || not.Contains(j)) continue;
					if (pColour != null ? pColour(e) : e != EBubble.eBubble_Heal) return new[] { i, j };
					// With no colour filter, the first heal pair is kept only as a fallback, in
					// case no pair of another colour turns up.
					heal = heal ?? new[] { i, j };
				}
			// With a filter, the result is null when nothing matches; without one, it is a heal
			// pair or null.
			return pColour == null ? heal : null;
		}

		// A path of n neighbouring cores of one colour (that colour, if given), or null.
		public static int[] Line(Ingame_Manager m, int n, EBubble? eColour = null)
		{
			var b = m.m_pBubbleManager.GetBubble();
			// The lambda is declared first so that it can call itself.
			System.Func<System.Collections.Generic.List<int>, int[]> grow = null;
			grow = path =>
			{
				if (path.Count == n) return path.ToArray();
				int c = path[path.Count - 1];
				// Depth-first search over all eight neighbours, diagonals included. A path never
				// revisits a cell, and a dead end removes its last cell before the next cell is
				// tried.
				for (int j = 0; j < 24; j++)
					if (!path.Contains(j) && System.Math.Abs(c % 6 - j % 6) <= 1 && System.Math.Abs(c / 6 - j / 6) <= 1 && b[j].m_pScript.m_eBubbleImage == b[c].m_pScript.m_eBubbleImage)
					{
						path.Add(j);
						int[] r = grow(path);
						if (r != null) return r;
						path.RemoveAt(path.Count - 1);
					}
				return null;
			};
			for (int i = 0; i < 24; i++)
			{
				// Only the start cell is filtered; every later cell must match the start's colour,
				// so the whole path has that colour.
				if (eColour != null && b[i].m_pScript.m_eBubbleImage != eColour) continue;
				int[] r = grow(new System.Collections.Generic.List<int> { i });
				if (r != null) return r;
			}
			return null;
		}

		// One turn as a player plays it: heal cores when the party is low, else the longest line of the leader's colour (up
		// to 5), else any pair; then the shots and the enemies' turn until the board takes input again.
		internal static void Turn(Game game, Ingame_Manager m)
		{
			EBubble eLeader = m.m_pHUDManager.GetParty(0).m_tRobot.m_eColor;
			Ingame_Party party = m.m_pHUDManager.m_pParty;
			// Heal comes first only below half HP: 49 of 100 qualifies (98 < 100), 50 does not.
			int[] pair = (party.GetNowHP() * 2 < party.GetMaxHP() ? Line(m, 3, EBubble.eBubble_Heal) ?? Pair(m, e => e == EBubble.eBubble_Heal) : null)
				?? Line(m, 5, eLeader) ?? Line(m, 4, eLeader) ?? Line(m, 3, eLeader) ?? Pair(m, e => e == eLeader) ?? Pair(m);
			// With no pair on the board, no move is made this call.
			if (pair == null) { game.Wait(1); return; }
			Draw(game, pair);
			// The first wait ends once the turn has taken the board; the second ends when input
			// returns or the battle ends, is lost, or shows a popup.
			game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10);
			game.WaitFor(() => m == null || !m.m_bInitialize || m.m_pBubbleManager.IsCanMouseInput() || m.m_pHUDManager.IsGameOver() || m.m_pPopupManager.IsPopupOpen(), 60);
		}

		// A pair the party's robots do not shoot with (neither the leader's colour nor heal), so the enemies live on.
		public static int[] Idle(Ingame_Manager m)
		{
			EBubble eLeader = m.m_pHUDManager.GetParty(0).m_tRobot.m_eColor;
			// When every pair would shoot, any pair is used.
			return Pair(m, e => e != eLeader && e != EBubble.eBubble_Heal) ?? Pair(m);
		}

		// Turns until the condition holds (or the board no longer takes input); false if it never held.
		public static bool PlayUntil(Game game, Ingame_Manager m, System.Func<bool> pDone, int iTurns = 40)
		{
			for (int t = 0; t < iTurns && !pDone(); t++)
			{
				// Stops early when the battle is gone, when the board does not take input within
				// 30 s, or when the condition came true while waiting.
				if (!m.m_bInitialize || !game.WaitFor(() => pDone() || m.m_pBubbleManager.IsCanMouseInput(), 30) || pDone()) break;
				Turn(game, m);
			}
			// The last turn's animations may still bring the condition about.
			return game.WaitFor(pDone, 20);
		}

		// Turns in which the party is left with 1 HP once its own shots start, until the enemies' attack ends it.
		public static bool Defeat(Game game, Ingame_Manager m, string strShown)
		{
			for (int t = 0; t < 20 && !game.Active(strShown); t++)
			{
				Draw(game, Idle(m));
				game.WaitFor(() => !m.m_pScreenManager.IsCanInput(), 15);
				// Set once the screen stops taking input, that is, once the shots have begun: with
				// 80 HP this is AddHP(-79).
				m.m_pHUDManager.m_pParty.AddHP(1 - m.m_pHUDManager.m_pParty.GetNowHP());
				game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput() || game.Active(strShown), 60);
			}
			return game.Active(strShown);
		}

		static int Life(Ingame_Manager m, int i) { return m.m_pScreenManager.GetMonsterLife(i); }

		// Exceptions of the game's code, but the boosters' animation: its sprite name comes with the art.
		public static string[] Errors() { return Host.Exceptions.Where(e => !e.StackTrace.Contains("InGame_Effect_AnimationLoop")).Select(e => e.ToString()).ToArray(); }

		[Fact]
		public void StartTakesTheEnergyAndLoadsTheWavesTheServerDrew()
		{
			var game = Lobby();
			int iEnergy = InfoMyChar.Info_iEnergy;
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			GameServer.Play p = Account().Play;
			Assert.Equal(iEnergy - 3, Account().Energy);
			Assert.Equal(iEnergy - 3, InfoMyChar.Info_iEnergy);
			// The client's list has empty entries; the non-empty ones must match the server's
			// waves in order.
			Assert.Equal(p.Waves.Select(w => w.ToArray()), GameManager.m_listDungeonMonster.Where(l => l.Count > 0).Select(l => l.ToArray()));
			for (int i = 0; i < p.Waves[0].Count; i++)
			{
				var sprite = Info.GetRobotManager().GetSpriteRobot(Info.GetInGameManager().GetDungeon_MonsterInfo(p.Waves[0][i]).m_iSpriteIndex);
				// Enemy slot i shows the sprite of the first wave's i-th monster.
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
			// One more than the energy held.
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
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			EBubble eLeader = m.m_pHUDManager.GetParty(0).m_tRobot.m_eColor;
			int[] pair;
			while ((pair = Pair(m, e => e == eLeader)) == null) Turn(game, m);   // until the leader's colour has a pair
			// A second pair of any colour that shares no cell with the first, so the two lines
			// make combo 2.
			int[] other = Pair(m, e => true, pair);
			int[] life = Enumerable.Range(0, 3).Select(i => Life(m, i)).ToArray();
			float fBar = Enumerable.Range(0, 3).Sum(i => game.Find(Enemy + i + "/Prefeb_Unit(Clone)/Enemy/Life").GetComponent<UISprite>().width);
			Draw(game, pair);
			Assert.NotNull(game.Find(Anchor + "Panel_Bubble/BallParent/BubbleLink(Clone)"));
			Draw(game, other);
			bool bCombo = false, bNumber = false;
			// The flags latch, because the combo and the damage numbers may show only briefly. The
			// single & evaluates every part on each poll, so the flags keep updating while the
			// board is still busy.
			Assert.True(game.WaitFor(() => (bCombo |= game.Find(Anchor + "Panel_Bubble/BallParent/combo 2") != null) & (bNumber |= game.Find(Enemy + "0/Prefeb_Unit(Clone)/InGame_DamageNumber(Clone)") != null
				|| game.Find(Enemy + "1/Prefeb_Unit(Clone)/InGame_DamageNumber(Clone)") != null || game.Find(Enemy + "2/Prefeb_Unit(Clone)/InGame_DamageNumber(Clone)") != null) & m.m_pBubbleManager.IsCanMouseInput(), 60));
			Assert.True(bCombo && bNumber);
			Assert.Equal(1, Enumerable.Range(0, 3).Count(i => Life(m, i) < life[i]));   // the leader's aimed shot: its target only
			Assert.True(Enumerable.Range(0, 3).Sum(i => game.Find(Enemy + i + "/Prefeb_Unit(Clone)/Enemy/Life").GetComponent<UISprite>().width) < fBar);
			// the cores fell into other cells than their names tell: a line drawn on the points `show` gives three of one colour is taken
			var b = m.m_pBubbleManager.GetBubble();
			int[] three = Line(m, 3);
			// At least one core's name differs from its cell, or the check below would prove
			// nothing.
			Assert.Contains(three, c => b[c].m_pScript.name != "BackBall " + c);
			string strShown = game.Play("show " + Anchor + "Panel_Bubble/BallParent");
			// Each core's "at=X,Y" is taken from the line that follows its name in the `show`
			// output.
			Draw(game, three.Select(c => System.Text.RegularExpressions.Regex.Match(strShown, b[c].m_pScript.name + @" \[.*\n.* at=(\S+),(\S+)")).Select(p => p.Groups[1] + " " + p.Groups[2]).ToArray());
			Assert.All(three, c => Assert.True(b[c].m_pScript.GetSelect() > 0));
			Assert.Empty(Errors());
		}

		[Fact]
		public void EnemiesCountDownAttackAndTheNextWaveComes()
		{
			var game = Lobby();
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			int iMax = m.m_pHUDManager.m_pParty.GetMaxHP();
			for (int t = 0; t < 4 && m.m_pHUDManager.m_pParty.GetNowHP() == iMax; t++)
			{
				Draw(game, Idle(m));
				game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10);
				game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 60);
			}
			Assert.True(m.m_pHUDManager.m_pParty.GetNowHP() < iMax, "no enemy attack hit the party");
			// The board may need many turns to clear the first wave.
			Assert.True(PlayUntil(game, m, () => game.Label(Anchor + "Panel_HUD/BattleSet/Round") == "battle 2/3"));
			// There are six enemy slots; the number that are active must equal the server's second
			// wave.
			Assert.Equal(Account().Play.Waves[1].Count, Enumerable.Range(0, 6).Count(i => game.Active(Enemy + i + "/Prefeb_Unit(Clone)/Enemy")));
			Assert.Empty(Errors());
		}

		[Fact]
		public void DefeatOffersAContinueForAGemAndGivingUpReturnsToTheLobby()
		{
			var game = Lobby();
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			GameServer.Account a = Account();
			a.Gem = InfoMyChar.Info_iGem = 5;   // the skip's gems went on its rare capsule
			int iGem = a.Gem, iMark = m_Fixture.Server.Requests.Count;
			string strContinue = Anchor + "Panel_Popup/Continue/";
			Assert.True(Defeat(game, m, strContinue + "Text"), "no continue offer");
			Assert.Equal("Continue?", game.Label(strContinue + "Text_Title"));
			Assert.Equal("Spend 1 Gem to continue with full HP.\nGems: " + iGem, game.Label(strContinue + "Text"));
			// The delay keeps the waiting message on screen long enough to read.
			Host.WwwLatency = 2f;   // the answer comes later, as over a real network
			game.Play("click " + strContinue + "101");
			Assert.True(game.WaitFor(() => m_Fixture.Server.Requests.Skip(iMark).Any(r => r.Contains("/continue/dungeon/")), 5), "no continue request");
			Assert.True(m.m_pHUDManager.m_pParty.GetNowHP() < m.m_pHUDManager.m_pParty.GetMaxHP());   // still under way
			string strWait = Anchor + "Prefab_MessageBox_Scroll(Clone)/MessageBox_Base/Panel_Text/MessageBase/Label_Context";
			Assert.True(game.Active(strWait));
			Assert.Equal("Waiting for the server...", game.Label(strWait));
			Assert.True(game.WaitFor(() => m.m_pHUDManager.m_pParty.GetNowHP() == m.m_pHUDManager.m_pParty.GetMaxHP(), 20), "not healed");
			Assert.Equal(iGem - 1, a.Gem);
			Assert.Equal(iGem - 1, InfoMyChar.Info_iGem);
			Assert.Contains(m_Fixture.Server.Requests.Skip(iMark), r => r.Contains("/continue/dungeon/"));
			Assert.True(game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 30), "the board did not come back");

			Assert.True(Defeat(game, m, strContinue + "Text"), "no second continue offer");
			// 102 gives up; 101 on the "Quit Battle" popup then confirms.
			game.Play("click " + strContinue + "102");
			Assert.True(game.WaitFor(() => game.Label(strContinue + "Text_Title") == "Quit Battle", 5));
			game.Play("click " + strContinue + "101");
			Flows.WaitScene(game, "2_Lobby");
			Assert.Contains(m_Fixture.Server.Requests.Skip(iMark), r => r.Contains("/cancel/dungeon/"));
			// A cancelled battle leaves no play on the server and no result screen.
			Assert.Null(a.Play);
			Assert.False(InfoMyChar.m_bShowResult);
			Assert.Empty(Errors());
		}

		[Fact]
		public void AChargedRobotUsesItsSkillThroughItsPopup()
		{
			var game = Lobby();
			PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 1);   // the options' "Skill Help" on
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			Ingame_Party_ChildScript leader = m.m_pHUDManager.GetParty(0);
			string strParty = Anchor + "Panel_HUD/Party/Party01", strBox = Anchor + "Panel_Popup/InGame_MessageBox/";
			game.Play("click " + strParty);
			Assert.False(game.Active(strBox + "Title"), "an uncharged skill opened its popup");
			// Idle turns count the leader's skill down to 0, within at most 10 turns.
			for (int t = 0; t < 10 && leader.GetRemindTurn() > 0; t++)   // turns that leave the enemies alive
			{
				Draw(game, Idle(m));
				game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10);
				game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 60);
			}
			Assert.Equal(0, leader.GetRemindTurn());
			Assert.Equal(1f, game.Find(strParty + "/Sprite").GetComponent<UISprite>().alpha);
			// Only living enemies are recorded; empty or dead slots are 0 and are skipped below.
			int[] life = Enumerable.Range(0, 6).Select(i => m.m_pScreenManager.m_pEnemyUnit.ContainsKey(i) && !m.m_pScreenManager.m_bMonsterDeath[i] ? Life(m, i) : 0).ToArray();
			game.Play("click " + strParty);
			Assert.Equal("Flame Shot", game.Label(strBox + "Title"));
			Assert.Equal("Deals 100 damage as Red.", game.Label(strBox + "Notice"));
			game.Play("click " + strBox + "Btn_OK");
			Assert.False(game.Active(strBox + "Title"));
			Assert.Equal(0, leader.GetNowTurn());
			Assert.True(game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 30));
			for (int i = 0; i < 6; i++)
				if (life[i] > 0)
				{
					InGame_Unit u = m.m_pScreenManager.m_pEnemyUnit[i];
					// Each enemy loses at least 1 and at most one full hit: Red 100 by colour,
					// less defence.
					int iHit = System.Math.Max(1, Info.GetColorDamage(EBubble.eBubble_Red, u.GetColor(), 100) - u.GetDefance());
					Assert.InRange(life[i] - Life(m, i), 1, iHit);   // the skill's 100 in its volley's bullets (a late one lands with the next volley)
				}
			Assert.Empty(Errors());
		}

		[Fact]
		public void ShipSkillsTakeTheirFuelAndAreDimmedWithout()
		{
			var game = Lobby();
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			Ingame_Order order = m.m_pHUDManager.m_pIngame_Order;
			string strHud = Anchor + "Panel_HUD/", strButton = strHud + "BattleShip/Skill/Ship_Btn_1";
			// A full tap: press, release, then click.
			System.Action<string> tap = path => { game.Play("press " + path + " true"); game.Play("press " + path + " false"); game.Play("click " + path); };
			// The fuel the ship's first skill costs.
			int iCost = Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[0]).m_iBaseTurn;
			tap(strHud + "BattleShip/Order/ScaleBase/BattleShip");
			Assert.True(m.m_pHUDManager.GetIsShipSkillMenuOpen());
			Assert.Equal(0.5f, game.Find(strButton).GetComponent<UISprite>().alpha);
			int iLife = Enumerable.Range(0, 3).Sum(i => Life(m, i));
			tap(strButton);
			game.Wait(3);
			// With no fuel, the tap uses nothing: fuel stays at 0 and no enemy loses life.
			Assert.Equal(0, order.GetNowFuel());
			Assert.Equal(iLife, Enumerable.Range(0, 3).Sum(i => Life(m, i)));

			int[] line = null;
			Assert.True(PlayUntil(game, m, () => (line = Line(m, 4)) != null), "no line of four");
			Draw(game, line);
			Assert.True(game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10));
			Assert.True(game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 60));
			int iFuel = order.GetNowFuel();
			Assert.True(iFuel >= iCost, "fuel " + iFuel);
			// The menu may have closed during the turn.
			if (!m.m_pHUDManager.GetIsShipSkillMenuOpen()) tap(strHud + "BattleShip/Order/ScaleBase/BattleShip");
			game.Wait(1);
			Assert.Equal(1f, game.Find(strButton).GetComponent<UISprite>().alpha);
			int[] life = Enumerable.Range(0, 3).Select(i => Life(m, i)).ToArray();
			tap(strButton);
			Assert.True(m.m_pScreenManager.m_bIsShipSkill && !m.m_pBubbleManager.IsCanMouseInput(), "the ship skill did not start");
			Assert.Equal(iFuel - iCost, order.GetNowFuel());
			Assert.True(game.WaitFor(() => m.m_pBubbleManager.IsCanMouseInput(), 60), "the board did not come back");
			// Integer division: an attack of 250 at 120 gives 250 × 120 / 100 = 300.
			int iPower = m.m_pHUDManager.m_pParty.GetBattleShip().m_iAttackBase * Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[0]).m_iSubIndex2 / 100;
			for (int i = 0; i < 3; i++)   // the plasma volley's power on every enemy, less its defence
				Assert.Equal(System.Math.Max(1, iPower - m.m_pScreenManager.m_pEnemyUnit[i].GetDefance()), life[i] - Life(m, i));
			Assert.Empty(Errors());
		}

		[Fact]
		public void EveryThirdTurnTheOperatorCutInAddsABonusTurnToAllSkills()
		{
			var game = Lobby();
			GameServer.Account a = Account();
			lock (m_Fixture.Server.Game.Lock) { a.Operators.Add(3); a.Pilot = 3; }   // operator 3's order: every 3 turns, 1 bonus turn (OperatorSkillData 7)
			// The client picks the same operator the server account now has.
			InfoMyChar.SetSelectCaptine(3);
			Ingame_Manager m = Start(game, pSeed: m_Fixture.Server);
			Ingame_Party_ChildScript leader = m.m_pHUDManager.GetParty(0);
			string strCutIn = Anchor + "Panel_HUD/Operator/Operator_Base/Operator";
			var turns = new System.Collections.Generic.List<int> { leader.GetNowTurn() };
			bool bShown = false;
			for (int t = 0; t < 3; t++)
			{
				Draw(game, Idle(m));
				game.WaitFor(() => !m.m_pBubbleManager.IsCanMouseInput(), 10);
				// The cut-in is latched the same way; it must show only on the third turn.
				game.WaitFor(() => (bShown |= game.Find(strCutIn) != null && game.Find(strCutIn).GetComponent<UISprite>().spriteName == "op_cutin_03") & m.m_pBubbleManager.IsCanMouseInput(), 60);
				Assert.Equal(t == 2, bShown);
				turns.Add(leader.GetNowTurn());
			}
			// Skill turn gains per turn: 1, 1, and then 2 with the bonus.
			Assert.Equal(new[] { 1, 1, 2 }, turns.Skip(1).Select((n, i) => n - turns[i]));
			Assert.Empty(Errors());
		}
	}
}
