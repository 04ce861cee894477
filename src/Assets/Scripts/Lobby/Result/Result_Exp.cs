/*
 * Animates the earned experience onto the player's rank bar. ResultAnimation splits
 * Lobby_Result.m_iExp into chunks, each of which fills the bar at most up to the next rank. It
 * tweens InfoMyChar's total EXP, a 400-pixel bar and two labels for each chunk. A parallel
 * _CheckClick coroutine lets any key press skip the current chunk's tween. When a chunk reaches
 * the rank-up threshold, Animation_RankUp plays the Result_LevleUp banner, and the loop waits on
 * m_bRankUp before it continues. Clearing m_bAnimate at the end marks the animation as finished.
 */
using UnityEngine;
using System.Collections;

public class Result_Exp : Result_AnimationClass
{
    UILabel m_pExp;
    UILabel m_pNextLevel;
    UISprite m_pSpriteEXP;
    UISprite m_pSprite_Exp_Buff;
    Result_LevleUp m_pResult_LevelUp;
    bool m_bIsClicked;
    bool m_bRankUp;
    UI_LobbyManager m_pLobbyManager;
    bool m_bInitialize;

    void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        m_bInitialize = true;
    }

	public override IEnumerator ResultAnimation()
	{
        if (!m_bInitialize) { Initialize(); }
        // --------------- Load ---------------
        if (m_pExp == null)
        {
            m_pExp = transform.Find("Label_Exp").GetComponent<UILabel>();
        }
        if (m_pNextLevel == null)
        {
            m_pNextLevel = transform.Find("Label_Rank").GetComponent<UILabel>();
        }
        if (m_pSpriteEXP == null)
        {
            m_pSpriteEXP = transform.Find("Sprite_Exp").GetComponent<UISprite>();
            m_pSprite_Exp_Buff = transform.Find("Sprite_Exp_Buff").GetComponent<UISprite>();
            // The buff sprite is switched on for paid builds or any nonzero VIP level; otherwise
            // it keeps its scene state.
            if (DevelopInfo.m_bPayedBuild)
            {
                m_pSprite_Exp_Buff.gameObject.SetActive(true);
            }
            if (Lobby_VIP_Info.m_iVIP_Level != 0)
            {
                m_pSprite_Exp_Buff.gameObject.SetActive(true);
            }
        }
        if (m_pResult_LevelUp == null)
        {
            m_pResult_LevelUp = transform.parent.Find("LvUpObject").GetComponent<Result_LevleUp>();
        }
        // 속도 변수
        float fDt = 0.0f, fEt = 3.0f;
        // 퍼센테이지
        float fPer = 0.0f;

        InfoMyChar.RefreshLevel();
        int iEarnExp = Lobby_Result.m_iExp;
        int iShowExp = 0;

        // The bar width is 400 times current/required; for example, 150 of 600 EXP gives 100
        // pixels.
        m_pSpriteEXP.width = (int)(400.0f * ((float)InfoMyChar.GetEXP() / (float)InfoMyChar.GetRankUpEXP()));
        m_pNextLevel.text = string.Format(StringManager.GetGameString(212), InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP());

        m_pExp.text = "0";
        // _CheckClick polls until a key press sets m_bIsClicked, and the tween loop below exits on
        // that flag.
        StartCoroutine(_CheckClick());

        // 레벨업 확인
        do
        {
            // A click that skipped the previous chunk is cleared, and a fresh watcher is started,
            // so one press skips only one chunk.
            if (m_bIsClicked)
            {
                m_bIsClicked = false;
                StartCoroutine(_CheckClick());
            }

            m_pSpriteEXP.gameObject.SetActive(true);
            int iRemindEXP = InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP();
            int iUseExp = 0;
            if (iEarnExp <= iRemindEXP)
            {
                iUseExp = iEarnExp;
            }
            else
            {
                iUseExp = iRemindEXP;
            }
            iEarnExp -= iUseExp;
            int iMyExpBase = InfoMyChar.GetTotalEXP();

            fDt = 0.0f;
            // Chunks under 300 take iUseExp·0.01 s; for example, 120 EXP takes 1.2 s. fEt is not
            // reset, so a chunk of 300 or more reuses the last duration, which is 3 s at first. A
            // zero-size chunk gives 0 and skips the tween.
            if (iUseExp < 300)
            {
                fEt = (float)iUseExp * 0.01f;
            }

            GameManager.Instance.m_pSoundManager.Play("Effect_Reward_ExpUp");

            // 시간별 EXP Bar 증가
            while (fDt < fEt && !m_bIsClicked)
            {
                // Interpolates linearly from the total EXP at chunk start, so GetEXP and
                // GetRankUpEXP reflect the partial value every frame.
                InfoMyChar.SetTotalEXP(iMyExpBase + (int)((float)iUseExp * fDt / fEt));
                fPer = (float)InfoMyChar.GetEXP() / (float)InfoMyChar.GetRankUpEXP();
                m_pSpriteEXP.width = (int)(400.0f * fPer);
                m_pNextLevel.text = string.Format(StringManager.GetGameString(212), InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP());
                m_pExp.text = string.Format("{0:#,#}", (iShowExp + (int)((float)iUseExp * fDt / fEt)));
                m_pLobbyManager.RefreshMyInfo(false);
                yield return new WaitForEndOfFrame();
                fDt += Time.deltaTime;
            }

            // 실제 적용
            InfoMyChar.SetTotalEXP(iMyExpBase + iUseExp);
            fPer = (float)InfoMyChar.GetEXP() / (float)InfoMyChar.GetRankUpEXP();
            m_pSpriteEXP.width = (int)(400.0f * fPer);
            m_pNextLevel.text = string.Format(StringManager.GetGameString(212), InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP());
            iShowExp += iUseExp;
            m_pExp.text = string.Format("{0:#,#}", iShowExp.ToString());

            // 계산 끝남
            if (InfoMyChar.GetRankUpEXP() <= InfoMyChar.GetEXP())
            {
                GameManager.Instance.m_pSoundManager.Stop("Effect_Reward_ExpUp");
                // 계산이 완료
                m_pNextLevel.text = string.Format(StringManager.GetGameString(212), "0");
                m_pExp.text = StringManager.GetGameString(218);
                // Animation_RankUp sets m_bRankUp before its first yield, so the wait loop below
                // already sees true.
                StartCoroutine(Animation_RankUp());
                InfoMyChar.RefreshLevel();
                m_pLobbyManager.RefreshMyInfo(false);
                // 레벨업 애니메이션 대기
                while (m_bRankUp)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                m_pNextLevel.text = string.Format(StringManager.GetGameString(212), InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP());
                m_pExp.text = string.Format("{0:#,#}", iShowExp.ToString());
                m_pSpriteEXP.gameObject.SetActive(false);
                yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            }
        } while (iEarnExp != 0);
        GameManager.Instance.m_pSoundManager.Stop("Effect_Reward_ExpUp");
        InfoMyChar.RefreshLevel();
        m_pLobbyManager.RefreshMyInfo(false);

        m_bAnimate = false;
        // Setting the flag ends any _CheckClick still polling.
        m_bIsClicked = true;
	}

    /// <summary>
    /// Refreshes the level and refills energy to max if it is below. It then runs the level-up
    /// banner and holds m_bRankUp true until that banner clears m_bIsLevelUp.
    /// </summary>
    IEnumerator Animation_RankUp()
    {
        if (!m_bInitialize) { Initialize(); }
        m_bRankUp = true;

        InfoMyChar.RefreshLevel();

        if (InfoMyChar.Info_iEnergy < InfoMyChar.Info_iMaxEnergy) { InfoMyChar.Info_iEnergy = InfoMyChar.Info_iMaxEnergy; }

        m_pResult_LevelUp.RunAnimation();
        while (m_pResult_LevelUp.m_bIsLevelUp) { yield return StartCoroutine(RUtil._WaitForSecound(0.01f)); }
        m_bRankUp = false;
        m_pLobbyManager.RefreshMyInfo(false);
    }

    IEnumerator _CheckClick()
    {
        if (!m_bInitialize) { Initialize(); }
        // Polls input every 0.01 s and stops after the first key press.
        while (!m_bIsClicked)
        {
            if (Input.anyKeyDown)
            {
                m_bIsClicked = true;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
