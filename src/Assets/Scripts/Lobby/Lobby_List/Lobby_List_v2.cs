/*
 * Shows lobby lists (mail, friends, test data) as a vertical scrolling list that reuses a small
 * pool of item objects instead of creating one object per entry. A loader waits until any previous
 * contents are cleared, fills the data map keyed by contiguous indices, waits for the lobby to
 * reach the matching screen, then calls OpenScene(true). That call builds the pool, restores the
 * saved scroll offset and starts a per-frame check that moves items leaving one end of the view to
 * the other end and rebinds their data. Drag input moves the item container, and release hands the
 * last frame's movement to an inertial slide. OpenScene(false) fades the panel out and only then
 * clears the data and destroys the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Item objects are pooled in m_pList_Item and treated as a ring, while m_pMap_Data holds every
/// entry. The Showing indices track which pool slot and which data index sit at the visible top and
/// bottom.
/// </summary>
public class Lobby_List_v2 : MonoBehaviour {

    /// <summary>
    /// Resolved from the parent transform on first Initialize; used for clicks, panel show and
    /// hide, and friend counts.
    /// </summary>
    private UI_LobbyManager m_pLobbyManager;

    private UIPanel m_pPanel_List;

    private Transform m_pTransform_Base;
    /// <summary>
    /// Container that all items are parented to; its local y is the current scroll offset, 0 at the
    /// top and m_fScrollHeight at the bottom.
    /// </summary>
    private Transform m_pTransform_Item_Base;
    private Transform m_pTransform_Base_Scrollbar;

    private UISprite m_pSprite_Scrollbar_Front;
    private UISprite m_pSprite_Scrollbar_Back;

    /// <summary>
    /// Guards Initialize so the child lookups run only once, however often OpenScene calls it.
    /// </summary>
    private bool m_bInit = false;
    /// <summary>
    /// True for the 0.3 second fade in _OpenScene; _Refresh_FriendList polls it to know when a
    /// close has finished.
    /// </summary>
    private bool m_bIsAnimated = false;
    private bool m_bIsOpen = false;

    /// <summary>
    /// Inspector toggles read by Update; each is reset to false as soon as it is handled.
    /// </summary>
    public bool bTestOpen;
    public bool bTestClose;

    /// <summary>
    /// Pool of instantiated items, created once per open by CreateListItem and destroyed on close.
    /// </summary>
    private List<Lobby_List_ItemBase> m_pList_Item = new List<Lobby_List_ItemBase>();
    /// <summary>
    /// Entries keyed by their m_iIndex. CheckSwapItemPos reads keys 0 to Count-1, so loaders must
    /// use contiguous indices starting at 0.
    /// </summary>
    private Dictionary<int, Lobby_List_DataBase> m_pMap_Data = new Dictionary<int, Lobby_List_DataBase>();

    /// <summary>
    /// True between OnPress and OnRelease; ScrollItem and CheckSwipe loop while it holds, and it
    /// also stops CheckSliding.
    /// </summary>
    private bool m_bPress = false;

    /// <summary>
    /// Keeps _CheckItemPos polling; set by OpenScene to the open flag, so closing ends the poll.
    /// </summary>
    private bool m_bCheckItemPos = false;

    /// <summary>
    /// Extra items created beyond the visible height. Half of it, in item heights, is also the
    /// margin that an item must pass beyond the view before it is recycled.
    /// </summary>
    private int m_iAddCount = 4;

    private float m_fItemHeight;
    private float m_fItemOffset;
    private float m_fTotalHeight;
    private float m_fShowHeight;
    private float m_fScrollHeight;
    /// <summary>
    /// Vertical shift of Base from the top of the clip region; the loaders set it to -72.
    /// </summary>
    private float m_fStartOffset;

    /// <summary>
    /// Pool slots (positions in m_pList_Item) holding the topmost and bottommost placed items; they
    /// wrap around the pool.
    /// </summary>
    private int m_iShowingItem_Index_Top;
    private int m_iShowingItem_Index_Bottom;

    /// <summary>
    /// Data indices shown by those two slots; unlike the slot indices they never wrap.
    /// </summary>
    private int m_iShowingData_Index_Top;
    private int m_iShowingData_Index_Bottom;

    private bool m_bShowScrollBar;

    /// <summary>
    /// Stays false after an open with data until the first CheckSwapItemPos run has placed the
    /// items. _OpenScene waits on it before fading in.
    /// </summary>
    private bool m_bFirstSwapItem = false;

    private Vector3 m_vOnPressPos;
    private Vector3 m_vOnReleasePos;
    private float m_fSwapeStartTime;
    private float m_fSwapeEndTime;
    private float m_fSwapeRate = 0f;

    private bool m_bIsSwiping = false;
    private int m_iSwapeTime = 0;

    /// <summary>
    /// Last scroll offset for each lobby type, so reopening the same list returns to where it was.
    /// </summary>
    private Dictionary<ELobbyType, float> m_pListHeight = new Dictionary<ELobbyType, float>();

    private float m_fScrollBarHeight = 1f;
    private float m_fScrollBarFrontSize = 0f;
    /// <summary>
    /// Lower bound on the scroll thumb's scale fraction, so long lists still show a visible thumb.
    /// </summary>
    private float m_fScrollBarFrontSizeMin = 0.05f;

    /// <summary>
    /// True during the fade in and fade out, exposed through IsClickLocked.
    /// </summary>
    private bool mIsClickLocked = false;

    /// <summary>
    /// Number of random entries _TestShow creates.
    /// </summary>
    public int iDataCount = 100;

    #region Init
    public void Initialize() {
        if (m_bInit) return;
        m_bInit = true;
        // The out parameter fills m_pLobbyManager from the parent transform.
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        m_pPanel_List = transform.Find("Panel_List").GetComponent<UIPanel>();

        m_pTransform_Base = m_pPanel_List.transform.Find("Base");
        m_pTransform_Item_Base = m_pTransform_Base.Find("Item_Base");
        m_pTransform_Base_Scrollbar = m_pPanel_List.transform.Find("Base_Scrollbar");

        m_pSprite_Scrollbar_Front = m_pTransform_Base_Scrollbar.Find("Sprite_Scrollbar_Front").GetComponent<UISprite>();
        m_pSprite_Scrollbar_Back = m_pTransform_Base_Scrollbar.Find("Sprite_Scrollbar_Back").GetComponent<UISprite>();
    }

    public bool GetIsOpen() {
        return m_bIsOpen;
    }

    public UI_LobbyManager GetLobbyManager() {
        return m_pLobbyManager;
    }
    #endregion

    public void ClearData() {
        m_pMap_Data.Clear();
    }

    public void AddData(Lobby_List_DataBase pData) {
        // Dictionary.Add throws on a duplicate m_iIndex, so each entry must carry a distinct
        // index.
        m_pMap_Data.Add(pData.m_iIndex, pData);
    }

    /// <summary>
    /// DestroyImmediate removes the objects at once rather than at the end of the frame, so the
    /// pool is gone before any later code in the same frame runs.
    /// </summary>
    public void DestroyListItem() {
        for (int i = 0; i < m_pList_Item.Count; i++) {
            DestroyImmediate(m_pList_Item[i].gameObject);
        }
        m_pList_Item.Clear();
        m_pList_Item = new List<Lobby_List_ItemBase>();
    }

    /// <summary>
    /// Lets a loader yield until a running close has cleared both the pool and the data, which
    /// happens only at the end of _OpenScene(false).
    /// </summary>
    private IEnumerator _WaitClearData() {
        while (m_pList_Item.Count != 0 || m_pMap_Data.Count != 0) {
            yield return new WaitForEndOfFrame();
        }
    }

    #region Scene
    /// <summary>
    /// Opening with data leaves m_bFirstSwapItem false, so the fade waits for the first placement
    /// pass. With no data _CheckItemPos never runs, so the flag is set true here to avoid waiting
    /// forever.
    /// </summary>
    public void OpenScene(bool bOpen) {
        Initialize();
        m_bPress = false;
        m_bCheckItemPos = bOpen;
        if (bOpen) {
            if (m_pMap_Data.Count == 0) {
                m_bFirstSwapItem = true;
            }
            else {
                m_bFirstSwapItem = false;
            }
            // Set before CreateListItem on open, but only after the fade on close, so GetIsOpen
            // stays true while the list fades out.
            m_bIsOpen = bOpen;
            CreateListItem();
        }
        else {
            m_bFirstSwapItem = true;
        }
        StartCoroutine(_OpenScene(bOpen));
    }

    public bool GetIsAnimated() {
        return m_bIsAnimated;
    }

    public bool IsClickLocked {
        get { return this.mIsClickLocked; }
    }

    /// <summary>
    /// Fades the panel alpha linearly over 0.3 seconds from the time the wait ends, running 1 to 0
    /// when closing. On close it then clears data, destroys the pool and hides the scroll bar
    /// before telling the lobby manager.
    /// </summary>
    private IEnumerator _OpenScene(bool bOpen) {
        if (bOpen) {
            while (!m_bFirstSwapItem) {
                yield return new WaitForEndOfFrame();
            }
        }
        mIsClickLocked = true;
        m_bIsAnimated = true;
        MoveItem(bOpen);
        float fAlphaTo = 1f;
        if (!bOpen) {
            fAlphaTo = 0f;
        }
        float fDt = 0f;
        float fEt = 0.3f;
        float fSt = Time.time;
        while (fDt < fEt) {
            // fDt is measured from Time.time after each yield, so the fade lasts 0.3 seconds
            // whatever the frame rate, and the final alpha is set explicitly after the loop.
            float fPer = fDt / fEt;
            if (!bOpen) {
                fPer = 1f - fPer;
            }
            m_pPanel_List.alpha = fPer;
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        m_pPanel_List.alpha = fAlphaTo;

        if (!bOpen) {
            m_bIsOpen = bOpen;
            ClearData();
            DestroyListItem();
            m_pTransform_Base_Scrollbar.gameObject.SetActive(false);
        }
        m_pLobbyManager.MainListPanelShow(bOpen);
        mIsClickLocked = false;
        m_bIsAnimated = false;
    }
    #endregion

    /// <summary>
    /// Starts each item's own open or close animation with a stagger in data order. It begins at
    /// the item with the lowest m_iIndex and walks the pool ring from there. With pool data indices
    /// 5, 3, 4 the order is slots 1, 2, 0 with delays 0, 0.05 and 0.1 seconds when opening, or
    /// steps of 0.035 seconds when closing.
    /// </summary>
    private void MoveItem(bool bOpen) {
        float fTime = 0.05f;
        int iMove = 0;
        int iIndex_Min = 9999999;
        int iIndex = 0;
        if (!bOpen) {
            fTime = 0.035f;
        }
        for (int i = 0; i < m_pList_Item.Count; i++) {
            if (m_pList_Item[i].m_iIndex < iIndex_Min) {
                iIndex_Min = m_pList_Item[i].m_iIndex;
                iIndex = i;
            }
        }

        for (int i = iIndex; i < m_pList_Item.Count; i++) {
            m_pList_Item[i].MoveItem(bOpen, fTime * iMove);
            iMove++;
        }
        for (int i = 0; i < iIndex; i++) {
            m_pList_Item[i].MoveItem(bOpen, fTime * iMove);
            iMove++;
        }
    }

    #region Create and Check Pos
    /// <summary>
    /// Places Base at the top of the clip region and instantiates one item per entry in map order
    /// until the summed height reaches the view. It then adds items until m_iAddCount is used up,
    /// counting the item that crossed the view. For a 500 high view and items 105 high with
    /// spacing, the fifth item crosses at 525 and three more follow, giving 8 items.
    /// </summary>
    private void CreateListItem() {
        m_bShowScrollBar = false;
        m_fShowHeight = m_pPanel_List.baseClipRegion.w;
        m_pTransform_Base.localPosition = new Vector3(0f, m_fShowHeight * 0.5f + m_fStartOffset, 0f);

        int iCount_0 = 0;
        float fHeight = 0f;
        bool bTempShowScroll = false;

        int iAdd = m_iAddCount;

        foreach (Lobby_List_DataBase pData in m_pMap_Data.Values) {
            GameObject pObj = (GameObject)Instantiate(pData.m_pGameObject_ListItem);
            Lobby_List_ItemBase pItem = pObj.GetComponent<Lobby_List_ItemBase>();

            pItem.SetLobbyList(this);
            pItem.SetData(pData);
            m_pList_Item.Add(pItem);
            // Taken from each new item, so the last item's height sets the uniform spacing used
            // for all positions and heights below.
            m_fItemHeight = pItem.GetHeight();

            pObj.transform.parent = m_pTransform_Item_Base;
            pObj.transform.localPosition = GetItemPosByIndex(iCount_0);
            pObj.transform.localScale = Vector3.one;

            fHeight += m_fItemHeight + m_fItemOffset;

            // The scroll bar is shown only when the entries overflow the view.
            if (!bTempShowScroll && fHeight >= m_fShowHeight) {
                bTempShowScroll = true;
                m_bShowScrollBar = true;
            } 

            if (bTempShowScroll) {
                iAdd--;
            }
            if (iAdd <= 0) {
                break;
            }
            iCount_0++;
        }

        m_iShowingItem_Index_Top = 0;
        m_iShowingItem_Index_Bottom = m_pList_Item.Count - 1;
        if (m_iShowingItem_Index_Bottom < 0) {
            m_iShowingItem_Index_Bottom = 0;
        }
        
        m_iShowingData_Index_Top = 0;
        m_iShowingData_Index_Bottom = m_pList_Item.Count - 1;
        if (m_iShowingData_Index_Bottom < 0) {
            m_iShowingData_Index_Bottom = 0;
        }

        // The height of all entries, not only the pooled ones. With 100 entries, 105 each, a 500
        // view and offset -72, m_fScrollHeight is 10500 - 500 + 36 = 10036.
        m_fTotalHeight = (m_fItemHeight + m_fItemOffset) * m_pMap_Data.Count;
        m_fScrollHeight = m_fTotalHeight - m_fShowHeight - m_fStartOffset * 0.5f;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        // Restores the saved offset for this lobby type, which needs m_fScrollHeight and
        // m_bShowScrollBar set first.
        LoadHeight();
        if (m_bShowScrollBar) {
            SetScrollBar();
            m_pTransform_Base_Scrollbar.gameObject.SetActive(true);
        }
        SyncScrollBar2List();
        StartCoroutine(_CheckItemPos());
    }

    /// <summary>
    /// Local y of an item's centre for a data index, counting down from the top. With height 100
    /// and spacing 5, index 2 gives -2*105 - 50 = -260.
    /// </summary>
    private Vector3 GetItemPosByIndex(int iIndex) {
        return new Vector3(0f, iIndex * ((m_fItemHeight + m_fItemOffset) * -1f) - (m_fItemHeight) * 0.5f, 0f); ;
    }

    /// <summary>
    /// Recycles pool items as the container scrolls. When the top item is more than m_iAddCount/2
    /// item heights above the view, it is moved below the bottom and assigned the next data index,
    /// repeating until in range or the last entry is placed. The opposite case moves the bottom
    /// item above the top, stopping at data index 0. For example, with height 100, a container y of
    /// 450 and the top item at -50, 450 - 200 = 250 &gt; 50, so one swap happens.
    /// </summary>
    private void CheckSwapItemPos() {
        bool bCheckSwap = false;
        if (m_pTransform_Item_Base.localPosition.y - m_iAddCount * 0.5f * m_fItemHeight > Mathf.Abs(m_pList_Item[m_iShowingItem_Index_Top].GetItemPos())) {
            // Snapshot of each slot's data index. Swaps write into it, and SetData runs once per
            // changed slot after the loop, even if a slot moved several times.
            List<int> pList_DataIndex = new List<int>();
            for (int i = 0; i < m_pList_Item.Count; i++) {
                pList_DataIndex.Add(m_pList_Item[i].m_iIndex);
            }
            while (m_pTransform_Item_Base.localPosition.y - m_iAddCount * 0.5f * m_fItemHeight > Mathf.Abs(m_pList_Item[m_iShowingItem_Index_Top].GetItemPos())) {
                // Stops at the last entry so no index past the map is assigned.
                if (m_iShowingData_Index_Bottom == m_pMap_Data.Count - 1) {
                    break;
                }
                m_iShowingItem_Index_Bottom++;
                m_iShowingData_Index_Bottom++;
                if (m_iShowingItem_Index_Bottom >= m_pList_Item.Count) {
                    m_iShowingItem_Index_Bottom = 0;
                }
                pList_DataIndex[m_iShowingItem_Index_Top] = (m_iShowingData_Index_Bottom);
                
                m_pList_Item[m_iShowingItem_Index_Top].SetItemPos(GetItemPosByIndex(m_iShowingData_Index_Bottom));

                m_iShowingItem_Index_Top++;
                m_iShowingData_Index_Top++;
                if (m_iShowingItem_Index_Top >= m_pList_Item.Count) {
                    m_iShowingItem_Index_Top = 0;
                }
                bCheckSwap = true;
            }
            for (int i = 0; i < m_pList_Item.Count; i++) {
                if (m_pList_Item[i].m_iIndex != pList_DataIndex[i]) {
                    m_pList_Item[i].SetData(m_pMap_Data[pList_DataIndex[i]]);
                }
            }
        }
        else if (m_pTransform_Item_Base.localPosition.y + m_fShowHeight + m_iAddCount * 0.5f * m_fItemHeight < Mathf.Abs(m_pList_Item[m_iShowingItem_Index_Bottom].GetItemPos())) {
            List<int> pList_DataIndex = new List<int>();
            for (int i = 0; i < m_pList_Item.Count; i++) {
                pList_DataIndex.Add(m_pList_Item[i].m_iIndex);
            }

            while (m_pTransform_Item_Base.localPosition.y + m_fShowHeight + m_iAddCount * 0.5f * m_fItemHeight < Mathf.Abs(m_pList_Item[m_iShowingItem_Index_Bottom].GetItemPos())) {
                // Stops at the first entry so no negative index is assigned.
                if (m_iShowingData_Index_Top == 0) {
                    break;
                }

                m_iShowingItem_Index_Top--;
                m_iShowingData_Index_Top--;
                if (m_iShowingItem_Index_Top < 0) {
                    m_iShowingItem_Index_Top = m_pList_Item.Count - 1;
                }
                pList_DataIndex[m_iShowingItem_Index_Bottom] = (m_iShowingData_Index_Top);
                m_pList_Item[m_iShowingItem_Index_Bottom].SetItemPos(GetItemPosByIndex(m_iShowingData_Index_Top));

                m_iShowingItem_Index_Bottom--;
                m_iShowingData_Index_Bottom--;
                if (m_iShowingItem_Index_Bottom < 0) {
                    m_iShowingItem_Index_Bottom = m_pList_Item.Count - 1;
                }
                bCheckSwap = true;
            }
            for (int i = 0; i < m_pList_Item.Count; i++) {
                if (m_pList_Item[i].m_iIndex != pList_DataIndex[i]) {
                    m_pList_Item[i].SetData(m_pMap_Data[pList_DataIndex[i]]);
                }
            }
        }
        if (bCheckSwap) {
        }
        // Releases the wait in _OpenScene after the first placement pass.
        m_bFirstSwapItem = true;
    }

    #endregion

    #region Scroll
    /// <summary>
    /// Receives an entry index and forwards that entry's button index to the lobby manager.
    /// </summary>
    private void OnClick(int iIndex) {
        m_pLobbyManager.OnContextClick(m_pMap_Data[iIndex].m_iButtonIndex);
    }

    /// <summary>
    /// Records where and when the press started for OnRelease, then starts the drag loop.
    /// </summary>
    private void OnPress(int iIndex) {
        m_bPress = true;
        m_vOnPressPos = UI_LobbyManager.GetMousePositionToLocal();
        m_fSwapeStartTime = Time.timeSinceLevelLoad;
        StartCoroutine(ScrollItem());
    }

    /// <summary>
    /// A release within 0.4 seconds of the press counts as a swipe. fAngle is the dot of the unit
    /// swipe with up, scaled by Rad2Deg, so the limit of 20 requires a dot product below about 0.35
    /// (a mostly horizontal swipe) and more than 30 local units of travel. The vector is press
    /// minus release, so fRight &gt;= 0 means the release was not right of the press, and true is
    /// passed in that case.
    /// </summary>
    private void OnRelease(int iIndex) {
        m_bPress = false;
        m_vOnReleasePos = UI_LobbyManager.GetMousePositionToLocal();
        m_fSwapeEndTime = Time.timeSinceLevelLoad;
        if (m_fSwapeEndTime - m_fSwapeStartTime < 0.4f) {
            Vector3 vSwip = m_vOnPressPos - m_vOnReleasePos;
            vSwip.z = 0;
            float fDist = Vector3.Distance(m_vOnReleasePos, m_vOnPressPos);

            Vector3 axis = new Vector3(1, 0, 0);
            Vector3 vUp = new Vector3(0, 1, 0);
            vSwip.Normalize();
            float fAngle = Vector3.Dot(vSwip, vUp) * Mathf.Rad2Deg;
            float fRight = Vector3.Dot(vSwip, axis);
            if (Mathf.Abs(fAngle) < 20 && fDist > 30f) {
                UI_LobbyManager.ChangeColonyList(fRight < 0 ? false : true);
                m_bIsSwiping = true;
                m_fSwapeRate = 0;
            }
        }
    }

    /// <summary>
    /// Each frame adds the vertical mouse movement in screen pixels to the container, limited to
    /// one item height per frame. The result is clamped to the range 0 to m_fScrollHeight. A
    /// negative scroll height, from a list shorter than the view, is raised to 0 so the list cannot
    /// move.
    /// </summary>
    private IEnumerator ScrollItem() {
        Vector3 vClick1;
        Vector3 vClick2;
        vClick1 = Input.mousePosition;
        vClick2 = Input.mousePosition;

        float fMoveVal_Y = 0;
        if (m_fScrollHeight < 0)
            m_fScrollHeight = 0;
        
        StartCoroutine(CheckSwipe());
        while (m_bPress) {
            fMoveVal_Y = (vClick2.y - vClick1.y);

            if (fMoveVal_Y > m_fItemHeight) {
                fMoveVal_Y = m_fItemHeight;
            }
            if (fMoveVal_Y < -m_fItemHeight) {
                fMoveVal_Y = -m_fItemHeight;
            }

            Vector3 vTempPos = m_pTransform_Item_Base.localPosition;
            vTempPos.y += fMoveVal_Y;
            if (vTempPos.y < 0) {
                vTempPos.y = 0;
            }
            else if (vTempPos.y > m_fScrollHeight) {
                vTempPos.y = m_fScrollHeight;
            }
            m_pTransform_Item_Base.localPosition = vTempPos;
            SaveHeight();
            SyncScrollBar2List();
            vClick1 = Input.mousePosition;
            yield return new WaitForEndOfFrame();
            vClick2 = Input.mousePosition;
        }
        // The last frame's movement becomes the start speed of the inertial slide.
        StartCoroutine(CheckSliding(fMoveVal_Y));
    }

    /// <summary>
    /// Keeps moving the container by the rate and divides the rate by 1.12 each frame. It stops
    /// when the rate's square is 0.05 or less (magnitude about 0.22) or on a new press. A start of
    /// 20 ends after about 40 frames, covering about 20*1.12/0.12, roughly 187 units.
    /// </summary>
    private IEnumerator CheckSliding(float fRate) {
        if (m_fScrollHeight < 0)
            m_fScrollHeight = 0;

        m_fSwapeRate = fRate;
        Vector3 vTempPos = Vector3.zero;
        while (m_fSwapeRate * m_fSwapeRate > 0.05f && !m_bPress) {
            vTempPos = m_pTransform_Item_Base.localPosition;
            vTempPos.y += (m_fSwapeRate * 1.0f);
            if (vTempPos.y < 0) {
                vTempPos.y = 0;
            }
            else if (vTempPos.y > m_fScrollHeight) {
                vTempPos.y = m_fScrollHeight;
            }
            m_pTransform_Item_Base.localPosition = vTempPos;
            m_fSwapeRate = m_fSwapeRate / 1.12f;
            SaveHeight();
            SyncScrollBar2List();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Counts 0.1 second ticks into m_iSwapeTime while the press lasts.
    /// </summary>
    private IEnumerator CheckSwipe() {
        m_iSwapeTime = 0;
        while (m_bPress) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            m_iSwapeTime++;
        }
    }

    /// <summary>
    /// Runs the recycle check once per frame while the list is open and has data.
    /// </summary>
    private IEnumerator _CheckItemPos() {
        while (m_bCheckItemPos && m_pMap_Data.Count > 0) {
            yield return new WaitForEndOfFrame();
            CheckSwapItemPos();
        }
    }

    /// <summary>
    /// Sets the thumb's scale fraction to 0.95 minus 0.03 per entry, clamped to 0.05. Ten entries
    /// give 0.65, and 30 or more give 0.05.
    /// </summary>
    private void SetScrollBar() {
        m_fScrollBarFrontSize = m_fScrollBarHeight * (0.95f - m_pMap_Data.Count * 0.03f);
        if (m_fScrollBarFrontSize < m_fScrollBarFrontSizeMin) {
            m_fScrollBarFrontSize = m_fScrollBarFrontSizeMin;
        }
        Vector3 vScale = m_pSprite_Scrollbar_Front.transform.localScale;
        vScale.y = m_fScrollBarFrontSize;
        m_pSprite_Scrollbar_Front.transform.localScale = vScale;
    }

    /// <summary>
    /// Moves the thumb over the back sprite's remaining length, from +travel/2 at offset 0 to
    /// -travel/2 at full scroll. With back height 400 and thumb 0.65 the travel is 140, so halfway
    /// gives y 0. It is skipped when the scroll height is not positive, which also avoids dividing
    /// by zero.
    /// </summary>
    private void SyncScrollBar2List() {
        float fTotalHeight = m_fScrollHeight;
        if (fTotalHeight > 0) {
            float fBackHeight = m_pSprite_Scrollbar_Back.height * (m_fScrollBarHeight - m_fScrollBarFrontSize);
            float fPosY = (fBackHeight * 0.5f) - (fBackHeight) * (m_pTransform_Item_Base.localPosition.y / fTotalHeight);
            Vector3 vPos = m_pSprite_Scrollbar_Front.transform.localPosition;
            vPos.y = fPosY;
            m_pSprite_Scrollbar_Front.transform.localPosition = vPos;
        }
    }

    /// <summary>
    /// An existing entry is updated for any type, but a new entry is never created for the
    /// Help_Child type.
    /// </summary>
    private void SaveHeight() {
        if (m_pListHeight.ContainsKey(UI_LobbyManager.GetNowLobbyType())) {
            m_pListHeight[UI_LobbyManager.GetNowLobbyType()] = m_pTransform_Item_Base.localPosition.y;
        }
        else {
            if (UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Help_Child) {
                m_pListHeight.Add(UI_LobbyManager.GetNowLobbyType(), m_pTransform_Item_Base.localPosition.y);
            }
        }
    }

    /// <summary>
    /// Lists without a scroll bar always start at the top. Otherwise the saved offset is clamped to
    /// the current scroll height, since the list may now be shorter than when it was saved.
    /// </summary>
    private void LoadHeight() {
        if (!m_bShowScrollBar) {
            m_pTransform_Item_Base.localPosition = Vector3.zero;
            SaveHeight();
            return;
        }
        if (m_pListHeight.ContainsKey(UI_LobbyManager.GetNowLobbyType())) {
            float fHeight = m_pListHeight[UI_LobbyManager.GetNowLobbyType()];
            if (fHeight > m_fScrollHeight) {
                fHeight = m_fScrollHeight;
            }
            m_pTransform_Item_Base.localPosition = new Vector3(0, fHeight, 0);
            SaveHeight();
        }
        else {
            m_pTransform_Item_Base.localPosition = Vector3.zero;
        }
    }
    #endregion

    #region Mail, Friend
    /// <summary>
    /// Builds one mail entry per mail, with id 513000 plus its position, after the atlas is
    /// available, and opens once the lobby shows the mail check screen.
    /// </summary>
    public IEnumerator LoadMailList() {
        yield return StartCoroutine(_WaitClearData());
        m_fStartOffset = -72f;
        m_fItemOffset = 5f;

        GameObject pObj = (GameObject)Resources.Load("Prefeb/Lobby/Lobby_List_ItemMail");
        UIAtlas pAtlas = null;

        // Polls the bundle manager each frame until the atlas is loaded.
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas)) {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < InfoMyChar.GetMailCount(); i++) {
            Lobby_List_DataMail pData = new Lobby_List_DataMail();
            pData.m_iIndex = i;
            pData.m_pGameObject_ListItem = pObj;
            pData.SetData(513000 + i, InfoMyChar.GetMailData(i), pAtlas);
            AddData(pData);
        }

        while (UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Check_Mail) {
            yield return new WaitForEndOfFrame();
        }

        OpenScene(true);
    }

    /// <summary>
    /// Optionally refreshes the played-player list from the server, then builds friend entries
    /// whose id base depends on the next lobby type. It opens once the lobby reaches a friend list,
    /// friend select or send mail screen.
    /// </summary>
    public IEnumerator LoadFriendList(bool bLoadPlayPlayer, bool bFriendPointShow) {
        yield return StartCoroutine(_WaitClearData());
        m_fStartOffset = -72f;
        m_fItemOffset = 5f;

        GameObject pObj = (GameObject)Resources.Load("Prefeb/Lobby/Lobby_List_ItemFriend");
        UIAtlas pAtlas = null;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas)) {
            yield return new WaitForEndOfFrame();
        }

        InfoMyChar.DeletePlayPlayerList();

        if (bLoadPlayPlayer) {
            // Asks the server only when fewer than 8 played players are held, polling m_bOK every
            // 0.01 seconds behind the loading indicator.
            if (InfoMyChar.Info_PlayPlayerList.Count < 8) {
                GameManager.Instance.ShowLoadingCicle();
                GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_PlayUserList());
                while (!GameManager.Instance.m_pNetworkManager.m_bOK) {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                GameManager.Instance.HideLoadingCicle();
            }
            InfoMyChar.AddPlayPlayerList();
        }

        int iTempIndex = 118000;
        if (UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Friend_List) {
            iTempIndex = 511000;
        }
        else if (UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Send_Mail) {
            iTempIndex = 514000;
        }

        // An extra leading entry at index 0, built from _TFriendList(true), is added only when
        // points are shown and m_iTutorialProcess is -1.
        if (bFriendPointShow && InfoMyChar.m_iTutorialProcess == -1) {
            Lobby_List_DataFriend pData = new Lobby_List_DataFriend();
            pData.m_iIndex = 0;
            pData.m_pGameObject_ListItem = pObj;
            _TFriendList tFriendData = new _TFriendList(true);
            pData.SetData(139999, tFriendData, pAtlas, bFriendPointShow);
            AddData(pData);
        }

        for (int i = 0; i < InfoMyChar.GetFriendCount(); i++) {
            Lobby_List_DataFriend pData = new Lobby_List_DataFriend();
            // The index comes from the current map size rather than i, so skipped friends leave no
            // gaps in the keys CheckSwapItemPos reads. The id still uses i, so ids can have gaps.
            pData.m_iIndex = m_pMap_Data.Count;

            pData.m_pGameObject_ListItem = pObj;
            _TFriendList tFriendData;
            InfoMyChar.GetFriendData(i, out tFriendData);
            // When points are shown, a friend is left out if the last play was more than 12 hours
            // ago or if m_TimeUsed is later than m_TimePlay.
            if (bFriendPointShow && tFriendData.m_bIsFriend) {
                System.TimeSpan pTime = RUtil.GetTimeNow().Subtract(tFriendData.m_TimePlay);
                if (pTime.TotalHours > 12) {
                    continue;
                }
                pTime = tFriendData.m_TimeUsed.Subtract(tFriendData.m_TimePlay);
                if (pTime.TotalHours > 0) {
                    continue;
                }
            }
            pData.SetData(iTempIndex + i, tFriendData, pAtlas, bFriendPointShow);
            AddData(pData);
        }

        while (UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Friend_List && UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Friend_Select && UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Send_Mail) {
            yield return new WaitForEndOfFrame();
        }

        if (!bFriendPointShow) {
            m_pLobbyManager.m_pMainList.ShowFriendCount();
        }
        OpenScene(true);
    }

    /// <summary>
    /// Requests the friend lists from the friend manager behind the loading indicator. On a
    /// negative error state it shows the message, waits for the dialog to close and sends button 5
    /// to the lobby manager without opening. Otherwise, if no error text is set, it adds the
    /// m_iFriendType 1 entries first and the type 0 entries with indices continuing after them,
    /// then opens, with no entries if error text was set.
    /// </summary>
    public IEnumerator LoadKakaoFriendList() {
        yield return StartCoroutine(_WaitClearData());
        m_fStartOffset = -72f;
        m_fItemOffset = 5f;

        GameObject pObj = (GameObject)Resources.Load("Prefeb/Lobby/Lobby_List_ItemKakaoFriend");
        UIAtlas pAtlas = null;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas)) {
            yield return new WaitForEndOfFrame();
        }

        GameManager.Instance.ShowLoadingCicle();
        GameManager.Instance.m_pKakao_Manager.KakaoTalk_Friends();
        yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());
        GameManager.Instance.HideLoadingCicle();

        int iErrorState = 0;
        string strErrorMessage = GameManager.Instance.m_pKakao_Manager.GetErrorMessage(out iErrorState);
        if (iErrorState < 0) {
            GameManager.Instance.OpenDialog(string.Empty, strErrorMessage, StringManager.GetGameString(50003));
            while (GameManager.Instance.GetIsDialogOpen()) {
                yield return new WaitForEndOfFrame();
            }
            m_pLobbyManager.OnButtonClick(5);
        }
        else {
            if (string.IsNullOrEmpty(GameManager.Instance.m_pKakao_Manager.m_strKakao_ErrorMessage)) {
                int iCount = KakaoFriends.Instance.appFriends.Count;
                for (int i = 0; i < iCount; i++) {
                    Lobby_List_DataKakaoFriend pData = new Lobby_List_DataKakaoFriend();
                    pData.m_iIndex = i;
                    pData.m_pGameObject_ListItem = pObj;
                    _TKakaoFriend tKakaoFriendData = new _TKakaoFriend();
                    tKakaoFriendData.m_iFriendType = 1;
                    tKakaoFriendData.m_pKakaoFriend = KakaoFriends.Instance.appFriends[i];
                    pData.SetData(513000 + i, tKakaoFriendData, pAtlas);
                    AddData(pData);
                }
                for (int i = 0; i < KakaoFriends.Instance.friends.Count; i++) {
                    Lobby_List_DataKakaoFriend pData = new Lobby_List_DataKakaoFriend();
                    pData.m_iIndex = i + iCount;
                    pData.m_pGameObject_ListItem = pObj;
                    _TKakaoFriend tKakaoFriendData = new _TKakaoFriend();
                    tKakaoFriendData.m_iFriendType = 0;
                    tKakaoFriendData.m_pKakaoFriend = KakaoFriends.Instance.friends[i];
                    pData.SetData(513000 + i + iCount, tKakaoFriendData, pAtlas);
                    AddData(pData);
                }

                while (UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbuType_KakaoFriend) {
                    yield return new WaitForEndOfFrame();
                }
            }
            OpenScene(true);
        }
    }

    public void Open_MailList() {
        StartCoroutine(LoadMailList());
    }

    public void Open_FriendList(bool bLoadPlayPlayer, bool bFriendPointShow) {
        StartCoroutine(LoadFriendList(bLoadPlayPlayer, bFriendPointShow));
    }

    /// <summary>
    /// Closes the list, waits for the close fade, then reloads it with the new options.
    /// </summary>
    public void Refresh_FriendList(bool bLoadPlayPlayer, bool bFriendPointShow) {
        StartCoroutine(_Refresh_FriendList(bLoadPlayPlayer, bFriendPointShow));
    }

    /// <summary>
    /// Waiting on m_bIsAnimated ensures the close has cleared the data before the reload adds
    /// entries.
    /// </summary>
    private IEnumerator _Refresh_FriendList(bool bLoadPlayPlayer, bool bFriendPointShow) {
        OpenScene(false);
        while (m_bIsAnimated) {
            yield return new WaitForEndOfFrame();
        }

        Open_FriendList(bLoadPlayPlayer, bFriendPointShow);
    }

    public void Open_KakaoFriendList() {
        StartCoroutine(LoadKakaoFriendList());
    }
    #endregion

    /// <summary>
    /// Runs the inspector test toggles: bTestOpen fills and opens test data, bTestClose closes the
    /// list.
    /// </summary>
    void Update() {
        if (bTestOpen) {
            bTestOpen = false;
            StartCoroutine(_TestShow());
        }
        if (bTestClose) {
            bTestClose = false;
            OpenScene(false);
        }
    }

    /// <summary>
    /// Fills iDataCount test entries with random flags using the base item prefab. Unlike the other
    /// loaders it neither waits for the previous contents to clear nor checks the lobby type.
    /// </summary>
    private IEnumerator _TestShow() {
        m_fStartOffset = -72f;
        m_fItemOffset = 5f;

        GameObject pObj = (GameObject)Resources.Load("Prefeb/Lobby/Lobby_List_ItemBase");
        UIAtlas pAtlas = null;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas)) {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < iDataCount; i++) {
            Lobby_List_DataBase pData = new Lobby_List_DataBase();
            pData.m_iIndex = i;
            pData.m_pGameObject_ListItem = pObj;
            pData.SetData(10 + i * 10, i.ToString(), 0, pAtlas, Random.Range(0, 2) == 0 ? true : false, Random.Range(0, 2) == 0 ? true : false);
            AddData(pData);
        }
        OpenScene(true);
    }
}

/// <summary>
/// Caches the widgets of one day icon and hides its bonus, mark and quality widgets. Because this
/// is a struct, SetData must be called on the stored variable or array element for the references
/// to persist.
/// </summary>
public struct _TDayBonus {
    public int m_iDay;
    public Transform m_pTransform_DayIcon;
    public UISprite m_pSprite_Back;
    public UISprite m_pSprite_Bonus;
    public UISprite m_pSprite_Mark;
    public UILabel m_pLabel_Day;
    public UILabel m_pLabel_Quality;

    public void SetData(int iDay, Transform pTransform) {
        m_iDay = iDay;
        m_pTransform_DayIcon = pTransform;
        m_pSprite_Back = m_pTransform_DayIcon.Find("Sprite_Back").GetComponent<UISprite>();
        m_pSprite_Bonus = m_pTransform_DayIcon.Find("Sprite_Bonus").GetComponent<UISprite>();
        m_pSprite_Mark = m_pTransform_DayIcon.Find("Sprite_Mark").GetComponent<UISprite>();
        m_pLabel_Day = m_pTransform_DayIcon.Find("Label_Day").GetComponent<UILabel>();
        m_pLabel_Quality = m_pTransform_DayIcon.Find("Label_Quality").GetComponent<UILabel>();

        m_pSprite_Bonus.gameObject.SetActive(false);
        m_pSprite_Mark.gameObject.SetActive(false);
        m_pLabel_Quality.gameObject.SetActive(false);
    }
}
