/*
 * Keeps the player's favorite robots and favorite friends in two maps and persists each map to its
 * own text file under Application.persistentDataPath. Each file holds a sort-order line followed
 * by one key-tab-value line per favorite, where the key is a slot or list index and the value is
 * the index InfoMyChar reports for it. Initialize and Initialize2 set the paths lazily and load an
 * existing file, and every public method calls the matching initializer first, so callers need no
 * set-up order. Loading reconciles stored keys against current InfoMyChar data, flags the matching
 * entries as favorites and rewrites the file; setters, clears, refreshes and OnDestroy also save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Favorite_Manager : MonoBehaviour
{
    /// <summary>
    /// Path of the robot favorites file; empty until Initialize runs.
    /// </summary>
    private string m_strFullPath = string.Empty;
    private EInventory_Sort m_eInventorySortOrder;

    /// <summary>
    /// Robot favorites: key is the inventory slot index, value is the server index from
    /// GetUseServerIndexToBoxIndex at the time the slot was marked.
    /// </summary>
    private Dictionary<int, long> m_mapInventoryFavorite = new Dictionary<int, long>();

    private string m_strFullPath2 = string.Empty;
    private EFriend_Sort m_eFriendSortOrder;

    /// <summary>
    /// Friend favorites: key is a friend index, value is the index from
    /// GetUseServerIndexToFriendIndex, later compared against m_lFriendIndex.
    /// </summary>
    private Dictionary<int, long> m_mapFriendFavorite = new Dictionary<int, long>();

    /// <summary>
    /// Separate guard flags, so the robot half and the friend half initialize independently of each
    /// other.
    /// </summary>
    private bool m_bIsInit = false;
    private bool m_bIsInit2 = false;

    public void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }

        // The flag is set before LoadData because LoadData and SaveData both call Initialize
        // again; setting it afterwards would recurse.
        m_bIsInit = true;

        m_eInventorySortOrder = EInventory_Sort.By_GetTime;
        m_strFullPath = Application.persistentDataPath + "/MyFavorite";

        if (File.Exists(m_strFullPath))
        {
            LoadData();
        }
    }

    public void Initialize2()
    {
        if (m_bIsInit2)
        {
            return;
        }

        // Same ordering as Initialize: the flag comes first, so LoadData2 and SaveData2
        // re-entering Initialize2 return at once.
        m_bIsInit2 = true;

        m_eFriendSortOrder = EFriend_Sort.By_GetTime;
        m_strFullPath2 = Application.persistentDataPath + "/MyFavorite2";

        if (File.Exists(m_strFullPath2))
        {
            LoadData2();
        }
    }

    private void SaveData()
    {
        Initialize();

        StringBuilder sb = new StringBuilder();

        // The header line takes the sort order from InfoMyChar.m_eInventory_Sort, not from the
        // m_eInventorySortOrder field.
        sb.AppendLine(((int)InfoMyChar.m_eInventory_Sort).ToString());

        foreach (int iKey in m_mapInventoryFavorite.Keys)
        {
            long lValue = m_mapInventoryFavorite[iKey];

            // Each favorite becomes slot, tab, server index; for example, slot 3 with server index
            // 900 is written as "3\t900".
            sb.AppendFormat("{0}\t{1}", iKey, lValue);
            sb.AppendLine();
        }

        // File.CreateText truncates an existing file, so the file always holds exactly the current
        // map.
        StreamWriter sw = File.CreateText(m_strFullPath);
        sw.Write(sb.ToString());
        sw.Close();
    }

    private void SaveData2()
    {
        Initialize2();

        StringBuilder sb = new StringBuilder();

        sb.AppendLine(((int)InfoMyChar.m_eFriend_Sort).ToString());

        foreach (int iKey in m_mapFriendFavorite.Keys)
        {
            long lValue = m_mapFriendFavorite[iKey];

            sb.AppendFormat("{0}\t{1}", iKey, lValue);
            sb.AppendLine();
        }

        StreamWriter sw = File.CreateText(m_strFullPath2);
        sw.Write(sb.ToString());
        sw.Close();
    }

    private void LoadData()
    {
        Initialize();
        // Starting from an empty map keeps repeated loads from adding the same keys twice.
        m_mapInventoryFavorite.Clear();

        try
        {
            using (StreamReader rw = new StreamReader(m_strFullPath))
            {
                string strLine = string.Empty;

                strLine = rw.ReadLine();
                int iReadSortOrder = 0;

                // On an empty file ReadLine returns null, TryParse fails and only an error is
                // logged; the loop below then reads nothing.
                if (!int.TryParse(strLine, out iReadSortOrder))
                {
                    UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath);
                }

                // The active sort order comes from RUtil.GetInventorySort() and is copied into
                // InfoMyChar, independent of the header value.
                m_eInventorySortOrder = (EInventory_Sort)RUtil.GetInventorySort();
                InfoMyChar.m_eInventory_Sort = m_eInventorySortOrder;

                while ((strLine = rw.ReadLine()) != null)
                {
                    // A line without a tab gives -1 here, and Substring(0, -1) throws; the catch
                    // below then ends the read, keeping the entries added so far.
                    int iTabIndex = strLine.IndexOf('\t');
                    int iKey = 0;
                    long lValue = 0;

                    // A failed parse only logs; TryParse leaves its output at 0, so the line is
                    // still processed with key 0 or value 0.
                    if (!int.TryParse(strLine.Substring(0, iTabIndex), out iKey))
                    {
                        UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath);
                    }

                    if (!long.TryParse(strLine.Substring(iTabIndex + 1), out lValue))
                    {
                        UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath);
                    }

                    if (iKey >= 0)
                    {
                        // If the slot still maps to the stored value, the entry is kept; otherwise
                        // the robot is looked up by value and re-keyed. For example, stored
                        // "3\t900" with server index 900 now in slot 7 becomes 7 → 900, and a
                        // lookup result of -1 drops the entry.
                        long lSaveIndex = InfoMyChar.GetUseServerIndexToBoxIndex(iKey);
                        if (lSaveIndex == lValue)
                        {
                            m_mapInventoryFavorite.Add(iKey, lValue);
                        }
                        else
                        {
                            int iSlotIndex = InfoMyChar.GetSlotIndexByServerIndex(lValue);
                            if (iSlotIndex != -1)
                            {
                                m_mapInventoryFavorite.Add(iSlotIndex, lValue);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so the marking and saving below still run on
            // whatever was loaded; a duplicate key from Add also ends up here.
            UnityEngine.Debug.Log("FileLoad Error - " + e);
        }

        // Flags each favorite slot present in Info_MonsterList and writes the updated robot back
        // under the same key by removing and re-adding it.
        foreach (KeyValuePair<int, long> kvp in m_mapInventoryFavorite)
        {
            if (InfoMyChar.Info_MonsterList.ContainsKey(kvp.Key))
            {
                _TInventoryRobot kRobotData = InfoMyChar.Info_MonsterList[kvp.Key];
                kRobotData.SetIsFavorite(true);

                InfoMyChar.Info_MonsterList.Remove(kvp.Key);
                InfoMyChar.Info_MonsterList.Add(kvp.Key, kRobotData);
            }
        }

        // Saving here rewrites the file with the reconciled slot keys.
        SaveData();
    }

    private void LoadData2()
    {
        Initialize2();
        m_mapFriendFavorite.Clear();

        try
        {
            using (StreamReader rw = new StreamReader(m_strFullPath2))
            {
                string strLine = string.Empty;

                strLine = rw.ReadLine();
                int iReadSortOrder = 0;

                if (!int.TryParse(strLine, out iReadSortOrder))
                {
                    UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath2);
                }

                // The friend sort order likewise comes from RUtil.GetFriendSort() and is copied
                // into InfoMyChar.
                m_eFriendSortOrder = (EFriend_Sort)RUtil.GetFriendSort();
                InfoMyChar.m_eFriend_Sort = m_eFriendSortOrder;

                while ((strLine = rw.ReadLine()) != null)
                {
                    int iTabIndex = strLine.IndexOf('\t');
                    int iKey = 0;
                    long lValue = 0;

                    if (!int.TryParse(strLine.Substring(0, iTabIndex), out iKey))
                    {
                        UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath2);
                    }

                    if (!long.TryParse(strLine.Substring(iTabIndex + 1), out lValue))
                    {
                        UnityEngine.Debug.LogError("Can not read Data !! - " + m_strFullPath2);
                    }

                    if (iKey >= 0)
                    {
                        // This is the same reconciliation as LoadData, using friend indices: an
                        // entry is kept if its index still maps to the stored value, re-keyed
                        // through GetFriendIndexByServerIndex otherwise, and dropped on -1.
                        long lSaveIndex = InfoMyChar.GetUseServerIndexToFriendIndex(iKey);
                        if (lSaveIndex == lValue)
                        {
                            m_mapFriendFavorite.Add(iKey, lValue);
                        }
                        else
                        {
                            int iSlotIndex = InfoMyChar.GetFriendIndexByServerIndex(lValue);
                            if (iSlotIndex != -1)
                            {
                                m_mapFriendFavorite.Add(iSlotIndex, lValue);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("FileLoad Error - " + e);
        }

        // Friends are matched by m_lFriendIndex against the stored value, not by key. The first
        // match is flagged and reinserted at position i, and the robot under key i is re-added
        // under the same key.
        foreach (KeyValuePair<int, long> kvp in m_mapFriendFavorite)
        {
            for (int i = 0; i < InfoMyChar.Info_FriendList.Count; i++)
            {
                _TFriendList kTFriend = InfoMyChar.Info_FriendList[i];
                _TInventoryRobot kRobot = InfoMyChar.Info_Friend_MonsterList[i];

                if (kTFriend.m_lFriendIndex == kvp.Value)
                {
                    kTFriend.SetIsFavorite(true);

                    InfoMyChar.Info_FriendList.RemoveAt(i);
                    InfoMyChar.Info_FriendList.Insert(i, kTFriend);

                    InfoMyChar.Info_Friend_MonsterList.Remove(i);
                    InfoMyChar.Info_Friend_MonsterList.Add(i, kRobot);

                    break;
                }
            }
        }

        SaveData2();
    }

    /// <summary>
    /// Re-keys favorites whose robot now sits in a different slot, then reapplies the favorite
    /// flags and saves.
    /// </summary>
    public void RefreshFavorite()
    {
        Initialize();

        // 저장 슬롯 인덱스랑 변경되었으면
        List<KeyValuePair<int, long>> listMoved = new List<KeyValuePair<int, long>>();
        foreach (_TInventoryRobot kRobot in InfoMyChar.Info_MonsterList.Values)
        {
            // 서버 인덱스로 체크
            foreach (KeyValuePair<int, long> kInventory in m_mapInventoryFavorite)
            {
                // Matches by server index. Breaking right after the first match also stops the
                // enumerator from advancing after Remove has changed the map.
                if (kInventory.Value == kRobot.m_lServerIndex)
                {
                    if (kInventory.Key != kRobot.m_iSlotIndex)
                    {
                        m_mapInventoryFavorite.Remove(kInventory.Key);
                        listMoved.Add(new KeyValuePair<int, long>(kRobot.m_iSlotIndex, kRobot.m_lServerIndex));
                    }

                    break;
                }
            }
        }

        // Moves are applied after the scan, and the indexer overwrites any entry already at the
        // target slot.
        foreach (KeyValuePair<int, long> kMoved in listMoved)
        {
            m_mapInventoryFavorite[kMoved.Key] = kMoved.Value;
        }

        foreach (KeyValuePair<int, long> kvp in m_mapInventoryFavorite)
        {
            if (InfoMyChar.Info_MonsterList.ContainsKey(kvp.Key))
            {
                _TInventoryRobot kRobotData = InfoMyChar.Info_MonsterList[kvp.Key];
                kRobotData.SetIsFavorite(true);

                InfoMyChar.Info_MonsterList.Remove(kvp.Key);
                InfoMyChar.Info_MonsterList.Add(kvp.Key, kRobotData);
            }
        }

        SaveData();
    }

    public void RefreshFavorite_Friend()
    {
        Initialize2();

        // Unlike LoadData2, this sets the favorite flag on both the friend entry and its robot
        // before writing them back.
        foreach (KeyValuePair<int, long> kvp in m_mapFriendFavorite)
        {
            for (int i = 0; i < InfoMyChar.Info_FriendList.Count; i++)
            {
                _TFriendList kTFriend = InfoMyChar.Info_FriendList[i];
                _TInventoryRobot kRobot = InfoMyChar.Info_Friend_MonsterList[i];

                if (kTFriend.m_lFriendIndex == kvp.Value)
                {
                    kTFriend.SetIsFavorite(true); 
                    kRobot.SetIsFavorite(true);

                    InfoMyChar.Info_FriendList.RemoveAt(i);
                    InfoMyChar.Info_FriendList.Insert(i, kTFriend);

                    InfoMyChar.Info_Friend_MonsterList.Remove(i);
                    InfoMyChar.Info_Friend_MonsterList.Add(i, kRobot);

                    break;
                }
            }
        }

        SaveData2();
    }

    public bool GetIsRobotFavoriteByInventoryIndex(int iIndex)
    {
        Initialize();

        return m_mapInventoryFavorite.ContainsKey(iIndex);
    }

    public bool GetIsRobotFavoriteByServerIndex(long lIndex)
    {
        Initialize();

        // ContainsValue scans every entry, so the cost grows with the number of favorites.
        return m_mapInventoryFavorite.ContainsValue(lIndex);
    }

    public bool GetIsFriendFavoriteByInventoryIndex(int iIndex)
    {
        Initialize2();

        return m_mapFriendFavorite.ContainsKey(iIndex);
    }

    public bool GetIsFriendFavoriteByServerIndex(long lIndex)
    {
        Initialize2();

        return m_mapFriendFavorite.ContainsValue(lIndex);
    }

    /// <summary>
    /// Any existing entry for the slot is removed first; with bFavorite it is re-added with the
    /// slot's current server index, so false simply unmarks. Negative slots return without saving.
    /// </summary>
    public void SetRobotFavoriteByInventoryIndex(int iIndex, bool bFavorite = true)
    {
        Initialize();

        if (iIndex < 0)
        {
            return;
        }

        if (m_mapInventoryFavorite.ContainsKey(iIndex))
        {
            m_mapInventoryFavorite.Remove(iIndex);
        }

        if (bFavorite)
        {
            long index = InfoMyChar.GetUseServerIndexToBoxIndex(iIndex);
            m_mapInventoryFavorite.Add(iIndex, index);
        }

        SaveData();
    }

    /// <summary>
    /// Same toggle as SetRobotFavoriteByInventoryIndex, applied to the friend map and its file.
    /// </summary>
    public void SetFriendFavoriteByIndex(int iIndex, bool bFavorite = true)
    {
        Initialize2();

        if (iIndex < 0)
        {
            return;
        }

        if (m_mapFriendFavorite.ContainsKey(iIndex))
        {
            m_mapFriendFavorite.Remove(iIndex);
        }

        if (bFavorite)
        {
            long index = InfoMyChar.GetUseServerIndexToFriendIndex(iIndex);
            m_mapFriendFavorite.Add(iIndex, index);
        }

        SaveData2();
    }

    /// <summary>
    /// Leaves a file holding only the header line.
    /// </summary>
    public void ClearRobotFavorite()
    {
        Initialize();

        m_mapInventoryFavorite.Clear();

        SaveData();
    }

    public void ClearFriendFavorite()
    {
        Initialize2();

        m_mapFriendFavorite.Clear();

        SaveData2();
    }

    /// <summary>
    /// Persists both maps on destruction; each save runs its initializer first, which may load an
    /// existing file before writing.
    /// </summary>
    void OnDestroy()
    {
        SaveData();
        SaveData2();
    }
}
