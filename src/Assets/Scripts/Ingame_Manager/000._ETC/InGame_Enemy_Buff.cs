/*
 * Keeps a column of buff icons beside one enemy in step with the HUD manager's list of enemy buff
 * flags. Each frame, Update compares those flags with a local copy. A flag turning on creates an
 * icon, unless the owner is buff-proof; then the flag is cleared and a proof effect plays. A flag
 * turning off queues that skill's icon for removal. After the scan, queued icons are destroyed and
 * the rest are relaid out.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGame_Enemy_Buff : MonoBehaviour
{
	GameObject							m_pGameObjectIcon;
	List<InGame_Enemy_Buff_Icon>		m_pListEnemyBuffIcon	= new List<InGame_Enemy_Buff_Icon>();
	List<InGame_Enemy_Buff_Icon>		m_pListDestroyStack		= new List<InGame_Enemy_Buff_Icon>();
	/// <summary>
	/// Holds the last seen value of each HUD buff flag, in the same index order.
	/// Info.GetEnemyBuffSkill maps each index to its skill.
	/// </summary>
	List<bool>							m_pListBeforeEnemyBuff	= new List<bool>();

	public float						m_fEnemyWidth;

	public InGame_Unit					m_pBuffOwner;
	public Ingame_Party_ChildScript		m_pDEF_DEC_Owner;
	Ingame_Manager						m_pIngameManager;
	bool								m_bIsInit;
	

	void Initialize()
	{
		if( m_bIsInit ) {
			return;
		}

		// Manager 가져오기
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

		// The snapshot length is fixed here, and Update compares only that many flags.
		for(int i = 0; i < m_pIngameManager.m_pHUDManager.m_listEnemyBuff.Count; i++) {
			m_pListBeforeEnemyBuff.Add(false);
		}
		m_pGameObjectIcon	= Resources.Load( "Prefeb/Game/Prefeb_Enemy_Buff") as GameObject;
		m_bIsInit			= true;
	}

	void Update()
	{
		Initialize();

		if( (gameObject.activeSelf == true) && (m_pBuffOwner.IsDead() == false ) ) {

			for(int i = 0; i < m_pListBeforeEnemyBuff.Count; i++) {
				if(m_pListBeforeEnemyBuff[i] != m_pIngameManager.m_pHUDManager.m_listEnemyBuff[i]) {
					m_pListBeforeEnemyBuff[i] = m_pIngameManager.m_pHUDManager.m_listEnemyBuff[i];
					if( m_pListBeforeEnemyBuff[i] == true ) {
						if( m_pBuffOwner.m_bBuffProof == false ) {
							MakeNewIcon(
								Info.GetEnemyBuffSkill(i)
							);
						}
						else {
							// BuffProofEffect
							m_pIngameManager.m_pHUDManager.m_listEnemyBuff[i]	= false;
							m_pListBeforeEnemyBuff[i]							= false;
							m_pBuffOwner.BuffProofEffect();
						}
					}
					else {
						ADDDestroyIcon(
							Info.GetEnemyBuffSkill(i)
						);
					}
				}
			}
			if( m_pListDestroyStack.Count != 0 ) {
				DestroyIcon();
			}
		}
	}

	void MakeNewIcon(ESkill eSkill)
	{
		Initialize();

		GameObject			m_pObject		= (GameObject)Instantiate(m_pGameObjectIcon);
		m_pObject.transform.parent			= transform;
		m_pObject.transform.localPosition	= Vector3.zero;
		m_pObject.transform.localScale		= Vector3.one;
		InGame_Enemy_Buff_Icon pIcon		= m_pObject.GetComponent<InGame_Enemy_Buff_Icon>();
		pIcon.m_fEnemyWidth					= m_fEnemyWidth;
		// A DEF_DEC icon keeps the first unit that applied it as its owner. Other skills take
		// whichever unit is using a skill now.
		if( eSkill == ESkill.DEF_DEC ) {
			if( m_pDEF_DEC_Owner == null ) {
				m_pDEF_DEC_Owner	= m_pIngameManager.m_pNowSkillUseUnit;
			}
			pIcon.SetOwner			(m_pDEF_DEC_Owner);
		}
		else {
			pIcon.SetOwner			(m_pIngameManager.m_pNowSkillUseUnit);
		}
		pIcon.SetDepth				(m_pBuffOwner.GetRobotSpriteDepth());

		m_pListEnemyBuffIcon.Add(pIcon);
		// Every icon is given its new index and the new count. Icons that were already placed
		// ignore the skill argument and only slide to their new slot.
		for(int i = 0; i < m_pListEnemyBuffIcon.Count; i++) {
			m_pListEnemyBuffIcon[i].SetIcon(i, m_pListEnemyBuffIcon.Count, eSkill);
		}
	}

	void ADDDestroyIcon(ESkill eSkill)
	{
		InGame_Enemy_Buff_Icon pDestroyIcon = null;
		for(int i = 0; i < m_pListEnemyBuffIcon.Count; i++) {
			if( m_pListEnemyBuffIcon[i].GetSkill() == eSkill ) {
				pDestroyIcon	= m_pListEnemyBuffIcon[i];
				m_pListEnemyBuffIcon.Remove(m_pListEnemyBuffIcon[i]);
				break;
			}
		}
		m_pListDestroyStack.Add(pDestroyIcon);
	}

	void DestroyIcon()
	{
		for(int i = 0; i < m_pListDestroyStack.Count; i++) {
			m_pListDestroyStack[i].DestroyIcon();
		}
		m_pListDestroyStack.Clear();

		for(int i = 0; i < m_pListEnemyBuffIcon.Count; i++) {
			m_pListEnemyBuffIcon[i].SetIcon(i, m_pListEnemyBuffIcon.Count, ESkill.NONE);
		}
	}

	public void FadeOutIcon()
	{
		for(int i = 0; i < m_pListEnemyBuffIcon.Count; i++) {
			m_pListEnemyBuffIcon[i].FadeOutIcon();
		}
	}

	/// <summary>
	/// Clearing the shared HUD flags lets Update see them turn off on its next pass and queue the
	/// matching icons for removal.
	/// </summary>
	public void CancelAllBuff()
	{
		for(int i = 0; i < m_pIngameManager.m_pHUDManager.m_listEnemyBuff.Count; i++) {
			m_pIngameManager.m_pHUDManager.m_listEnemyBuff[i] = false;
		}
	}
}
