/*
 * Moves a lightning bolt toward a target in two halves. AnimateMove covers half the distance in
 * half of GetSpeed's time, hides, and waits on the shared bomb flag plus a delay. It then
 * reappears, finishes the trip and spawns a hit effect on the target unit. AnimateLoop runs
 * alongside, bouncing two extra sprites up and down in mirror image until m_bAnimate is cleared.
 * DestroyBullet runs at the end whether or not m_pSprite was set.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Lightning : InGame_Bullet
{

    // UISprite m_pSprite 는 InGame_Bullet 상속
    public UISprite     m_pSprite2          = null;
    public UISprite     m_pSprite3          = null;
    
    /// <summary>
    /// Multiplies the current local scale once, when AnimateLoop starts.
    /// </summary>
    public float        fsize               = 1.0f;

    /// <summary>
    /// Keeps AnimateLoop running; it is set before that coroutine starts and cleared after the hit
    /// effect.
    /// </summary>
    private bool        m_bAnimate          = false;
    //
    public IEnumerator AnimateLoop()
    {
        transform.localScale        = transform.localScale*fsize;

        // The child lookup runs only when the public field was left empty, and the child takes the
        // main sprite's atlas.
        if(m_pSprite2 == null)
        {
            Transform   pSprite         =   transform.Find("Sprite2");

            if (pSprite != null)
            {
                m_pSprite2          =   pSprite.GetComponent<UISprite>();
                m_pSprite2.atlas    =   m_pSprite.atlas;
            }
        }
        
        if(m_pSprite3 == null)
        {
            Transform   pSprite         =   transform.Find("Sprite3");
            
            if (pSprite != null)
            {
                m_pSprite3          =   pSprite.GetComponent<UISprite>();
                m_pSprite3.atlas    =   m_pSprite.atlas;
            }
        }

        // Sprite2 and Sprite3 sit at x -160 and mirror each other on y.
        Vector3     vPos            = new Vector3(-160.0f, 0.0f, 0.0f);
        float       fAdd            = 4.0f;

        while( m_bAnimate )
        {
            // y steps by 4 and reverses once it passes 15 or -15: 4, 8, 12, 16, then 12, 8 ...
            // down to -16, and back up.
            vPos.y  = vPos.y+fAdd;
        
            if (vPos.y > 15.0f)
            {
                fAdd    =   -fAdd;
            }
            else if (vPos.y < -15.0f)
            {
                fAdd    =   -fAdd;
            }

            m_pSprite2.transform.localPosition  = vPos;
        
            // Sprite3 gets the negated y; negating a second time restores vPos for the next step.
            vPos.y  = vPos.y * -1.0f;
        
            m_pSprite3.transform.localPosition  = vPos;
        
            vPos.y  = vPos.y * -1.0f;
        
            yield return StartCoroutine( RUtil._WaitForSecound(0.02f));
        }
    }

    //animate 번개탄 
    override public IEnumerator AnimateMove()
    {
        if (m_pSprite != null)
        {
            m_bAnimate      =   true;
            StartCoroutine(AnimateLoop());

            GameManager.Instance.m_pSoundManager.PlayBulletSound((int)m_iBulletIndex, 0);

            float   fAlpha  =   m_pSprite.alpha;
            float   fEndTime    =   GetSpeed();

            float   fTimeStart        = Time.time;
            float   fTimeWaittingGap  = 0.0f;
            float   fRangeRate      =   0.0f;

            Vector3 vPosDistance2               =   vPosDistance;
            vPosDistance2.z                     =   0.0f;
            
            // Turns the bolt about z toward the target, using RUtil.GetRad on m_vFrom and
            // m_vTargetPos.
            transform.Rotate(0.0f, 0.0f, RUtil.GetRad(m_vFrom, m_vTargetPos));

            Vector3     vPosBase            = transform.localPosition;

            // fRangeRate is elapsed time over fEndTime, so the bolt covers half of vPosDistance in
            // half that time; z is zeroed so that only x and y change.
            while (fRangeRate < 0.5f)
            {
                yield return new WaitForEndOfFrame();

                fRangeRate                  =   (Time.time - fTimeStart)/fEndTime;
                transform.localPosition     =   vPosBase + vPosDistance2*fRangeRate;
            }

            // The delay is the screen manager's waiting time plus 0.5 s; it is used both for the
            // wait below and to offset fTimeStart.
            m_fWaittingTime             =   m_pScreenManager.GetWaittingTime()+0.5f;
            Ingame_ScreenManager.SubBulletCount();

            m_pSprite.alpha         =   0.0f;
            m_pSprite2.alpha        =   0.0f;
            m_pSprite3.alpha        =   0.0f;

            while( Ingame_ScreenManager.m_bWaitForBomb == false ) {
                yield return new WaitForEndOfFrame();
            }

            yield return StartCoroutine(RUtil._WaitForSecound(m_fWaittingTime));

            m_pSprite3.alpha        =   fAlpha;
            m_pSprite2.alpha        =   fAlpha;
            m_pSprite.alpha         =   fAlpha;


            // fTimeStart lies m_fWaittingTime ahead, so the ratio below starts negative. Mathf.Max
            // holds fRangeRate near 0.5, and the bolt stays put until Time.time passes fTimeStart
            // plus half of fEndTime.
            fTimeStart              =   Time.time + m_fWaittingTime;

            while (fRangeRate < 1.0f)
            {
                yield return new WaitForEndOfFrame();
                fRangeRate = Mathf.Max(fRangeRate, (Time.time - fTimeStart)/fEndTime);
                transform.localPosition = vPosBase + vPosDistance2*fRangeRate;

            }

            // Snaps exactly onto the target, since fRangeRate can end past 1.
            transform.localPosition = m_vTargetPos;

            CreateBombEffect();
            m_bAnimate              =   false;
        }

        DestroyBullet();
    }


    //폭발 이팩트
   override public void CreateBombEffect()
    {
        GameObject pObj = Instantiate(m_pScreenManager.GetPrefeb_Explosion_Lightning()) as GameObject;

        GameManager.Instance.m_pSoundManager.PlayHitSound((int)m_iBulletIndex, 0);

        // The effect is attached to the target unit, placed slightly forward on z at unit scale.
        pObj.transform.parent               = m_pTargetpUnit.transform;
        pObj.transform.localPosition        = new Vector3(0.0f, 0.0f, -15.0f);
        pObj.transform.localScale           = Vector3.one;
    }
}
