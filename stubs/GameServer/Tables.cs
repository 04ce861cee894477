// Stand-in for the game's servers: the data tables the server decides from. They are the Text tables the
// client ships (tab-separated, header lines first), read from the folder that holds them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace GameServer
{
    public class RobotInfo { public int Index, Rare, Color1, MaxLevel, Skill, ExpBase, ExpType, Price, UpgradeBefore; public int[] UpgradeItems; }
    public class LevelRow { public int Level, MaxEnergy, MaxFriend, TotalExp; }
    public class ColonyInfo { public int Index, Energy, EnterEnergy; public List<int[]> Stages = new List<int[]>(); }
    public class DungeonMonster { public int DropItem, DropItemLv, PartsDrop, BoxValue, Exp, Gold; public float ItemDrop, BoxDrop; }
    public class GachaRow { public int Robot; public float RareRate, NormalRate; }
    public class RewardRow { public int Index, From, To; public int[] Types = new int[5], Values = new int[5]; }
    public class AchievementRow { public int Index, Cond, Value; public int[] Types = new int[5], Values = new int[5]; }

    public class Tables
    {
        public string Folder;
        public Dictionary<int, RobotInfo> Robots = new Dictionary<int, RobotInfo>();
        public SortedDictionary<int, LevelRow> Levels = new SortedDictionary<int, LevelRow>();
        public SortedDictionary<int, ColonyInfo> Colonies = new SortedDictionary<int, ColonyInfo>();
        public Dictionary<int, List<int[]>> MonsterGroups = new Dictionary<int, List<int[]>>();
        public Dictionary<int, DungeonMonster> Monsters = new Dictionary<int, DungeonMonster>();
        public List<GachaRow> Gacha = new List<GachaRow>();
        public Dictionary<int, int> OperatorPrice = new Dictionary<int, int>();
        public Dictionary<int, int> ShipUnlockLevel = new Dictionary<int, int>();
        public SortedDictionary<int, AchievementRow> Achievements = new SortedDictionary<int, AchievementRow>();
        public List<RewardRow> LeagueRewards, Recommend;
        public List<RewardRow>[] TimeAttackRewards = new List<RewardRow>[3];
        public List<int[]> Newcomer = new List<int[]>();
        public List<string> SpriteAtlases = new List<string>();
        public string Version = "";
        public List<string> Languages = new List<string>();

        // The folder holding src/Assets/Resources/Text, found by walking up from the working folder, the program's folder
        // or, when the program was built elsewhere, the folder this file was compiled from.
        public static string FindFolder([CallerFilePath] string strSource = "")
        {
            foreach (string strStart in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(strSource) ?? "" })
            {
                for (DirectoryInfo pDir = strStart == "" ? null : new DirectoryInfo(strStart); pDir != null; pDir = pDir.Parent)
                {
                    string strPath = Path.Combine(pDir.FullName, "src", "Assets", "Resources", "Text");
                    if (Directory.Exists(strPath)) return strPath;
                }
            }
            return null;
        }

        public Tables(string strFolder)
        {
            Folder = strFolder;
            foreach (var r in Rows("MONSTER_INFO", 2, 34))
            {
                var t = new RobotInfo { Index = I(r[0]), Rare = I(r[2]), Color1 = I(r[4]), MaxLevel = I(r[20]), Skill = I(r[22]), ExpBase = I(r[24]), ExpType = I(r[25]), Price = I(r[26]), UpgradeBefore = I(r[28]), UpgradeItems = new int[5] };
                for (int i = 0; i < 5; i++) t.UpgradeItems[i] = I(r[29 + i]);
                if (t.Index > 0) Robots[t.Index] = t;
            }
            foreach (var r in Rows("LevelTable", 1, 5))
                Levels[I(r[0])] = new LevelRow { Level = I(r[0]), MaxEnergy = I(r[2]), MaxFriend = I(r[3]), TotalExp = I(r[4]) };
            foreach (var r in Rows("DUNGEON_INFO", 2, 9))
            {
                var c = new ColonyInfo { Index = I(r[0]), Energy = I(r[7]), EnterEnergy = I(r[8]) };
                for (int i = 9; i + 1 < r.Length && I(r[i]) != -1; i += 2) c.Stages.Add(new[] { I(r[i]), I(r[i + 1]) });
                Colonies[c.Index] = c;
            }
            foreach (var r in Rows("Dungeon_MonsterGroup", 2, 1))
            {
                var l = new List<int[]>();
                for (int i = 1; i + 1 < r.Length && I(r[i]) != 0; i += 2) l.Add(new[] { I(r[i]), I(r[i + 1]) });
                MonsterGroups[I(r[0])] = l;
            }
            foreach (var r in Rows("Info_DungeonMonster", 2, 16))
                Monsters[I(r[0])] = new DungeonMonster { ItemDrop = F(r[8]), PartsDrop = I(r[9]), DropItem = I(r[10]), DropItemLv = I(r[11]), BoxDrop = F(r[12]), BoxValue = I(r[13]), Exp = I(r[14]), Gold = I(r[15]) };
            foreach (var r in Rows("gacha", 2, 3))
                Gacha.Add(new GachaRow { Robot = I(r[0]), RareRate = F(r[1]), NormalRate = F(r[2]) });
            foreach (var r in Rows("OperatorData", 1, 5)) OperatorPrice[I(r[0])] = I(r[4]);
            foreach (var r in Rows("BattleShip_Unlock", 2, 2)) ShipUnlockLevel[I(r[0])] = I(r[1]);
            foreach (var r in Rows("Achievement", 2, 14))
            {
                var a = new AchievementRow { Index = I(r[0]), Cond = I(r[1]), Value = I(r[2]) };
                for (int i = 0; i < 5; i++) { a.Types[i] = I(r[4 + i * 2]); a.Values[i] = I(r[5 + i * 2]); }
                Achievements[a.Index] = a;
            }
            LeagueRewards = Rewards("League_Rewards", 1);
            for (int i = 0; i < 3; i++) TimeAttackRewards[i] = Rewards("TimeAttack_Rewards_" + i, 1);
            Recommend = Rewards("Recommend", 2);
            foreach (var r in Rows("Newcomer", 1, 3)) Newcomer.Add(new[] { I(r[0]), I(r[1]), I(r[2]) });
            foreach (var r in Rows("SpriteRobot", 1, 7)) if (!SpriteAtlases.Contains(r[3])) SpriteAtlases.Add(r[3]);
            string strDevelop = Folder == null ? null : Path.Combine(Folder, "DEVELOP_INFO.txt");
            if (strDevelop != null && File.Exists(strDevelop))
            {
                string[] cells = File.ReadAllText(strDevelop).Split(new[] { '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (cells.Length > 1) Version = cells[1].Trim();
            }
            if (Folder != null && Directory.Exists(Folder))
                foreach (string f in Directory.GetFiles(Folder, "LangaugePack_*.txt")) Languages.Add(Path.GetFileNameWithoutExtension(f).Substring(13));
        }

        List<RewardRow> Rewards(string strName, int iHeader)
        {
            var l = new List<RewardRow>();
            foreach (var r in Rows(strName, iHeader, 13))
            {
                var w = new RewardRow { Index = I(r[0]), From = I(r[1]), To = I(r[2]) };
                for (int i = 0; i < 5; i++) { w.Types[i] = I(r[3 + i * 2]); w.Values[i] = I(r[4 + i * 2]); }
                l.Add(w);
            }
            return l;
        }

        // Rows of a table: header lines skipped, cells split on tabs; rows with fewer cells than asked are left out.
        public List<string[]> Rows(string strName, int iHeader, int iMinCells)
        {
            var l = new List<string[]>();
            string strPath = Folder == null ? null : Path.Combine(Folder, strName + ".txt");
            if (strPath == null || !File.Exists(strPath)) return l;
            string[] lines = File.ReadAllText(strPath).Replace("\r", "").Split('\n');
            for (int i = iHeader; i < lines.Length; i++)
            {
                string[] r = lines[i].Split('\t');
                if (lines[i].Trim().Length > 0 && r.Length >= iMinCells) l.Add(r);
            }
            return l;
        }

        public static int I(string s) { int i; int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i); return i; }
        public static float F(string s) { float f; float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f); return f; }

        public LevelRow Level(int iLevel)
        {
            LevelRow l;
            return Levels.TryGetValue(iLevel, out l) ? l : new LevelRow { Level = iLevel, MaxEnergy = 20, MaxFriend = 20 };
        }

        // Player level from total exp (LevelTable's cumulative exp).
        public int PlayerLevel(int iExp)
        {
            int iLevel = 1;
            foreach (var l in Levels.Values) if (l.TotalExp <= iExp) iLevel = l.Level;
            return iLevel;
        }

        // The robot exp curve the client uses (Info.GetLevelToEXP / GetEXPToLevel).
        public static int RobotExp(int iLevel, int iTable) { return (int)(iTable * Math.Pow((iLevel - 1.0) * 100.0 / 99.0, 2.5) + 0.5); }
        public int RobotLevel(int iRobot, int iExp)
        {
            RobotInfo t;
            if (!Robots.TryGetValue(iRobot, out t) || t.ExpType <= 0) return 1;
            int iLevel = (int)(Math.Pow((iExp + 0.5) / t.ExpType, 0.4) * 99.0 / 100.0 + 1.0);
            return Math.Max(1, Math.Min(iLevel, Math.Max(1, t.MaxLevel)));
        }
        public int RobotMaxExp(int iRobot)
        {
            RobotInfo t;
            return Robots.TryGetValue(iRobot, out t) ? RobotExp(Math.Max(1, t.MaxLevel), t.ExpType) : 0;
        }
    }
}
