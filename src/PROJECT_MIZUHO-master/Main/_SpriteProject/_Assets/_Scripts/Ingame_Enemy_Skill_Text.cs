/*
 * Shows an enemy skill name for one second and then removes itself. ShowEnemySkillText fills the
 * title and description labels, widens each backing sprite to its label width plus 20, and starts
 * a timer that hides both parts, clears the show flag and destroys the GameObject two seconds
 * later. Every public method runs Initialize first, so positions can be set before the text is
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Enemy_Skill_Text : MonoBehaviour {
	
	private Transform			m_pTransform_Base;
	
	private Transform			m_pTransform_Context_Base;			// 스킬 설명 루트
	private Transform			m_pTransform_Title_Base;			// 스킬 명칭 루트
	
	private UISprite			m_pSprite_Context;					// 스킬 설명 스프라이트
	private UISprite			m_pSprite_Title;					// 스킬 명칭 스프라이트
	
	private UILabel				m_pLabel_Context;					// 스킬 설명
	private UILabel				m_pLabel_Title;						// 스킬 명칭
	
	// Local Values
	private bool				m_bIsInit;
	private bool				m_bIsShow;							// 현재 표시중인가?
	private bool				m_bIsContextShow;					// 스킬 설명이 표시 준비가 되었는가?
	
	/// <summary>
	/// Applies the localized font before the labels are looked up; the m_bIsInit guard makes it run
	/// once.
	/// </summary>
	private void Initialize(){
	
		if(m_bIsInit) return;
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_bIsInit = true;
		
		m_pTransform_Base = transform.Find("Base");
		
		m_pTransform_Context_Base = m_pTransform_Base.Find("Context_Base");
		m_pTransform_Title_Base = m_pTransform_Base.Find("Title_Base");
		
		m_pSprite_Context = m_pTransform_Context_Base.Find("Sprite_Context").GetComponent<UISprite>();
		m_pSprite_Title = m_pTransform_Title_Base.Find("Sprite_Title").GetComponent<UISprite>();
		
		m_pLabel_Context = m_pTransform_Context_Base.Find("Label_Context").GetComponent<UILabel>();
		m_pLabel_Title = m_pTransform_Title_Base.Find("Label_Title").GetComponent<UILabel>();
	}
	
	public bool GetIsShow(){
		return m_bIsShow;
	}
	
	public void SetTitlePosition(Vector3 vPos){
		
		Initialize();
		
		m_pTransform_Title_Base.localPosition = vPos;
	}
	
	public void SetContextPosition(Vector3 vPos){
		
		Initialize();
		
		m_pTransform_Context_Base.localPosition = vPos;
	}
	
	public void ShowEnemySkillText(string strTitle, string strContext){
		
		Initialize();
		
		m_bIsShow = true;
		
		m_pLabel_Context.text = strContext;
		m_pLabel_Context.MakePixelPerfect();
		m_pLabel_Title.text = strTitle;
		m_pLabel_Title.MakePixelPerfect();
		
		// Adds 20 units of padding, so a label 180 wide gets a sprite 200 wide.
		int iWidthContext = m_pLabel_Context.width + 20;
		int iWidthTitle = m_pLabel_Title.width + 20;
		
		m_pSprite_Context.width = iWidthContext;
		m_pSprite_Title.width = iWidthTitle;
		
		StartCoroutine(_ShowEnemySkillText());
	}
	
	/// <summary>
	/// Only the title base is activated here; after one second of scaled time both bases are
	/// deactivated.
	/// </summary>
	private IEnumerator _ShowEnemySkillText(){
	
		float fDt = 0;
		float fEt = 1;
		
		m_pTransform_Title_Base.gameObject.SetActive(true);
		
		while(fDt < fEt){
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		m_pTransform_Title_Base.gameObject.SetActive(false);
		m_pTransform_Context_Base.gameObject.SetActive(false);
		
		m_bIsShow = false;
		
		StartCoroutine(_Destroy());
	}
	
	/// <summary>
	/// Waits two more seconds after hiding, then detaches from the parent and destroys the object
	/// at once.
	/// </summary>
	private IEnumerator _Destroy(){
		
		float fDt = 0;
		float fEt = 2;
		
		while(fDt < fEt){
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		transform.parent = null;
		DestroyImmediate(gameObject);
	}
}
