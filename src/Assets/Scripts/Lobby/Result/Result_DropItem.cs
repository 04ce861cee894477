/*
 * Shows one dropped robot slot on the result screen. SetRobot fills the egg and robot sprites from
 * the robot manager. StartAnimation then runs PlayAnimation, which swaps the egg for the robot
 * while fading an effect sprite out. For a new monster, that coroutine can open the lobby's
 * get-item popup and hide the result panel while the popup is up. It waits for that popup and the
 * robot info popup to close, restores the panel, and only then sets m_bIsShowEnd, which the owner
 * polls. Initialize is lazy and runs from whichever entry point is called first.
 */
using UnityEngine;
using System.Collections;

public class Result_DropItem : MonoBehaviour {

    UI_LobbyManager m_pLobbyManager;
    UISprite m_pEgg;
    UISprite m_pRobot;
    UISprite m_pEffect;
    _TInfoRobot m_tRobot;
    bool m_bIsNew;
    int m_iDropIndex;
    bool m_bInitialize;
    public bool m_bIsShowEnd;

    void Initialize()
    {
        m_pEgg = transform.Find("Egg").GetComponent<UISprite>();
        m_pRobot = transform.Find("Robo").GetComponent<UISprite>();
        m_pRobot.gameObject.SetActive(false);
        m_pEffect = transform.Find("Effect").GetComponent<UISprite>();
        // The effect starts almost invisible; PlayAnimation raises it to full alpha after the
        // first short wait.
        m_pEffect.alpha = 0.01f;
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        m_bInitialize = true;
    }

    void OnDestroy()
    {
        // Forces Initialize so m_pRobot is found even if the slot was never used, then drops the
        // atlas reference the icon setter assigned.
        if (!m_bInitialize) { Initialize(); }
        m_pRobot.atlas = null;
    }

    // iDropIndex 드랍된 슬롯의 Index
    // bIsNew 신규획득 여부
    // iRobotIndex 획득한 몬스터 인덱스
    public void SetRobot(int iDropIndex, bool bIsNew, int iRobotIndex)
    {
        if (!m_bInitialize) { Initialize(); }
        m_bIsNew = bIsNew;
        m_iDropIndex = iDropIndex;
        m_tRobot = Info.GetRobotManager().GetRobot(iRobotIndex);
        // An empty robot record leaves the slot active but makes both sprites fully transparent,
        // so nothing is drawn.
        if (m_tRobot.IsEmpty())
        {
            m_pEgg.alpha = 0.0f;
            m_pRobot.alpha = 0.0f;
        }
        else
        {
            m_pEgg.alpha = 1.0f;
            m_pRobot.alpha = 1.0f;
            GameManager.Instance.m_pABManager.SetRobotIcon(iRobotIndex, m_pRobot);
            // The egg image is picked by the robot's rarity value.
            m_pEgg.spriteName = Info.GetRareImageName(m_tRobot.m_iRare);             
        }
    }

    public void StartAnimation()
    {
        if (!m_bInitialize) { Initialize(); }
        StartCoroutine(PlayAnimation());
    }

    // 실제 애니메이션 구현
    IEnumerator PlayAnimation()
    {
        float fPer = 1.0f;
        m_pEgg.gameObject.SetActive(true);
        m_pRobot.gameObject.SetActive(false);
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        m_pEffect.alpha = fPer;

        m_pEgg.gameObject.SetActive(false);
        m_pRobot.gameObject.SetActive(true);
        bool bSound = false;
        // The fade-out starts at 1.0 and loses 0.05 per 0.01 s step, so it takes about twenty
        // steps.
        while (fPer > 0.0f)
        {
            // bSound limits the sound and the new-monster popup to the first pass of the fade
            // loop.
            if (!bSound)
            {
                m_pEffect.alpha = fPer;
                bSound = true;
                GameManager.Instance.m_pSoundManager.Play("Effect_Reward_CapsuleOpen");
                // The check reads the shared Lobby_Result flag for this slot index.
                // PlayerPrefs.GetInt returns 0 for a missing key, so the popup stays off until
                // "New_ZM_Effect" is stored as nonzero.
                if (Lobby_Result.m_bIsNewMonster[m_iDropIndex] && PlayerPrefs.GetInt("New_ZM_Effect") != 0)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                    InfoMyChar.Info_GachaInventoryItem.Set(-1, m_tRobot.m_iIndex, 0, m_tRobot.m_iExpType, 1, 1, 0, 0, 0, false);
                    m_pLobbyManager.ShowGetItem(m_tRobot.m_iIndex, -1);
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                    m_pLobbyManager.m_pLobby_Result.PanelAlpha(0.0f);
                }
            }
            m_pEffect.alpha = fPer;
            fPer -= 0.05f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        // Holds the slot open until both popups have closed, so m_bIsShowEnd is not set while the
        // player is still looking at one.
        while (m_pLobbyManager.IsGetItemActive())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        while (Lobby_RoboInfo_v2.m_bIsShow) { 
            // 조각자동추가 팝업대기
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        // Restores the panel hidden above. Result_Monster waits for this alpha to reach 1 before
        // opening the next capsule.
        m_pLobbyManager.m_pLobby_Result.PanelAlpha(1.0f);
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        m_bIsShowEnd = true;
    }

    /// <summary>
    /// Normalises the time and returns EndValue·t⁵ + StartValue; for example, now 1 and end 2 give
    /// 0.03125·EndValue + StartValue.
    /// </summary>
    float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }
}
