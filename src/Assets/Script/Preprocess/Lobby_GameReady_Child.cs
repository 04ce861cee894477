/*
 * Shows one team's six robot slots on the game-ready lobby screen and flags the robots that break
 * the selected dungeon's colony conditions. Awake runs Initialize, which finds the six slot
 * sprites, the background and the two leader labels by child name, then starts _LoadImage to fetch
 * the background atlas. GameInitialize places the panel by team index, fills slots 0 to 4 from the
 * party and slot 5 from the friend's robot, and checks each condition into m_bAlert. If any slot
 * is flagged, it starts _BlinkIcon. GetIsCanEnterColony then reports whether the last
 * GameInitialize flagged no slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_GameReady_Child : MonoBehaviour
{
	int m_iSelectTeamIndex;
	UISprite[] m_pRobotSprite = new UISprite[6];
	UISprite m_pBackGround;
	UILabel m_pLeaderText;
	UILabel m_pFriendText;
	bool m_bIsInit = false;
	bool m_bImageLoaded = false;
	/// <summary>
	/// Robot data per slot, in the same order as the sprites: indexes 0 to 4 are party members and
	/// 5 is the friend's robot. A robot index of 0 or below marks an empty slot, which every
	/// condition check skips.
	/// </summary>
	_TInventoryRobot[] m_tInventoryRobot = new _TInventoryRobot[6];
	/// <summary>
	/// Per-slot failure flags. The condition checks only ever set them to true, so one failed
	/// condition is enough to keep a slot flagged for the rest of GameInitialize.
	/// </summary>
	bool[] m_bAlert = new bool[6];
	bool m_bAlertBack = false;
	bool m_bIsHasAlert = false;
	bool m_bBlinkIcon = false;
	bool m_bBlinkBack = false;

	// Use this for initialization
	void Initialize()
	{
		// Repeated calls return here, so the hierarchy is not searched again and no second atlas
		// load is started.
		if (m_bIsInit)
			return;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		Transform transform;
		for (int i = 0; i < 6; ++i)
		{
			// Slot sprites are found by the names Sprite_Char0 to Sprite_Char5, so slot order
			// follows those child names.
			transform = this.transform.Find(string.Format("Sprite_Char{0}",i));
			m_pRobotSprite[i] = transform.GetComponent<UISprite>();
			if (m_pRobotSprite[i] == null)
				Info.MessageBox("Lobby_GameReady_Child", "Error m_pRobotSprite is null , Initialize() ");
		}
			
		transform = this.transform.Find("Sprite_CharBackGround");
		m_pBackGround = transform.GetComponent<UISprite>();
		

		transform = this.transform.Find("Text_Leader");
		m_pLeaderText = transform.GetComponent<UILabel>();
		transform = this.transform.Find("Text_LeaderFriend");
		m_pFriendText = transform.GetComponent<UILabel>();

		if (
				m_pLeaderText == null ||
				m_pFriendText == null 
			)
			Info.MessageBox("Lobby_GameReady_Child", "Error Someone is null , Initialize() ");

		m_bIsInit = true;

		// The background atlas may not be ready yet, so loading runs as a coroutine instead of
		// inside Awake.
		StartCoroutine(_LoadImage());
	}

	IEnumerator _LoadImage()
	{
		UIAtlas pAtlas;

		// Polls the asset bundle manager every 0.01 seconds until the atlas is returned, with no
		// limit on attempts.
		while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_03", out pAtlas) == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pBackGround.atlas = pAtlas;			

		m_bImageLoaded = true;
	}

	void OnDestroy()
	{
		m_pBackGround.atlas = null;

		for (int i = 0; i < 6; i++)
		{
			if (m_pRobotSprite[i].atlas != null)
			{
				m_pRobotSprite[i].atlas = null;
			}
		}
	}

	void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Sets the slot icon. For slot 0 (the leader) and slot 5 (the friend), it also writes that
	/// robot's leader skill into the matching label through format string 202. A leader-skill id of
	/// 0 shows string 294 inside the FF84AD colour tag, with an empty second argument.
	/// </summary>
	void SetRobot(int iSlotIndex, int iRobotIndex)
	{
		_TInfoRobot tTemp = Info.GetRobotManager().GetRobot(iRobotIndex);

		GameManager.Instance.m_pABManager.SetRobotIcon(iRobotIndex, m_pRobotSprite[iSlotIndex]);
		if (iSlotIndex == 0)
		{			
			if (tTemp.m_iLeaderSkill == 0)
			{
				m_pLeaderText.text = string.Format(StringManager.GetGameString(202, -1), "[FF84AD]" + StringManager.GetGameString(294, -1), string.Empty);
			}
			else
			{
				_TLeaderSkill tSkill = Info.GetSkillManager().GetLeaderSkill(tTemp.m_iLeaderSkill);
				m_pLeaderText.text = string.Format(StringManager.GetGameString(202, -1), tSkill.GetSpellName(), tSkill.GetSpellText());
			}
		}
		if (iSlotIndex == 5)
		{
			if(tTemp.m_iLeaderSkill == 0)
			{
				m_pFriendText.text = string.Format(StringManager.GetGameString(202, -1),"[FF84AD]" + StringManager.GetGameString(294, -1), string.Empty);

			}
			else
			{
				_TLeaderSkill tSkill = Info.GetSkillManager().GetLeaderSkill(tTemp.m_iLeaderSkill);
				m_pFriendText.text = string.Format(StringManager.GetGameString(202, -1), tSkill.GetSpellName(), tSkill.GetSpellText());
			}			
		}
	}

	/// <summary>
	/// Must run after Initialize, because it writes to the sprites and labels found there. iIndex
	/// picks both the team and the x offset; for example, team 2 sits at 2 * 730 = 1460.
	/// </summary>
	public void GameInitialize(int iIndex)
	{
		m_iSelectTeamIndex = iIndex;
		transform.localPosition = new Vector3(iIndex * 730, 0, 0);

		for (int i = 0; i < 5; i++)
		{
			SetRobot(i, GameManager.Instance.GetPartyRobot(m_iSelectTeamIndex, i).m_iIndex);

			m_tInventoryRobot[i] = InfoMyChar.GetInventory_TrueData(InfoMyChar.Info_Party[iIndex, i]);
		}
		// Slot 5 takes the friend's robot data directly instead of looking it up in the inventory.
		SetRobot(5, InfoMyChar.Info_Friend_Data.m_tRobot.m_iRobotIndex);
		m_tInventoryRobot[5] = InfoMyChar.Info_Friend_Data.m_tRobot;

		// Blink and alert state is reset so that flags from an earlier call do not carry over into
		// this one.
		m_bBlinkIcon = false;
		m_bBlinkBack = false;

		for (int i = 0; i < 6; i++)
			m_bAlert[i] = false;
		m_bAlertBack = false;
		m_bIsHasAlert = false;

		// Each colony condition of the selected dungeon is tested against all six slots.
		// m_iConditionType picks the rule, and m_iConditionValue holds its parameters.
		List<_TColonyCondition> listCondition = Info.GetColonyManager().GetColonyCondition(InfoMyChar.GetSelectDungeonIndex());
		foreach (_TColonyCondition data in listCondition)
		{
			switch(data.m_iConditionType)
			{
				// Type 2 compares the robot's two colours with the bubble group decoded from
				// value[2]. If value[1] is 1, either colour may match; otherwise only the first
				// colour counts. value[0] == 1 flags robots with no match, and value[0] == 2 flags
				// robots that match.
				case 2:
					bool [] bBubbleCondition = new bool[2];
					EBubble[] eBubbleType;
					RUtil.GetIntToBubbleGroup(data.m_iConditionValue[2], out eBubbleType);
					for (int i = 0; i < 6; i++)
					{
						bBubbleCondition[0] = false;
						bBubbleCondition[1] = false;
						if (m_tInventoryRobot[i].m_iRobotIndex <= 0)
							continue;
						for (int j = 0; j < eBubbleType.Length; j++ )
						{
							if (Info.GetIntToBubble(m_tInventoryRobot[i].GetRobotInfo().m_iColor1) == eBubbleType[j])
								bBubbleCondition[0] = true;
							if (Info.GetIntToBubble(m_tInventoryRobot[i].GetRobotInfo().m_iColor2) == eBubbleType[j])
								bBubbleCondition[1] = true;
						}

						if (data.m_iConditionValue[1] == 1)
							bBubbleCondition[0] = bBubbleCondition[0] || bBubbleCondition[1];

						if (data.m_iConditionValue[0] == 1)
						{
							if (bBubbleCondition[0] == false)
								m_bAlert[i] = !bBubbleCondition[0];							
						}
						else if(data.m_iConditionValue[0] == 2)
						{
							if (bBubbleCondition[0])
								m_bAlert[i] = bBubbleCondition[0];
						}
					}
				break;
				// Type 3 applies the same rule to the robot's two types, checked against a class
				// list held in value[2] to value[9].
				case 3:
					bool [] bClassCondition = new bool[2];
					int iClassCount = 0;
					// Counts the non-zero entries in value[2..9], then copies that many starting
					// at value[2], so the list is read as packed at the front. For example,
					// {3,5,0,...} yields {3,5}.
					for (int i = 0; i < 8; i++)
					{
						if (data.m_iConditionValue[2 + i] != 0)
							iClassCount++;
					}
					int[] iClassValue = new int[iClassCount];
					for (int i = 0; i < iClassValue.Length; i++)
					{
						iClassValue[i] = data.m_iConditionValue[2 + i];
					}

					for (int i = 0; i < 6; i++)
					{
						bClassCondition[0] = false;
						bClassCondition[1] = false;
						if (m_tInventoryRobot[i].m_iRobotIndex <= 0)
							continue;
						for (int j = 0; j < iClassValue.Length; j++)
						{
							if (m_tInventoryRobot[i].GetRobotInfo().m_iType1 == iClassValue[j])
								bClassCondition[0] = true;
							if (m_tInventoryRobot[i].GetRobotInfo().m_iType2 == iClassValue[j])
								bClassCondition[1] = true;
						}

						if (data.m_iConditionValue[1] == 1)
							bClassCondition[0] = bClassCondition[0] || bClassCondition[1];

						if (data.m_iConditionValue[0] == 1)
						{
							if (bClassCondition[0] == false)
								m_bAlert[i] = !bClassCondition[0];
						}
						else if (data.m_iConditionValue[0] == 2)
						{
							if (bClassCondition[0])
								m_bAlert[i] = bClassCondition[0];
						}
					}
				break;
				// Types 4, 5, 8 and 9 require a number within value[0]..value[1]: m_iRare,
				// m_iCost, the player's level (the same for every slot) or the robot's level. Any
				// robot outside that range is flagged.
				case 4:
				case 5:
				case 8:
				case 9:
					int val = 0;
					for (int i = 0; i < 6; i++)
					{
						if (m_tInventoryRobot[i].m_iRobotIndex <= 0)
							continue;
						if (data.m_iConditionType == 4)
							val = m_tInventoryRobot[i].GetRobotInfo().m_iRare;
						else if (data.m_iConditionType == 5)
							val = m_tInventoryRobot[i].GetRobotInfo().m_iCost;
						else if (data.m_iConditionType == 8)
							val = InfoMyChar.Info_iLevel;
						else if (data.m_iConditionType == 9)
							val = m_tInventoryRobot[i].m_iLevel;

						bool bAlert = !GetIsBetweenValue(val, data.m_iConditionValue[0], data.m_iConditionValue[1]);
						if (bAlert == true)
							m_bAlert[i] = bAlert;
					}
				break;
				// Type 6 rejects repeats. The dictionary maps each robot index to the first slot
				// holding it, and a repeat flags both that slot and the first one.
				case 6:
					Dictionary<int, int> listCheck = new Dictionary<int, int>();
					for (int i = 0; i < 6; ++i)
					{
						if (m_tInventoryRobot[i].m_iRobotIndex <= 0)
							continue;
						if (listCheck.ContainsKey(m_tInventoryRobot[i].m_iRobotIndex) == false)
						{
							 listCheck.Add(m_tInventoryRobot[i].m_iRobotIndex, i);
						}

						else 
						{
							m_bAlert[i] = true;
							m_bAlert[listCheck[m_tInventoryRobot[i].m_iRobotIndex]] = true;
						}
					}
				break;
			}
		}
		


		// Any flagged slot makes GetIsCanEnterColony return false and starts the icon blink.
		m_bIsHasAlert = false;
		for (int i = 0; i < 6; i++)
		{
			if (m_bAlert[i] == true)
			{
				m_bIsHasAlert = true;
				break;
			}
		}
		
		if(m_bIsHasAlert)
			StartCoroutine(_BlinkIcon(m_bAlert));
		if (m_bAlertBack)
			StartCoroutine(_BlinkBack());
	}


	/// <summary>
	/// Waits 0.1 seconds, then pulses each flagged sprite toward red and back over 0.7 seconds,
	/// rests white for 0.3 seconds, and repeats while m_bBlinkIcon stays true. At the end, all six
	/// sprites are set back to white.
	/// </summary>
	IEnumerator _BlinkIcon(bool [] bAlert)
	{
		float fDelaySt = Time.time;
		while (Time.time - fDelaySt < 0.1f)
			yield return new WaitForEndOfFrame();

		m_bBlinkIcon = true;
		float fDt = 0;
		float fEt = 0.7f;
		float fSt = Time.time;
		
		while (m_bBlinkIcon)
		{
			// fPer falls from 1 to 0 at fDt = 0.35 seconds and returns to 1 at 0.7 seconds, so
			// green and blue dip while red stays full.
			float fPer = 1 - Mathf.Sin((float)Math.PI * fDt / fEt);
			for (int j = 0; j < 6; j++)
			{
				if (bAlert[j] == false)
					continue;

				m_pRobotSprite[j].color = new Color(1, fPer, fPer);
			}
			yield return new WaitForEndOfFrame();

			fDt = Time.time - fSt;
			if (fDt > fEt)
			{
				for (int i = 0; i < 6; i++)
				{
					m_pRobotSprite[i].color = Color.white;		
				}
				fDelaySt = Time.time;
				while (Time.time - fDelaySt < 0.3f)
				{
					if (m_bBlinkIcon == false)
						break;
					yield return new WaitForEndOfFrame();
				}
				
				fDt = 0;
				fSt = Time.time;
			}
		}

		for (int i = 0; i < 6; i++)
		{
			m_pRobotSprite[i].color = Color.white;
		}
	}

	/// <summary>
	/// Runs the same pulse as _BlinkIcon on the background sprite, controlled by m_bBlinkBack.
	/// </summary>
	IEnumerator _BlinkBack()
	{
		float fDelaySt = Time.time;
		while (Time.time - fDelaySt < 0.1f)
			yield return new WaitForEndOfFrame();

		m_bBlinkBack = true;
		float fDt = 0;
		float fEt = 0.7f;
		float fSt = Time.time;

		while (m_bBlinkBack)
		{
			float fPer = 1 - Mathf.Sin((float)Math.PI * fDt / fEt);

			m_pBackGround.color = new Color(1, fPer, fPer);

			yield return new WaitForEndOfFrame();

			fDt = Time.time - fSt;
			if (fDt > fEt)
			{
				m_pBackGround.color = Color.white;
				fDelaySt = Time.time;
				while (Time.time - fDelaySt < 0.3f)
				{
					if (m_bBlinkBack == false)
						break;
					yield return new WaitForEndOfFrame();
				}

				fDt = 0;
				fSt = Time.time;
			}
		}
		m_pBackGround.color = Color.white;
	}

	/// <summary>
	/// Inclusive range test in which a zero bound is open. If iMax is 0, only iValue &gt;= iMin is
	/// checked; if iMin is 0, only iValue &lt;= iMax is checked. For example, (5, 3, 0) is true and
	/// (5, 0, 4) is false; with both bounds 0, any iValue of 0 or more passes.
	/// </summary>
	bool GetIsBetweenValue(int iValue, int iMin, int iMax)
	{
		if (iMax == 0)
		{
			if (iMin <= iValue)
				return true;
		}
		else if (iMin == 0)
		{
			if (iMax >= iValue)
				return true;
		}
		else if (iMin <= iValue &&  iMax >= iValue)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reflects only the last GameInitialize; before any call it returns true.
	/// </summary>
	public bool GetIsCanEnterColony()
	{
		return !m_bIsHasAlert;
	}
}
