using UnityEngine;
using System.Collections;

/// <summary>
/// Scrollable message box. Call SetContext, SetStyle and any SetBoxScaleY before OpenBox, because
/// SetBox reads the label size, the style and the back box height when the box opens.
/// </summary>
public class MessageBox_Scroll : OnClick_Parent {
	private UIPanel	m_pPanel_Back;		// 메인 패널
	private UIPanel	m_pPanel_Text;		// 텍스트 패널
	private UILabel	m_pLabel_Context;	// 설명
	private UISprite m_pSprite_Scrollbar_Front;	// Scrollbar 손잡이
	private UISprite m_pSprite_Scrollbar_Back;	// Scrollbar 뒷판
	private UISprite m_pSprite_BackBox;			// 백그라운드 박스
	private Transform m_pTransform_Base;	// 메시지박스 최상위
	private Transform m_pTransform_MessageBase;	// 텍스트 타겟
	private Transform m_pTransform_Scroll_Bar;	// Scrollbar
	private Transform m_pTransform_ButtonBase;	// 닫기 버튼
	private Transform m_pTransform_TitleBase;	// 타이틀
	private UISprite m_pSprite_Button;
	private UILabel m_pLabel_Title;
	
	private float	m_fContextYOffset = 35f;// 메시지 박스 텍스트 높이보정값
	private float	m_fBoxYSize = 300f;		// 메시지 박스엔 최대 높이
	private float	m_fBoxHeight;			// 메시지 박스의 높이
	private float	m_fContextHeight;		// 메시지의 높이
	private float	m_fScrollbarHeight;		// Scrollbar의 높이	
	private float	m_fScrollbarSize;		// Scrollbar의 인식크기
	private float 	m_fScrollbarMove;		// Scrollbar의 움직임 거리
	private float	m_fContextMove;		// 텍스트 창의 위치 이동 제한치
	private float	m_fScrollbarZeroPos;	// Scrollbar의 Zero 좌표
	
	private Vector3 m_vTouchPos_Now;		// 최근 터치 위치
	private Vector3 m_vTouchPos_Prev;		// 과거 터치 위치
	
	private bool m_bNeedScrollbar;		// 스크롤바가 필요한지
	
	private bool m_bIsInit;				// 초기화완료
	private int	m_iStyle;				// 0 : 내용, 1 : 타이틀, 2 : 버튼, 3 : 둘다
	private bool m_bIsAnimate = true;
	
	private bool m_bIsMessageBoxScale;	// 애니매이션으로 메시지 박스 크기를 조절하고 있는지..
	private bool m_bIsMessageBoxOpen;	// 메시지 박스가 열려있는지.
	
	private bool m_bIsPressed;			// 지금 Scrollbar를 누르고 있는지
	
	
	// Initialize
	private void Initialize(){
		// Every public entry point calls this, so the child lookups run once, on first use,
		// whichever method comes first.
		if(m_bIsInit)return;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_pTransform_Base				= transform.Find("MessageBox_Base");
		m_pPanel_Back					= m_pTransform_Base.Find("Panel_Back").GetComponent<UIPanel>();
		m_pPanel_Text					= m_pTransform_Base.Find("Panel_Text").GetComponent<UIPanel>();
		m_pTransform_MessageBase		= m_pPanel_Text.transform.Find("MessageBase");
		m_pLabel_Context				= m_pTransform_MessageBase.Find("Label_Context").GetComponent<UILabel>();
		m_pTransform_Scroll_Bar			= m_pPanel_Back.transform.Find("Scroll_Bar");
		m_pSprite_Scrollbar_Front		= m_pTransform_Scroll_Bar.Find("Sprite_Scrollbar_Front").GetComponent<UISprite>();
		m_pSprite_Scrollbar_Back		= m_pTransform_Scroll_Bar.Find("Sprite_Scrollbar_Back").GetComponent<UISprite>();
		m_pSprite_BackBox				= m_pPanel_Back.transform.Find("Sprite_Box").GetComponent<UISprite>();
		m_pTransform_ButtonBase			= m_pPanel_Back.transform.Find("ButtonBase");
		m_pSprite_Button				= m_pTransform_ButtonBase.Find("Sprite_Button").GetComponent<UISprite>();
		m_pTransform_TitleBase			= m_pPanel_Back.transform.Find("TitleBase");
		m_pLabel_Title					= m_pTransform_TitleBase.Find("Label_Title").GetComponent<UILabel>();
		
		m_bIsInit = true;
	}
	
