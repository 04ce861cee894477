// The lookup rules the jobs rest on, through the game's own readers of the data tables (src/Assets/Resources/Text).
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class DataTests
	{
		public DataTests(ServerFixture fixture) { }

		// The managers as the program makes them: GameManager (DEVELOP_INFO, Achievement, Filter*), Info_GameManager (the rest).
		static Info_GameManager Load()
		{
			// A new Game resets every static, so the tables load afresh. Touching Instance is what
			// makes GameManager and its managers.
			new Game();
			GameManager.Instance.ToString();
			return Info_GameManager.Instance;
		}

		[Fact]
		public void LeaderSkillIdsDecodeToTheirTableRowsAndStrings()
		{
			Info_Skill_Manager pSkill = Load().m_pSkillManager;
			// a plain id names strings 1100000/1200000 + id
			Assert.Equal("Battle Spirit", pSkill.GetLeaderSkill(101).GetSpellName());
			// id/1e6 = 1: a set skill; (id%1e6)/1e4 its set row; strings 11e6/12e6 + id
			_TLeaderSkill tSet = pSkill.GetLeaderSkill(1010001);
			Assert.Equal("Alpha Command", tSet.GetSpellName());
			Assert.Equal("All robots ATK x1.2. Alpha set bonus.", tSet.GetSpellText());
			// The set row is (1010001 % 1e6) / 1e4 = 10001 / 10000 = 1.
			Assert.Equal(1, pSkill.GetSetItemOption(1010001).m_iIndex);
			// an id no row has falls back to row 0
			Assert.Equal(0, pSkill.GetLeaderSkill(999).m_iIndex);
		}

		[Fact]
		public void LevelFollowsTotalExp()
		{
			Load();
			// as Recv_MyInfo sets it; LevelTable: level 2 from 10, 3 from 30, 4 from 60, 400 from 798000
			foreach (int[] c in new[] { new[] { 0, 1 }, new[] { 29, 2 }, new[] { 40, 3 }, new[] { 798000, 400 } })
			{
				InfoMyChar.SetTotalEXP(c[0]);
				InfoMyChar.RefreshLevel();
				Assert.Equal(c[1], InfoMyChar.Info_iLevel);
				if (c[1] != 3) continue;
				// the lobby's bar and energy at level 3 with 40 exp
				Assert.Equal(10, InfoMyChar.GetEXP());
				Assert.Equal(30, InfoMyChar.GetRankUpEXP());
				Assert.Equal(21, InfoMyChar.Info_iMaxEnergy);
			}
		}

		[Fact]
		public void ColonyIndexesSortIntoTheirCategories()
		{
			Info_Colony_Manager pColony = Load().m_pColony_Manager;
			// index/1000 is the category (0 normal, 1 special, 9 tutorial, 1000 time attack); index%10 == 0 is the title row
			Assert.Equal(10, pColony.GetColonyData_Title(12).m_iColonyIndex);
			Assert.Equal(1010, pColony.GetColonyData_Title(1011).m_iColonyIndex);
			Assert.Equal(9010, pColony.GetColonyData_Title(9011).m_iColonyIndex);
			// 1000013 / 1000 = 1000 is time attack, and its title row is the index with the last
			// digit 0: 1000010.
			Assert.Equal(1000010, pColony.GetColonyData_Title(1000013).m_iColonyIndex);
			// 10 is a title row, so it has no data row and the lookup answers with index −1.
			Assert.Equal(-1, pColony.GetColonyData_Data(10).m_iColonyIndex);
			Assert.True(pColony.GetIsNormalDungeon(13));
			Assert.False(pColony.GetIsNormalDungeon(1011));
			// the next stage is the following index in the same category; the last stays
			Assert.Equal(13, pColony.GetColony_Next(12));
			Assert.Equal(13, pColony.GetColony_Next(13));
			Assert.Equal(1000012, pColony.GetColony_Next(1000011));
		}

		[Fact]
		public void FilterStarsOutListedWordsInAnyCase()
		{
			Load();
			FilterManager pFilter = GameManager.Instance.m_pFilterManager;
			string s;
			pFilter.CheckNicknameString("TheADMIN7", out s);
			// A match becomes three stars whatever its length: "ADMIN" (5 letters) gives "***".
			Assert.Equal("The***7", s);
			pFilter.CheckNicknameString("Ace", out s);
			Assert.Equal("Ace", s);
			pFilter.CheckNicknameString("Idiot", out s);   // FilterMessage words are for chat only
			Assert.Equal("Idiot", s);
			pFilter.CheckMessageString("you Idiot, stupid", out s);
			Assert.Equal("you ***, ***", s);
			// every time a word stands
			pFilter.CheckNicknameString("AdminADMIN", out s);
			Assert.Equal("******", s);
			pFilter.CheckMessageString("idiot idiot", out s);
			Assert.Equal("*** ***", s);
		}
	}
}
