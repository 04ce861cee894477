/*
 * Plays a melee strike that trails its caster. AnimateMove picks an effect atlas by m_iMeleeType
 * and waits until the asset bundle manager can supply it. It then steps through numbered frames
 * while _Follow keeps the bullet beside the base unit. A hit effect spawns once at frame 3;
 * afterwards the sprite hides, the shared bullet count drops, and the code waits for the screen
 * manager's bomb flag before DestroyBullet.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Melee : InGame_Bullet
{
    //총을 든채로 따라 다니는 무기성 근접 공격 총알

    public bool m_bRedEffect = false;//연출이 빨가면 true

    public bool m_bIsUseShip = false; // 해당 시전자의 이팩트가 진행될
    /// <summary>
    /// Keeps _Follow looping; it is cleared once the frames finish.
    /// </summary>
    bool m_bFollow            = false;

    /// <summary>
    /// Ensures that CreateBombEffect runs at most once per strike.
    /// </summary>
    bool m_bCreateBomb        = false;

    public override IEnumerator AnimateMove()
    {
        //총이 애니메이션 실행
        string  strBundleName   =   "ingame_images";
        // Types 0 and 3 start at frame 00; all other types start at 01.
        int     iStartNum       =   1;

        string  strAtlasName;
        string  strSpriteName;

        switch (m_iMeleeType)
        {
	        case 0:
	            strAtlasName    =   "effect_melee01";
	            strSpriteName   =   "Effect_m02_{0:00}";
	            iStartNum       =   0;
	            break;
			case 1:
			      strAtlasName    =   "effect_melee02";
			      strSpriteName   =   "Effect_m05_{0:00}";
			      break;
			case 2:
			          strAtlasName    =   "effect_melee01";
			          strSpriteName   =   "Effect_m02_{0:00}";
			          break;
			    
			case 3:
			              strAtlasName    =   "effect_melee02";
			              strSpriteName   =   "Effect_m05_{0:00}";
			              iStartNum       =   0;
			              break;
			       
			case 4:
			                  strAtlasName    =   "effect_melee01";
			                  strSpriteName   =   "Effect_m02_{0:00}";
			                  break;
			        
			default:
				strAtlasName    =   "effect_melee02";
				strSpriteName   =   "Effect_m05_{0:00}";
				break;
        }

        UIAtlas pAtlas = null;
        // Polls every frame until the atlas can be taken from the ingame_images bundle.
        while (GameManager.Instance.m_pABManager.GetAtlas(strBundleName, strAtlasName, out pAtlas) == false)
        {
            yield return new WaitForEndOfFrame();
        }

		if( m_pSprite != null )
		{
			m_pSprite.atlas = pAtlas;
			GameManager.Instance.m_pSoundManager.PlayBulletSound((int)m_iBulletIndex, 0);

			StartCoroutine( _Follow() );
			
			// Frames run up to index 19; a missing frame 00 is skipped, while any other missing
			// frame ends the sequence early.
			for (int iIndex = iStartNum; iIndex < 20; ++iIndex) 
			{
			    if (m_pSprite.atlas.GetSprite(string.Format(strSpriteName, iIndex)) == null)
			    {
			        if (iIndex == 0)
			        {
			            continue;
			        }
			        break;
			    }
			    // For Effect_m02_{0:00}, the hit effect spawns just before Effect_m02_03 is shown.
			    if (iIndex == 3 && m_bCreateBomb == false)
			    {
			        m_bCreateBomb   =   true;
					CreateBombEffect();
			    }
			    m_pSprite.spriteName    =   string.Format(strSpriteName, iIndex);
			    // Resizes to each frame's own pixel size.
			    m_pSprite.MakePixelPerfect();
			    
			    yield return StartCoroutine( RUtil._WaitForSecound( 0.025f ));
			}
			
			

			m_bFollow               =   false;
			
			m_pSprite.alpha         =   0.0f;
			
			// Waits 0.5 s after hiding, then reports the bullet as landed and waits for the bomb
			// flag.
			yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ));

	        m_fWaittingTime         =   m_pScreenManager.GetWaittingTime();
	        Ingame_ScreenManager.SubBulletCount();

	        while( Ingame_ScreenManager.m_bWaitForBomb == false ) {
	            yield return new WaitForEndOfFrame();
	        }
	        
			// Moves to the target position before DestroyBullet runs.
			transform.localPosition = m_vTargetPos;
		}

        DestroyBullet();
    }

    IEnumerator _Follow()
    {
        m_bFollow               =   true;

       while ( m_bFollow == true )
        {
            // Stays 100 units right of the base unit every frame, then settles exactly onto it
            // when following stops.
            transform.localPosition =   m_pBaseUnit.GetLocalPos() + new Vector3(100.0f, 0.0f, 0.0f);
            
            yield return new WaitForEndOfFrame();
        }

		transform.localPosition =   m_pBaseUnit.GetLocalPos();
    }

    //폭발 이팩트
	override public void CreateBombEffect()
    {
        GameObject pObj         =   Instantiate(m_pScreenManager.GetPrefeb_Strike_Violet()) as GameObject;
        InGame_Effect_Explosion_Animation2  pBombEffect = pObj.GetComponent<InGame_Effect_Explosion_Animation2>();
        pBombEffect.SetScreenManager(m_pScreenManager);
        pBombEffect.SetColor(m_iMeleeType, true);

        GameManager.Instance.m_pSoundManager.PlayHitSound((int)m_iBulletIndex, 0);

        // The effect shares the bullet's parent and rotation and sits at the target, slightly
        // forward on z, at half scale.
        pObj.transform.parent           =   transform.parent;
        pObj.transform.localPosition    =   m_vTargetPos + new Vector3(0.0f, 0.0f, -15.0f);
        pObj.transform.localRotation    =   transform.localRotation;
        pObj.transform.localScale       =   Vector3.one*0.5f;
    }
}