	// 타이틀 설정
	public void SetTitle(string strTitle){
		Initialize();
		m_pLabel_Title.text = strTitle;
	}
	
	// 내용 설정
	public void SetContext(string strContext){
		Initialize();
		m_pLabel_Context.text = strContext;
		// Marks the label dirty so its size is rebuilt from the new text before SetBox reads
		// localSize.
		m_pLabel_Context.MarkAsChanged();
	}
	
	// 메시지박스의 위치 변경
	public void SetBoxPos(Vector3 vPos){
		Initialize();
		m_pTransform_Base.localPosition = vPos;
	}
	
	// 메시지 박스의 높이 조절
	public void SetBoxScaleY(float fScaleY){
		Initialize();
		// Affects only the next OpenBox; ResetBox puts the height back to m_fBoxYSize after every
		// close.
		m_pSprite_BackBox.height = (int)fScaleY;
	}
	
	// 메시지 박스 표현 용도
	public void SetStyle(int iStyle, bool bIsAnimate = true){
		Initialize();
		m_iStyle = iStyle;
		m_bIsAnimate = bIsAnimate;
	}
	
	public bool GetIsOpen(){
		return m_bIsMessageBoxOpen;
	}
	
	// 메시지박스 열기
	public void OpenBox(){
		Initialize();
		
		SetBox();
		
		if(m_bIsAnimate){
			StartCoroutine(_OpenBox());
		}else{
			m_pTransform_Base.gameObject.SetActive(true);
			m_bIsMessageBoxOpen = true;
		}
	}
	
	// 메시지 박스 닫기
	public void CloseBox(){
		Initialize();
		
		if(m_bIsAnimate){
			StartCoroutine(_CloseBox());
		}else{
			m_pTransform_Base.gameObject.SetActive(false);
			m_bIsMessageBoxOpen = false;
			ResetBox();
		}
	}
	
