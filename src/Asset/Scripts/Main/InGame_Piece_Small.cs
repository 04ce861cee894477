/*
 * Plays a one-shot fade-and-grow effect on a child sprite, then destroys its own game object.
 * Awake starts the coroutine. The coroutine waits until the object has a parent, finds the
 * Ingame_Manager from that parent to get a preloaded atlas, and then steps alpha and scale on each
 * tick.
 */
using UnityEngine;
using System.Collections;

public class InGame_Piece_Small : MonoBehaviour
{
	private UISprite				pSprite;

	public float					fSpeed		= 0.05f;
	public float					fReady		= 0.03f;

	//===============================================================
	// 초기화
	//===============================================================
	void Awake()
	{
		StartCoroutine(
			AnimationUpdate()
		);
	}

	//===============================================================
	// アニメーション更新
	//===============================================================
	private IEnumerator AnimationUpdate()
	{
		if( pSprite == null )
		{
			// Polls every 0.01 seconds, because both the manager lookup and the atlas depend on
			// the object already being parented.
			while( transform.parent == null )
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(
				transform.parent,
				out pIngame_Manager
			); 
			pSprite			= transform.Find("Sprite").GetComponent<UISprite>();
			pSprite.atlas	= pIngame_Manager.GetPreLoadAtlas("InGame_Effect01");

			float fAlpha	= 1;
			while( fAlpha > 0 )
			{
				// With fSpeed at 0.05 the loop runs about 20 steps. The alpha written starts at
				// 1.9 and falls to about 0, while scale grows from 1.05 to about 2.
				fAlpha						-= fSpeed;
				pSprite.alpha				= fAlpha*2;
				transform.localScale		= Vector3.one*(2f-fAlpha);
				yield return StartCoroutine(RUtil._WaitForSecound(fReady));
			}

			Destroy(
				this.gameObject
			);
		}
	}
}
