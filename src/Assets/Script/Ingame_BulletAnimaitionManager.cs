/*
 * Turns an attack into a volley of bullet objects. Fire adjusts the power of a player unit's
 * attack by a dungeon condition of type 10, then subtracts the target's color-adjusted defense,
 * while FireTrueDamage skips both steps. Both hand off to the _CreateBullet coroutine, which
 * waits, registers the bullet count with the screen manager, then spawns, aims and fires one
 * bullet per step with a delay between them. SetIngameManager has to run before Fire is called for
 * a non-enemy unit, since Fire reads the dungeon conditions through it.
 */
using UnityEngine;
using System.Collections;

public class Ingame_BulletAnimaitionManager : MonoBehaviour 
{
	Ingame_Manager m_pIngame_Manager;
	public void SetIngameManager(Ingame_Manager pIngame_Manager)
	{
		m_pIngame_Manager = pIngame_Manager;
	}
	
	/// <summary>
	/// The result is floored at 1, so a hit never deals zero or negative damage; color damage 5
	/// against defense 8 gives 1.
	/// </summary>
	int GetDefDamage(InGame_Unit pTargetpUnit, int iDamage, EBubble eBulletColor)
	{
		int iColorDamage = Info.GetColorDamage(eBulletColor, pTargetpUnit.GetColor(), iDamage);
		int iDef = pTargetpUnit.GetDefance();

        iColorDamage -= iDef;

        if (iColorDamage < 1) iColorDamage = 1;
        return iColorDamage;
	}
		
	public void Fire(float fFirstDelay, float fDelay, int iBulletCount, int iTotalPower, InGame_Unit pBase, InGame_Unit pTargetpUnit,
		             GameObject pBullet_Prefeb, EBubble eBulletColor, Ingame_ScreenManager pScreenManager, float fScale = 1.0f)
	{
		if (!pBase.GetIsEnemy())
		{
			// AddBeforeAttack receives the power before the dungeon condition and defense are
			// applied.
			pBase.AddBeforeAttack(iTotalPower);
			// The two condition values are bounds: index 0 a minimum and index 1 a maximum, with a
			// zero on one side leaving that side open; power outside the range drops to 1.
			if (m_pIngame_Manager.GetDungeonHasConditionType(10))
			{
				_TColonyCondition tCondition = m_pIngame_Manager.GetDungeonConditionByType(10);
				if (tCondition.m_iConditionValue[0] == 0)
				{
					if (tCondition.m_iConditionValue[1] < iTotalPower)
						iTotalPower = 1;
				}
				else if (tCondition.m_iConditionValue[1] == 0)
				{
					if (tCondition.m_iConditionValue[0] > iTotalPower)
						iTotalPower = 1;
				}
				else
				{
					if (tCondition.m_iConditionValue[0] > iTotalPower ||
					    tCondition.m_iConditionValue[1] < iTotalPower)
						iTotalPower = 1;
				}
			}
		}

		iTotalPower = GetDefDamage(pTargetpUnit, iTotalPower, eBulletColor);
		
		StartCoroutine(_CreateBullet(fFirstDelay, fDelay, iBulletCount, iTotalPower, pBase, 
		                             pTargetpUnit.GetLocalPos(), pTargetpUnit, 
		                             pBullet_Prefeb, eBulletColor, pScreenManager, fScale));
	}
	
	/// <summary>
	/// The power passes through unchanged, skipping the dungeon condition and the defense
	/// reduction.
	/// </summary>
	public void FireTrueDamage(float fFirstDelay, float fDelay, int iBulletCount, int iTotalPower,
	                           InGame_Unit pBase, InGame_Unit pTargetpUnit,
	                           GameObject pBullet_Prefeb, EBubble eBulletColor, Ingame_ScreenManager pScreenManager,
	                           float fScale = 1.0f)
	{
		StartCoroutine(_CreateBullet(fFirstDelay, fDelay, iBulletCount, iTotalPower, pBase, 
		                             pTargetpUnit.GetLocalPos(), pTargetpUnit, pBullet_Prefeb, eBulletColor, pScreenManager, fScale));
	}
	
	public IEnumerator _CreateBullet(float fFirstDelay, float fDelay, int iBulletCount, int iTotalPower, InGame_Unit pBase, Vector3 vTarget,
	                                 InGame_Unit pTargetpUnit, GameObject pBullet_Prefeb, EBubble eBulletColor, Ingame_ScreenManager pScreenManager, float fScale = 1.0f)
	{
		if (fFirstDelay > 0.0f)
			yield return StartCoroutine(RUtil._WaitForSecound(fFirstDelay));

		Ingame_ScreenManager.AddBulletCount(iBulletCount);
		// The total is split evenly and the last bullet also carries the remainder; 10 power over
		// 3 bullets gives 3, 3 and 4.
		int iDefalultPower = iTotalPower / iBulletCount;
		int iLastPower = iTotalPower - iDefalultPower * iBulletCount + iDefalultPower;

		for (int i = 0; i < iBulletCount; ++i)
		{
			GameObject gmObj = Instantiate(pBullet_Prefeb) as GameObject;
			gmObj.transform.parent = transform;
			gmObj.transform.localPosition = pBase.GetLocalPos();
			gmObj.transform.localScale = Vector3.one * fScale;

			InGame_Bullet tBullet = gmObj.GetComponent<InGame_Bullet>();
			if (pBullet_Prefeb.name.Equals("Prefeb_Melee"))
			{
				tBullet.SetMeleeType(pBase.GetMeleeAttackType());
				tBullet.SetBaseTransform(pBase);
			}

			// Each bullet lands up to 30 units off on x and y around the target position captured
			// when the volley was requested.
			Vector3 vRandomPos = new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f), 0);

			// With one bullet, i is 0 and the default share is used, which already equals the
			// whole total.
			if (i == iBulletCount - 1 && (i != 0))
			{
				tBullet.Set(pBase.GetLocalPos(), vTarget + vRandomPos, pTargetpUnit, 1, iLastPower, eBulletColor, pScreenManager);
			}
			else
			{
				tBullet.Set(pBase.GetLocalPos(), vTarget + vRandomPos, pTargetpUnit, 1, iDefalultPower, eBulletColor, pScreenManager);
			}

			// Shake shrinks as the count grows (16 divided by the count, so 4 bullets shake at 4),
			// and stays at 2 above 8 bullets.
			if (iBulletCount > 8)
				pBase.ShotShake(2.0f);
			else 
			    pBase.ShotShake(16.0f / iBulletCount);

			tBullet.Fire();

			yield return StartCoroutine(RUtil._WaitForSecound(fDelay));
		}
	}
}