	// 메시지박스 크기 설정
	private void SetBox(){
		// Example for a 300 box, offset 35 and 460 of text: track 230, thumb 230*230/460 = 115,
		// text travel 230, thumb travel 115.
		m_fBoxHeight = m_pSprite_BackBox.localSize.y;
		m_fContextHeight	= m_pLabel_Context.localSize.y;
		m_fScrollbarHeight	= m_fBoxHeight - (m_fContextYOffset*2);
		m_fScrollbarSize	= m_fScrollbarHeight;	// Scrollbar의 기본크기
		
		// 스크롤바의 전체 범위 설정
		m_pSprite_Scrollbar_Back.height = (int)m_fScrollbarHeight;
		
		// The thumb shrinks by visible/total text. Text shorter than the track gives a thumb
		// taller than the track, but the bar is hidden in that case.
		m_fScrollbarSize *= (m_fScrollbarHeight / m_fContextHeight);		// 글 크기 비례 표현
		m_pSprite_Scrollbar_Front.height = (int)m_fScrollbarSize;
		
		m_fContextMove		= m_fContextHeight - m_fScrollbarHeight;		// 텍스트가 이동할 수 있는 범위
		m_fScrollbarMove	= m_fScrollbarHeight- m_fScrollbarSize;			// 스크롤바가 이동할 수 있는 범위
		
		// A text height of 0 makes the thumb size infinite, so the thumb travel falls back to 0
		// here.
		if(float.IsInfinity(m_fScrollbarMove)){
			m_fScrollbarMove = 0.0f;
		}
		
		// 스크롤바의 위치 초기화
		Vector3 vPos = m_pSprite_Scrollbar_Front.transform.localPosition;
		// The thumb starts at the top of its travel: +57.5 in the example, moving to -57.5 at the
		// end of the text.
		vPos.y = m_fScrollbarMove * 0.5f;
		m_pSprite_Scrollbar_Front.transform.localPosition = vPos;
		
		m_fScrollbarZeroPos = m_pSprite_Scrollbar_Front.transform.localPosition.y;	// 스크롤바 비업위치 지정
		
		// 메시지의 위치 초기화
		vPos = m_pLabel_Context.transform.localPosition;
		vPos.y = 0.0f;
		m_pLabel_Context.transform.localPosition = vPos;
		
		Vector4 vClip = m_pPanel_Text.clipRange;
		// The visible text window is exactly the track height.
		vClip.w = m_fScrollbarHeight;
		m_pPanel_Text.clipRange = vClip;
		
		vPos = m_pTransform_MessageBase.localPosition;
		// The text origin sits at half the box height minus 35, which is 115 for a 300 box.
		vPos.y = (m_fBoxHeight * 0.5f) - m_fContextYOffset;
		m_pTransform_MessageBase.localPosition = vPos;
		

		// Scrolling only starts while this flag is set, which keeps m_fContextMove above 0 for the
		// divisions in the scroll coroutines.
		if(m_fContextHeight > m_fScrollbarHeight){
			m_bNeedScrollbar = true;
			m_pTransform_Scroll_Bar.gameObject.SetActive(true);
		}else{
			m_bNeedScrollbar = false;
			m_pTransform_Scroll_Bar.gameObject.SetActive(false);
		}
		
		// 스타일 적용
		
		Vector3 vAdjPos = Vector3.zero;
		float	fAdjOffset = 0;			// 조정할 높이
		float	fTitleHeight = 0.0f;
		float	fButtonHeight = 0.0f;
		
		// 타이틀의 위치는 스크롤바의 상단부, 내용 높이에 따라 변하는 값으로 조절
		vAdjPos = m_pTransform_TitleBase.localPosition;
		vAdjPos.y = (m_fScrollbarHeight * 0.5f) + 10.0f;
		m_pTransform_TitleBase.localPosition = vAdjPos;
		
		// Title and button heights each include 10 units of spacing.
		fTitleHeight = (m_pLabel_Title.relativeSize.y * m_pLabel_Title.height) + 10.0f;	// 타이틀 객체의 높이

		// 버튼의 위치는 스크롤바 하단부, 내용 높이에 따라 변하는 값으로 조정
		vAdjPos = m_pTransform_ButtonBase.localPosition;
		vAdjPos.y = -(m_fScrollbarHeight * 0.5f) - 10.0f;
		m_pTransform_ButtonBase.localPosition = vAdjPos;
		
		fButtonHeight = (m_pSprite_Button.height * m_pTransform_ButtonBase.localScale.y) + 10.0f;	// 버튼 객체의 높이
		
		// 처음엔 비활성화 상태로 표시
		m_pTransform_TitleBase.gameObject.SetActive(false);
		m_pTransform_ButtonBase.gameObject.SetActive(false);
		
		// 메시지 박스 배경 크기 할당, 하너 기본 크기는 타이틀, 버튼 크기가 들어가지 않은 크기
		float 	fBoxHeight = m_pSprite_BackBox.height;
		float 	fAdjValue = 1.0f;	// 조정값 ( 스타일에 따라 1.0f나 -1.0f 가 되고, 이 후 실제 오프셋 값을 곱해줌. '-' 값은 반대방향이라는 의미 ) 0일 때는 기본값 변경 없음을 의미
		float 	fOffsetValue = 0.0f;
		
		// Every part moves by half the added height. Style 1 moves down by half the title height
		// and style 2 moves up by half the button height. Style 3 grows at both ends and moves
		// nothing. Any other value adds nothing and leaves the title and button hidden.
		if(m_iStyle == 0){			// 내용만
			fAdjValue = 0.0f;
		}else if(m_iStyle == 1){	// 타이틀 + 내용
			fAdjValue *= (-1.0f);
			fBoxHeight += fTitleHeight;
			fOffsetValue = fTitleHeight;
			
			m_pTransform_TitleBase.gameObject.SetActive(true);
		}else if(m_iStyle == 2){	// 내용 + 버튼
			fBoxHeight += fButtonHeight;
			fOffsetValue = fButtonHeight;
		
			m_pTransform_ButtonBase.gameObject.SetActive(true);
		}else if(m_iStyle == 3){	// 타이틀 + 버튼 + 내용
			fAdjValue = 0.0f;
			fBoxHeight += (fTitleHeight + fButtonHeight);
			fOffsetValue = (fTitleHeight + fButtonHeight);
			
			m_pTransform_TitleBase.gameObject.SetActive(true);
			m_pTransform_ButtonBase.gameObject.SetActive(true);
		}
		fAdjValue *= (fOffsetValue * 0.5f);
		
		// 조정값의 절반만큼 위치 변경
		vAdjPos = m_pTransform_TitleBase.localPosition;
		vAdjPos.y = vAdjPos.y + fAdjValue;
		m_pTransform_TitleBase.localPosition = vAdjPos;
		
		vAdjPos = m_pTransform_Scroll_Bar.localPosition;
		vAdjPos.y = vAdjPos.y + fAdjValue;
		m_pTransform_Scroll_Bar.localPosition = vAdjPos;
		
		vAdjPos = m_pTransform_MessageBase.localPosition;
		vAdjPos.y = vAdjPos.y + fAdjValue;
		m_pTransform_MessageBase.localPosition = vAdjPos;
		
		vAdjPos = m_pTransform_ButtonBase.localPosition;
		vAdjPos.y = vAdjPos.y + fAdjValue;
		m_pTransform_ButtonBase.localPosition = vAdjPos;
		
		// The clip centre moves with the text so the visible window stays over it.
		vClip = m_pPanel_Text.clipRange;
		vClip.y = vClip.y + fAdjValue;
		m_pPanel_Text.clipRange = vClip;

		// This enlarged height stays until ResetBox. Without a close in between, the next SetBox
		// would read it as the base height.
		m_pSprite_BackBox.height = (int)fBoxHeight;
	}
	
