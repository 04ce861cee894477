/*
 * Loads achievement definitions from a text resource into a dictionary keyed by index, and sorts
 * them into 14 lists, one per condition type, each ordered by group index, with a flag for which
 * entries are shown. SetAchieveComplete and SetAchieveReceive write updated copies back into the
 * dictionary, adjust those flags and recount the pending-reward total held in a static field.
 * CheckAchievement runs a coroutine that tests each incomplete achievement against player info or
 * the static counters and shows a completion popup for each one met, one after another. The popup
 * prefab is instantiated on first use and destroyed after each display. Most public entry points
 * call Initialize first, so data loads once per instance until ResetData reloads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Achieve_Manager : MonoBehaviour
{
    /// <summary>
    /// These counters are compared against thresholds in condition cases 7, 8, 11 and 13 of the
    /// check, and every DataInit sets them back to zero.
    /// </summary>
    public static int		 m_iCount_Capsule_Helper = 0;
    public static int		 m_iCount_Capsule_Rare;
    public static int		 m_iCount_Capsule_Special;
    public static int		 m_iCount_Total_Login;
    
    private bool			 m_bIsInit;
    /// <summary>
    /// Set while _CheckAchievement runs, so CheckAchievement cannot start a second, overlapping
    /// check.
    /// </summary>
    private bool			 m_bIsCheckAchieve;
    private GameObject		 m_GameObject_Achieve_Popup;
    private Lobby_Achieve_Popup m_pLobby_Achieve_Popup;
    /// <summary>
    /// Static so GetRewardNum works without an instance; it holds the number of achievements that
    /// are complete but not yet received, and CountRewardNum rebuilds it.
    /// </summary>
    private static int       m_iRewardNum;

    /// <summary>
    /// A value type: reading it from the dictionary yields a copy, so any change must be stored
    /// back under its key to take effect.
    /// </summary>
    public struct _TAchieveData
    {
        public int			 m_iIndex;
        public int			 m_iComp_Con_SubIndex;
        public int			 m_iComp_Con_SubIndex_Val;
        public int			 m_iComp_Con_SubIndex_Val2;
        public int[]		 m_iReward_Type;
        public int[]		 m_iReward_Val;
        public bool			 m_bIsComplete;
        public bool			 m_bIsReceived;
        public System.TimeSpan m_tsAchive;
        public System.TimeSpan m_tsRewardGet;
        /// <summary>
        /// Resets both flags and reads 14 ints in a fixed order: index, condition type, two
        /// condition values, then five type/value reward pairs. New arrays are allocated on each
        /// call, so a record already added to the dictionary does not share arrays with the next
        /// one read into the same variable.
        /// </summary>
        public void GetFromTextParser(TextParser pParser)
        {
            m_bIsComplete = false;
            m_bIsReceived = false;
            m_iReward_Type = new int[5];
            m_iReward_Val = new int[5];
            m_iIndex = pParser.ReadBlockInt();
            m_iComp_Con_SubIndex = pParser.ReadBlockInt();
            m_iComp_Con_SubIndex_Val = pParser.ReadBlockInt();
            m_iComp_Con_SubIndex_Val2 = pParser.ReadBlockInt();
            for (int i = 0; i < 5; i++)
            {
                m_iReward_Type[i] = pParser.ReadBlockInt();
                m_iReward_Val[i] = pParser.ReadBlockInt();
            }
        }

        /// <summary>
        /// Counts reward slots whose type is above zero; for example, types {3,0,5,0,0} give 2.
        /// </summary>
        public int GetRewardCount()
        {
            int rReturn = 0;
            for (int i = 0; i < 5; i++)
            {
                if (m_iReward_Type[i] <= 0)
                    continue;

                rReturn++;
            }
            return rReturn;
        }
    }
    /// <summary>
    /// One entry in a per-type list; the group index is the sort key, and m_bIsShow marks whether
    /// the achievement is displayed.
    /// </summary>
    public class AchieveGroup
    {
        public int m_iAchieveIndex;
        public int m_iGroupIndex;
        public bool m_bIsShow;
    }

    private Dictionary<int, _TAchieveData> m_mapAchieveData = new Dictionary<int, _TAchieveData>();
    /// <summary>
    /// Indexed by m_iComp_Con_SubIndex, so every condition type in the data must lie in 0..13.
    /// </summary>
    private List<AchieveGroup>[] m_listAchieveGroup = new List<AchieveGroup>[14];

    
    public void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }

        m_bIsInit = true;
        // Only the prefab is loaded here; GetPopup instantiates it when it is first needed.
        m_GameObject_Achieve_Popup = Resources.Load("Prefeb/Public/Prefab_Achievement") as GameObject;
        m_pLobby_Achieve_Popup = null;
        DataInit();
    }

    /// <summary>
    /// Rebuilds all state from the resource, so every completion and received flag is reset to
    /// false until the server sends updates again.
    /// </summary>
    void DataInit()
    {
        m_iCount_Capsule_Helper = 0;
        m_iCount_Capsule_Rare = 0;
        m_iCount_Capsule_Special = 0;
        m_iCount_Total_Login = 0;

        m_mapAchieveData.Clear();
        TextAsset text = Resources.Load("Text/Achievement") as TextAsset;
        // A TextParser component is added to this GameObject on every call.
        TextParser pParser = gameObject.AddComponent<TextParser>();
        pParser.SetString(text.ToString());
        // Skips two header lines before the first record.
        pParser.JumpLine();
        pParser.JumpLine();

        // Read-ahead loop: a record is stored only if EOF is still false after it has been read.
        // Indices must be unique, because Dictionary.Add throws on a duplicate key.
        _TAchieveData pAchieveData = new _TAchieveData();
        pAchieveData.GetFromTextParser(pParser);
        while (!pParser.EOF)
        {
            m_mapAchieveData.Add(pAchieveData.m_iIndex, pAchieveData);
            pAchieveData.GetFromTextParser(pParser);
        }

        //반복할 업적 그룹 초기화
        for (int i = 0; i < m_listAchieveGroup.Length; i++)
        {
            // Old lists are emptied before being replaced by fresh ones, so a reload starts from
            // empty groups.
            if (m_listAchieveGroup[i] != null)
            {
                if (m_listAchieveGroup[i].Count > 0)
                {
                    m_listAchieveGroup[i].Clear();
                    m_listAchieveGroup[i] = null;
                }
            }

            m_listAchieveGroup[i] = new List<AchieveGroup>();
        }

        //타입별로 분류
        foreach (KeyValuePair<int, _TAchieveData> kvp in m_mapAchieveData)
        {
            AchieveGroup newGroup = new AchieveGroup();
            newGroup.m_iAchieveIndex = kvp.Value.m_iIndex;
            newGroup.m_iGroupIndex = kvp.Value.m_iComp_Con_SubIndex_Val;
            newGroup.m_bIsShow = false;

            // The group index is the record's first condition value, so within a type the entries
            // are ordered by their threshold or target.
            m_listAchieveGroup[kvp.Value.m_iComp_Con_SubIndex].Add(newGroup);
        }

        // 분류한 업적 번호 순별로 정 렬
        for (int i = 0; i < m_listAchieveGroup.Length; i++)
        {
            // Ascending order means the first entry that is neither complete nor received is the
            // lowest tier. Type 0 skips SetShowItem, so its entries stay hidden unless a server
            // update flags them.
            m_listAchieveGroup[i].Sort(
                delegate(AchieveGroup x, AchieveGroup y)
                {
                    return x.m_iGroupIndex.CompareTo(y.m_iGroupIndex);
                }
            );

            if (i == 0)
                continue;

            SetShowItem(i);
        }

        // Every flag is false straight after loading, so the count is 0 at this point.
        CountRewardNum();
    }

    private void CountRewardNum()
    {
        m_iRewardNum = 0;

        foreach (_TAchieveData kvp in m_mapAchieveData.Values)
        {
            if (kvp.m_bIsComplete && !kvp.m_bIsReceived)
            {
                m_iRewardNum++;
            }
        }
    }

    public static int GetRewardNum()
    {
        return m_iRewardNum;
    }

    public void ResetData()
    {
        DataInit();
    }

    /// <summary>
    /// Reports false when no popup instance exists and does not create one.
    /// </summary>
    public bool GetIsOpen()
    {
        if (m_pLobby_Achieve_Popup != null)
        {
            return GetPopup().GetIsOpen();
        }
        return false;
    }


    /// <summary>
    /// Lazily creates the popup as a sibling of this object under the same parent, with its
    /// position and scale reset.
    /// </summary>
    Lobby_Achieve_Popup GetPopup()
    {
        if (m_pLobby_Achieve_Popup == null)
        {
            GameObject pObj = Instantiate(m_GameObject_Achieve_Popup) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = Vector3.zero;
            pObj.transform.localScale = Vector3.one;
            m_pLobby_Achieve_Popup = pObj.GetComponent<Lobby_Achieve_Popup>();
        }
        return m_pLobby_Achieve_Popup;
    }

    /// <summary>
    /// Deactivates the popup and destroys it immediately, so the next GetPopup builds a fresh
    /// instance.
    /// </summary>
    void DestroyPopup()
    {
        if (m_pLobby_Achieve_Popup != null)
        {
            m_pLobby_Achieve_Popup.gameObject.SetActive(false);
            DestroyImmediate(m_pLobby_Achieve_Popup.gameObject);
        }
        m_pLobby_Achieve_Popup = null;
    }

    #region 업적 서버갱신 - void SetAchieveComplete(int iIndex, bool bComp, long lAchv_ts)
    /// <summary>
    /// Unknown indices and unchanged states are ignored. lAchv_ts is taken as TimeSpan ticks. The
    /// updated copy is written back, this entry is marked shown, and SetShowItem then reveals the
    /// next open tier. Example: for a group [A(10), B(20), C(30)] with A shown, completing A keeps
    /// A shown and also shows B.
    /// </summary>
    public void SetAchieveComplete(int iIndex, bool bComp, long lAchv_ts)
    {
        Initialize();

        if (m_mapAchieveData.ContainsKey(iIndex))
        {
            _TAchieveData newData = m_mapAchieveData[iIndex];
            if (newData.m_bIsComplete == bComp)
            {
                return;
            }

            newData.m_bIsComplete = bComp;
            newData.m_tsAchive = new System.TimeSpan(lAchv_ts);
            m_mapAchieveData.Remove(iIndex);
            m_mapAchieveData.Add(iIndex, newData);

            // 업적에 대한 자기 값 찾기
            foreach (AchieveGroup item in m_listAchieveGroup[newData.m_iComp_Con_SubIndex])
            {
                if (item.m_iAchieveIndex == newData.m_iIndex)
                {
                    item.m_bIsShow = true;
                    break;
                }
            }
            SetShowItem(newData.m_iComp_Con_SubIndex);
        }

        CountRewardNum();
    }
    #endregion

    #region 업적 보상 표시 - void SetAchieveReceive(int iIndex, bool bRecv, long lGet_ts)
    /// <summary>
    /// Only completed achievements can be marked received. Once received, the entry is hidden, and
    /// SetShowItem makes sure an open tier in the group is shown. Continuing the example, receiving
    /// A hides A while B stays shown.
    /// </summary>
    public void SetAchieveReceive(int iIndex, bool bRecv, long lGet_ts)
    {
        Initialize();

        if (m_mapAchieveData.ContainsKey(iIndex))
        {
            _TAchieveData newData = m_mapAchieveData[iIndex];
            if (!newData.m_bIsComplete)
            {
                return;
            }

            if (newData.m_bIsReceived == bRecv)
            {
                return;
            }

            newData.m_bIsReceived = bRecv;
            newData.m_tsRewardGet = new System.TimeSpan(lGet_ts);
            m_mapAchieveData.Remove(iIndex);
            m_mapAchieveData.Add(iIndex, newData);

            // 업적에 대한 자기 값 찾기
            foreach (AchieveGroup item in m_listAchieveGroup[newData.m_iComp_Con_SubIndex])
            {
                if (item.m_iAchieveIndex == newData.m_iIndex)
                {
                    item.m_bIsShow = false;
                    break;
                }
            }
            SetShowItem(newData.m_iComp_Con_SubIndex);
        }

        CountRewardNum();
    }
    #endregion

    /// <summary>
    /// Opens the full popup in its reward state; an unknown index does nothing.
    /// </summary>
    public void ShowAchievementReward(int iIndex)
    {
        Initialize();
        if (m_mapAchieveData.ContainsKey(iIndex))
        {
            _TAchieveData tData = m_mapAchieveData[iIndex];
            StartCoroutine(_Achieve_Popup((int)Lobby_Achieve_Popup.eAchieveState.Recv_Reward, tData));
        }
    }


    #region 업적에 대한 표시여부 계산 - void SetShowItem(int iAchieveGroupIndex)
    /// <summary>
    /// Sets the flag on the first entry that is neither received nor complete, and clears none. If
    /// every entry in a group is complete, no new entry is flagged.
    /// </summary>
    private void SetShowItem(int iAchieveGroupIndex)
    {
        foreach (AchieveGroup item in m_listAchieveGroup[iAchieveGroupIndex])
        {
            if (m_mapAchieveData[item.m_iAchieveIndex].m_bIsReceived == false)
            {
                if (m_mapAchieveData[item.m_iAchieveIndex].m_bIsComplete == false)
				{
					item.m_bIsShow = true;
					break;
				}
            }
        }
    }
    #endregion

    #region 업적에 대한 표시여부 반환 - bool GetIsShowAcievement(_TAchieveData tData)
    /// <summary>
    /// Searches only the group for the struct's condition type and returns false if the index is
    /// not there.
    /// </summary>
    public bool GetIsShowAcievement(_TAchieveData tData)
    {
        foreach (AchieveGroup item in m_listAchieveGroup[tData.m_iComp_Con_SubIndex])
        {
            if (item.m_iAchieveIndex == tData.m_iIndex)
            {
                return item.m_bIsShow;
            }
        }

        return false;
    }
    #endregion


    #region 업적 조건 확인
    /// <summary>
    /// Does nothing when DevelopInfo.CheckAchievement returns false or when a check is already
    /// running.
    /// </summary>
    public void CheckAchievement()
    {
        Initialize();

        if (DevelopInfo.CheckAchievement() == false)
            return;

        if (m_bIsCheckAchieve == false)
        {
            StartCoroutine(_CheckAchievement());
        }
    }

    /// <summary>
    /// Looks up keys 1..Count, so achievement indices must run from 1 without gaps, or the lookup
    /// throws. This method never changes m_bIsComplete itself.
    /// </summary>
    IEnumerator _CheckAchievement()
    {
        m_bIsCheckAchieve = true;
        // 업적 확인
        for (int i = 1; i <= m_mapAchieveData.Count; i++)
        {
            _TAchieveData tData = m_mapAchieveData[i];
            if (tData.m_bIsComplete == true)
            {
                continue;
            }

            bool bIsComp = false;
            // Cases 5 and 12 never complete here, and any type outside 1..13 also leaves bIsComp
            // false.
            switch (tData.m_iComp_Con_SubIndex)
            {
                case 1: // 레벨
                    {
                        // A threshold is met when it is at or below the current value; for
                        // example, a threshold of 10 with level 12 completes.
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.Info_iLevel)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 2: // 전문가
                    {
                        // In case 2 the value is passed as an identifier to IsCompleteColony
                        // rather than compared as a threshold.
                        if (InfoMyChar.IsCompleteColony(tData.m_iComp_Con_SubIndex_Val))
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 3: // 인벤토리 최대 확장
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.GetMaxInventorySize())
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 4: // 골드
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.Info_iGold)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 5: // 서바이벌 모드 최고인원 동접 한번
                    break;
                case 6: // 우정포인트
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.Info_iFriendPoint)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 7: // 헬퍼 캡슐 뽑기
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= m_iCount_Capsule_Helper)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 8: // 레어 캡슐 뽑기
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= m_iCount_Capsule_Rare)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 9: // 친구 수
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.GetMaxFriend())
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 10: // 부루투루 친구 수
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= InfoMyChar.GetTrueFriendCount())
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 11: // 누적 출석
                    {
                        if (tData.m_iComp_Con_SubIndex_Val <= m_iCount_Total_Login)
                        {
                            bIsComp = true;
                        }
                    }
                    break;
                case 12: // 보스 방 최고인원
                    break;
                case 13: // 프리미엄 캡슐
                    if (tData.m_iComp_Con_SubIndex_Val <= m_iCount_Capsule_Special)
                    {
                        bIsComp = true;
                    }
                    break;
            }

            if (bIsComp == true)
            {
                // Waits for each popup to finish before testing the next achievement, so popups
                // never overlap.
                yield return StartCoroutine(_Achieve_Popup((int)Lobby_Achieve_Popup.eAchieveState.Complete_Simple, tData));
            }
        }
        // Cleared only when the loop ends; if the coroutine is stopped early, the flag stays set.
        m_bIsCheckAchieve = false;
    }


    /// <summary>
    /// Complete_Simple shows a brief notice with a chat message and lobby refresh. Any other state
    /// opens the full popup and waits for the user to close it. The popup is destroyed in both
    /// cases.
    /// </summary>
    IEnumerator _Achieve_Popup(int iShowType, _TAchieveData tData)
    {
        // 업적 완료창 표시
        if (iShowType == (int)Lobby_Achieve_Popup.eAchieveState.Complete_Simple)
        {
            yield return StartCoroutine(GetPopup()._SetComplete_Simple(tData));
            // The achievement name string id is 4000000 plus the index (index 7 gives 4000007),
            // and it is inserted into format string 30014.
            GameManager.Instance.m_pChatManager.m_pLobby_Chatting.ShowPopup(string.Format(StringManager.GetGameString(30014), StringManager.GetGameString(4000000 + tData.m_iIndex)), 3);
            if (GameManager.Instance.GetCurrentStep() == GameManager.eGameStep.Lobby)
            {
                UI_LobbyManager pLobbyManager = null;
                // The lobby badge effect and button counters are refreshed only while the game is
                // in the lobby step.
                pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();
                if (pLobbyManager != null)
                {
                    pLobbyManager.m_pLobby_MyInfo.AchieveEffect();
                    pLobbyManager.RefreshButtonNumber();
                }
            }
            // Holds the notice for one second before the popup is destroyed.
            yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
        }
        // 전체 출력
        else
        {
            GetPopup().ShowAchievement(iShowType, tData);
            while (m_pLobby_Achieve_Popup == null)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            // Polls every 0.01 s until the popup reports it is closed.
            while (GetPopup().GetIsOpen())
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }

        DestroyPopup();
    }
    #endregion

    /// <summary>
    /// An unknown index returns a default struct with index 0 and null reward arrays, so
    /// GetRewardCount on it would throw.
    /// </summary>
    public _TAchieveData GetAchieveData(int iIndex)
    {
        if (m_mapAchieveData.ContainsKey(iIndex))
            return m_mapAchieveData[iIndex];
        return new Achieve_Manager._TAchieveData();
    }

    /// <summary>
    /// Logs every group entry and then returns the live dictionary, so changes made by the caller
    /// affect the manager.
    /// </summary>
    public Dictionary<int, _TAchieveData> GetAchieveMap()
    {
        for (int i = 0; i < m_listAchieveGroup.Length; i++)
        {
            foreach (AchieveGroup item in m_listAchieveGroup[i])
            {
                Debug.Log(string.Format("group : {0}, group_index : {1}, achieve_index : {2}, isShow : {3}", i, item.m_iGroupIndex, item.m_iAchieveIndex, item.m_bIsShow));
            }
        }
        return m_mapAchieveData;
    }


}
