/*
 * Fades the UIPanel on this object in or out from a coroutine. One flag acts as a lock so that
 * overlapping open and close requests run one after another, and another flag records whether the
 * panel is currently shown.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Panel : MonoBehaviour {
    /// <summary>
    /// True after an open has finished and until a close finishes. An open is skipped while this is
    /// true, and a close is skipped while it is false.
    /// </summary>
    private bool    m_bSceneOn;
    public UIPanel  m_pPanel;
    private float   m_fPer;
    private float   m_fSpeed    = 0.5f;
    public bool     m_bMoveRight = true;

    /// <summary>
    /// SceneAction clears this while it runs and sets it back at its end, and any call that finds
    /// it cleared polls every 0.01 s.
    /// </summary>
    public bool m_bCanAnimation = true;

    public IEnumerator SceneAction(bool bOpen) {
        while ( !( m_bCanAnimation ) ) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bCanAnimation = false;

        float fPositionRate = -720;
        if ( m_bMoveRight ) {
            fPositionRate = 720;
        }

        float fTime = RealTime.time;
        if ( bOpen ) {
            if ( !( m_bSceneOn ) ) {
                m_bSceneOn = true;
                Vector3 vPos = transform.localPosition;

                while ( m_fPer < 1.0f ) {
                    vPos = transform.localPosition;
                    vPos.x = fPositionRate - ( fPositionRate * m_fPer );
                    m_pPanel.alpha = m_fPer;
                    yield return new WaitForEndOfFrame();
                    // Each frame adds speed times the whole time since the fade began, so the
                    // steps grow. With m_fSpeed 0.5, a frame at 0.4 s adds 0.2.
                    m_fPer = m_fPer + ( m_fSpeed * ( RealTime.time - fTime ) );
                }

                vPos.x = 0;
                // Alpha is set before progress advances, so the loop's last alpha is below 1, and
                // this line snaps it to full.
                m_pPanel.alpha = 1;
            }
        } else {
            if ( m_bSceneOn ) {
                Vector3 vPos = transform.localPosition;

                while ( m_fPer < 1.0f ) {
                    vPos = transform.localPosition;
                    vPos.x = fPositionRate * m_fPer;
                    m_pPanel.alpha = 1 - m_fPer;
                    yield return new WaitForEndOfFrame();
                    m_fPer = m_fPer + ( m_fSpeed * ( RealTime.time - fTime ) );
                }

                vPos.x = fPositionRate;
                m_pPanel.alpha = 0;
                m_bSceneOn = false;
            }
        }

        // Reached on both the skipped and the completed paths, so the lock is released and
        // progress restarts at 0.
        m_bCanAnimation = true;
        m_fPer = 0;
    }

    public virtual void OpenScene() {
        // Unity cannot start a coroutine on an inactive object, so the request is dropped instead.
        if ( !( gameObject.activeSelf ) ) {
            return;
        }

        StartCoroutine(SceneAction(true));
    }

    public virtual void CloseScene() {
        if ( !( gameObject.activeSelf ) ) {
            return;
        }

        StartCoroutine(SceneAction(false));
    }

    void Awake() {
        m_pPanel = GetComponent<UIPanel>();
    }

    public void SetAlpha(float fAlpha) {
        m_pPanel.alpha = fAlpha;
    }
}
