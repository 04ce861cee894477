/*
 * Moves a plain bullet from its current local position to the target in two timed halves. At the
 * midpoint it hides, decrements the static bullet count, waits for the bomb flag and the waiting
 * time, and then reappears. When it arrives it spawns a strike effect matching its colour. If
 * SetPower was called, it also shakes and damages all units, and the base DestroyBullet then
 * damages the target if one is set. With no sprite the flight is skipped, but the effect, damage
 * and destroy still run.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Bullet : InGame_Bullet
{
    public bool m_bRedEffect;
    /// <summary>
    /// Set only by SetPower, so area damage applies only to bullets given a power table; it is
    /// never cleared.
    /// </summary>
    public bool m_bIsUseShip;
    int[] m_iDamage = new int[6];

    public InGame_Bullet_Bullet()
    {
    
    }

    public override void SetPower(int[] iPower)
    {
        m_bIsUseShip = true;
        for (int i = 0; i < 6; i++)
            m_iDamage[i] = iPower[i];
    }

    public override IEnumerator AnimateMove()
    {
        if (m_pSprite != null)
        {
            // Logs the start and target positions before the flight.
            Debug.Log(string.Format("m_vFrom({0},{1},{2}), m_vTargetPos({3},{4},{5})", m_vFrom.x, m_vFrom.y, m_vFrom.z, m_vTargetPos.x, m_vTargetPos.y, m_vTargetPos.z));
            GameManager.Instance.m_pSoundManager.PlayBulletSound(m_iBulletIndex);
            // The current alpha is kept so the sprite can be restored after it is hidden at the
            // midpoint.
            float fAlpha = m_pSprite.alpha;

            //진행시간 체크 변수
            float fEndTime = GetSpeed();
            float fTimeStart = Time.time;
            float fTimeWaittingGap = 0f;

            float fRangeRate = 0;

            Vector3 vPosDistance = this.vPosDistance;

            vPosDistance.z = 0;

            transform.Rotate(0, 0, RUtil.GetRad(m_vFrom, m_vTargetPos));
            Vector3 vPosBase = transform.localPosition;
            while (fRangeRate < 0.5f)
            {
                yield return new WaitForEndOfFrame();
                fRangeRate = (Time.time - fTimeStart) / fEndTime;
                transform.localPosition = vPosBase + vPosDistance * fRangeRate;
            }
            // The sprite is hidden while the bullet waits at the midpoint.
            m_pSprite.alpha = 0;
            m_fWaittingTime = m_pScreenManager.GetWaittingTime();
            Ingame_ScreenManager.SubBulletCount();
            transform.localPosition = vPosBase + (vPosDistance * 0.5f);

            while (Ingame_ScreenManager.m_bWaitForBomb == false)
                yield return new WaitForEndOfFrame();

            yield return StartCoroutine(RUtil._WaitForSecound(m_fWaittingTime));
            // Pushing the start time into the future holds the bullet at the midpoint, through
            // Mathf.Max, until the rate passes 0.5, as in the bazuka flight.
            fTimeStart = Time.time + m_fWaittingTime;
            m_pSprite.alpha = fAlpha;
            while (fRangeRate < 1)
            {
                yield return new WaitForEndOfFrame();
                fRangeRate = Mathf.Max(0.5f, (Time.time - fTimeStart) / fEndTime);
                transform.localPosition = vPosBase + (vPosDistance * fRangeRate);
            }
            transform.localPosition = m_vTargetPos;
        }
        CreateBombEffect();
        if (m_bIsUseShip)
        {
            m_pScreenManager.ShakeAllUnit(m_iDamage);
            m_pScreenManager.DamageAllUnit(m_eBulletColor, m_iDamage);
        }
        DestroyBullet();
    }
    public override void CreateBombEffect()
    {
        GameObject objBullet; // 프리팹 생성
        // Red, blue and violet have their own strike prefabs, and any other colour falls back to
        // red.
        switch (m_eBulletColor)
        {
            case EBubble.eBubble_Red:
                objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Red()) as GameObject;
                break;
            case EBubble.eBubble_Blue:
                objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Blue()) as GameObject;
                break;
            case EBubble.eBubble_Violet:
                objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Violet()) as GameObject;
                break;
            default:
                objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Strike_Red()) as GameObject;
                break;
        }
        GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);
        objBullet.transform.parent = transform.parent;
        objBullet.transform.localPosition = transform.localPosition + new Vector3(0, 0, -15);
        objBullet.transform.localRotation = transform.localRotation;
        // The strike effect is spawned at half scale, offset in z from the bullet.
        objBullet.transform.localScale = Vector3.one * 0.5f;

    }
}
