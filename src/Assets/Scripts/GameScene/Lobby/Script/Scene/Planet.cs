/*
 * Drives one selectable colony in the selection panel: SetPlanetIndex stores the colony, works out
 * the energy cost it displays and records, and resets the sprite and text to full alpha. The cost
 * starts from the colony data and is either halved by an active normal-dungeon bonus or scaled by
 * stamina events and floored at 1. It then passes through Info.GetOperatorReduceEnergy and is
 * raised to the entry cost if that is higher. A click sends the stored index and final cost to the
 * parent Panel_SelectColony, which may call FadeOut on the planets not chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Planet : OnClick_Parent
{
    Panel_SelectColony m_pParent;
    UISprite m_pPlanetSprite;

    Planet_Text m_pText;

    int m_iColonyIndex;

    bool m_bIsInit;

    bool m_bFadeOut;
    bool m_bResourceLoadComplete;


    int m_iEnergy;
    int m_iEnergy2;
    int m_iBonus;
    System.TimeSpan m_pTimeLeft;

    // Use this for initialization
    IEnumerator LoadAtlas()
    {
        UIAtlas pAtlas;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_02", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_pPlanetSprite.atlas = pAtlas;
        m_pPlanetSprite.MakePixelPerfect();
        m_bResourceLoadComplete = true;
    }

    bool m_bDestroying = false;
    /// <summary>
    /// Clears the atlas only once, and only after LoadAtlas has assigned it.
    /// </summary>
    void OnDestroy()
    {
        if (m_bDestroying || m_bResourceLoadComplete == false) return;
        m_bDestroying = true;

        m_pPlanetSprite.atlas = null;
        m_bResourceLoadComplete = false;
    }

    void Initialize()
    {
        if (m_bIsInit)
            return;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_pText = transform.Find("TextPos").GetComponent<Planet_Text>();
        m_pPlanetSprite = transform.Find("Sprite_Planet").GetComponent<UISprite>();

        StartCoroutine(LoadAtlas());
        m_bIsInit = true;
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutStart());
    }
    /// <summary>
    /// m_bFadeOut keeps a second call from running while a fade is in progress; the text and then
    /// the sprite each drop 0.1 alpha per 0.03-second wait and are then set to exactly 0.
    /// </summary>
    IEnumerator FadeOutStart()
    {
        if (!m_bFadeOut)
        {
            m_bFadeOut = true;
            // 텍스트 페이드 아웃
            float fAlpha = 1.0f;
            while (fAlpha > 0)
            {
                fAlpha -= 0.1f;

                m_pText.SetAlpha(fAlpha);

                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            }

            m_pText.SetAlpha(0);

            // 행성 페이드 아웃
            if (m_pPlanetSprite.alpha > 0)
            {
                fAlpha = 1.0f;
                while (fAlpha > 0)
                {
                    fAlpha -= 0.1f;

                    m_pPlanetSprite.alpha = fAlpha;

                    yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
                }

                m_pPlanetSprite.alpha = 0;
            }

            m_bFadeOut = false;
        }
    }

    public override void OnChildClick(string ObjectName)
    {
        if (m_pParent == null)
            m_pParent = transform.parent.GetComponent<Panel_SelectColony>();

        m_pParent.SelectPlanet(this, m_iColonyIndex, m_iEnergy);
    }
    public void SetPlanetIndex( _TColony tColony, bool bComplet, bool bNew )
    {
        Initialize();

        m_iColonyIndex = tColony.m_iColonyIndex;

        // 테스트를 위한 코드 - 일반 스테이지는 코드형식으로 들어옴.
        int iColonyIndex = ((int)m_iColonyIndex / 10) * 10;
        int iColonyType = iColonyIndex / 1000;

        m_iEnergy = tColony.m_iEnergy;
        m_iEnergy2 = tColony.m_iEnterEnergy;

        // 일반 던전 보너스 처리
        m_iBonus = Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusType(iColonyIndex % 1000);
        m_pTimeLeft = Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusTimeLeft(iColonyIndex % 1000);

        int iEvent_ColonyIndex = ((iColonyIndex / 1000) + 10000);
        _TSpecialColonyEvent pSpecialEvent;
        pSpecialEvent = new _TSpecialColonyEvent();
        
        System.TimeSpan pEvent_TimeLeft = new System.TimeSpan(0);

        bool b_IsEvent = false;
        if (Info.GetColonyManager().GetIsColonyHasEvent(iEvent_ColonyIndex, out pSpecialEvent) == true)
            if (pSpecialEvent.IsAvailable())
            {
                b_IsEvent = true;
                pEvent_TimeLeft = pSpecialEvent.GetTimeLeft();
            }

        if (m_pTimeLeft.Ticks > 0 && m_iBonus == 1 && Info.GetColonyManager().GetIsNormalDungeon(m_iColonyIndex))
        {
            // Rounds half the cost up: a cost of 7 becomes 3 + 1 = 4.
            m_iEnergy = tColony.m_iEnergy / 2 + tColony.m_iEnergy % 2;
            m_iEnergy2 = tColony.m_iEnterEnergy / 2 + tColony.m_iEnterEnergy % 2;
        }
        else
        {
            // 이벤트 던전의 경우에는 보너스 처리 고려해 줌.
            _TSpecialColonyEvent pSpecialEvent2;

            if (Info.GetColonyManager().GetIsColonyHasEvent(iColonyIndex, out pSpecialEvent2) == true)
            {
                List<_TSpecialColonyEvent> targetList = Info.GetColonyManager().GetAvailableSpecialColonyEventList(iColonyIndex);
                // Each type-4 event scales the base cost by its percent, rounded up, and a later
                // one in the list overwrites an earlier one; 50 percent of 7 gives 3.5, so 4.
                for (int iEvent = 0; iEvent < targetList.Count; iEvent++)
                {
                    if (targetList[iEvent].m_iBonusType == 4)
                    {
                        float bonusPer = ((float)targetList[iEvent].m_iBonusPer) * 0.01f;
                        Debug.Log("fBonusPer = " + bonusPer);

                        m_iEnergy = Mathf.CeilToInt((float)tColony.m_iEnergy * bonusPer);
                        m_iEnergy2 = Mathf.CeilToInt((float)tColony.m_iEnterEnergy * bonusPer);
                    }
                }
            }

            // An available type-level event caps the cost at its own scaled value, keeping the
            // smaller of the two.
            if ( b_IsEvent && pSpecialEvent.m_iBonusType == 4 )
            {//보너스 타입이 스태미나 일시..
                float bonusPer = ((float)pSpecialEvent.m_iBonusPer) * 0.01f;
                int iEnergyMax = Mathf.CeilToInt((float)tColony.m_iEnergy * bonusPer);
                int iEnergy2Max = Mathf.CeilToInt((float)tColony.m_iEnterEnergy * bonusPer);
                m_iEnergy = m_iEnergy < iEnergyMax ? m_iEnergy : iEnergyMax;
                m_iEnergy2 = m_iEnergy2 < iEnergy2Max ? m_iEnergy2 : iEnergy2Max;
            }

            m_iEnergy = m_iEnergy < 1 ? 1 : m_iEnergy;
            m_iEnergy2 = m_iEnergy2 < 1 ? 1 : m_iEnergy2;
        }

        	// Applied to the cost in every branch, after the floor of 1; the entry cost is not
        	// passed through it.
        	m_iEnergy = Info.GetOperatorReduceEnergy(m_iEnergy);

        // The shown and recorded cost is never below the entry cost, so costs of 3 and 5 give 5.
        if (m_iEnergy2 > m_iEnergy)
            m_iEnergy = m_iEnergy2;

        m_pText.SetAlpha(1.0f);
        m_pText.SetTitle(tColony.GetColonyName(), m_iEnergy, m_iEnergy2, tColony.m_iStageCount, bComplet, bNew);

        // This is the same value OnChildClick sends to the parent as the energy needed.
        InfoMyChar.Info_PlayGameEnergy.Add(tColony.m_iColonyIndex, m_iEnergy);

        m_pPlanetSprite.alpha = 1.0f;
    }
}
