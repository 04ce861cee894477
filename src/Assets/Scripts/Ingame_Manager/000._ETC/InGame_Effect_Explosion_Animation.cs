/*
 * Plays a frame-by-frame explosion by stepping the child sprite through numbered names in the
 * atlas named by m_strSpriteName. When the frames end it destroys itself and decrements the bomb
 * count. SetMelee switches any remaining frames to a fixed melee prefix.
 */
using UnityEngine;
using System.Collections;

public class InGame_Effect_Explosion_Animation : MonoBehaviour
{	
	//===============================================================
	// バズーカ
	//===============================================================
	private UISprite	pSprite;

	private bool		m_bIsMelee;

	public string		m_strSpriteName		= string.Empty;

	//===============================================================
	// 初期化
	//===============================================================
	void Awake()
	{
		StartCoroutine(
			AnimationUpdate()
		);
	}

	public void SetMelee()
	{
		m_bIsMelee	= true;	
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
			pSprite.atlas	= pIngame_Manager.GetPreLoadAtlas(this.m_strSpriteName);

			// The prefix is the prefab's current sprite name minus its last character, so the
			// frames are prefix+1, prefix+2 and so on.
			string strSpriteName	= pSprite.spriteName.Substring(
				0, pSprite.spriteName.Length - 1
			);
			int i	= 1;
			while( i < 20 )
			{
				if( m_bIsMelee ) strSpriteName	= "effect_bazuka_2_0";
				// The animation stops at the first frame name missing from the atlas, or after
				// frame 19, with 0.06 seconds per frame.
				if( pSprite.atlas.GetSprite(strSpriteName+i.ToString()) == null )
				{
					break;
				}
				pSprite.spriteName	= strSpriteName+i.ToString();
				pSprite.MakePixelPerfect();
				yield return StartCoroutine(RUtil._WaitForSecound(0.06f));
				i++;
			}

			Destroy(
				this.gameObject
			);
			Ingame_ScreenManager.SubBombCount();
		}
	}
}
