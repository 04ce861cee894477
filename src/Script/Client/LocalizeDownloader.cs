/*
 * Shows a progress popup for the localization download. The box scales open, then the file counter
 * and gauge are refreshed from the LocalizeManager every 0.01 s until it reports done. The gauge
 * is then filled and held for 0.3 s, and the box scales shut and is hidden. ShowProgress must
 * supply the manager, because the polling loop dereferences it.
 */
using UnityEngine;
using System.Collections;

public class LocalizeDownloader : MonoBehaviour
{
	Transform					m_pTransform_Base = null;
	UISprite					m_pSprite_Progress = null;
	UILabel						m_pLabel_FileNum = null;
	
	LocalizeManager				m_pLocalizeManager = null;

	bool						m_bIsInit = false;

	void Initialize()
	{
		m_pTransform_Base		= transform.Find( "Camera/Anchor/LocalizeDownloader" );
		m_pSprite_Progress		= m_pTransform_Base.Find( "Panel_Localize/Gauge/Sprite_Progress" ).GetComponent<UISprite>();
		m_pLabel_FileNum		= m_pTransform_Base.Find( "Panel_Localize/File_Number/Label_FileNum" ).GetComponent<UILabel>();

		StartCoroutine( _ShowDownload() );
	}

	public void ShowProgress( LocalizeManager pLocalizeManager )
	{
		m_pLocalizeManager = pLocalizeManager;

		Initialize();
	}

	IEnumerator _ShowDownload()
	{
		yield return StartCoroutine( _OpenBox() );

		while( m_pLocalizeManager.GetIsDone() == false )
		{
			m_pLabel_FileNum.text = string.Format( "{0} / {1}", m_pLocalizeManager.GetNowFileNum(), m_pLocalizeManager.GetAllFileNum() );
			// The progress value sets the gauge's x scale directly, so 0.5 draws the gauge at half
			// its full scale.
			m_pSprite_Progress.transform.localScale = new Vector3( m_pLocalizeManager.GetProgress(), 1.0f, 1.0f );

			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		m_pSprite_Progress.transform.localScale = Vector3.one;
		yield return StartCoroutine( RUtil._WaitForSecound( 0.3f ) );

		yield return StartCoroutine( _CloseBox() );
	}

	IEnumerator _OpenBox()
	{
		Transform pTrans = m_pTransform_Base;
		pTrans.gameObject.SetActive( true );

		float fPer = 0.1f;
		pTrans.localScale = Vector3.one * fPer;
		// The scale steps through 0.1, 0.3, 0.5, 0.7 and 0.9; the next step, 1.1, ends the loop
		// and is clamped to 1.
		while( pTrans.localScale.x < 1.0f )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );

			pTrans.localScale = Vector3.one * fPer;
			fPer += 0.2f;
		}
		pTrans.localScale = Vector3.one;
	}

	IEnumerator _CloseBox()
	{
		Transform pTrans = m_pTransform_Base;

		float fPer = 1.0f;
		pTrans.localScale = Vector3.one * fPer;
		// The scale steps down from 1.0 by 0.2 until it is about zero, then is set to 0.001 before
		// the box is hidden.
		while( pTrans.localScale.x > 0.1f )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );

			pTrans.localScale = Vector3.one * fPer;
			fPer -= 0.2f;
		}
		pTrans.localScale = Vector3.one * 0.001f;
		pTrans.gameObject.SetActive( false );
	}
}
