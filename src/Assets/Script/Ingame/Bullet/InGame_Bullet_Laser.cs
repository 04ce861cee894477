/*
 * Plays a charged laser shot. SetPower picks a color atlas and stores six damage values.
 * AnimateMove grows and spins a charge sprite at the target, flashes a left beam, and waits on the
 * screen manager's shared counters. It then fires a right beam at the enemy center. DestroyBullet
 * passes the stored damage to the screen manager for all units and removes the object. If SetPower
 * has not run first, AnimateMove binds the uncolored effect_laser atlas.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Laser : InGame_Bullet
{
    private Transform       m_pCharge           = null;
    private UISprite        m_pSprite2          = null;
    private UISprite        m_pSprite3          = null;
    /// <summary>
    /// Holds the first six entries of SetPower's array, passed unchanged to ShakeAllUnit and
    /// DamageAllUnit.
    /// </summary>
    private int[]           m_iDamage           = new int[6];

    public override void SetPower(int[] iPower)
    {

        // Any color not listed keeps the yellow suffix; a red bullet, for example, loads
        // effect_laser_r.
        string strColor = "_y";
        switch(m_eBulletColor) {
        case EBubble.eBubble_Red:    strColor = "_r"; break;
        case EBubble.eBubble_Blue:   strColor = "_b"; break;
        case EBubble.eBubble_Green:  strColor = "_g"; break;
        case EBubble.eBubble_Yellow: strColor = "_y"; break;
        case EBubble.eBubble_Violet: strColor = "_v"; break;
        }
        UIAtlas pAtlas = m_pIngame_Manager.GetPreLoadAtlas("effect_laser" + strColor);
  
        // Child lookups and atlas binding happen only on the first call; later calls only refresh
        // the damage values.
        if( m_pSprite2 == null )
        {
            m_pSprite.atlas     = pAtlas;
            m_pSprite2          = transform.Find("Sprite2").GetComponent<UISprite>();
            m_pSprite2.atlas    = pAtlas;
            m_pSprite2.alpha    = 0.0f;

            m_pCharge           = transform.Find("Charge");

            m_pSprite3          = m_pCharge.Find("Sprite").GetComponent<UISprite>();
            m_pSprite3.atlas    = pAtlas;

        }

        // iPower must hold at least six entries.
        for(int i=0; i<6; i++) {
            m_iDamage[i]    =   iPower[i];
        }
    }
    public override IEnumerator AnimateMove()
    {
        m_pSprite.alpha     = 0.0f;

        float   fMainScale  =   m_iBulletSpriteScale*0.1f;

        transform.localPosition     = m_vTargetPos;
        // Reached only when SetPower never ran, so the plain effect_laser atlas is bound instead
        // of a colored one.
        if( m_pSprite2 == null )
        {
            m_pSprite.atlas     = m_pIngame_Manager.GetPreLoadAtlas( "effect_laser" );
            
            m_pSprite2          = transform.Find("Sprite2").GetComponent<UISprite>();
            m_pSprite2.atlas    = m_pIngame_Manager.GetPreLoadAtlas( "effect_laser" );
            m_pSprite2.alpha    = 0.0f;
        }
        m_pCharge               = transform.Find("Charge");
        m_pCharge.gameObject.SetActive(true);

        float   fSize           = 0.01f;

        m_pCharge.localScale    = new Vector3(fSize, fSize, fSize);
            
        // fSize runs 0.01, 0.11 ... 0.91, so the charge grows in ten steps of about 0.03 s each,
        // spinning 10 degrees per step, up to 0.91 of fMainScale.
        while (fSize < 1.0f) {

            m_pCharge.localScale    = new Vector3(fSize*fMainScale, fSize*fMainScale, fSize*fMainScale);
            m_pCharge.Rotate(0.0f, 0.0f, 10.0f);

            fSize   +=   0.1f;
            
            yield return StartCoroutine( RUtil._WaitForSecound( 0.03f ));
        }

        m_pCharge.gameObject.SetActive(false);

        // Stretches the whole bullet on y only; with m_iBulletSpriteScale 10, fMainScale is 1.0
        // and the beam keeps its height.
        transform.localScale        = new Vector3( 1.0f, fMainScale, 1.0f);

        m_pSprite.alpha     = 1.0f;

        // Shows frames effect_laser_left01 to effect_laser_left07.
        for (int i=1; i<8; ++i) {
            m_pSprite.spriteName    = "effect_laser_left0" + i;
            
            yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ));
        }

        m_pSprite.alpha     = 0.0f;
        // Decrements the shared bullet count, then idles until the static m_bWaitForBomb flag is
        // raised elsewhere before the 1.2 s pause and the hit.
        Ingame_ScreenManager.SubBulletCount();
        m_fWaittingTime     = m_pScreenManager.GetWaittingTime();
        while( Ingame_ScreenManager.m_bWaitForBomb == false ) {
            yield return new WaitForEndOfFrame();
            
        }
        yield return StartCoroutine( RUtil._WaitForSecound( 1.2f ));

        GameManager.Instance.m_pSoundManager.PlayBulletSound((int)m_iBulletIndex, 0);
        m_pScreenManager.StopLaserReady();

        // Reparents to the enemy center and zeroes x, so the second beam lands centered on the
        // enemies.
        transform.parent            =    m_pScreenManager.GetEnemyCenter();
        m_vTargetPos.x              =   0.0f;
        transform.localPosition     =   m_vTargetPos;
        m_pSprite2.alpha            =   1.0f;
        m_pSprite2.spriteName       =   string.Format("effect_laser_right{0:D2}", 4);
        yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ));

        // Follows frame 04 with frames 05 to 10.
        for (int i=5; i<11; ++i) {

            m_pSprite2.spriteName       =   string.Format("effect_laser_right{0:D2}", i);
            yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ));
        }

        m_pSprite2.alpha            =   0.0f;
        // Destroy takes effect at the end of the frame, so SubBombCount below still runs.
        DestroyBullet();
        
        Ingame_ScreenManager.SubBombCount();
    }

    public override void DestroyBullet()
    {

        GameManager.Instance.m_pSoundManager.PlayHitSound((int)m_iBulletIndex, 0);

        m_pScreenManager.ShakeAllUnit( m_iDamage );
        m_pScreenManager.DamageAllUnit( m_eBulletColor, m_iDamage );
    
        Destroy(gameObject);
    }
}
