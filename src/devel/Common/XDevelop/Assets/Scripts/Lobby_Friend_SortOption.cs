/*
 * Slides a friend-list sort menu in from the right and back out, and applies the chosen sort
 * order. Show and Close return at once while a slide runs or when the menu is already in the
 * requested state; otherwise they start OpenPopup or ClosePopup, which move the transform 75 units
 * every 0.01 s. Picking a sort button writes InfoMyChar.m_eFriend_Sort, re-sorts the friend list,
 * closes the menu and queues the current lobby type again.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Friend_SortOption : OnClick_Parent
{
    private UI_LobbyManager m_pLobbyManager;
    
    private bool m_bInitialize = false;
    /// <summary>
    /// True for the whole of a slide; Show and Close return early while it is set.
    /// </summary>
    private bool m_bIsMove = false;
    /// <summary>
    /// Flipped at the start of Show and Close, before the slide finishes, so it gives the requested
    /// state rather than the settled position.
    /// </summary>
    public bool m_bIsOpened = false;

    private void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
        
        m_bInitialize = true;
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
    }

    public bool GetIsOpen()
    {
        return m_bIsOpened;
    }

    public void Show()
    {
        if (m_bIsMove || m_bIsOpened) return;

        if (!m_bInitialize)
        {
            Initialize();
        }

        m_bIsOpened = true;
        // Starts off-screen at x 720, and OpenPopup slides it to 0. In steps of 75 it takes ten
        // steps to pass 0, after which x is snapped to exactly 0.
        transform.localPosition = new Vector3(720.0f, 70.0f, -10.0f);
        gameObject.SetActive(true);
        StartCoroutine(OpenPopup());
    }

    public void Close()
    {
        if (m_bIsMove || !m_bIsOpened) return;

        if (!m_bInitialize)
        {
            Initialize();
        }

        m_bIsOpened = false;
        // Close restarts from x 0 whatever position a slide had reached.
        transform.localPosition = new Vector3(0.0f, 70.0f, -10.0f);
        StartCoroutine(ClosePopup());
    }

    private IEnumerator OpenPopup()
    {
        m_bIsMove = true;

        Vector3 vTemp;

        while (transform.localPosition.x > 0.0f)
        {
            vTemp = transform.localPosition;
            vTemp.x -= 75.0f;
            transform.localPosition = vTemp;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // Corrects the overshoot of the last step, for example 720 - 10 * 75 = -30 becomes 0.
        vTemp = transform.localPosition;
        vTemp.x = 0.0f;
        transform.localPosition = vTemp;

        m_bIsMove = false;
    }

    private IEnumerator ClosePopup()
    {
        m_bIsMove = true;

        Vector3 vTemp;

        while (transform.localPosition.x < 720.0f)
        {
            vTemp = transform.localPosition;
            vTemp.x += 75.0f;
            transform.localPosition = vTemp;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        vTemp = transform.localPosition;
        vTemp.x = 720.0f;
        transform.localPosition = vTemp;

        m_bIsMove = false;
        m_bIsOpened = false;

        this.gameObject.SetActive(false);
    }

    public override void OnChildClick(string ObjectName)
    {
        if (!m_bInitialize)
        {
            Initialize();
        }

        // Button names are expected to end in an underscore and two digits, so "Sprite_Btn_03"
        // gives the prefix "Sprite_Btn" and the number 3. A name shorter than three characters
        // makes Substring throw. Digits that don't parse leave 0, which matches no case but still
        // re-sorts and closes.
        string strObjName = ObjectName.Substring(0, ObjectName.Length - 3);

        int iNumber = 0;
        int.TryParse(ObjectName.Substring(ObjectName.Length - 2, 2), out iNumber);

        if (strObjName == "Sprite_Btn")
        {
            switch (iNumber)
            {
                case 1:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Favorite;
                    break;
                case 2:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_GetTime;
                    break;
                case 3:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Attribute;
                    break;
                case 4:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Atk;
                    break;
                case 5:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Hp;
                    break;
                case 6:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Heal;
                    break;
                case 7:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Rank;
                    break;
                case 8:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Type;
                    break;
                case 9:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_Rare;
                    break;
                case 10:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_SubAttribute;
                    break;
                case 11:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_SubType;
                    break;
                case 12:
                    InfoMyChar.m_eFriend_Sort = EFriend_Sort.By_LastPlay;
                    break;
            }

            InfoMyChar.SortFriendList();

            // Stopping every coroutine first lets the close run even in the middle of a slide,
            // outside the m_bIsMove guard in Close; ClosePopup clears m_bIsOpened when it ends.
            StopAllCoroutines();
            StartCoroutine(ClosePopup());

            // The current lobby type is saved, "now" is set to eLobbyType_Size and the saved type
            // is queued as next, so the lobby manager sees a change back to the same type.
            ELobbyType eLobbyType = UI_LobbyManager.GetNowLobbyType();
            UI_LobbyManager.SetNowLobbyType(ELobbyType.eLobbyType_Size);
            UI_LobbyManager.SetNextLobbyType(eLobbyType);
        }
    }
}
