/*
 * Plays the coin part of a result screen. Over three seconds it counts the reward in
 * Lobby_Result.m_iCoin up on a label while adding the same amount to the player's gold and
 * refreshing the lobby info. Any key press jumps straight to the final total. With m_bIsTitleOnly
 * set, the count is skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Result_Title : Result_AnimationClass {
    UILabel m_pLabel_Coin;
    UILabel m_bLabel_Coin_Title;
    bool m_bIsClicked = false;
    public bool m_bIsTitleOnly = false;

    UI_LobbyManager m_pLobbyManager = null;

    /* ==========================================
    * [2012-08-22] Anims - Money
     * ========================================== 
     * */
    UISprite m_pSprite_Gold_Buff;

    public override IEnumerator ResultAnimation()
    {
        if (m_pLobbyManager == null)
        {
            RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        }

        if (m_pLabel_Coin == null)
        {
            m_pLabel_Coin = transform.Find("Label_Coin").GetComponent<UILabel>();
            m_pLabel_Coin.text = "0";
            m_bLabel_Coin_Title = transform.Find("Label_Temp").GetComponent<UILabel>();

            m_pSprite_Gold_Buff = this.transform.Find("Sprite_Coin_Buff").GetComponent<UISprite>();

            // The buff sprite is switched on for a paid build or for any non-zero VIP level;
            // otherwise it keeps its scene state.
            if (DevelopInfo.m_bPayedBuild)
            {
                m_pSprite_Gold_Buff.gameObject.SetActive(true);
            }

            if (Lobby_VIP_Info.m_iVIP_Level != 0)
            {
                m_pSprite_Gold_Buff.gameObject.SetActive(true);
            }

        }

        StartCoroutine(_CheckClick());
        if (m_bIsTitleOnly == false)
        {
            m_pLabel_Coin.gameObject.SetActive(true);
            m_bLabel_Coin_Title.gameObject.SetActive(true);

            float fDt = 0.0f;
            float fEt = 3.0f;

            // Gold is recomputed from this starting value each frame rather than added to, so no
            // frame's amount is counted twice. With 900 coins at 1.5 s, the label shows 450 and
            // gold is base + 450.
            int iBaseMyCoin = InfoMyChar.Info_iGold;

            GameManager.Instance.m_pSoundManager.Play("Effect_Money_Count");
            while (fDt < fEt && m_bIsClicked == false)
            {
                int iShowCoin = (int)((Lobby_Result.m_iCoin * fDt / fEt));
                InfoMyChar.Info_iGold = iBaseMyCoin + iShowCoin;
                m_pLabel_Coin.text = string.Format("{0:#,#}", iShowCoin);
                m_pLobbyManager.RefreshMyInfo(false);
                yield return new WaitForEndOfFrame();
                fDt += Time.deltaTime;
            }
            // Sets the exact final amount, because the loop can end early on a key press or stop
            // at only a fraction of the total.
            m_pLabel_Coin.text = string.Format("{0:#,#}", Lobby_Result.m_iCoin);
            InfoMyChar.Info_iGold = iBaseMyCoin + Lobby_Result.m_iCoin;

            m_pLobbyManager.RefreshMyInfo(false);

            GameManager.Instance.m_pSoundManager.Stop("Effect_Money_Count");
        }
        // Setting m_bIsClicked also ends the _CheckClick polling loop; the inherited m_bAnimate
        // flag is cleared after it.
        m_bIsClicked = true;
        m_bAnimate = false;
    }

    private IEnumerator _CheckClick()
    {
        while (m_bIsClicked == false)
        {
            if (Input.anyKeyDown == true)
            {
                m_bIsClicked = true;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
