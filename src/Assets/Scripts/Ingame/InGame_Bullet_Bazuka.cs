/*
 * Moves a bazuka shell from its current local position to the target in two timed halves and
 * leaves smoke behind each frame. After the first half it decrements the static bullet count and
 * parks at the midpoint. It waits for the screen manager's bomb flag and then for its waiting
 * time, and then finishes the second half. At the target it spawns an explosion and small pieces,
 * and the base DestroyBullet applies damage to the target.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet_Bazuka : InGame_Bullet
{
    public InGame_Bullet_Bazuka()
    {
    }

    public override IEnumerator AnimateMove()
    {
        GameManager.Instance.m_pSoundManager.PlayBulletSound(m_iBulletIndex);
        //진행시간 체크 변수
        float fEndTime = GetSpeed();
        float fTimeStart = Time.time;
        float fTimeWaittingGap = 0f;

        float fRangeRate = 0;

        Vector3 vPosDistance = this.vPosDistance;
        // z is cleared so the flight never changes the shell's depth.
        vPosDistance.z = 0;

        transform.Rotate(0, 0, RUtil.GetRad(m_vFrom, m_vTargetPos));
        Vector3 vPosBase = transform.localPosition;

        // fRangeRate is the elapsed time over GetSpeed; with the default 0.7 the first half takes
        // about 0.35 s.
        while (fRangeRate < 0.5f)
        {
            yield return new WaitForEndOfFrame();
            fRangeRate = (Time.time - fTimeStart) / fEndTime;
            transform.localPosition = vPosBase + (vPosDistance * fRangeRate);
            CreateSmoke();
        }
        m_fWaittingTime = m_pScreenManager.GetWaittingTime();
        Ingame_ScreenManager.SubBulletCount();
        transform.localPosition = vPosBase + (vPosDistance * 0.5f);

        while (Ingame_ScreenManager.m_bWaitForBomb == false)
            yield return new WaitForEndOfFrame();

        yield return StartCoroutine(RUtil._WaitForSecound(m_fWaittingTime));
        // The start time is pushed a further waiting time into the future, and Mathf.Max pins the
        // rate at 0.5 until elapsed/speed reaches 0.5. With a wait of 0.2 and speed 0.7, the shell
        // holds for another 0.55 s and then covers the second half in 0.35 s.
        fTimeStart = Time.time + m_fWaittingTime;

        while (fRangeRate < 1f)
        {
            yield return new WaitForEndOfFrame();
            fRangeRate = Mathf.Max(0.5f, (Time.time - fTimeStart) / fEndTime);
            transform.localPosition = vPosBase + (vPosDistance * fRangeRate);
            CreateSmoke();
        }
        transform.localPosition = m_vTargetPos;
        CreateBombEffect();

        DestroyBullet();
    }
    public void CreateSmoke()
    {
        GameObject prefSmoke;

        // A pooled smoke object is used when the screen manager has one; otherwise a new one is
        // instantiated from the prefab.
        m_pScreenManager.GetSmokeObject(out prefSmoke);
        
        if(prefSmoke == null)prefSmoke = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Smoke()) as GameObject;

        prefSmoke.transform.parent = transform.parent;
        prefSmoke.transform.localPosition = transform.localPosition;
        // Smoke is placed at the shell's local position under the same parent and starts at 0.01
        // scale.
        prefSmoke.transform.localScale = Vector3.one * 0.01f;

        prefSmoke.gameObject.SetActive(true);
    }
    public override void CreateBombEffect()
    {
        GameObject objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Explosion_Bazuka()) as GameObject;
        GameManager.Instance.m_pSoundManager.PlayHitSound(m_iBulletIndex);
        objBullet.transform.parent = transform.parent;
        // The explosion and the pieces use different z offsets from the shell, -15 and -18.
        objBullet.transform.localPosition = transform.localPosition + new Vector3(0, 0, -15);
        objBullet.transform.localRotation = transform.localRotation;
        objBullet.transform.localScale = Vector3.one;

        objBullet = (GameObject)Instantiate(m_pScreenManager.GetPrefeb_Piece_Small()) as GameObject;
        objBullet.transform.parent = transform.parent;
        objBullet.transform.localPosition = transform.localPosition + new Vector3(0, 0, -18);
        objBullet.transform.localScale = Vector3.one;
    }

}
