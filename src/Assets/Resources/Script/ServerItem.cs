/*
 * Drives one entry of the server list. SetIndex names its sprite object after the server index and
 * sets the label text, MoveIn slides the entry from x 530 to 0, and Hide puts it back at 530 with
 * its flags cleared. The owning list polls GetIsNextItemCanMove to stagger the next entry and
 * GetIsMoveDone to know when the last one has landed.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 168
#pragma warning disable 219

public class ServerItem : MonoBehaviour
{
    private UISprite m_pSprite;
    private UILabel m_pLabel;

    private int m_iIndex;
    private bool m_bIsInit;
    private bool m_bIsMoveDone;
    private bool m_bIsCanMoveNextItem;

    /// <summary>
    /// Offset from the server index to its string ID; SelectServer adds the same 9001 for its popup
    /// label.
    /// </summary>
    private int m_iLangaugePackIndex = 9001;

    private void Initialize()
    {
        if ( true == m_bIsInit )
            return;

        m_pSprite = transform.Find( "Sprite_Item" ).GetComponent<UISprite>();
        m_pLabel  = transform.Find( "Label_Item" ).GetComponent<UILabel>();

        GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );

        m_bIsInit = true;
    }

    public bool GetIsNextItemCanMove()
    {
        return m_bIsCanMoveNextItem;
    }

    public bool GetIsMoveDone()
    {
        return m_bIsMoveDone;
    }

    public void SetIndex( int iIndex )
    {
        Initialize();

        m_iIndex = iIndex;
        // The object name is the index text, so a click handler can recover the index by parsing
        // the name.
        m_pSprite.gameObject.name = m_iIndex.ToString();

        m_pLabel.text = StringManager.GetGameString( m_iIndex + m_iLangaugePackIndex  );
    }

    public void MoveIn()
    {
        StartCoroutine( _MoveIn());
    }

    public void Hide()
    {
        // Clearing both flags lets a later MoveIn be polled correctly from a fresh start.
        m_bIsCanMoveNextItem = false;
        m_bIsMoveDone = false;

        Vector3 vPos = transform.localPosition;
        vPos.x = 530.0f;
        transform.localPosition = vPos;
    }

    private IEnumerator _MoveIn()
    {
        Vector3 vPos = transform.localPosition;
        vPos.x = 530.0f;

        float fDt = 0.0f;
        float fEt = 0.3f;

        while ( fDt < fEt )
        {
            Vector3 vTempPos = vPos;
            // x = 530 * (1 - easeOut); for example, at half of the 0.3 s, x is about 16.6.
            float fPer = 1.0f - QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );
            vTempPos.x *= fPer;
            transform.localPosition = vTempPos;

            // After 30% of the move time, the next item is allowed to start.
            if ( fDt / fEt > 0.3f )
            {
                m_bIsCanMoveNextItem = true;
            }

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        vPos.x = 0.0f;
        transform.localPosition = vPos;
        m_bIsMoveDone = true;
    }

    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }

    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
}
