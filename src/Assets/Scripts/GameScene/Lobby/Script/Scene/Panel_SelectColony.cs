/*
 * Lets the player choose one of up to five colonies, each shown by a Planet child that calls
 * SelectPlanet when clicked. OpenScene picks the colonies in the given index's tens group, fills
 * the Planet children and shows the panel. SelectPlanet checks level limits, and SetFadeOut checks
 * energy, fades the other planets and hands the choice to the lobby manager. m_bChanged blocks a
 * second selection while one is being handled, and fTargetAlpha lets a later OpenScene override a
 * delayed close that is still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_SelectColony : MonoBehaviour
{
    UIPanel pPanel;

    /// <summary>
    /// Filled in Awake from children named Planet0 to Planet4; OpenScene activates the ones that
    /// get data and hides the rest.
    /// </summary>
    Planet[] m_pPlanet = new Planet[5];

    UI_LobbyManager m_pLobbyManager;

    int m_iEnergy;
    int m_iBonus;
    System.TimeSpan m_pTimeLeft;

    bool m_bChanged;

    // Use this for initialization
    void Awake()
    {
        pPanel = GetComponent<UIPanel>();
        for (int az = 0; az < 5; ++az)
            m_pPlanet[az] = transform.Find("Planet" + az.ToString()).GetComponent<Planet>();

        pPanel.alpha = 0;
    }

    void OnEnable()
    {
        m_bChanged = false;
    }

    public void SelectPlanet(Planet targetPlanet, int iColonyIndex, int iNeedEnergy)
    {
        if (!m_bChanged)
        {
            GameManager.Instance.m_pSoundManager.PlayButtonClick();

            if(UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_TimeAttack)
            {
                if(m_pLobbyManager == null)
                    m_pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();

				// Colony indexes ending in 1 are refused above level 50 and those ending in 2
				// above level 100; for example, index 1021 is refused at level 60.
				if((iColonyIndex % 10) == 1 && InfoMyChar.Info_iLevel > 50)	//타임 어택 초원 입장 제한 50
				{
					m_pLobbyManager.m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(171), StringManager.GetGameString(926), 1, 0);
					return;
				}
				else if((iColonyIndex % 10) == 2 && InfoMyChar.Info_iLevel > 100)	//타임 어택 사막 입장 제한 100
				{
					m_pLobbyManager.m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(171), StringManager.GetGameString(928), 1, 0);
					return;
				}
            }

            // Set before the coroutine starts so further clicks are ignored until SetFadeOut
            // clears it.
            m_bChanged = true;
            StartCoroutine( SetFadeOut( targetPlanet, iColonyIndex, iNeedEnergy ) );
        }
    }

    IEnumerator SetFadeOut(Planet targetPlanet, int iColonyIndex, int iNeedEnergy)
    {

        if (m_pLobbyManager == null)
            m_pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();

        // A cost above maximum energy can never be paid, so it gets message 732; a cost above
        // current energy goes to NotEnoughStemina instead.
        if (InfoMyChar.Info_iMaxEnergy >= iNeedEnergy)
        {

            if (InfoMyChar.Info_iEnergy < iNeedEnergy)
            {	// 사용할 수 있는 스테미나 체크
                Debug.Log(" 스테미나!!!");
                m_pLobbyManager.m_pLobby_Using_Gem.NotEnoughStemina();
            }
            else
            {
                for (int i = 0; i < 5; ++i)
                    if (targetPlanet != m_pPlanet[i])
                        if (m_pPlanet[i].gameObject.activeSelf)
                            m_pPlanet[i].FadeOut();

                yield return StartCoroutine(RUtil._WaitForSecound(0.7f));
                // After the 0.7-second fade the choice is passed on as 110000 plus the colony
                // index, so index 1021 gives 111021.
                m_pLobbyManager.OnContextClick(110000 + iColonyIndex);
            }
        }
        else
        {
            m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(732), 1, 1);
        }
        m_bChanged = false;
    }

    public void OpenScene(int iColonyIndex)
    {
        gameObject.SetActive(true);

        // 5개 셋팅
        List<_TColony> tDataList = new List<_TColony>();
        int iCount = 0;
        // The thousands digit selects the colony type, so 2031 gives type 2; types 0, 2, 5 and 6
        // only list colonies up to the index returned by the matching GetLast method.
        int iIndex = iColonyIndex / 1000;	//타입
        int iKeyColonyIndex = 0;

        if (iIndex == 0)//일반스테이지
            iKeyColonyIndex = InfoMyChar.GetLastDungeon();
        else if (iIndex == 2)//1:1던전
            iKeyColonyIndex = InfoMyChar.GetLastOperationDungeon();
        else if (iIndex == 5)//이벤트던전
            iKeyColonyIndex = InfoMyChar.GetLastDungeon2();
        else if (iIndex == 6)//보스던전
            iKeyColonyIndex = InfoMyChar.GetLastDungeon3();

        List<_TColony> tSourceList = Info_GameManager.Instance.m_pColony_Manager.GetColonyDataList_Data(iIndex);
        for (iCount =0; iCount < tSourceList.Count; ++iCount)
        {
            // Keeps colonies in the same tens group as the requested index: 2031 / 10 = 203, which
            // matches 2030 through 2039.
            if (tSourceList[iCount].m_iColonyIndex / 10 == iColonyIndex / 10)
            {
                if (iIndex == 0 
                    || iIndex == 2
                    || iIndex == 5
                    || iIndex == 6)
                {
                    if (tSourceList[iCount].m_iColonyIndex <= iKeyColonyIndex)
                        tDataList.Add(tSourceList[iCount]);
                }
                else
                    tDataList.Add(tSourceList[iCount]);
            }
        }



        bool bClear = true;
        bool bComplete = true;

        // Emptied here because each SetPlanetIndex call below adds its planet's final energy cost.
        InfoMyChar.Info_PlayGameEnergy.Clear();
        if ( iIndex == 2 || iIndex == 0 || iIndex == 5 || iIndex == 6 )
        {
            for (iCount = 0; iCount < 5 && iCount < tDataList.Count; ++iCount)
            {
                m_pPlanet[iCount].gameObject.SetActive(true);
                bClear = InfoMyChar.IsCompleteColony(tDataList[iCount].m_iColonyIndex);
                bComplete = InfoMyChar.IsPlayedColony(tDataList[iCount].m_iColonyIndex);
                // IsCompleteColony gives the clear flag, and the negation of IsPlayedColony gives
                // the new flag.
                m_pPlanet[iCount].SetPlanetIndex(tDataList[iCount], bClear, !bComplete);
            }
        }
        else
        {
            for (iCount = 0; iCount < 5 && iCount < tDataList.Count; ++iCount)
            {
                bClear = InfoMyChar.IsCompleteColony(tDataList[iCount].m_iColonyIndex);
                bComplete = InfoMyChar.IsPlayedColony(tDataList[iCount].m_iColonyIndex);

				Debug.Log("bComplete : " + bClear);
				Debug.Log("bPlay : " + bComplete);

                m_pPlanet[iCount].gameObject.SetActive(true);
                m_pPlanet[iCount].SetPlanetIndex(tDataList[iCount], bClear, !bComplete);
            }                
        }

        // Continues from the first unfilled slot, so with three colonies, slots 3 and 4 are
        // hidden.
        for (; iCount < 5; ++iCount)
            m_pPlanet[iCount].gameObject.SetActive(false);

        pPanel.alpha = 1.0f;
        fTargetAlpha = 1.0f;

        InfoMyChar.m_bIsWaitArrow = false;
    }

    /// <summary>
    /// Read by SetWaittingAlpha after its delay; OpenScene sets it to 1 so a close that is still
    /// waiting does not hide a panel that was just reopened.
    /// </summary>
    float fTargetAlpha = 0;

    public void CloseScene(bool WaitForAlpha)
    {
        if (WaitForAlpha == true)
            StartCoroutine(SetWaittingAlpha(0));
        else
        {
            pPanel.alpha = 0;
            gameObject.SetActive(false);
        }
    }

    IEnumerator SetWaittingAlpha(float fAlpha)
    {
        fTargetAlpha = fAlpha;
        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
        pPanel.alpha = fTargetAlpha;
        if (fTargetAlpha == 0)
            gameObject.SetActive(false);
    }
}
