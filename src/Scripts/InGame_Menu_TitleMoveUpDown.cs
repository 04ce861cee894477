/*
 * Uses the same stepping as the side variant, but vertically. Showing moves down 10 units every
 * 0.01 s to y 0, hiding moves up to y 200, and the title snaps to the target once it has moved
 * past it.
 */
using UnityEngine;
using System.Collections;

public class InGame_Menu_TitleMoveUpDown : InGame_Menu_TitleMove {
	private Vector3		m_vPosTop		= new Vector3(0f, 200f, 0f);
	private Vector3		m_vPosTarget	= Vector3.zero;
	private Vector3		m_vPosMove		= new Vector3(0f, -10f, 0f);
	
	public override void Show(bool bShow) {
		if (bShow == true) {
			m_vPosTarget	= Vector3.zero;
			m_vPosMove.y	= -10f;
		} else {
			m_vPosTarget	= m_vPosTop;
			m_vPosMove.y	= 10f;
		}
		
		StartCoroutine(MoveIn());
	}

	/// <summary>
	/// Passing needs a strict inequality, so showing from y 200 steps down to 0, then to -10, and
	/// only then snaps back to 0, 21 steps in all.
	/// </summary>
	private IEnumerator MoveIn() {
		while (true) {
			transform.localPosition = transform.localPosition + m_vPosMove;
			
			if (m_vPosMove.y > 0f) {
				if (m_vPosTarget.y < transform.localPosition.y) {
					transform.localPosition = m_vPosTarget;
					break;
				}
			} else if (m_vPosMove.y < 0f) {
				if (m_vPosTarget.y > transform.localPosition.y) {
					transform.localPosition = m_vPosTarget;
					break;
				}
			} else {
				transform.localPosition = m_vPosTarget;
				break;
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		transform.localPosition = m_vPosTarget;
	}
}
