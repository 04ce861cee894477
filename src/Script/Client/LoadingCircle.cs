/*
 * Shows a spinning loading icon with an optional background and caption, shared by nested callers
 * through a static call count. Each ShowCicle adds one and each Stop removes one. The object
 * destroys itself when the count reaches zero or a forced stop is requested. Child transforms are
 * found lazily on the first public call.
 */
using UnityEngine;
using System.Collections;

public class LoadingCircle : MonoBehaviour
{
	static public bool m_bIsShow = false;

	public static int m_iCallCount; 

	UISprite m_pSprite;
	UILabel m_pLabel;
	
	Transform m_pTransform_Image;
	Transform m_pTransform_Background;
	Transform m_pTransform_Text;

	bool m_bRunning;

	bool m_bIsInit = false;

	void Initialize () 
	{
		if( m_bIsInit )
		{
			return;
		}
	
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );

		m_pTransform_Image = transform.Find( "Camera/Anchor/LoadingCircle/Panel_LoadingCircle/Image" );
		m_pTransform_Background = transform.Find( "Camera/Anchor/LoadingCircle/Panel_LoadingCircle/Background" );
		m_pTransform_Text = transform.Find( "Camera/Anchor/LoadingCircle/Panel_LoadingCircle/Text" );

		m_pSprite = m_pTransform_Image.Find( "Sprite_Front" ).GetComponent<UISprite>();
		m_pLabel = m_pTransform_Text.Find( "Label_Text" ).GetComponent<UILabel>();

		m_bIsInit = true;
	}

	public void SetCirclePos( float fX, float fY, float fZ = -5.0f )
	{
		Initialize();
		m_pTransform_Image.localPosition = new Vector3( fX, fY, fZ );
	}

	public void ShowCicle( bool bBackground = false ) 
	{
		Initialize();

		if( bBackground == true )
		{
			m_pTransform_Background.gameObject.SetActive( true );
		}

		m_bRunning = true;
		m_bIsShow = true;
		// The count is static, so it covers all instances. Each call also starts another spin
		// coroutine.
		m_iCallCount++;
		StartCoroutine( _ShowCicle() );
	}

	public void SetText( string strText )
	{
		Initialize();

		if( m_bIsShow == true )
		{
			m_pLabel.text = strText;

			m_pTransform_Text.gameObject.SetActive( true );
		}
	}

	public void Stop( bool bMustStop = false ) 
	{
		m_iCallCount--;

		// On destruction the count is reset to 0, so a surplus Stop cannot leave it negative.
		// Destroying the object also ends its coroutines.
		if( m_iCallCount <= 0 || bMustStop == true )
		{
			m_bRunning = false;
			m_bIsShow = false;
			m_iCallCount = 0;

			GameManager.Instance.m_pLoadingCicle = null;
			transform.parent = null;
			DestroyImmediate( this.gameObject );
		}
	}

	IEnumerator _ShowCicle()
	{
		float fDt = 0.0f;
		float fEt = 1.5f;

		while( m_bRunning == true )
		{
			m_pSprite.transform.localRotation = Quaternion.identity;
			// The angle is recomputed from the timer each frame, giving one clockwise turn per 1.5
			// s; for example, 0.75 s gives -180 degrees.
			m_pSprite.transform.Rotate( new Vector3( 0.0f, 0.0f, -360.0f * ( fDt / fEt ) ) );

			yield return new WaitForEndOfFrame();

			fDt += Time.deltaTime;
			if( fDt > fEt )
			{
				fDt = 0.0f;
			}
		}
	}
}
