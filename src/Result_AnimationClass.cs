/*
 * Base for the result panels. It slides a panel in from x = 720 to 0, runs the virtual
 * ResultAnimation, and keeps m_bAnimate true until that finishes. Hide slides the panel back out
 * to 720, and Lobby_Result polls m_bAnimate to sequence the panels.
 */
using UnityEngine;
using System.Collections;

public class Result_AnimationClass : MonoBehaviour {

	public bool m_bAnimate = false;

	public void Hide()
	{
		m_bAnimate = true;
		StartCoroutine(HideAnimation());
	}

	public void StartAnimation()
	{
		m_bAnimate = true;
		StartCoroutine(MovingAnimation());
	}

	IEnumerator HideAnimation()
	{
		Vector3 vPos = Vector3.zero;
		vPos.y = transform.localPosition.y;

		while(vPos.x < 720)
		{
			transform.localPosition = vPos;
			vPos.x += 45;
			// The y value is re-read every step, so vertical movement applied by other code is
			// kept.
			vPos.y = transform.localPosition.y;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		vPos.x = 720;
		vPos.y = transform.localPosition.y;
		transform.localPosition = vPos;

		m_bAnimate = false;
	}

	IEnumerator MovingAnimation()
	{
		Vector3 vPos = Vector3.zero;
		vPos.x = 720;
		vPos.y = transform.localPosition.y;

		// Moves in 45-unit steps: 720, 675, ... 0. The pass at 0 is still drawn before x drops to
		// -45 and ends the loop.
		while(vPos.x >= 0)
		{
			transform.localPosition = vPos;
			vPos.x -= 45;
			vPos.y = transform.localPosition.y;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		vPos.x = 0;
		vPos.y = transform.localPosition.y;
		transform.localPosition = vPos;

		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		StartCoroutine(ResultAnimation());
	}

	/// <summary>
	/// An override must clear m_bAnimate itself, or anything waiting on the flag never proceeds.
	/// </summary>
	public virtual IEnumerator ResultAnimation()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		m_bAnimate = false;
	}
}
