/*
 * Plays a numbered hit-effect animation and then destroys itself. For melee hits it first spawns a
 * melee explosion and a small piece effect at the same spot. Awake starts the coroutine, which
 * reads the fields only after the object is parented, so SetColor and SetScreenManager must be
 * called before that. Non-melee hits decrement the bomb count here instead.
 */
using UnityEngine;
using System.Collections;

public class InGame_Effect_Explosion_Animation2 : MonoBehaviour
{	
	//===============================================================
	// バズーカ
	//===============================================================
	private UISprite	pSprite;

	private string		m_strSpriteName	= "effect_yl_damage_0";
	private string		m_strAtlasName	= "InGame_Effect04";
	private int			m_iColor;

	public bool			m_bIsMelee;

	private Ingame_ScreenManager	m_pScreenManager;

	/// <summary>
	/// Only melee hits change the frames. Colors 0, 2 and 4 select the m03 frames and atlas; 1, 3
	/// and any other value select m04. Non-melee keeps the yellow damage defaults.
	/// </summary>
	public void SetColor(int iColor, bool bIsMelee=false ) 
	{
		m_bIsMelee	= bIsMelee;

		if( m_bIsMelee ) {
			switch(iColor)
			{
			case 0: m_strSpriteName = "Effect_m03_0"; m_strAtlasName = "effect_melee_hit01"; break;
			case 1: m_strSpriteName = "Effect_m04_0"; m_strAtlasName = "effect_melee_hit02"; break;
			case 2: m_strSpriteName = "Effect_m03_0"; m_strAtlasName = "effect_melee_hit01"; break;
			case 3: m_strSpriteName = "Effect_m04_0"; m_strAtlasName = "effect_melee_hit02"; break;
			case 4: m_strSpriteName = "Effect_m03_0"; m_strAtlasName = "effect_melee_hit01"; break;
			default:m_strSpriteName = "Effect_m04_0"; m_strAtlasName = "effect_melee_hit02"; break;
			}
		}
	}

	public void SetScreenManager( Ingame_ScreenManager pScreenManager )
	{
		m_pScreenManager	= pScreenManager;
	}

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
			while( this.transform.parent == null )
			{
				yield return new WaitForSeconds(0.01f);
			}
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(
				this.transform.parent,
				out pIngame_Manager
			); 
			pSprite			= this.transform.Find("Sprite").GetComponent<UISprite>();
			pSprite.atlas	= pIngame_Manager.GetPreLoadAtlas(m_strAtlasName);
			pSprite.alpha	= 1.0f;

			int i	= 1;
			// Frames run from 1 up to at most 19, 0.06 seconds apart, and stop at the first name
			// the atlas lacks.
			for(; i < 20; i++)
			{
				if( pSprite.atlas.GetSprite(m_strSpriteName+i.ToString()) == null )
				{
					if( i == 0 ) continue;
					break;
				}
				pSprite.spriteName	= m_strSpriteName+i.ToString();
				pSprite.MakePixelPerfect();
				yield return new WaitForSeconds(0.06f);
			}
			
			// The spawned effects take this object's parent and sit at this hit's position shifted
			// by -15 and -18 on z. Without a screen manager, nothing is spawned.
			if( m_bIsMelee && m_pScreenManager != null ) {
				GameObject pObj	= (GameObject)Instantiate(
					m_pScreenManager.GetPrefeb_Explosion_Bazuka()
				);
				pObj.GetComponent<InGame_Effect_Explosion_Animation>().SetMelee();
				pObj.transform.parent			= this.transform.parent;
				pObj.transform.localPosition	= this.transform.localPosition + new Vector3(0.0f, 0.0f, -15.0f);
				pObj.transform.localRotation	= this.transform.localRotation;
				pObj.transform.localScale		= Vector3.one;

				pObj	= (GameObject)Instantiate(
					m_pScreenManager.GetPrefeb_Piece_Small()
				);
				pObj.transform.parent			= this.transform.parent;
				pObj.transform.localPosition	= this.transform.localPosition + new Vector3(0.0f, 0.0f, -18.0f);
				pObj.transform.localScale		= Vector3.one;
			}

			// Melee hits skip the decrement, because the spawned InGame_Effect_Explosion_Animation
			// calls SubBombCount when it destroys itself.
			if( m_bIsMelee == false ) {
				Ingame_ScreenManager.SubBombCount();
			}
			Destroy(
				this.gameObject
			);
		}
	}
}
