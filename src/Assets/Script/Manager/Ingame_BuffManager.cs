/*
 * Keeps a row of buff icons in step with flags held by the HUD manager. Each frame Update compares
 * the per-party buff list and three ship-skill flags with its copies from the previous frame,
 * creating an icon when a flag turns on and queuing its removal when one turns off. Queued icons
 * are destroyed after all flags are checked, and the remaining icons are laid out again by index.
 * GetSaveData writes active buffs as party index times 100000 plus turns left, and SetLoadData
 * restores one such entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ingame_BuffManager : MonoBehaviour 
{
	GameObject m_pGameObjectIcon;
	Transform m_pTransformIconBase;

	List<Ingame_Party_Buff> m_pListPartyBuff = new List<Ingame_Party_Buff>();
	List<Ingame_Party_Buff> m_pListPartyBuffDestroyStack = new List<Ingame_Party_Buff>();
	public List<bool> m_pListBeforePartyBuff = new List<bool>();

	bool m_bBeforeShipTypeEnhance = false;
	bool m_bBeforeShipComboEnhance = false;
	bool m_bBeforeShipNumTypeEnhance = false;
	
	Ingame_Manager m_pIngameManager;
	bool m_bIsInit = false;
	
	/// <summary>
	/// Each early return leaves m_bIsInit false, so Update retries on the next frame. The
	/// before-list starts all false, so buffs already active are picked up as changes on the first
	/// synced frame.
	/// </summary>
	void Initialize()
	{
		if (m_bIsInit)
			return;
		
		if (m_pIngameManager == null)
			RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		
		if (!m_pIngameManager.m_bInitialize)
			return;
		
		if (m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count == 0) 
			return;

		for (int i = 0; i < m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count; ++i)
			m_pListBeforePartyBuff.Add(false);

		m_pTransformIconBase = transform.Find("Buff_Icon_Base");
		m_pGameObjectIcon = Resources.Load("Prefeb/Game/Prefeb_Buff_Icon") as GameObject; 
		
		m_bIsInit = true;
	}
	
	void Update () 
	{
		if (!m_bIsInit)
		{
			Initialize();
			return;
		}

		if (m_pListBeforePartyBuff.Count > 
			m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count)
			for (int i = m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count;
			     i < m_pListBeforePartyBuff.Count; ++i)
			{
				m_pListBeforePartyBuff.RemoveAt(i);	
			}
		
		// Flags are matched by index, so any length difference between the two lists skips this
		// frame's sync.
		if (m_pListBeforePartyBuff.Count != m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count)
			return;
		
		// 파티버프 발주
		for (int i = 0; i < m_pListBeforePartyBuff.Count; ++i)
		{
			// Only a change from the stored value acts: turning on creates an icon, turning off
			// queues its removal.
			if (m_pListBeforePartyBuff[i] != m_pIngameManager.m_pHUDManager.m_listPlayerBuff[i])
			{
				m_pListBeforePartyBuff[i] = m_pIngameManager.m_pHUDManager.m_listPlayerBuff[i];
				if (m_pListBeforePartyBuff[i])
					MakeNewPartyIcon(Info.GetPartyBuffSkill(i), m_pIngameManager.m_iNowAttribute);
				else
					ADDDestroyPartyIcon(Info.GetPartyBuffSkill(i));
			}
		}

		// 함장버프 발주
		if (m_bBeforeShipTypeEnhance != m_pIngameManager.m_pHUDManager.m_bSkill_SHIP_TYPE_ENH)
		{
			// Ship type enhance passes the current attribute to its icon, while the two ship
			// attack-percent skills pass 0.
			m_bBeforeShipTypeEnhance = m_pIngameManager.m_pHUDManager.m_bSkill_SHIP_TYPE_ENH;
			if (m_bBeforeShipTypeEnhance)
				MakeNewPartyIcon(ESkill.SHIP_TYPE_ENH, m_pIngameManager.m_iNowAttribute);
			else
				ADDDestroyPartyIcon(ESkill.SHIP_TYPE_ENH);
		}

		if (m_bBeforeShipComboEnhance != m_pIngameManager.m_pHUDManager.m_bSkill_NUM_COMBO_ATK_PER)
		{
			m_bBeforeShipComboEnhance = m_pIngameManager.m_pHUDManager.m_bSkill_NUM_COMBO_ATK_PER;
			if (m_bBeforeShipComboEnhance)
				MakeNewPartyIcon(ESkill.NUM_COMBO_ATK_PER, 0);
			else
				ADDDestroyPartyIcon(ESkill.NUM_COMBO_ATK_PER);
		}

		if (m_bBeforeShipNumTypeEnhance != m_pIngameManager.m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER)
		{
			m_bBeforeShipNumTypeEnhance = m_pIngameManager.m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER;
			if (m_bBeforeShipNumTypeEnhance)
				MakeNewPartyIcon(ESkill.NUM_TYPE_ATK_PER, 0);
			else
				ADDDestroyPartyIcon(ESkill.NUM_TYPE_ATK_PER);
		}
		
		// Removals from this frame are destroyed together, so the surviving icons are laid out
		// once.
		if (m_pListPartyBuffDestroyStack.Count != 0)
			DestroyPartyBuffIcon();
	}
	
	/// <summary>
	/// Initialize is called here too, so the prefab and icon base are loaded even if this runs
	/// early. The owner is whichever unit and ship skill number the in-game manager records as the
	/// current skill user. Every icon then receives its new index, the new count, and this skill
	/// and attribute.
	/// </summary>
	void MakeNewPartyIcon(ESkill eSkill, int iAttribute = 0)
	{
		Initialize();

		GameObject pObj = Instantiate(m_pGameObjectIcon) as GameObject;
		pObj.transform.parent = m_pTransformIconBase;
		pObj.transform.localPosition = Vector3.zero;
		pObj.transform.localScale = Vector3.one;
		
		Ingame_Party_Buff pObject = pObj.GetComponent<Ingame_Party_Buff>();
		pObject.SetOwner(m_pIngameManager.m_pNowSkillUseUnit, m_pIngameManager.m_iNowShipSkillNum);
		m_pListPartyBuff.Add(pObject);
		
		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
			m_pListPartyBuff[i].SetIcon(i, m_pListPartyBuff.Count, eSkill, iAttribute);
	}
	
	/// <summary>
	/// The first icon whose skill matches is moved from the live list onto the destroy queue.
	/// </summary>
	void ADDDestroyPartyIcon(ESkill eSkill)
	{
		Ingame_Party_Buff pObject = null;
		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
		{
			if (m_pListPartyBuff[i].GetSkill() == eSkill)
			{
				pObject = m_pListPartyBuff[i];
				m_pListPartyBuff.Remove(m_pListPartyBuff[i]);
				break;
			}
		}
		m_pListPartyBuffDestroyStack.Add(pObject);
	}
	
	void DestroyPartyBuffIcon()
	{
		for (int i = 0; i < m_pListPartyBuffDestroyStack.Count; ++i)
		{
			m_pListPartyBuffDestroyStack[i].DestroyIcon();
		}
		m_pListPartyBuffDestroyStack.Clear();
		
		// Survivors are laid out again by index with ESkill.NONE and attribute 0.
		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
			m_pListPartyBuff[i].SetIcon(i, m_pListPartyBuff.Count, ESkill.NONE, 0);
	}
	
	public void FadeOutPartyBuffIcon()
	{
		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
			m_pListPartyBuff[i].FadeOutIcon();
	}
	
	/// <summary>
	/// Clearing the HUD flags makes the next Update see them turn off and queue icon removal; buffs
	/// are then cancelled on six party slots and three battleship skills.
	/// </summary>
	public void CancelAllBuff()
	{
		for (int i = 0; i < m_pIngameManager.m_pHUDManager.m_listPlayerBuff.Count; ++i)
			m_pIngameManager.m_pHUDManager.m_listPlayerBuff[i] = false;

		m_pIngameManager.m_pHUDManager.m_bSkill_SHIP_TYPE_ENH = false;
		m_pIngameManager.m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER = false;
		m_pIngameManager.m_pHUDManager.m_bSkill_NUM_COMBO_ATK_PER = false;

		// 강화 내림
		for (int i = 0; i < 6; i++)
		{
			Ingame_Party_ChildScript pObject = m_pIngameManager.m_pHUDManager.GetParty(i);
			pObject.m_pASkill.CancelBuff();
		}
		
		for (int i = 0; i < 3; ++i)
			((ASkill_BattleShip)m_pIngameManager.m_pHUDManager.m_pParty.GetBattleShip().m_pASkill).GetSkill(i).CancelBuff();
	}

	public string GetSaveData()
	{
		string strSaveData = string.Empty;

		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
		{
			if (i != 0)
				strSaveData += ";";

			int iPartyNum = m_pListPartyBuff[i].GetOwnerPartyIndex();
			int iTurnLeft = m_pListPartyBuff[i].GetOwnerSkillTurnLeft();

			if (iTurnLeft == 0)
				continue;

			// Party 2 with 3 turns left encodes as 200003.
			int iSaveNum = 	iPartyNum * 100000 +
							iTurnLeft;
			strSaveData += iSaveNum.ToString();
		}
		return strSaveData;
	}

	public void SetLoadData(string strData)
	{
		Initialize();

		if (string.IsNullOrEmpty(strData))
			return;
		
		// A string starting with a carriage return counts as no data.
		if (strData.ToCharArray()[0] == '\r')
			return;
		
		int iSaveNum;
		// A string that fails to parse leaves 0, which decodes as party 0 with 0 turns left.
		int.TryParse(strData, out iSaveNum);

		int iPartyNum = iSaveNum / 100000;
		int iTurnLeft = iSaveNum % 100000;
		int iBattleShipNum = 0;

		int iReturnValue = 0;

		Ingame_Party_ChildScript pParty = null;
		ASkill_Base pSkill = null;
		// Party numbers of 10 and up address battleship skills, so 1200005 decodes as party 12
		// with 5 turns left and selects ship skill 2; lower numbers index a party slot.
		if (iPartyNum >= 10)
		{
			iBattleShipNum = iPartyNum - 10;
			pParty = m_pIngameManager.m_pHUDManager.m_pParty.GetBattleShip();
			((ASkill_BattleShip)pParty.m_pASkill).InitShipSkill();
			pSkill = ((ASkill_BattleShip)pParty.m_pASkill).GetSkill(iBattleShipNum);
		}
		else
		{
			pParty = m_pIngameManager.m_pHUDManager.m_pParty.GetParty(iPartyNum);
			pSkill = pParty.m_pASkill;
		}
		pSkill.SetSkillOn(iTurnLeft);

		// TYPE_ENH takes the icon attribute from the party's skill record and SHIP_TYPE_ENH from
		// the skill itself; DMG_DEC turns a percentage into a fraction (25 becomes 0.25), and
		// INC_DEF sets a fixed reduction.
		switch ((ESkill)pSkill.m_tSkill.m_iSubType)
		{
		case ESkill.SHIP_TYPE_ENH:
			iReturnValue = pSkill.m_tSkill.m_iSubIndex1;
			break;
		case ESkill.TYPE_ENH:
			iReturnValue = pParty.m_tSkill.m_iSubIndex1;
			break;
			
		case ESkill.DMG_DEC:
			m_pIngameManager.m_fASkill_ReduceDamagePer = pSkill.m_tSkill.m_iSubIndex2 / 100.0f;
			break;
			
		case ESkill.INC_DEF:
			m_pIngameManager.m_fASkill_ReduceDamageFixed = pSkill.m_tSkill.m_iSubIndex2;
			break;
		}

		// The icon base and prefab are looked up directly here, the same way Initialize does.
		m_pTransformIconBase = transform.Find("Buff_Icon_Base");
		m_pGameObjectIcon = Resources.Load("Prefeb/Game/Prefeb_Buff_Icon") as GameObject; 

		GameObject pObj = Instantiate(m_pGameObjectIcon) as GameObject;
		pObj.transform.parent = m_pTransformIconBase;
		pObj.transform.localPosition = Vector3.zero;
		pObj.transform.localScale = Vector3.one;
		
		Ingame_Party_Buff pObject = pObj.GetComponent<Ingame_Party_Buff>();
		pObject.SetOwner(pParty, iBattleShipNum);
		m_pListPartyBuff.Add(pObject);
		
		// As with a new icon, every icon is given its index, the count, and the restored skill
		// type and attribute.
		for (int i = 0; i < m_pListPartyBuff.Count; ++i)
			m_pListPartyBuff[i].SetIcon(i, m_pListPartyBuff.Count, 
				                            (ESkill)pSkill.m_tSkill.m_iSubType,
			                                iReturnValue);
	}
}
