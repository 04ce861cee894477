/*
 * Alternates the Text_Energy_Time label between a 12-hour clock, the weekday and, while energy is
 * below max, a countdown to the next energy point. A short cosine blink marks each switch. The
 * countdown also adds energy on InfoMyChar and reports whether it is running to the parent
 * Lobby_MyInfo. Update calls Initialize every frame, but the setup and coroutine start happen only
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_MyInfo_EnergyText : MonoBehaviour {
    UILabel m_pLabel_Text;

    bool m_bIsStartAnimation = false;
    bool m_bIsBlink = false;

    int m_iShowType = 0;
    bool m_bIsShowEnergyTime = false;
    float m_fChangeTime = 0;

    bool m_bIsInit = false;

    Lobby_MyInfo m_pMyInfo;

	void Initialize () {
        if (m_bIsInit) return;

	    GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);		

	    m_pLabel_Text = transform.parent.Find("Text_Energy_Time").GetComponent<UILabel>();
        m_pMyInfo = transform.parent.GetComponent<Lobby_MyInfo>();

	    m_bIsInit = true;

	    StartCoroutine (_Update ());
	}

    /// <summary>
    /// Runs every frame for the object's lifetime. Colour is reset to white first because only the
    /// weekday mode recolours the label.
    /// </summary>
    IEnumerator _Update() {
        m_fChangeTime = 0.0f;

        while (true) {
			m_pLabel_Text.color = Color.white;
            if (InfoMyChar.Info_iMaxEnergy > InfoMyChar.Info_iEnergy) {                
                m_bIsShowEnergyTime = true;
                InfoMyChar.Info_bIsRunningTime = true;

                if(!m_pMyInfo.GetIsTimeStart()) {
                    m_pMyInfo.SetIsTimeStart(true);
                }
            }
            else {
                m_bIsShowEnergyTime = false;
                m_pMyInfo.SetIsTimeStart(false);
                InfoMyChar.Info_bIsRunningTime = false;
            }

            // Mode 0 converts to 12-hour time: hour 0 becomes 12 AM, 12 stays 12 PM, and 13
            // becomes 01 PM.
            if (m_iShowType == 0) {
                DateTime pDateTime_Now = RUtil.GetTimeNow(); 

                int iHour = pDateTime_Now.Hour;
                int iMinute = pDateTime_Now.Minute;

                string strAmPm = "AM";
                if (iHour >= 12) {
                    strAmPm = "PM";
                }

                if (iHour == 0) {
                    iHour = 12;
                }
                else if (iHour > 12) {
                    iHour -= 12;
                }

                m_pLabel_Text.text = string.Format("{0:00}:{1:00} {2}", iHour, iMinute, strAmPm);
            }
            else if (m_iShowType == 1) {
                DateTime pDateTime_Now = RUtil.GetTimeNow();

                // Mode 1 shows localized weekday strings 400-406, with Saturday in blue and Sunday
                // in red.
                switch (pDateTime_Now.DayOfWeek) {
                    case DayOfWeek.Monday:
                        m_pLabel_Text.text = StringManager.GetGameString(400);
                        break;
                    case DayOfWeek.Tuesday:
                        m_pLabel_Text.text = StringManager.GetGameString(401);
                        break;
                    case DayOfWeek.Wednesday:
                        m_pLabel_Text.text = StringManager.GetGameString(402);
                        break;
                    case DayOfWeek.Thursday:
                        m_pLabel_Text.text = StringManager.GetGameString(403);
                        break;
                    case DayOfWeek.Friday:
                        m_pLabel_Text.text = StringManager.GetGameString(404);
                        break;
                    case DayOfWeek.Saturday:
                        m_pLabel_Text.text = StringManager.GetGameString(405);
						m_pLabel_Text.color = Color.blue;
                        break;
                    case DayOfWeek.Sunday:
                        m_pLabel_Text.text = StringManager.GetGameString(406);
						m_pLabel_Text.color = Color.red;
                        break;
                }
            }
            else {
                // Mode 2 counts down to Info_EnergyUpTime and rounds seconds up past half a
                // second, e.g. 1:42.7 shows 1 and 43. Once the span's seconds component goes
                // negative, one energy is added and the next gain is set 5 minutes later. Reaching
                // max triggers a blink.
                if (InfoMyChar.Info_iEnergy < InfoMyChar.Info_iMaxEnergy) {
                    TimeSpan tsTemp = InfoMyChar.Info_EnergyUpTime - RUtil.GetTimeNow();

                    if (tsTemp.Seconds >= 0) {
                        int iMili = tsTemp.Milliseconds > 500 ? 1 : 0;
                        m_pLabel_Text.text = string.Format(StringManager.GetGameString(267), tsTemp.Minutes, tsTemp.Seconds + iMili);
                    }
                    else {
                        InfoMyChar.Info_iEnergy++;
                        InfoMyChar.Info_EnergyUpTime = InfoMyChar.Info_EnergyUpTime.AddMinutes(5);


                        if (InfoMyChar.Info_iMaxEnergy <= InfoMyChar.Info_iEnergy) {
                            m_bIsShowEnergyTime = false;

                            if (!m_bIsBlink) {
                                StartCoroutine(_Blink());
                            }
                        }
                    }
                }
            }

            yield return new WaitForEndOfFrame();

            m_fChangeTime += Time.deltaTime;

            // After more than 3 seconds in a mode, a blink advances to the next mode.
            if (m_fChangeTime > 3f && !m_bIsBlink) {

                m_bIsBlink = true;

                m_fChangeTime = 0;
                StartCoroutine(_Blink());
            }
        }
    }

    /// <summary>
    /// Alpha follows cos(pi*t/0.3), falling from 1 toward -1 over 0.3 s, then returns to 1. The
    /// mode wraps after 2 while the countdown is shown and after 1 otherwise, so at full energy
    /// only the clock and weekday alternate.
    /// </summary>
    IEnumerator _Blink() {
        float fDt = 0.0f, fEt = 0.3f;

        while (fDt < fEt) {
            float fPer = Mathf.Cos(((float)(Math.PI)) * fDt / fEt);
            m_pLabel_Text.alpha = fPer;

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        m_pLabel_Text.alpha = 1.0f;

        ++m_iShowType;

        if (m_bIsShowEnergyTime) {
            if (m_iShowType > 2) {
                m_iShowType = 0;
            }
        }
        else {
            if (m_iShowType > 1) {
                m_iShowType = 0;
            }
        }

        m_bIsBlink = false;
    }

	void Update () {
		Initialize ();
	}
}
