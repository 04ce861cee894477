/*
 * A sort-options popup for the lobby inventory. Show slides it in from x=720 to 0 and Close slides
 * it back out and deactivates it, with m_bIsOpened and m_bIsMove blocking overlap. A click on a
 * numbered Sprite_Btn child sets the global InfoMyChar.m_eInventory_Sort, re-sorts the inventory,
 * refreshes the lobby box and slides the popup out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Inventory_SortOption : OnClick_Parent 
{
    UI_LobbyManager m_pLobbyManager;

    bool m_bInitialize = false;

    /// <summary>
    /// Public and also read through GetIsOpen; ClosePopup clears it as well.
    /// </summary>
    public bool m_bIsOpened = false;
    bool m_bIsMove = false;

    void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

        m_bInitialize = true;

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
    }

    public bool GetIsOpen()
    {
        return m_bIsOpened;
    }

    /// <summary>
    /// Ignored while a slide runs or the popup is already open.
    /// </summary>
    public void Show()
    {
        if (m_bIsMove || m_bIsOpened)
            return;
        if (false == m_bInitialize)
            Initialize();

        m_bIsOpened = true;

        // Starts off screen at x=720; y=70 and z=-10 match the closing position.
        transform.localPosition = new Vector3(720, 70, -10);
        gameObject.SetActive(true);
        StartCoroutine(OpenPopup());
    }

    public void Close()
    {
        if (m_bIsMove || false == m_bIsOpened )
            return;
        if (false == m_bInitialize)
            Initialize();

        m_bIsOpened = false;
        // Close snaps to x=0 before sliding, in case an open slide had not yet reached 0.
        transform.localPosition = new Vector3(0, 70, -10);
        StartCoroutine(ClosePopup());
    }


    IEnumerator OpenPopup()
    {
        m_bIsMove = true;

        Vector3 vTemp;

        // Moves 75 units every 0.01 s; from 720 that takes 10 steps and ends at -30, which the
        // snap below corrects to 0.
        while(transform.localPosition.x > 0)
        {
            vTemp = transform.localPosition;
            vTemp.x -= 75;
            transform.localPosition = vTemp;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        vTemp = transform.localPosition;
        vTemp.x = 0;
        transform.localPosition = vTemp;
        m_bIsMove = false;
    }

    IEnumerator ClosePopup()
    {
        m_bIsMove = true;

        Vector3 vTemp;

        // From 0, 10 steps reach 750, and the snap sets 720.
        while (transform.localPosition.x < 720)
        {
            vTemp = transform.localPosition;
            vTemp.x += 75;
            transform.localPosition = vTemp;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        vTemp = transform.localPosition;
        vTemp.x = 720;
        transform.localPosition = vTemp;
        m_bIsMove = false;
        // Set here too because the click path calls ClosePopup directly, bypassing Close.
        m_bIsOpened = false;

        gameObject.SetActive(false);
    }

    public override void OnChildClick(string ObjectName)
    {
        if (false == m_bInitialize)
            Initialize();
        string strBuf;

        // Names end in a separator and two digits: "Sprite_Btn_07" gives strBuf "Sprite_Btn" and
        // iKey 7, which means By_Plus. Names shorter than three characters make Substring throw.
        strBuf = ObjectName.Substring(0, ObjectName.Length - 3);

        int iKey;
        // If the last two characters are not a number, TryParse leaves iKey at 0.
        int.TryParse(ObjectName.Substring(ObjectName.Length - 2, 2), out iKey);

        if (strBuf == "Sprite_Btn") //button 클릭빼곤 클릭되지 않게
        {
            // A key outside 1..11 leaves the sort mode unchanged, but the inventory is still
            // re-sorted and the popup still closes.
            switch (iKey)
            {
                case 1:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Favorite;
                    break;
                case 2:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_GetTime;
                    break;
                case 3:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Attribute;
                    break;
                case 4:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Atk;
                    break;
                case 5:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Hp;
                    break;
                case 6:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Heal;
                    break;
                case 7:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Plus;
                    break;
                case 8:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Type;
                    break;
                case 9:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_Rare;
                    break;
                case 10:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_SubAttribute;
                    break;
                case 11:
                    InfoMyChar.m_eInventory_Sort = EInventory_Sort.By_SubType;
                    break;
            }

            InfoMyChar.SortInventory();
            m_pLobbyManager.RefreshBox();
            // Stops an open slide still in progress so it does not move against the close slide.
            StopAllCoroutines();
            StartCoroutine(ClosePopup());

        }
    }
}
