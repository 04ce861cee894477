/*
 * Animates a pooled smoke puff and returns it to the pool. The puff gets a random rotation, fades
 * out, and shrinks during the second half of its life. It then deactivates and goes back to the
 * screen manager's smoke pool. Start runs the animation on creation, and StartAnimation
 * reactivates a pooled object and runs it again. m_bAnimate makes a second call return at once
 * while an animation is running, and the atlas is looked up only on first use.
 */
using UnityEngine;
using System.Collections;

public class InGame_Effect_Smoke : MonoBehaviour
{
	//===============================================================
	// 煙
	//===============================================================

	private Ingame_ScreenManager	m_pScreenManager;

	private bool					m_bAnimate		= false;
	private UISprite				m_pSprite;
	private bool					m_bInitialize	= false;

	public float					m_fSpeed		= 0.03f;
	public float					m_fAlpha		= 0.05f;
	public float					m_fSize			= 1f;

	//===============================================================
	// 初期化関数
	//===============================================================
	private void Initialize()
	{
		Ingame_Manager pIngame_Manager = null;
		RUtil.GetIngameManager(
			this.transform.parent,
			out pIngame_Manager
		); 
		m_pSprite	= transform.Find("Sprite").GetComponent<UISprite>();
		m_pSprite.atlas	= pIngame_Manager.GetPreLoadAtlas("InGame_Effect01");

		m_bInitialize	= true;
	}
	//===============================================================
	// 煙発生
	//===============================================================
	public void StartAnimation()
	{
		transform.localScale	= Vector3.one*m_fSize/2;
		gameObject.SetActive(true);
		StartCoroutine(
			AnimateUpdate()
		);
	}

	void Start()
	{
		StartCoroutine(
			AnimateUpdate()
		);
	}
	//===============================================================
	// 煙更新
	//===============================================================
	private IEnumerator AnimateUpdate()
	{
		if( m_bInitialize == false ) {
			Initialize();
		}

		if( m_bAnimate == false )
		{
			m_bAnimate		= true;
			float fAlpha	= 1f;
			m_pSprite.alpha = 0.0f;	
			transform.Rotate(0, 0, Random.Range(0.0f,360.0f));
			// With m_fAlpha at 0.05 the loop runs about 20 waits of m_fSpeed seconds. Opacity is
			// 0.5 after the first wait and falls toward 0. Scale stays at m_fSize/2 until fAlpha
			// drops below 0.5, then shrinks along with it.
			while( fAlpha > 0 )
			{
				if( fAlpha < 0.5f ) {
					transform.localScale	= Vector3.one*fAlpha*m_fSize;
				}
				else {
					transform.localScale	= Vector3.one*m_fSize/2;
				}
				yield return StartCoroutine(RUtil._WaitForSecound(m_fSpeed));
				m_pSprite.alpha	= fAlpha/2;	
				fAlpha			-= m_fAlpha;
			}
			m_bAnimate					= false;
			transform.localScale		= Vector3.one*m_fSize/2;
			gameObject.SetActive(false);
			// The screen manager is found lazily through this transform. If none is found, the
			// object stays inactive and is not pooled.
			if(m_pScreenManager == null)
			{
				Ingame_Manager pManager;
				RUtil.GetIngameManager(
					this.transform,
					out pManager
				);
				if( pManager != null ) {
					m_pScreenManager = pManager.m_pScreenManager;
				}
			}
			if( m_pScreenManager != null )
			{
				m_pScreenManager.PushSmokeObject(gameObject);
			}
		}
	}
}
