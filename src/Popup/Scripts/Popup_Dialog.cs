/*
 * Shows a confirmation dialog with a title, text, an OK button and an optional Cancel button, and
 * lets the caller poll for the answer. OpenBox fills the labels, clears the result and starts a
 * pop-in animation; any child click records whether it was OK and starts the pop-out, after which
 * GetIsOpen turns false and GetResult holds the choice. DestroyBox waits for the dialog base to go
 * inactive before destroying the whole object. Two flags, open and scaling, keep the open and
 * close animations from overlapping.
 */
using UnityEngine;
using System.Collections;

public class Popup_Dialog : OnClick_Parent {
	private Transform	m_pTransform_Dialog_Base;
	private UIPanel		m_pPanel_Dialog;

	private Transform	m_pTransform_Button_OK;
	private UILabel		m_pLabel_OK;
	private Transform	m_pTransform_Button_Cancel;
	private UISprite		m_pSprite_Cancel;
	private UILabel		m_pLabel_Cancel;
	
	private UISprite		m_pSprite_Back;
	private Transform	m_pTransform_Text_Context;
	private UILabel		m_pLabel_Context;
	private Transform	m_pTransform_Text_Title;
	private UILabel		m_pLabel_Title;
	
	private bool		m_bIsInit;
	
	private bool		m_bIsMessageBoxOpen;			// 메시지 박스가 열려있는지.
	private bool		m_bIsMessageBoxScale;		// 애니매이션으로 메시지 박스 크기를 조절하고 있는지..
	
	/// <summary>
	/// False means Cancel, or no OK click since the last OpenBox; only a click on Sprite_OK sets it
	/// true.
	/// </summary>
	private bool		m_bResult = false;
		
	// 초기화
	private void Initialize( ){
		if(m_bIsInit)return;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_bIsInit = true;
		
		m_pPanel_Dialog			= transform.Find("UI_Root/Camera/Anchor/Dialog/Panel_Dialog").GetComponent<UIPanel>();
		m_pTransform_Dialog_Base= m_pPanel_Dialog.transform.Find("Dialog_Base");

		m_pTransform_Button_OK	= m_pTransform_Dialog_Base.Find("Button_OK");
		m_pLabel_OK				= m_pTransform_Button_OK.Find("Label_OK").GetComponent<UILabel>();
		m_pTransform_Button_Cancel = m_pTransform_Dialog_Base.Find("Button_Cancel");
		m_pSprite_Cancel = m_pTransform_Button_Cancel.Find("Sprite_Cancel").GetComponent<UISprite>();
		m_pLabel_Cancel			= m_pTransform_Button_Cancel.Find("Label_Cancel").GetComponent<UILabel>();

		m_pSprite_Back			= m_pTransform_Dialog_Base.Find("Sprite_Back").GetComponent<UISprite>();
		m_pTransform_Text_Context = m_pTransform_Dialog_Base.Find("Text_Context");
		m_pLabel_Context		= m_pTransform_Text_Context.Find("Label_Context").GetComponent<UILabel>();
		m_pTransform_Text_Title	= m_pTransform_Dialog_Base.Find("Text_Title");
		m_pLabel_Title			= m_pTransform_Text_Title.Find("Label_Title").GetComponent<UILabel>();
	}
	
	// 메시지박스 열기
	public void OpenBox(){
		Initialize();
		
		// Reset here so a result from a previous showing does not carry into this one.
		m_bResult = false;
		StartCoroutine(_OpenBox());
	}
	
	// 메시지박스 열기 : 상세 인자 입력
	public void OpenBox(string strTitle, string strContext, string strOK, string strCancel){
		Initialize();
		
		m_pLabel_Title.text = strTitle;
		m_pLabel_Context.text = strContext;
		m_pLabel_OK.text = strOK;
		m_pLabel_Cancel.text = strCancel;
		
		OpenBox();
	}
	
	// 메시지 박스 닫기
	public void CloseBox(){
		StartCoroutine(_CloseBox());
	}
	
	public bool GetIsOpen(){
		return m_bIsMessageBoxOpen;
	}
	
	// 결과값 받아오기
	// false : 취소
	// true : 승인
	public bool GetResult(){
		return m_bResult;
	}
	
