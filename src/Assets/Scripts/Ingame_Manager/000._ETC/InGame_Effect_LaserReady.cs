/*
 * Slides a laser-ready indicator from its origin toward x = 200 while it is shown, and snaps it
 * back to the origin when hidden. PlayAnimation loads the atlas that matches the shared m_eBubble
 * color from the asset bundle manager. It then moves the object until StopAnimation clears
 * m_bShow, the flag GetIsShow reports.
 */
using UnityEngine;
using System.Collections;

public class InGame_Effect_LaserReady : MonoBehaviour
{
	/// <summary>
	/// This field is static, so one color choice applies to every instance. It must be set before
	/// PlayAnimation loads the atlas.
	/// </summary>
	public static EBubble	m_eBubble	= EBubble.eBubble_Yellow;

	//===============================================================
	//	변수
	//===============================================================
	UISprite			m_pSprite;

	bool				m_bShow		= false;

	//===============================================================
	//	인터페이스 함수
	//===============================================================
	//---------------------------------------------------------------
	// スキルE使用を知らせる
	//---------------------------------------------------------------
	public void PlayAnimation()
	{
		if( m_bShow ) {
			m_bShow	= false;
		}
		m_bShow	= true;
		StartCoroutine(_PlayAnimation());
	}

	public void StopAnimation()
	{
		m_bShow	= false;
	}

	public bool GetIsShow()
	{
		return m_bShow;
	}

	//===============================================================
	//	내부 함수
	//===============================================================
	IEnumerator _LoadResource()
	{
		if( m_pSprite == null ) {
			m_pSprite	= transform.Find("Sprite").GetComponent<UISprite>();
		}

		string strAtlrasName	= string.Empty;
		// Red, blue, green and violet have their own atlases; yellow and any other value use the
		// yellow one.
		switch(m_eBubble)
		{
		case EBubble.eBubble_Red:	strAtlrasName	= "effect_laser_r"; break;
		case EBubble.eBubble_Blue:	strAtlrasName	= "effect_laser_b"; break;
		case EBubble.eBubble_Green:	strAtlrasName	= "effect_laser_g"; break;
		case EBubble.eBubble_Violet:strAtlrasName	= "effect_laser_v"; break;
		default:					strAtlrasName	= "effect_laser_y"; break;
		}

		UIAtlas			pAtlas	= null;
		// Retries every 0.01 seconds until the bundle manager can supply the atlas.
		while(GameManager.Instance.m_pABManager.GetAtlas("ingame_images", strAtlrasName, out pAtlas) == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pSprite.atlas	= pAtlas;

		yield break;
	}

	IEnumerator _PlayAnimation()
	{
		yield return StartCoroutine(
			_LoadResource()
		);

		float	fPer	= 0.0f;
		while(m_bShow)
		{
			// Reaches x = 200 after 20 steps of 0.02 seconds, then holds there until hidden.
			fPer    += 0.05f;
			if(fPer > 1)
			{
				fPer    = 1;
			}
			transform.localPosition	= new Vector3( 200.0f *fPer, 0.0f, 0.0f );

			yield return StartCoroutine(RUtil._WaitForSecound (0.02f));
		}
		transform.localPosition	= Vector3.zero;
	}
}