	// 메시지 박스 크기 설정
	private void ResetBox(){
		// Undoes every SetBox offset so the next open starts from the base layout.
		m_pSprite_BackBox.height = (int)m_fBoxYSize;
		
		// 타이틀의 위치는 스크롤바의 상단부, 내용 높이에 따라 변하는 값으로 조절
		Vector3 vPos = m_pTransform_TitleBase.localPosition;
		vPos.y = 0.0f;
		m_pTransform_TitleBase.localPosition = vPos;
		
		vPos = m_pTransform_Scroll_Bar.localPosition;
		vPos.y = 0.0f;
		m_pTransform_Scroll_Bar.localPosition = vPos;
		
		vPos = m_pTransform_MessageBase.localPosition;
		vPos.y = 0.0f;
		m_pTransform_MessageBase.localPosition = vPos;
		
		vPos = m_pTransform_ButtonBase.localPosition;
		vPos.y = 0.0f;
		m_pTransform_ButtonBase.localPosition = vPos;
		
		Vector4 vClip = m_pPanel_Text.clipRange;
		vClip.y = 0.0f;
		m_pPanel_Text.clipRange = vClip;
		
		// Restores full scale after the close animation left it at zero; the non-animated open
		// does not set the scale itself.
		m_pTransform_Base.localScale = Vector3.one;
	}
	
	public override void OnChildClick (string ObjectName)
	{
		// Only the close button reacts; clicks on other children are ignored.
		if(ObjectName == "Sprite_Button"){
			CloseBox();	
		}
	}
	
	// 스크롤바 움직이기
	public override void OnChildPress (string ObjectName, bool bPressed)
	{
		Initialize();
		
		// A press or release on any child updates this. A release ends the drag loop and starts
		// the fling.
		m_bIsPressed = bPressed;
		
		if(m_bIsPressed && m_bNeedScrollbar){
			m_vTouchPos_Prev = Input.mousePosition;
			StartCoroutine(_MoveContext());
		}
	}
	
	// 텍스트 스크롤
	private IEnumerator _MoveContext(){
		Vector3 vTempPos = m_pLabel_Context.transform.localPosition;
		while(m_bIsPressed){
			m_vTouchPos_Now = Input.mousePosition;
			float fMoveValue = m_vTouchPos_Prev.y - m_vTouchPos_Now.y;

			vTempPos = m_pLabel_Context.transform.localPosition;
			// Dragging up gives a negative delta and moves the text up, showing later lines. The
			// result is clamped to [0, m_fContextMove].
			vTempPos.y -= fMoveValue;
			
			if(vTempPos.y < 0.0f){
				vTempPos.y = 0.0f;
			}else if(vTempPos.y > m_fContextMove){
				vTempPos.y = m_fContextMove;
			}
			m_pLabel_Context.transform.localPosition = vTempPos;
			// 비율값으로 퍼센테이지를 만듦
			float fPosPer = (m_pLabel_Context.transform.localPosition.y) / m_fContextMove;
			vTempPos = m_pSprite_Scrollbar_Front.transform.localPosition;
			vTempPos.y = m_fScrollbarZeroPos - ( m_fScrollbarMove * fPosPer );
			
			m_pSprite_Scrollbar_Front.transform.localPosition = vTempPos;
			
			m_vTouchPos_Prev = m_vTouchPos_Now;
			yield return new WaitForEndOfFrame();
		}
		
		m_bIsPressed = false;
		// Prev still holds the last drag frame's position, so the fling uses the movement between
		// that frame and the release.
		m_vTouchPos_Now = Input.mousePosition;
		StartCoroutine(_SlideScrollbar());
	}
	
