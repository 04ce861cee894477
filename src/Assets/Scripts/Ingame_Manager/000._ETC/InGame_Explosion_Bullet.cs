/*
 * Makes a bullet explosion jitter by rescaling it at random around its starting scale, then
 * decrements the bomb count and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class InGame_Explosion_Bullet : MonoBehaviour
{
	//===============================================================
	// 초기화 함수
	//===============================================================
	void Awake()
	{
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
		int		iCount	= 0;
		float	fScale;
		// 振動させる
		while(iCount < 30 )
		{
			fScale	= Random.Range(0.8f, 1.2f);
			transform.localScale	= vBaseScale*fScale;
			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
			iCount++;
		}
		Ingame_ScreenManager.SubBombCount();
		Destroy(
			gameObject
		);
	}

}
