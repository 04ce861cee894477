/*
 * Slides a menu title sideways. Show picks the target (x 0 to show, -500 to hide) and a 40-unit
 * step toward it, and MoveIn moves one step every 0.01 s until the title passes the target, then
 * snaps onto it.
 */
using UnityEngine;
using System.Collections;

public class InGame_Menu_TitleMoveSide : InGame_Menu_TitleMove {
	private Vector3		m_vPosLeft		= new Vector3(-500f, 0f, 0f);
	private Vector3		m_vPosTarget	= Vector3.zero;
	private Vector3		m_vPosMove		= new Vector3(40f, 0f, 0f);

	public override void Show(bool bShow) {
		if (bShow == true) {
			m_vPosTarget	= Vector3.zero;
			m_vPosMove.x	= 40f;
		} else {
			m_vPosTarget	= m_vPosLeft;
			m_vPosMove.x	= -40f;
		}

		StartCoroutine(MoveIn());
	}

	/// <summary>
	/// Stepping right from -500, x goes -460 through -20 to 20, which passes 0 and snaps after 13
	/// steps; a title already at its target overshoots one step and snaps straight back.
	/// </summary>
	private IEnumerator MoveIn() {
		while (true) {
			transform.localPosition = transform.localPosition + m_vPosMove;
			
			if (m_vPosMove.x > 0f) {
				if (m_vPosTarget.x < transform.localPosition.x) {
					transform.localPosition = m_vPosTarget;
					break;
				}
			} else if (m_vPosMove.x < 0f) {
				if (m_vPosTarget.x > transform.localPosition.x) {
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
