/*
 * Button that opens the info popup with the set details of the selected robot's leader skill.
 * OnClick locates and caches the ancestor Lobby_RoboInfo_v2. SetOptText builds the name and option
 * text from the skill tables. The text is handed to the popup, which then opens, unless a popup is
 * already open.
 */
using UnityEngine;

public class Lobby_RoboInfo_SetOpt : MonoBehaviour
{
	Lobby_RoboInfo_v2 m_pRoboInfo	= null;
	UI_LobbyManager m_pLobbyManager;
	
	string m_strSetNameText;
	string m_strSetOptText;
	
	void OnClick()
	{
		if (m_pRoboInfo == null)
		{
			for (Transform iter = transform.parent; m_pRoboInfo == null && iter != null; iter = iter.parent)
			{
				if (iter != null)
					m_pRoboInfo	= iter.GetComponent<Lobby_RoboInfo_v2>();
			}
		}
		
		// Runs before the null check, since it reads m_pRoboInfo for the selected robot index.
		SetOptText();
		
		if (m_pRoboInfo != null)
		{
			if (m_pRoboInfo.GetIsPopupOpen())
				return;
				
			m_pRoboInfo.SetPopupText(m_strSetNameText, m_strSetOptText);
			GameManager.Instance.m_pSoundManager.PlayButtonClick();
			m_pRoboInfo.OpenPopup(true);
		}
	}
	
	void SetOptText()
	{
		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(m_pRoboInfo.GetSelectedRobotIndex());
		_TLeaderSkill tSkillInfo = Info.GetSkillManager().GetLeaderSkill(tInfo.m_iLeaderSkill);
			
		// The millions digit of the leader skill id picks the format: 1 for a set item option and
		// 2 for a set leader skill. Any other value leaves the previous text unchanged.
		if (tInfo.m_iLeaderSkill / 1000000 == 1)
		{
			_TSetItemOption tSetItemOp = Info.GetSkillManager().GetSetItemOption(tInfo.m_iLeaderSkill);
			float[] fOption = new float[4];
			
			// The name string id is 12000000 plus the ten-thousands part of the id. For example,
			// 1030512 gives 30512 / 10000 = 3, so 12030000.
			m_strSetNameText = string.Format("{0}", StringManager.GetGameString(12000000 + ((tInfo.m_iLeaderSkill % 1000000) / 10000) * 10000));
			m_strSetOptText = "\n";
			m_strSetOptText += string.Format(StringManager.GetGameString(10000100), StringManager.GetGameString(10000000 + tSetItemOp.m_iColorOption[tInfo.m_iColor1]), tSetItemOp.m_iColorOption_Val[tInfo.m_iColor1] / 100.0f);
			m_strSetOptText += "\n\n";
			
			for (int j = 0; j < tSetItemOp.m_iSetOption.Length; ++j)
			{
				// Option types 1 to 4 index the array through -1, and values build up across j. So
				// line j lists running totals for j + 2 pieces; raw values are divided by 100.
				fOption[tSetItemOp.m_iSetOption[j] - 1] += tSetItemOp.m_iSetOption_Val[j] / 100.0f;
				m_strSetOptText += string.Format(StringManager.GetGameString(10000101), j + 2);
				
				for (int k = 0; k < fOption.Length; ++k)
				{
					if (fOption[k] > 0)
						m_strSetOptText += string.Format(StringManager.GetGameString(10000102), StringManager.GetGameString(10000000 + k + 1), fOption[k]);
				}
				
				if (j != tSetItemOp.m_iSetOption.Length - 1)
					m_strSetOptText += "\n";
			}
		}
		else if (tInfo.m_iLeaderSkill / 1000000 == 2)
		{
			_TSetLeaderSkill tSetSkill = Info.GetSkillManager().GetSetLeaderSkill(tInfo.m_iLeaderSkill);
			
			m_strSetNameText = tSkillInfo.GetSpellName();
			m_strSetOptText = "\n";
			
			// Index 0 is skipped, and each entry is labelled with its team count i.
			for (int i = 1; i < tSetSkill.GetValuePerTeamCount().Length; ++i)
			{
				float fBuffPer = tSetSkill.GetValuePerTeamCount()[i];
				
				// For skill type 1 the shown value is 1 minus the stored one.
				if (tSkillInfo.m_iSkillType == 1) fBuffPer = 1 - fBuffPer;
				
				m_strSetOptText += string.Format(StringManager.GetGameString(10000101), i);
				m_strSetOptText += string.Format(StringManager.GetGameString(10000104), fBuffPer);
				
				if (i != tSetSkill.GetValuePerTeamCount().Length - 1)
					m_strSetOptText += "\n";
			}
		}
	}
}
