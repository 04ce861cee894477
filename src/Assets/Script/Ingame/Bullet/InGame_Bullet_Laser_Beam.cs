/*
 * Plays a laser beam with electric sparks. Init binds atlases and child sprites once. AnimateMove
 * stretches the main beam open over 0.5 s, then follows the shared bullet-count handshake and
 * reparents to the enemy center. There a second beam is shaken by _ShakeLaserBeam while five
 * _SparkAnimation coroutines flicker sparks. The second beam then collapses over 0.3 s, and
 * DestroyBullet applies the stored damage to all units; m_pSprite_Spark and m_bSparkShow are
 * indexed in step.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Laser_Beam : InGame_Bullet
{
    private Transform       m_pSpark            = null;
    private UISprite        m_pSprite2          = null;

    private UISprite[]      m_pSprite_Spark     = new UISprite[5];
    /// <summary>
    /// Guards Init so that SetPower and AnimateMove can both call it, in either order, without
    /// repeating the lookups.
    /// </summary>
    private bool            m_bIsInit           = false;

    private int[]           m_iDamage           = new int[6];

    /// <summary>
    /// True while the matching spark's coroutine is running.
    /// </summary>
    private bool[]          m_bSparkShow        = new bool[5];

    private void Init()
    {
        if( m_bIsInit == true ) return;
        m_bIsInit   = true;

        UIAtlas pSpriteAtlas    = m_pIngame_Manager.GetPreLoadAtlas("InGame_Bullet01");
        UIAtlas pEffectAtlas    = m_pIngame_Manager.GetPreLoadAtlas("Ingame_LaserEffect");

        m_pSprite.atlas         = pSpriteAtlas;
        m_pSprite.alpha         = 0.0f;

        m_pSpark            = transform.Find("Spark");

        // Beam_Right sits under Spark, so shaking Spark also moves the second beam.
        m_pSprite2          = m_pSpark.Find("Beam_Right").GetComponent<UISprite>();
        m_pSprite2.atlas    = pSpriteAtlas;
        m_pSprite2.alpha    = 0.0f;

        for (int i=0; i<m_pSprite_Spark.Length; ++i) {
            // Children are named Spark_1 to Spark_5, one per array slot.
            string strObjectName    = string.Format("Spark_{0}", (i+1));

            Debug.Log(">>>>>>>>>>>>>>>>>>>>>strObjectName : " + strObjectName);
            m_pSprite_Spark[i]          = m_pSpark.Find(strObjectName).GetComponent<UISprite>();
            m_pSprite_Spark[i].atlas    = pEffectAtlas;
            m_pSprite_Spark[i].alpha    = 0.0f;

            m_bSparkShow[i]             = false;
        }
    }

    override public void SetPower(int[] iPower)
    {
        Init();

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
        float   fMainScale  =   m_iBulletSpriteScale*0.1f;

        transform.localPosition     = m_vTargetPos;

        // Captured before scaling so that the exact starting scale can be restored after the loop.
        Vector3     vOriginalScale  =   m_pSprite.transform.localScale;

        fDt     =   0.0f;
        fEt     =   0.5f;

        bool    bIsLaserShow        =   false;
        while (fDt < fEt) {

            // Scales only y, by the value RUtil.QuinticEaseIn returns for fDt out of 0.5 s; alpha
            // is raised on the first pass only, after the first scale is applied.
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

        // The loop can exit with fDt past 0.5 s, so the scale is set back explicitly.
        m_pSprite.transform.localScale      =   vOriginalScale;


        //counting
        yield return new WaitForEndOfFrame();

        // Reports this bullet as landed, then waits on the static m_bWaitForBomb flag before the
        // 1.2 s pause and the hit.
        Ingame_ScreenManager.SubBulletCount();
        m_fWaittingTime     =   m_pScreenManager.GetWaittingTime();
        while( Ingame_ScreenManager.m_bWaitForBomb == false ) {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine( RUtil._WaitForSecound(1.2f) );

        GameManager.Instance.m_pSoundManager.PlayBulletSound((int)m_iBulletIndex, 0);

        m_pSprite.alpha             = 0.0f;
        m_pScreenManager.StopLaserReady();

        transform.parent            =   m_pScreenManager.GetEnemyCenter();
        m_vTargetPos.x              =   0.0f;
        transform.localPosition     =   m_vTargetPos;
        m_pSprite2.alpha            =   1.0f;

        // Sparks start together, but each coroutine draws its own turn count and start offset, so
        // they flicker out of step.
        for (int i=0; i<m_pSprite_Spark.Length; ++i) {
            m_pSprite_Spark[i].alpha    =   1.0f;
            StartCoroutine( _SparkAnimation( i ));
        }

        // Shake and sparks each run for about 1 s, so the sparks are hidden once the shake
        // returns.
        yield return StartCoroutine( _ShakeLaserBeam() );

        for (int i=0; i<m_pSprite_Spark.Length; ++i) {
            m_pSprite_Spark[i].alpha    = 0.0f;
        }

        // Re-reads the second beam's scale as the starting point; the loop below shrinks y by 1
        // minus the eased value over 0.3 s.
        vOriginalScale      =   m_pSprite2.transform.localScale;

        fDt                 =   0.0f;
        fEt                 =   0.3f;

        bIsLaserShow        =   false;
        while (fDt < fEt) {
            
            fPer                =   RUtil.QuinticEaseIn( fDt, fEt, 0.0f, 1.0f );
            
            Vector3 vTempScale  = vOriginalScale;
            vTempScale.y        *= 1.0f-fPer;
            
            m_pSprite2.transform.localScale  = vTempScale;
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

    private IEnumerator _ShakeLaserBeam()
    {
        float   fDt         =   0.0f;
        float   fEt         =   1.0f;

        // The original position is kept so that the beam returns to it after shaking.
        Vector3 vSparkPos   =   m_pSpark.localPosition;
        Vector3 vRandomPos  =   vSparkPos;

        while (fDt < fEt) {
            // Elapsed time uses realtimeSinceStartup, so the 1 s shake length does not follow
            // Time.timeScale.
            float   fStart  = Time.realtimeSinceStartup;
            // Integer Random.Range excludes its upper bound, so y jumps among -3 to 2.
            vRandomPos.y    = Random.Range(-3, 3);

            m_pSpark.localPosition  = vRandomPos;
            yield return StartCoroutine( RUtil._WaitForSecound(0.02f) );
            fDt             += Time.realtimeSinceStartup - fStart;
        }

        m_pSpark.localPosition  = vSparkPos;
    }

    private IEnumerator _SparkAnimation(int iIndex)
    {
        m_bSparkShow[iIndex]    = true;

        float   fDt         =   0.0f;
        float   fEt         =   1.0f;
        float   fPer        =   0.0f;

        // Both are integer ranges: fRound is 4 to 7 turns over the second, and iSpark is a 0 to 3
        // start offset.
        float   fRound      =   Random.Range(4, 8);     //회전 횟수
        int     iSpark      =   (Random.Range(0, 4));   //스파크 순서

        //스파크 회전 응용 공식
        while (fDt < fEt) {
            // fAngle sweeps fRound full turns as fDt goes from 0 to 1 s. iSelect adds completed
            // turns to iSpark, mod 4, to choose one of four cos/sin forms; for example, fRound 4,
            // iSpark 2 and fDt 0.3 give 1.2 turns, so iSelect is 3.
            float   fAngle      =   (2.0f*Mathf.PI)*fRound*fDt/fEt;
            int     iSelect     =   ((int)(fAngle/(2.0f*Mathf.PI)) + iSpark) % 4;

            if (iSelect < 0) {
                iSelect =   0;
            }

            switch (iSelect) {
            case 0:     fPer    =   Mathf.Cos(fAngle); break;
            case 1:     fPer    =   Mathf.Sin(fAngle); break;
            case 2:     fPer    =   Mathf.Cos((2.0f*Mathf.PI) - fAngle); break;
            case 3:     fPer    =   Mathf.Sin((2.0f*Mathf.PI) - fAngle); break;
            }

            // The spark is hidden only while |fPer| lies between 0.7 and 0.8, so it blinks off
            // briefly as the wave passes that band.
            if (Mathf.Abs(fPer) < 0.7f || Mathf.Abs(fPer) > 0.8f) {
                m_pSprite_Spark[iIndex].alpha   =   1.0f;
            } else {
                m_pSprite_Spark[iIndex].alpha   =   0.0f;
            }

            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }

        // Ends hidden regardless of the last fPer.
        m_pSprite_Spark[iIndex].alpha   =   0.0f;
        m_bSparkShow[iIndex]            =   false;
    }
    override public void DestroyBullet()
    {
        GameManager.Instance.m_pSoundManager.PlayHitSound((int)m_iBulletIndex, 0);

        m_pScreenManager.ShakeAllUnit( m_iDamage );
        m_pScreenManager.DamageAllUnit( m_eBulletColor, m_iDamage );
    
        Destroy(gameObject);
    }
}