	// 제거
	public void DestroyBox(){
		StartCoroutine(_DestroyBox());
	}
	
	// 확인 창 제거
	private IEnumerator _DestroyBox(){		
		// Polls every 0.01 seconds until the close animation deactivates the dialog base, so the
		// pop-out is seen before the object goes.
		while(m_pTransform_Dialog_Base.gameObject.activeSelf){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	
		DestroyImmediate(gameObject);
	}
	
	public override void OnChildClick (string ObjectName)
	{
		if(ObjectName == "Sprite_OK"){
			m_bResult = true;
		}
		// Every click closes the dialog, whatever its name; m_bResult stays false for anything but
		// Sprite_OK.
		StartCoroutine(_CloseBox());
	}
	
	// 메시지 박스를 여는 애니매이션
	private IEnumerator _OpenBox(){
		// Cancel 버튼 사용 여부에 따른 위치 조정
		if(m_pLabel_Cancel.text == string.Empty){
			// With an empty Cancel label, OK is centred at x = 0 and the Cancel sprite and label
			// are hidden.
			Vector3 vPos = m_pTransform_Button_OK.localPosition;
			vPos.x = 0.0f;
			m_pTransform_Button_OK.localPosition = vPos;
			
			m_pSprite_Cancel.gameObject.SetActive(false);
			m_pLabel_Cancel.gameObject.SetActive(false);
		}else{
			// Otherwise OK moves to x = -100 to sit beside the shown Cancel button.
			Vector3 vPos = m_pTransform_Button_OK.localPosition;
			vPos.x = -100.0f;
			m_pTransform_Button_OK.localPosition = vPos;
			
			m_pSprite_Cancel.gameObject.SetActive(true);
			m_pLabel_Cancel.gameObject.SetActive(true);			
		}
	
		
		Transform pTrans = m_pTransform_Dialog_Base;
		
		// 대기 (다른 메시지 창이 하나 닫히는 중에 또 하나의 메세지박스가 열리면, 닫히는 메세지박스가 다 닫혔을 때, 열리는 메시지 박스가 닫혀있지 않으므로 대기)
		while(m_bIsMessageBoxOpen || m_bIsMessageBoxScale){
			// Waits while a previous showing is still open or animating, so a new open does not
			// start before a running close finishes.
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		// 박스 열기
		pTrans.localScale = Vector3.zero;
		pTrans.gameObject.SetActive(true);
		m_bIsMessageBoxOpen = true;
		m_bIsMessageBoxScale = true;
		
		// 박스 커지기
		float fDt = 0.0f;	// 경과 시간
		float fEt = 0.15f;	// 걸리는 시간
		// Progress uses Time.time since the start, not summed frame times; the scale is then
		// forced to exactly one because the last eased step falls short of it.
		float fSt = Time.time;
		
		while(fDt < fEt){
			float fPer = RUtil.CircularEaseIn(fDt, fEt, 0.0f, 1.0f);
			pTrans.localScale = Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fSt;
		}
		pTrans.localScale = Vector3.one;
		m_bIsMessageBoxScale = false;
	}
	
	// 메시지 박스를 닫는 애니매이션
	private IEnumerator _CloseBox(){
		Transform pTrans = m_pTransform_Dialog_Base;
		
		// 대기 (열리는 중에 닫으면 메시지박스가 이상해지므로 대기)
		while(m_bIsMessageBoxScale){
			// Waits out a running open animation so the two do not fight over the scale.
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		// 박스 닫기
		pTrans.localScale = Vector3.one;
		m_bIsMessageBoxScale = true;
		
		// 박스 작아지기
		float fDt = 0.0f;	// 경과 시간
		float fEt = 0.15f;	// 걸리는 시간
		float fSt = Time.time;

		while(fDt < fEt){
			float fPer = RUtil.CircularEaseIn(fDt, fEt, 0.0f, 1.0f);
			pTrans.localScale = Vector3.one * (1.0f - fPer);
						
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fSt;
		}
		
		pTrans.localScale = Vector3.zero;
		m_bIsMessageBoxScale = false;
		
		// 박스 닫기
		m_bIsMessageBoxOpen = false;
		// Deactivating the base ends the wait in _DestroyBox.
		pTrans.gameObject.SetActive(false);
	}
}
