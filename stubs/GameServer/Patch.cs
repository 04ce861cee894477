// Stand-in for the game's patch file server: <folder>/patch/patch.txt lists one version (the one the game server
// reports in 209), <version>/_patch.txt lists its files, and each file is served: a blank file for every asset
// bundle the client loads and TextPatchData.ld, a zip that holds no table (the shipped tables stay as they are).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Patch
    {
        readonly Game m_pGame;

        public Patch(Game pGame) { m_pGame = pGame; }

        // GameManager._AssetPreload's bundles, the lobby's, BGM, sounds, a voice bundle per language pack, and every SpriteRobot image bundle.
        public List<string> Bundles()
        {
            var l = new List<string> { "ingame_robot_1", "ingame_background", "public_roboticon", "ingame_images", "lobby_background", "lobby_image",
                                       "lobby_missionboss", "lobby_battleship", "lobby_operator", "lobby_gacha", "event_title",
                                       "LOBBY_001", "BGM_001", "BGM_002", "BGM_Boss", "Sound_01" };
            foreach (string s in m_pGame.T.Languages.OrderBy(x => x)) l.Add("voice" + s);
            foreach (string s in m_pGame.T.SpriteAtlases) if (!l.Contains(s) && Regex.IsMatch(s, "^[A-Za-z0-9_]+$")) l.Add(s);
            return l;
        }

        public Dictionary<string, byte[]> Files()
        {
            var d = new Dictionary<string, byte[]>();
            var zip = new MemoryStream();
            using (new ZipArchive(zip, ZipArchiveMode.Create, true)) { }
            d["TextPatchData.ld"] = zip.ToArray();
            foreach (string s in Bundles()) d[s + ".ld"] = new byte[0];
            return d;
        }

        // The body for a path below the patch URL, or null.
        public byte[] Get(string strPath)
        {
            int i = strPath.IndexOf("/patch/");
            if (i < 0) return Notice.Get(strPath);
            string[] p = strPath.Substring(i + 7).Split('/');
            string strVersion = m_pGame.PatchVersion;
            if (p.Length == 1 && p[0] == "patch.txt")
                return Encoding.UTF8.GetBytes(Regex.Replace(strVersion, "\\D", "") + "\t" + strVersion + "\n");
            if (p.Length != 2 || p[0] != strVersion) return null;
            var files = Files();
            if (p[1] == "_patch.txt")
                return Encoding.UTF8.GetBytes(strVersion + "\n" + string.Concat(files.Select(f => f.Key + "\t" + f.Value.Length + "\n")));
            byte[] b;
            return files.TryGetValue(p[1], out b) ? b : null;
        }
    }
}
