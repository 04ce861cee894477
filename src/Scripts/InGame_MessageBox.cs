/*
 * Yes/no box for a party member's skill: Show stores the member and opens the box, Btn_OK runs its
 * UseSkill and closes the box, and Btn_Cancel just closes it.
 */
using UnityEngine;

public class InGame_MessageBox : OnClick_Parent {
	private Ingame_Party_ChildScript	m_pTargetScript;

	private Ingame_Manager		m_pIngameManager;
	private int					m_iHUD_Depth;
	
	/// <summary>
	/// Any click, even on a name other than the two buttons, clears the stored target.
	/// </summary>
	public override void OnChildClick(string ObjectName) {
		if (ObjectName == "Btn_OK") {
			if (m_pTargetScript) {
				m_pTargetScript.UseSkill();
			}

			gameObject.SetActive(false);
		} else if (ObjectName == "Btn_Cancel") {
			gameObject.SetActive(false);
		}
		m_pTargetScript = null;
	}

	public void Show(Ingame_Party_ChildScript pTargetScript) {
		if (m_pIngameManager == null) {
			RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		}

		m_pTargetScript = pTargetScript;

		gameObject.SetActive(true);
	}
}
