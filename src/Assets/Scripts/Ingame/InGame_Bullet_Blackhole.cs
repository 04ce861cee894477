/*
 * Moves a black-hole shot toward the target in fixed steps every 0.02 s while the grenade pulse
 * animation plays. Halfway through the steps it stops the pulse and waits for the bomb flag and an
 * extra waiting time. At 70% of the steps a shot without a target shakes and damages all units
 * using the six SetPower values. At the target it grows to double size with a quintic ease, spawns
 * the ship-missile effect and then applies single-target damage if it has a target.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Blackhole : InGame_Bullet
{
    public bool m_bRedEffect;

    InGame_Bullet_GrenadeAinmation m_pAnimation;
    #region Damage
    /// <summary>
    /// Six values copied by SetPower, which requires at least six entries; they are passed whole to
    /// ShakeAllUnit and DamageAllUnit.
    /// </summary>
    int[] m_iDamage = new int[6];
    #endregion
    public InGame_Bullet_Blackhole()
    {
    }

    public override void SetPower(int[] iPower)
    {
        for (int i = 0; i < 6; i++)
            m_iDamage[i] = iPower[i];
    }
    public override IEnumerator AnimateMove()
    {
        // The atlas is replaced at each launch.
        m_pSprite.atlas = m_pIngame_Manager.GetPreLoadAtlas("effect_laser_v");
        if (m_pAnimation == null)
        {
            m_pAnimation = GetComponent<InGame_Bullet_GrenadeAinmation>();
            m_pAnimation.StartAnimation();
        }
        else
            m_pAnimation.StartAnimation();

        if (m_pAnimation != null)
        {
            GameManager.Instance.m_pSoundManager.PlayBulletSound(m_iBulletIndex);
            m_pAnimation.StopAnimation();
            // Each step moves x by the default speed and y by the slope of the start-to-target
            // line, so the steps follow that line.
            Vector3 vPosDistance = new Vector3(m_fDefaultSpeed, m_fDefaultSpeed * this.vPosDistance.y / this.vPosDistance.x, 0f);
            // Step count: with speed 0.5 and distance x 5, this gives 11 and then 12. With x -5 it
            // gives -9, which becomes 11, and the step is reversed.
            int iRange = (int)((this.vPosDistance.x / vPosDistance.x) + 1);
            int iCount = 0;
            if (iRange < 0)
            {
                iRange = -iRange + 2;
                vPosDistance *= -1;
            }
            else
                iRange++;

            transform.Rotate(0, 0, RUtil.GetRad(m_vFrom, m_vTargetPos));
            m_pAnimation.StartAnimation();
            bool bDamage = false;
            while (iCount++ < iRange)
            {
                // Integer division chooses the pause step; 12 steps pause at step 6.
                if (iCount == iRange / 2)
                {
                    m_fWaittingTime = m_pScreenManager.GetWaittingTime() + 0.5f;
                    Ingame_ScreenManager.SubBulletCount();
                    m_pAnimation.StopAnimation();
                    while (Ingame_ScreenManager.m_bWaitForBomb == false)
                        yield return StartCoroutine(RUtil._WaitForSecound(0.02f));

                    yield return StartCoroutine(RUtil._WaitForSecound(m_fWaittingTime));
                    m_pAnimation.StartAnimation();
                }


                // (int)(12 * 0.7f) is 8; only a shot with no target deals area damage here, and
                // bDamage limits it to once.
                if (iCount == (int)(iRange * 0.7f))
                {
                    if (bDamage == false && m_pTargetpUnit == null)
                    {
                        bDamage = true;
                       
                        m_pScreenManager.ShakeAllUnit(m_iDamage);
                        m_pScreenManager.DamageAllUnit(m_eBulletColor, m_iDamage);
                        
                        GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);
                    }
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
                // Each step waits 0.02 s and then advances one step vector.
                transform.localPosition += vPosDistance;
            }
            transform.localPosition = m_vTargetPos;

            float fDt = 0;
            float fEt = 0.5f;
            while (fDt < fEt)
            {
                // The scale eases from 1 to 2 over 0.5 s and is then set to exactly 2.
                float fPer = (float)RUtil.QuinticEaseIn(fDt, fEt, 0, 1);
                transform.localScale = Vector3.one + (Vector3.one * fPer);
                yield return new WaitForEndOfFrame();
                fDt += Time.deltaTime;
            }

            transform.localScale = Vector3.one * 2;

            CreateBombEffect();

            m_pAnimation.StopAnimation();
        }
        DestroyBullet();
    }
    public override void DestroyBullet()
    {
        // A targeted shot damages its own target once; untargeted shots already dealt area damage
        // during flight.
        if (m_pTargetpUnit != null)
        {
            m_pTargetpUnit.Shake(m_iBulletDamage);
            m_pTargetpUnit.AddDamage(m_eBulletColor, m_iBulletDamage);
        }
        Destroy(gameObject);
    }
	public override void CreateBombEffect()
    {
        GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);
        GameObject objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_ShipMissile()) as GameObject;

        objBullet.transform.parent = transform.parent;
        objBullet.transform.localPosition = transform.localPosition + new Vector3(0, 0, -15);
        objBullet.transform.localRotation = transform.localRotation;
        objBullet.transform.localScale = Vector3.one;
    }
}
