/*
 * Plays a laser sword. Init binds the bullet atlas to the main sprite and the Sword_Right child
 * once. AnimateMove tilts the main sprite 15 degrees and stretches it open over 0.5 s at the
 * target, then runs the shared bullet-count handshake. At the enemy center it sweeps Sword_Right
 * from +15 to -15 degrees while collapsing it over 0.7 s. DestroyBullet then applies the stored
 * damage to all units and removes the object.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Laser_Sword : InGame_Bullet
{
    private Transform       m_pSword            = null;
    private UISprite        m_pSprite2          = null;

    private int[]           m_iDamage           = new int[6];

    /// <summary>
    /// Lets SetPower and AnimateMove both call Init without repeating the lookups.
    /// </summary>
    private bool            m_bIsInit           = false;

    private void Init()
    {
        if( m_bIsInit == true ) return;
        m_bIsInit   = true;
        
        UIAtlas pSpriteAtlas    =   m_pIngame_Manager.GetPreLoadAtlas("InGame_Bullet01");
        m_pSprite.atlas         =   pSpriteAtlas;
        m_pSprite.alpha         =   0.0f;

        m_pSword            =   transform.Find("Sword");

        m_pSprite2          =   m_pSword.Find("Sword_Right").GetComponent<UISprite>();
        m_pSprite2.atlas    =   pSpriteAtlas;
        m_pSprite2.alpha    =   0.0f;
    }

    override public void SetPower(int[] iPower)
    {
        Init();

        // iPower needs at least six entries.
        for(int i=0; i<6; i++) {
            m_iDamage[i]    =   iPower[i];
        }
    }
    

    override public IEnumerator AnimateMove()
    {
        Init();

        float   fDt                 =   0.0f;
        float   fEt                 =   0.0f;
        float   fPer                =   0.0f;

        m_pSprite.alpha     = 0.0f;
        transform.localPosition     = m_vTargetPos;
        // Saved before the stretch so the loop's end can restore it.
        Vector3     vOriginalScale  =   m_pSprite.transform.localScale;

        // Rotate adds to the current rotation, so the main sprite gains a 15 degree tilt on each
        // AnimateMove run.
        m_pSprite.transform.Rotate(new Vector3(0.0f, 0.0f, 15.0f));
        fDt     =   0.0f;
        fEt     =   0.5f;
        
        bool    bIsLaserShow        =   false;
        while (fDt < fEt) {
            
            // Only y scales, by the eased value for fDt out of 0.5 s; alpha is raised once, after
            // the first scale is set.
            fPer                =   RUtil.QuinticEaseIn( fDt, fEt, 0.0f, 1.0f );
            
            Vector3 vTempScale  = vOriginalScale;
            vTempScale.y        *= fPer;
            
            m_pSprite.transform.localScale  = vTempScale;

            if (bIsLaserShow == false)
            {
                m_pSprite.alpha     = 1.0f;
                bIsLaserShow        = true;
            }

            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }
        
        m_pSprite.transform.localScale      =   vOriginalScale;


        //counting
        yield return new WaitForEndOfFrame();

        // Reports this bullet as landed, then waits on the static m_bWaitForBomb flag before the
        // 1.2 s pause and the strike.
        Ingame_ScreenManager.SubBulletCount();
        m_fWaittingTime     =   m_pScreenManager.GetWaittingTime();
        while( Ingame_ScreenManager.m_bWaitForBomb == false ) {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine( RUtil._WaitForSecound(1.2f) );

        GameManager.Instance.m_pSoundManager.PlayBulletSound((int)m_iBulletIndex, 0);

        m_pSprite.alpha             = 0.0f;

        // Reparents to the enemy center with x zeroed, so the swing is centered on the enemies.
        transform.parent            =   m_pScreenManager.GetEnemyCenter();
        m_vTargetPos.x              =   0.0f;
        transform.localPosition     =   m_vTargetPos;


        // Captured before the tilt; this Rotate only sets the opening angle, because the loop
        // resets rotation every frame.
        vOriginalScale              =   m_pSprite2.transform.localScale;
        m_pSprite2.transform.Rotate(new Vector3(0.0f, 0.0f, 15.0f));
        m_pSprite2.alpha            =   1.0f;


        fDt     =   0.0f;
        fEt     =   0.7f;
        
        bIsLaserShow        =   false;
        while (fDt < fEt) {
            
            fPer                =   RUtil.QuinticEaseIn( fDt, fEt, 0.0f, 1.0f );
            
            Vector3 vTempScale  = vOriginalScale;
            vTempScale.y        *= 1.0f-fPer;
            
            m_pSprite2.transform.localScale     = vTempScale;
            // Rotation is reset and then set absolutely to 15 - 30 times the eased value: 15
            // degrees at the start and -15 at the end, while y shrinks by 1 minus the eased value.
            m_pSprite2.transform.localRotation  = Quaternion.identity;
            m_pSprite2.transform.Rotate(new Vector3(0.0f, 0.0f, 15.0f-(30.0f*fPer)));

            if (bIsLaserShow == false)
            {
                m_pSprite2.alpha     = 1.0f;
                bIsLaserShow        = true;
            }

            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }

        m_pSprite2.alpha    =   0.0f;
        yield return new WaitForEndOfFrame();
        // Destroy is deferred to the end of the frame, so SubBombCount still runs.
        DestroyBullet();
        Ingame_ScreenManager.SubBombCount();
    }



    override public void DestroyBullet()
    {
        GameManager.Instance.m_pSoundManager.PlayHitSound((int)m_iBulletIndex, 0);

        m_pScreenManager.ShakeAllUnit( m_iDamage );
        m_pScreenManager.DamageAllUnit( m_eBulletColor, m_iDamage );
    
        Destroy(gameObject);
    }
}
