/*
 * Makes an arrow sprite blink, and on a click moves the team selection one party left or right and
 * slides the sibling Main window to it.
 */
using UnityEngine;
using System.Collections;

public class Lobby_TeamSettingArrowBlink : MonoBehaviour {

    UISprite m_pSprite;

    Lobby_TeamSettingMain m_pTeamSettingMain;
    public float m_fBlinkSpeed = 0.1f;

	// Use this for initialization
	void Start () {
        m_pSprite = transform.GetComponent<UISprite>();
        m_pTeamSettingMain = transform.parent.Find( "Main" ).GetComponent<Lobby_TeamSettingMain>();
        StartCoroutine( StartBlink() );
	}

    public void RunBlink()
    {
        StartCoroutine( StartBlink() );
    }

	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        // The rotation quaternion picks the direction: a negative y component steps to the
        // previous party, and anything else steps to the next.
        if( transform.localRotation.y < 0.0f ) {
            InfoMyChar.SubSelectParty();
        } else {
            InfoMyChar.AddSelectParty();
        }
        StartCoroutine( m_pTeamSettingMain.CheckMovingPanel() );
    }

    /// <summary>
    /// Alpha changes by m_fBlinkSpeed every 0.01 s and reverses, after a 0.2 s pause, once it
    /// leaves the 0 to 1 range.
    /// </summary>
    IEnumerator StartBlink()
    {
        int iMultiple = 1;
        while( true ) {
            if( m_pSprite.alpha > 1.0f || m_pSprite.alpha < 0.0f ) {
                iMultiple *= -1;
                yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
            }

            m_pSprite.alpha += m_fBlinkSpeed * iMultiple;
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
    }
}
