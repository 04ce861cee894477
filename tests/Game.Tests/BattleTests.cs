// Battle jobs (notes E1/E2): start, play, end, resume, tutorial, GM panel.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class BattleTests
	{
		readonly ServerFixture m_Fixture;
		public BattleTests(ServerFixture fixture) { m_Fixture = fixture; }

		[Fact]
		public void Lobby()
		{
			var game = new Game();
			string log = "";
			try
			{
				Flows.NewAccountToLobby(game);
				game.Wait(3);
				int mark = m_Fixture.Server.Requests.Count;
				string tb = "LobbyManager/TutorialBase/Camera/Tutorial_Anchor/Prefeb_Tutorial_Base(Clone)/Panel_Tutorial_MessageBox/";
				log += game.Do("show " + tb);
				log += game.Do("click " + tb + "Tutorial_Skip/Sprite_Btn_Skip");
				game.Wait(3);
				log += game.Do("show " + tb);
				log += game.Do("click LobbyManager/Main/Camera/Anchor_Lobby/Panel_MainButton/MainButton/MainButton/1Dungeon");
				game.Wait(3);
				log += game.Do("show LobbyManager/Main/Camera/Anchor_Lobby/Panel_List");
				log += game.Do("scene");
				log += string.Join("\n", m_Fixture.Server.Requests.Skip(mark)) + "\n";
			}
			catch (System.Exception e) { log += e.Message + "\n"; }
			log += game.Do("show LobbyManager");
			File.WriteAllText("/tmp/j1416/lobby.txt", log + "\n" + string.Join("\n----\n", Host.Exceptions.GroupBy(e => e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", e.StackTrace.Split('\n').Where(l => !l.Contains(" System.")).Take(6))).Select(g => g.Count() + "x " + g.Key)));
		}

		[Fact]
		public void ScratchBattle()
		{
			var game = new Game();
			string log = "";
			try
			{
				Flows.NewAccount(game);
				game.Wait(10);
				Host.Exceptions.Clear();
				InfoMyChar.SetSelectDungeonIndex(11);
				InfoMyChar.Info_PlayGameEnergy[11] = 3;
				GameManager.Instance.OnBattleStartButtonClick(null, true);
				Flows.WaitScene(game, "3_InGame");
				game.Wait(20);
				log += game.Do("show InGame/Main/Camera/Anchor/Panel_HUD") ;
				var bm = game.Find("InGame/Main/Camera/Anchor/Panel_Bubble").GetComponent<Ingame_BubbleManager>();
				var b = bm.GetBubble();
				int a = -1, c = -1;
				for (int i = 0; i < 24 && a < 0; i++) for (int j = 0; j < 24; j++) { if (i == j || System.Math.Abs(i % 6 - j % 6) > 1 || System.Math.Abs(i / 6 - j / 6) > 1) continue; if (b[i].m_pScript.m_eBubbleImage == b[j].m_pScript.m_eBubbleImage) { a = i; c = j; break; } }
				log += "pair " + a + " " + c + " " + b[a].m_pScript.m_eBubbleImage + "\n";
				string bub = "InGame/Main/Camera/Anchor/Panel_Bubble/BallGround";
				log += game.Do("mouse " + (360 + a % 6) + " " + (640 - a / 6));
				log += game.Do("press " + bub + " true");
				game.Wait(0.1f);
				log += game.Do("mouse " + (360 + c % 6) + " " + (640 - c / 6));
				game.Wait(0.1f);
				log += game.Do("press " + bub + " false");
				game.Wait(1);
				log += game.Do("show InGame/Main/Camera/Anchor/Panel_Bubble");
				var sm = game.Find("InGame/Main/Camera/Anchor/Panel_Screen").GetComponent<Ingame_ScreenManager>();
				for (int t = 0; t < 20; t++) { game.Wait(0.5f); log += "t" + t + " life " + sm.GetMonsterLife(0) + "," + sm.GetMonsterLife(1) + "," + sm.GetMonsterLife(2) + " party " + game.Find("InGame/Main/Camera/Anchor/Panel_HUD").GetComponent<Ingame_HUDManager>().m_pParty.GetNowHP() + " input " + bm.IsCanMouseInput() + "\n"; }
				log += game.Do("show InGame/Main/Camera/Anchor/Panel_Screen/MainVision/Group_Enemy");
			}
			catch (System.Exception e) { log += e + "\n"; }
			File.WriteAllText("/tmp/j1416/show.txt", log + game.Do("show") + "\n" + string.Join("\n----\n", System.Linq.Enumerable.Select(System.Linq.Enumerable.GroupBy(Host.Exceptions, e => e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", System.Linq.Enumerable.Take(System.Linq.Enumerable.Where(e.StackTrace.Split('\n'), l => !l.Contains(" System.")), 6))), g => g.Count() + "x " + g.Key)));
		}
	}
}
