/*
 * Watches InfoMyChar energy every frame and animates the sibling Bar_Energy fill when energy or
 * max energy changes. After the animation, it has the parent Lobby_MyInfo redraw the whole panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_MyInfo_EnergyBar : MonoBehaviour {
    UISprite m_pEnergyBar;
    int m_iBeforeEnergy = -1;

    int m_iBeforeMaxEnergy = -1;

    bool m_bIsStartAnimation = false;
    Lobby_MyInfo m_pMyInfo;

	// Update is called once per frame
	void Update () {
        // Lazy lookup. Snapshotting the current values here stops the first frame from counting as
        // a change.
        if (m_pEnergyBar == null) {
            m_pEnergyBar = transform.parent.Find("Bar_Energy").GetComponent<UISprite>();
            m_iBeforeEnergy = InfoMyChar.Info_iEnergy;
            m_iBeforeMaxEnergy = InfoMyChar.Info_iMaxEnergy;            
        }

        if (!m_bIsStartAnimation) {
            if (m_iBeforeEnergy != InfoMyChar.Info_iEnergy || m_iBeforeMaxEnergy != InfoMyChar.Info_iMaxEnergy) {
                // The bar animates only when the new energy is below max. At or above max, the
                // values are recorded and the panel is redrawn at once.
                if (InfoMyChar.Info_iEnergy < InfoMyChar.Info_iMaxEnergy) {
                    m_bIsStartAnimation = true;
                    StartCoroutine(StartAnimation());
                }
                else {
                    if (m_iBeforeMaxEnergy != InfoMyChar.Info_iMaxEnergy) {
                        m_iBeforeMaxEnergy = InfoMyChar.Info_iMaxEnergy;                        
                    }

                    m_iBeforeEnergy = InfoMyChar.Info_iEnergy;

                    if (m_pMyInfo == null) {
                        m_pMyInfo = this.transform.parent.GetComponent<Lobby_MyInfo>();
                    }

                    m_pMyInfo.RefreshMyInfo();
                }
            }
        }		
	}

    /// <summary>
    /// The animation lasts as many seconds as the fill difference, e.g. 0.2 to 0.5 runs over 0.3 s.
    /// If the target is lower, fEt is negative, the loop is skipped and RefreshMyInfo sets the
    /// final fill.
    /// </summary>
    IEnumerator StartAnimation() {
        float fNowFillAmount = m_pEnergyBar.fillAmount;
        float fToFillAmount = ((float)InfoMyChar.Info_iEnergy / (float)InfoMyChar.Info_iMaxEnergy);

        if (fToFillAmount > 1.0f) {
            fToFillAmount = 1.0f;
        }

        float fDt = 0.0f, fEt = (1.0f * (fToFillAmount - fNowFillAmount));
        float fSt = Time.time;

        while (fDt < fEt) {
            float fPer = fDt / fEt;

            m_pEnergyBar.fillAmount = fNowFillAmount + ((fToFillAmount - fNowFillAmount) * fPer);

            yield return new WaitForEndOfFrame();

            fDt = Time.time - fSt;
        }

        // When max energy changed during the animation, energy is set to the new max.
        if (m_iBeforeMaxEnergy != InfoMyChar.Info_iMaxEnergy) {            
            m_iBeforeMaxEnergy = InfoMyChar.Info_iMaxEnergy;
            InfoMyChar.Info_iEnergy = InfoMyChar.Info_iMaxEnergy;
        }

        m_iBeforeEnergy = InfoMyChar.Info_iEnergy;

        if (m_pMyInfo == null) {
            m_pMyInfo = this.transform.parent.GetComponent<Lobby_MyInfo>();
        }

        m_pMyInfo.RefreshMyInfo();

        m_bIsStartAnimation = false;
    }
}
