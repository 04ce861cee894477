/*
 * Moves a unit's transform in two ways and remembers where it started so that RestorePos or
 * ReturnPos can put it back. Move slides the unit by an offset in fixed steps. MoveTo pulls the
 * unit back a little, eases it to an absolute point and then fades a sprite out, with m_bSwitch
 * marking the moment it arrives. m_bMoving blocks a second animated move until the running one
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class Ingame_UnitMove : MonoBehaviour {
	public Vector3		m_vDefaultPos;
	private UISprite	m_pSprite;
	public bool			m_bMoving = false;
	public bool			m_bSwitch = false;

	public void RestorePos() {
		transform.localPosition	= m_vDefaultPos;
	}

	public void ReturnPos() {
		m_pSprite.alpha = 1f;
		RestorePos();
	}

	/// <summary>
	/// Takes an offset, not a destination; the start is saved first so that MovePos and RestorePos
	/// both use it.
	/// </summary>
	public void Move(Vector3 vPos) {
		if (m_bMoving == true) {
			return;
		}

		m_bMoving			= true;
		m_vDefaultPos		= transform.localPosition;
		StartCoroutine(MovePos(vPos));
	}

	/// <summary>
	/// ReturnPos later restores this sprite's alpha, so MoveTo must have run before ReturnPos is
	/// called.
	/// </summary>
	public void MoveTo(UISprite pSprite, Vector3 vMoveTo, float fTime = 1f) {
		if (m_bMoving == true) {
			return;
		}
		m_pSprite		= pSprite;
		m_bMoving		= true;
		m_vDefaultPos	= transform.localPosition;
		StartCoroutine(_MoveTo(vMoveTo, fTime));
	}
	
	public void MoveInstance(Vector3 vPos) {
		m_vDefaultPos	= transform.localPosition;
		transform.localPosition	= vPos;
	}

	/// <summary>
	/// fPer rises 0.07 per 0.03 s wait, taking the values 0 through 0.98 (15 frames, about 0.45 s),
	/// and then the unit snaps to the exact target.
	/// </summary>
	private IEnumerator MovePos(Vector3 vPosDistance) {
		Vector3 vPosTarget = m_vDefaultPos + vPosDistance;

		float fPer = 0f;

		while (fPer < 1f) {
			transform.localPosition	= fPer * vPosDistance + m_vDefaultPos;

			yield return StartCoroutine(RUtil._WaitForSecound(0.03f));

			fPer += 0.07f;
		}

		transform.localPosition = vPosTarget;
		m_bMoving = false;
	}


	/// <summary>
	/// m_bSwitch is true only from reaching vMoveTo until the 0.2 s fade ends.
	/// </summary>
	private IEnumerator _MoveTo(Vector3 vMoveTo, float fTime) {
		m_bSwitch = false;
		AnimationController pController = new AnimationController();


		Vector3 vMoveBack = new Vector3(-30f,0f,0f);
		yield return StartCoroutine(RUtil._Animation_Position(pController, transform, 0.1f, m_vDefaultPos, m_vDefaultPos + vMoveBack, E_ANIMATION_STYLE.NORMAL, false));
		yield return StartCoroutine(RUtil._Animation_Position(pController, transform, fTime, transform.localPosition, vMoveTo, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT, false));

		m_bSwitch = true;
		yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		yield return StartCoroutine(RUtil._Animation_Alpha(pController, m_pSprite, 0.2f, 1f, 0f, E_ANIMATION_STYLE.NORMAL));

		m_bMoving = false;
		m_bSwitch = false;
	}

	private IEnumerator _Return() {
		AnimationController pController = new AnimationController();
		Vector3 vMoveBack = new Vector3(-200f,0f,0f);

		yield return StartCoroutine(RUtil._Animation_Position(pController,transform, 0.5f, transform.localPosition, transform.localPosition + vMoveBack, E_ANIMATION_STYLE.NORMAL, false));

		transform.localPosition = m_vDefaultPos;
	}
}
