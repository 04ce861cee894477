using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class BattleScratch
	{
		readonly ServerFixture m_Fixture;
		public BattleScratch(ServerFixture fixture) { m_Fixture = fixture; }

		[Fact]
		public void Turns()
		{
			string log = "";
			var sw = System.Diagnostics.Stopwatch.StartNew();
			Game game = null;
			try
			{
				game = BattleTests.Lobby();
				log += "lobby " + sw.ElapsedMilliseconds + "\n";
				var m = BattleTests.Start(game);
				log += "battle " + sw.ElapsedMilliseconds + "\n";
				for (int t = 0; t < 2; t++)
				{
					var p = BattleTests.Pair(m);
					log += "pair " + string.Join(",", p) + " " + m.m_pBubbleManager.GetBubble()[p[0]].m_pScript.m_eBubbleImage + " time " + Time.time + "\n";
					BattleTests.Turn(game, m);
					log += "turn " + sw.ElapsedMilliseconds + " time " + Time.time + " input " + m.m_pBubbleManager.IsCanMouseInput() + " hp " + m.m_pHUDManager.m_pParty.GetNowHP() + " life " + m.m_pScreenManager.GetMonsterLife(0) + "," + m.m_pScreenManager.GetMonsterLife(1) + "," + m.m_pScreenManager.GetMonsterLife(2) + " " + game.Label(BattleTests.Anchor + "Panel_HUD/BattleSet/Round") + " popup " + m.m_pPopupManager.IsPopupOpen() + " screen " + m.m_pScreenManager.IsCanInput() + " check " + m.m_pBubbleManager.m_bBubbleCheck + " " + string.Join(",", new[]{"m_bPlayShotScene","m_bPlayNextScene","m_bPlayStartScene","m_bIsShowShipBuffAction"}.Select(f => f + "=" + typeof(Ingame_ScreenManager).GetField(f, System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic).GetValue(m.m_pScreenManager))) + " " + string.Join(",", new[]{"m_bReseting","m_bTimeOver"}.Select(f => f + "=" + typeof(Ingame_BubbleManager).GetField(f, System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic).GetValue(m.m_pBubbleManager))) + "\n";
				}
			}
			catch (System.Exception e) { log += e + "\n"; }
			File.WriteAllText("/tmp/j1416/turns.txt", log + "\n" + string.Join("\n----\n", BattleTests.Errors().GroupBy(e => string.Join("\n", e.Split('\n').Take(6))).Select(g => g.Count() + "x " + g.Key)));
		}
	}
}