	// Scrollbar 슬라이드
	private IEnumerator _SlideScrollbar(){
		// The fling is ten times that last movement. A 6-unit move up gives -60, which moves the
		// text 60 further over 1 + 60*0.001 = 1.06 s.
		float fDist = (m_vTouchPos_Prev.y - m_vTouchPos_Now.y) * 10.0f;	// 움직여야할 총 길이
		
		float fDt = 0.0f;
		float fEt = 1.0f + (Mathf.Abs(fDist) * 0.001f);	// 슬라이드 시간
		
		Vector3 vTempPos  = m_pLabel_Context.transform.localPosition;
		Vector3 vTemp = m_pLabel_Context.transform.localPosition;
		
		bool bBreak = false;
		
		// Stops at either end of the text or when a new press begins.
		while(fDt < fEt && !bBreak && !m_bIsPressed){
			vTempPos = m_pLabel_Context.transform.localPosition;
			float fPer = QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);	// 이동해야할 총 길이에서 비율에 값을 얻는 도구
			vTempPos.y = vTemp.y - (fDist * fPer);	// 텍스트의 최종 움직임
			
			if(vTempPos.y < 0.0f){
				vTempPos.y = 0.0f;
				bBreak = true;
			}else if(vTempPos.y > m_fContextMove){
				vTempPos.y = m_fContextMove;
				bBreak = true;
			}
			
			m_pLabel_Context.transform.localPosition = vTempPos;
			float fPosPer = (m_pLabel_Context.transform.localPosition.y) / m_fContextMove;
			
			vTempPos = m_pSprite_Scrollbar_Front.transform.localPosition;
			vTempPos.y = m_fScrollbarZeroPos - ( m_fScrollbarMove * fPosPer );
			
			m_pSprite_Scrollbar_Front.transform.localPosition = vTempPos;
			
			yield return new WaitForEndOfFrame();
			
			fDt += Time.deltaTime;
		}
	}
	
	// 메시지 박스를 여는 애니매이션
	private IEnumerator _OpenBox(){
		// 대기 (다른 메시지 창이 하나 닫히는 중에 또 하나의 메세지박스가 열리면, 닫히는 메세지박스가 다 닫혔을 때, 열리는 메시지 박스가 닫혀있지 않으므로 대기)
		while(m_bIsMessageBoxOpen || m_bIsMessageBoxScale){
			// Waits while a previous open or close is still running, so the two never drive the
			// flags and scale at once.
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		Transform pTrans = m_pTransform_Base;
		
		// 박스 열기
		pTrans.gameObject.SetActive(true);
		pTrans.localScale = Vector3.one;
		m_bIsMessageBoxOpen = true;
		m_bIsMessageBoxScale = true;
		
		// 박스 커지기
		float fDt = 0.0f;	// 경과 시간
		float fEt = 0.15f;	// 걸리는 시간
		// Uses scaled time, so the 0.15 s open follows Time.timeScale.
		float fSt = Time.time;
		
		while(fDt < fEt){
			float fPer = RUtil.CircularEaseIn(fDt, fEt, 0.0f, 1.0f);
			pTrans.localScale = Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fSt;
		}
		// Pins the final scale, since the loop ends before the ease reaches exactly one.
		pTrans.localScale = Vector3.one;
		m_bIsMessageBoxScale = false;
	}
	
	// 메시지 박스를 닫는 애니매이션
	private IEnumerator _CloseBox(){
		// 대기 (열리는 중에 닫으면 메시지박스가 이상해지므로 대기)
		while(m_bIsMessageBoxScale){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		Transform pTrans = m_pTransform_Base;
		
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
		pTrans.gameObject.SetActive(false);
		
		// Runs after deactivation, so the layout reset is never seen.
		ResetBox();
	}
	
	// EaseIn QuinticIn
    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {

        // (t/d)^5: starts slowly and reaches EndValue + StartValue at t = d.
        fNowTime /= fEndTime;

        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;

    }

    // EaseOut QuinticOut
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {

        // Computes (t/d - 1)^5 + 1, which is fast at first and flat near the end. It runs from 0
        // at t=0 to 1 at t=d for a 0 to 1 range.
        fNowTime /= fEndTime;
        fNowTime--;

        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;

    }
}
