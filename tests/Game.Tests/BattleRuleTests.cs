// The rules a battle turn rests on, on the party and enemies of a started battle: line power, combo and
// leader multipliers, colour advantage, defence and the minimum of 1.
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class BattleRuleTests
	{
		readonly ServerFixture m_Fixture;
		public BattleRuleTests(ServerFixture fixture) { m_Fixture = fixture; }

		static Ingame_Manager Battle() { return BattleTests.Start(BattleTests.Lobby()); }

		[Fact]
		public void LinePowerGrowsWithLengthAndEnhancementAndCombosAndLeaderSkillsMultiplyIt()
		{
			Ingame_Manager m = Battle();
			Ingame_Party_ChildScript leader = m.m_pHUDManager.GetParty(0);
			EBubble eColour = leader.m_tRobot.m_eColor, eOther = eColour == EBubble.eBubble_Blue ? EBubble.eBubble_Green : EBubble.eBubble_Blue;
			// AddPower is non-public, so it is reached by reflection; its arguments are the line's
			// core count, its colour and how many of its bubbles are enhanced.
			MethodInfo addPower = typeof(Ingame_BubbleManager).GetMethod("AddPower", BindingFlags.Instance | BindingFlags.NonPublic);
			// Each call resets the party's power first, so it measures one line on its own and
			// returns the leader's power after it.
			System.Func<int, int, int> line = (iCores, iEnhanced) =>
			{
				m.m_pHUDManager.m_pParty.ResetPower();
				addPower.Invoke(m.m_pBubbleManager, new object[] { iCores, eColour, iEnhanced });
				return leader.GetPower(true);
			};
			int iBase = leader.GetBasePower();
			// The expectations are cast to int, so a base power of 25 expects 20 for two cores, 25
			// for three and 35 for five.
			Assert.Equal((int)(iBase * 0.8f), line(2, 0));
			Assert.Equal(iBase, line(3, 0));
			Assert.Equal((int)(iBase * 1.4f), line(5, 0));
			Assert.Equal((int)(iBase * 1.1f), line(3, 1));
			// A single core adds no power.
			Assert.Equal(0, line(1, 0));

			m.m_pHUDManager.m_pParty.ResetPower();
			addPower.Invoke(m.m_pBubbleManager, new object[] { 3, eOther, 0 });
			Assert.Equal(0, leader.GetPower(true));   // another colour's line: the robot does not shoot

			// The power of this three-core line is left in place, so the combos and the multiplier
			// below apply to the base power.
			line(3, 0);
			m.m_pHUDManager.m_pParty.AddComboPower();
			m.m_pHUDManager.m_pParty.AddComboPower();
			Assert.Equal((int)(iBase * 1.5f), leader.GetPower(true));
			// The multiplier applies on top of the combo bonus, so the two compound to three times
			// the base.
			leader.MultiPower(2f, true);
			Assert.Equal((int)(iBase * 1.5f * 2f), leader.GetPower(true));
			leader.AddBind(1);
			Assert.Equal(0, leader.GetPower(true));   // a bound robot does not shoot
		}

		[Fact]
		public void ColourAdvantageDoublesOrHalvesAndDefenceLeavesAtLeastOne()
		{
			// Red beats Green, Green beats Blue and Blue beats Red, each doubling the damage; the
			// reverse halves it.
			Assert.Equal(200, Info.GetColorDamage(EBubble.eBubble_Red, EBubble.eBubble_Green, 100));
			Assert.Equal(200, Info.GetColorDamage(EBubble.eBubble_Green, EBubble.eBubble_Blue, 100));
			Assert.Equal(200, Info.GetColorDamage(EBubble.eBubble_Blue, EBubble.eBubble_Red, 100));
			Assert.Equal(50, Info.GetColorDamage(EBubble.eBubble_Green, EBubble.eBubble_Red, 100));
			// Yellow and Violet each double against the other, and a pair outside both relations
			// leaves the damage unchanged.
			Assert.Equal(200, Info.GetColorDamage(EBubble.eBubble_Yellow, EBubble.eBubble_Violet, 100));
			Assert.Equal(200, Info.GetColorDamage(EBubble.eBubble_Violet, EBubble.eBubble_Yellow, 100));
			Assert.Equal(100, Info.GetColorDamage(EBubble.eBubble_Red, EBubble.eBubble_Yellow, 100));

			Ingame_Manager m = BattleTests.Start(BattleTests.Lobby(), 13, 4);   // its first wave has defence
			InGame_Unit enemy = m.m_pScreenManager.m_pEnemyUnit[0];
			var bullets = m.m_pScreenManager.transform.Find("MainVision/_BulletManager").GetComponent<Ingame_BulletAnimaitionManager>();
			// GetDefDamage is non-public and is called by reflection with the enemy, the power and
			// the attacking colour.
			MethodInfo defDamage = typeof(Ingame_BulletAnimaitionManager).GetMethod("GetDefDamage", BindingFlags.Instance | BindingFlags.NonPublic);
			System.Func<int, EBubble, int> hit = (iPower, eColour) => (int)defDamage.Invoke(bullets, new object[] { enemy, iPower, eColour });
			int iDef = enemy.GetDefance();
			Assert.Equal(5, iDef);
			// Colour damage is worked out first and the defence is subtracted from it.
			Assert.Equal(Info.GetColorDamage(EBubble.eBubble_Red, enemy.GetColor(), 500) - iDef, hit(500, EBubble.eBubble_Red));
			// A hit whose damage would fall below 1 still deals 1.
			Assert.Equal(1, hit(1, EBubble.eBubble_Red));
			m.m_pHUDManager.m_listEnemyBuff[1] = true;   // DEF_DEC on: defence scaled by the debuff's rate
			enemy.m_fDefReducePer = 0.5f;
			// A defence of 5 at a rate of 0.5 counts as 2.
			Assert.Equal(Info.GetColorDamage(EBubble.eBubble_Red, enemy.GetColor(), 500) - 2, hit(500, EBubble.eBubble_Red));
		}
	}
}
