/*
 * Cycles the assigned sprite through three fire frames for 20 steps of 0.05 seconds, then destroys
 * itself and decrements the screen manager's bomb count. Awake fills in the frame names and starts
 * the animation.
 */
using UnityEngine;
using System.Collections;

public class InGame_Explosion_Bomb : MonoBehaviour
{	
	public UISprite			m_pSprite;
	private string[]		m_strFireSprite	= new string[3];

	public void ActiveAnimation(float fScale)
	{
		StartCoroutine(
			AnimateExplosion(
				transform.localScale
			)
		);
	}

	// 초기화 함수
	void Awake()
	{
		m_strFireSprite[0]	= "Explision_003";
		m_strFireSprite[1]	= "Explision_004";
		m_strFireSprite[2]	= "Explision_005";
		StartCoroutine(
			AnimateExplosion(
				transform.localScale
			)
		);
	}

	//===============================================================
	// 爆発エフェクト
	//===============================================================
	private IEnumerator AnimateExplosion(Vector3 vBaseScale)
	{
		int		i		= 0;
		int		iAlpha	= 0;
		while(iAlpha < 20)
		{
			// The index advances before it is used, so the frames run 004, 005, 003 and repeat,
			// for 20 frames in all.
			i++;
			iAlpha++;

			if( i >= 3 ) {
				i	= 0;
			}

			m_pSprite.spriteName	= m_strFireSprite[i];
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}
		Destroy(
			gameObject
		);
		Ingame_ScreenManager.SubBombCount();
	}
}
