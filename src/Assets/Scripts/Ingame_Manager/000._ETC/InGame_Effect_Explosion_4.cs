/*
 * Shows one randomized explosion sprite and plays a hit sound once. The sprite grows on a
 * logarithmic curve, holds its opacity for a second and fades out over the next. It then destroys
 * itself and decrements the screen manager's bomb count. Like the other effects, it waits for a
 * parent before finding the Ingame_Manager that supplies the preloaded atlas.
 */
using UnityEngine;
using System.Collections;

public class InGame_Effect_Explosion_4 : MonoBehaviour
{	
	//===============================================================
	// バズーカ 他の爆発と違い画面はゆれない
	//===============================================================
	private UISprite	pSprite;

	//===============================================================
	// 初期化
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
			while( this.transform.parent == null )
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(
				this.transform.parent,
				out pIngame_Manager
			); 
			pSprite			= this.transform.Find("Sprite").GetComponent<UISprite>();
			pSprite.atlas	= pIngame_Manager.GetPreLoadAtlas("InGame_Effect02");
			// Replaces the last character of the prefab's sprite name with a random digit from 1
			// to 5, because the integer Random.Range excludes its upper bound. The prefab's name
			// must end in one variant character.
			pSprite.spriteName = pSprite.spriteName.Substring(
				0, pSprite.spriteName.Length - 1
			)+Random.Range(1, 6).ToString();
			pSprite.MakePixelPerfect();
			pSprite.alpha			= 0;
			pSprite.transform.localScale *= Random.Range(0.05f,0.2f);

			float fDt		= 0f;
			float fCount	= 1024f;
			bool bIsPlaySound = false;
			while(fDt < 2.0f)
			{
				// fDCount rises from 0 to 1024 over the two seconds. At fDt 1.0 it is 512, log2
				// gives 9 and the scale is 0.9. At the end the scale reaches 1.0.
				float fDCount = fCount*(fDt*0.5f);
				float fLog = (fDCount > 0)? Mathf.Log(fDCount, 2): 0;

				if( bIsPlaySound == false ) {
					bIsPlaySound = true;
					GameManager.Instance.m_pSoundManager.Play("Effect_Bship_Mhit");
				}

				this.transform.localScale = Vector3.one * fLog/10.0f;

				if( fDt < 1.0f ) {
					pSprite.alpha		= 0.8f;
				} else {
					// After the first second, alpha follows 0.8·sin(π·fDt/2), falling from 0.8 at
					// fDt 1 to 0 at fDt 2.
					pSprite.alpha		= 0.8f*Mathf.Sin(Mathf.PI*fDt*0.5f);
				}

				yield return new WaitForEndOfFrame();
				fDt += Time.deltaTime;
			}
			this.transform.localScale = Vector3.one;

			pSprite.alpha		= 0;

			Ingame_Manager pManager;
			RUtil.GetIngameManager(
				this.transform.parent,
				out pManager
			);
			Destroy(this.gameObject);
			Ingame_ScreenManager.SubBombCount();
		}
	}
}
