/*
 * Flies a grenade from its current local position toward the target while pulsing it. The first
 * leg runs until the grenade's x crosses 200 from the side it started on. It then decrements the
 * static bullet count, stops pulsing, and waits for the bomb flag and the waiting time. The second
 * leg restarts the timed path from the starting position. At 70% of it an untargeted grenade
 * shakes and damages all units. At the end the grenade snaps to the target, either spawns a strike
 * effect or decrements the bomb count, and damages its target if it has one.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Grenade : InGame_Bullet
{
    public bool m_bRedEffect;

    InGame_Bullet_GrenadeAinmation m_pAnimation;

    #region Damage
    /// <summary>
    /// Six values copied by SetPower, which requires at least six entries, and used for area
    /// damage.
    /// </summary>
    int[] m_iDamage = new int[6];
    #endregion
    public InGame_Bullet_Grenade()
    {
    }

    public override void SetPower(int[] iPower)
    {
        for (int i = 0; i < 6; i++)
            m_iDamage[i] = iPower[i];
    }
    public override IEnumerator AnimateMove()
    {
        {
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
                bool bDir = transform.localPosition.x < 0 ? true : false; // 총알이 떨어질 방향을 정한다.
                /// 시간 계산용 범위
                float fEndTime = GetSpeed();
                float fTimeStart = Time.time;
                float fTimeWaittingGap = 0f;

                float fRangeRate = 0;

                Vector3 vPosDistance = this.vPosDistance;
                vPosDistance.z = 0;

                transform.Rotate(0, 0, RUtil.GetRad(m_vFrom, m_vTargetPos));
                Vector3 vPosBase = transform.localPosition;
                m_pAnimation.StartAnimation();

                while (true)
                {
                    // A start left of 0 flies until x exceeds 200; any other start stops once x is
                    // below 200, so a start such as x 100 ends this leg at once.
                    if (bDir == true)
                    {
                        if (transform.localPosition.x > 200)
                            break;
                    }

                    if (bDir == false)
                    {
                        if (transform.localPosition.x < 200)
                            break;
                    }

                    yield return new WaitForEndOfFrame();
                    fRangeRate = (Time.time - fTimeStart) / fEndTime;
                    transform.localPosition = vPosBase + vPosDistance * fRangeRate;
                }

                m_fWaittingTime = m_pScreenManager.GetWaittingTime();
                Ingame_ScreenManager.SubBulletCount();
                m_pAnimation.StopAnimation();

                while (Ingame_ScreenManager.m_bWaitForBomb == false)
                    yield return new WaitForEndOfFrame();

                yield return StartCoroutine(RUtil._WaitForSecound(m_fWaittingTime));
                m_pAnimation.StartAnimation();
                // The rate restarts from zero and the position is recomputed from vPosBase, so the
                // second leg replays the path from the origin; for the first waiting-time seconds
                // the rate is negative.
                fTimeStart = Time.time + m_fWaittingTime;
                fRangeRate = 0;

                while (fRangeRate < 0.7f)
                {
                    yield return new WaitForEndOfFrame();
                    fRangeRate = (Time.time - fTimeStart) / fEndTime;
                    transform.localPosition = vPosBase + vPosDistance * fRangeRate;
                }

                // Only an untargeted grenade deals area damage, at 70% of the second leg.
                if (m_pTargetpUnit == null)
                {
                    m_pScreenManager.ShakeAllUnit(m_iDamage);
                    m_pScreenManager.DamageAllUnit(m_eBulletColor, m_iDamage);

                    GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);

                }

                while (fRangeRate < 1f)
                {
                    yield return new WaitForEndOfFrame();
                    fRangeRate = (Time.time - fTimeStart) / fEndTime;
                    transform.localPosition = vPosBase + vPosDistance * fRangeRate;
                }
                // Snaps exactly onto the target in case the last frame overshot it.
                transform.localPosition = m_vTargetPos;

                CreateBombEffect();
                m_pAnimation.StopAnimation();
            }
        }
        DestroyBullet();
    }
    public override void DestroyBullet()
    {
        // A targeted grenade deals single-target damage here, after its strike effect.
        if (m_pTargetpUnit != null)
        {
            m_pTargetpUnit.Shake(m_iBulletDamage);
            m_pTargetpUnit.AddDamage(m_eBulletColor, m_iBulletDamage);
        }
        Destroy(gameObject);
    }
	public override void CreateBombEffect()
    {
        // An untargeted grenade decrements the static bomb count and skips the hit sound and the
        // effect.
        if (m_pTargetpUnit == null)
        {
            Ingame_ScreenManager.SubBombCount();
            return;
        }
        GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);
        GameObject objBullet; // 프리팹 생성
        // The effect colour follows m_bRedEffect, not the bullet colour.
        if (m_bRedEffect == true)
        {
            objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Red()) as GameObject;
        }
        else
        {
            objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Blue()) as GameObject;
        }

        objBullet.transform.parent = transform.parent;
        objBullet.transform.localPosition = transform.localPosition + new Vector3(0, 0, -15);
        objBullet.transform.localRotation = transform.localRotation;
        objBullet.transform.localScale = Vector3.one;
    }
}
