/*
 * A missile bullet that first drifts backward and away from the centre line with a randomized
 * ease-out, then flies straight at its target while bouncing along a sine arc. Late in the drift
 * it spawns an eject effect once. During flight it places a smoke object at its position every
 * step and turns to face its motion. At the halfway point it sets a waiting time and decrements
 * the screen manager's bullet count. On arrival it spawns the bomb effect, then DestroyBullet
 * shakes and damages all units with the six values stored by SetPower and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class InGame_Bullet_Ship_Missile : InGame_Bullet
{
	/// <summary>
	/// Six damage values, filled by SetPower and passed as a whole array to ShakeAllUnit and
	/// DamageAllUnit.
	/// </summary>
	private int[] m_iDamage = new int[6];

	public InGame_Bullet_Ship_Missile()
	{
	}

	public override void SetPower(int[] iPower)
	{
		// Copies exactly six entries, so iPower must hold at least six elements or indexing
		// throws.
		for (int i = 0; i < 6; i++)
		{
			this.m_iDamage[i] = iPower[i];
		}
	}

	public override IEnumerator AnimateMove()
	{
		base.transform.localPosition = this.m_vFrom;
		// The integer overloads of Random.Range are used, so these are whole numbers with an
		// exclusive upper bound, e.g. fMoveBack is 60 to 99. fHeight is both the final tilt in
		// degrees and, squared, the flight arc height.
		float fMoveBack = Random.Range(60, 100);
		float fMoveUp = Random.Range(20, 60);
		float fHeight = Random.Range(10, 40);
		float fAngle = fHeight;
		float fDt = 0f;
		float fNowAngle = 0f;
		// Missiles starting below the local origin flip the upward drift and tilt, so they move
		// away from the centre line.
		if (base.transform.localPosition.y < 0f)
		{
			fMoveUp *= -1f;
			fAngle *= -1f;
		}
		// Drift lasts 0.7, 0.8 or 0.9 seconds.
		float fBackTime = Random.Range(7, 10) * 0.1f;
		bool bIsEject = false;
		float fLogBase = 2f;
		float fLogStep = 10f;
		// fLogNum is 2^10 = 1024, so log2(1024 * p) / 10 is 1 at progress p = 1 and rises fast
		// early: p = 0.5 gives 0.9 and p = 0.25 gives 0.8.
		float fLogNum = Mathf.Pow(fLogBase, fLogStep);
		while (fDt < fBackTime)
		{
			float fNowMoveBack = this.QuarticEasingOut(fDt, fBackTime, fMoveBack);
			float fProgress = fDt / fBackTime;
			float fLog = (fProgress > 0f ? Mathf.Log(fLogNum * fProgress, fLogBase) / fLogStep : 0f);
			Vector3 vTemp = this.m_vFrom;
			vTemp.x = vTemp.x - fNowMoveBack;
			vTemp.y = vTemp.y + fMoveUp * fLog;
			base.transform.localPosition = vTemp;
			fNowAngle = fAngle * fDt / fBackTime;
			base.transform.localRotation = Quaternion.identity;
			base.transform.Rotate(new Vector3(0f, 0f, fNowAngle));
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
			// Past 80% of the drift the eject effect is spawned; bIsEject keeps it from being
			// spawned again.
			if (fDt / fBackTime <= 0.8f || bIsEject)
			{
				continue;
			}
			this.CreateEjectEffect();
			bIsEject = true;
		}
		// The loop ends on an elapsed-time step, so the exact end pose is set here.
		Vector3 vBackPos = this.m_vFrom;
		vBackPos.x = vBackPos.x - fMoveBack;
		vBackPos.y = vBackPos.y + fMoveUp;
		base.transform.localPosition = vBackPos;
		base.transform.localRotation = Quaternion.identity;
		base.transform.Rotate(new Vector3(0f, 0f, fAngle));
		// Adds the parent's and grandparent's local positions to compare against m_vTargetPos. z
		// is zeroed so the distance is planar. Needs two parent levels.
		Vector3 vMissileFrom = base.transform.localPosition + base.transform.parent.localPosition + base.transform.parent.parent.localPosition;
		vMissileFrom.z = 0f;
		this.m_vTargetPos.z = 0f;
		this.m_vFrom = base.transform.localPosition;
		this.vPosDistance = this.m_vTargetPos - vMissileFrom;
		float fDistance = Vector3.Distance(vMissileFrom, this.m_vTargetPos);
		// Arc peak is fHeight squared over ten, e.g. fHeight 30 gives 90; negated for missiles
		// below the origin.
		float fMaxHeight = fHeight * fHeight * 0.1f;
		if (base.transform.localPosition.y < 0f)
		{
			fMaxHeight *= -1f;
		}
		Vector3 vDirection = Vector3.Normalize(this.vPosDistance);
		vDirection.z = 0f;
		fDt = 0f;
		this.m_fDefaultSpeed = 2000f;
		fNowAngle = 0f;
		bool bHalf = false;
		// One to four sine humps over the whole path.
		float fBounceNum = Random.Range(1, 5);
		while (true)
		{
			Vector3 vBeforePos = base.transform.localPosition;
			Vector3 vNextPos = this.m_vFrom;
			// Position comes from the start point plus speed times total elapsed time, at 2000
			// units per second, rather than from per-frame increments.
			vNextPos += (vDirection * this.m_fDefaultSpeed) * fDt;
			float fNowDist = Vector3.Distance(this.m_vFrom, vNextPos);
			float fNowMaxHeight = fMaxHeight;
			// The first hump has full height, the second half and the third a quarter. Past the
			// third, none of these branches applies and fMaxHeight is used unchanged.
			if (fBounceNum * fNowDist / fDistance <= 1f)
			{
				fNowMaxHeight *= 1f;
			}
			else if (fBounceNum * fNowDist / fDistance <= 2f)
			{
				fNowMaxHeight *= 0.5f;
			}
			else if (fBounceNum * fNowDist / fDistance <= 3f)
			{
				fNowMaxHeight *= 0.25f;
			}
			// Sine of pi * fBounceNum * fraction travelled. With fBounceNum 2, a quarter of the
			// way gives sin(pi/2) = 1, a full peak. The second hump is negative and falls on the
			// other side of the line.
			float fNowHeight = Mathf.Sin((3.14159274f * fBounceNum * fNowDist) / fDistance) * fNowMaxHeight;
			vNextPos.y += fNowHeight;
			base.transform.localPosition = vNextPos;
			GameObject pSmoke = null;
			// Takes a smoke object from the manager if one is available, otherwise instantiates
			// the smoke prefab.
			this.m_pScreenManager.GetSmokeObject(out pSmoke);
			if (pSmoke == null)
			{
				pSmoke = Object.Instantiate(this.m_pScreenManager.GetPrefeb_Smoke()) as GameObject;
			}
			pSmoke.transform.parent = base.transform.parent;
			pSmoke.transform.localPosition = base.transform.localPosition;
			// Heading from the previous to the current position. Rotation is left unchanged when
			// GetRad returns NaN.
			fNowAngle = RUtil.GetRad(vBeforePos, base.transform.localPosition);
			if (!float.IsNaN(fNowAngle))
			{
				base.transform.localRotation = Quaternion.identity;
				base.transform.Rotate(new Vector3(0f, 0f, fNowAngle));
			}
			// On the step where half the distance is first reached, the coroutine does not yield
			// and time does not advance. It sets the waiting time and decrements the count once,
			// then recomputes the same position.
			if (fNowDist / fDistance < 0.5f || bHalf)
			{
				yield return new WaitForEndOfFrame();
				fDt += Time.deltaTime;
			}
			else
			{
				bHalf = true;
				this.m_fWaittingTime = this.m_pScreenManager.GetWaittingTime() + 0.5f;
				Ingame_ScreenManager.SubBulletCount();
			}
			if (fNowDist / fDistance >= 1f)
			{
				break;
			}
		}
		// The bomb effect is created before DestroyBullet, so it can copy the final position and
		// rotation.
		this.CreateBombEffect();
		this.DestroyBullet();
	}

	/// <summary>
	/// Quartic ease-out: -c * ((t/d - 1)^4 - 1). Halfway, (-0.5)^4 = 0.0625, so it returns 0.9375 *
	/// c.
	/// </summary>
	private float QuarticEasingOut(float fDt, float fDuration, float fChangeInValue)
	{
		fDt /= fDuration;
		fDt -= 1f;
		return -fChangeInValue * (fDt * fDt * fDt * fDt - 1f);
	}

	public override void DestroyBullet()
	{
		this.m_pScreenManager.ShakeAllUnit(this.m_iDamage);
		this.m_pScreenManager.DamageAllUnit(this.m_eBulletColor, this.m_iDamage);
		Object.Destroy(base.gameObject);
	}

	public override void CreateBombEffect()
	{
		GameObject gameObject = Object.Instantiate(this.m_pScreenManager.GetPrefeb_ShipMissile()) as GameObject;
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localPosition = base.transform.localPosition;
		gameObject.transform.localRotation = base.transform.localRotation;
		gameObject.transform.localScale = Vector3.one;
	}

	private void CreateEjectEffect()
	{
		GameObject gameObject = Object.Instantiate(this.m_pScreenManager.GetPrefeb_Eject_ShipMissile()) as GameObject;
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localRotation = base.transform.localRotation;
		// Placed 20 units to the left of the missile, followed by bullet sound 8.
		gameObject.transform.localPosition = base.transform.localPosition + new Vector3(-20f, 0f, 0f);
		gameObject.transform.localScale = Vector3.one;
		GameManager.Instance.m_pSoundManager.PlayBulletSound(8, 0);
	}
}
