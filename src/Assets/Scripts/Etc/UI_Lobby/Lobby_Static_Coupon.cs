/*
 * Runs a coupon box with three modes held in m_iBoxType. OpenBox sets the mode's widgets and plays
 * a scale-up animation, and CloseBox clears the entered code and plays the reverse. Tapping
 * Sprite_Click opens the touch keyboard, and a coroutine stores its text upper-cased and cut to 10
 * characters. In input mode, Sprite_Button sends the code and waits for the network manager, then
 * maps the server's error code to a message and reopens the box in confirm or error mode. The open
 * and close coroutines share m_bIsMessageBoxOpen and m_bIsMessageBoxScale, so a new box waits
 * until the previous one has finished closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Static_Coupon : OnClick_Parent
{
	private Transform m_pTransform_Base;
	private Transform m_pTransform_Input_Base;
	private Transform m_pTransform_Button;
	private UISprite m_pSprite_Button;
	private UILabel m_pLabel_Button;
	private UILabel m_pLabel_Context;
	private UILabel m_pLabel_Title;
	private UISprite m_pSprite_Back;
	private UISprite m_pSprite_Click;
	private Transform m_pTransform_TextBox_Base;
	private Transform m_pTransform_TextBox;
	private UILabel m_pLabel_TextBox;
	private UISprite m_pSprite_TextBox;

	private bool m_bIsInit = false;
	/// <summary>
	/// Title of input mode, kept so that error mode can reopen the input box with the same text.
	/// </summary>
	private string m_strTitle;

	/// <summary>
	/// Upper-cased keyboard text of at most 10 characters; emptied by CloseBox.
	/// </summary>
	public string m_strCouponNum;
	private UI_LobbyManager m_pLobbyManager;
	private TouchScreenKeyboard m_pKey;

	/// <summary>
	/// Set at the start of the open animation and cleared only at the end of the close animation.
	/// </summary>
	private bool m_bIsMessageBoxOpen = false;
	/// <summary>
	/// True while either animation is running; each animation waits for it to be false before
	/// starting.
	/// </summary>
	private bool m_bIsMessageBoxScale = false;

	private int m_iBoxType = 1;

	private void Initialize(){
		if(m_bIsInit){
			return;
		}

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_bIsInit = true;

		m_pTransform_Base = transform.Find("Base");
		m_pTransform_Input_Base = m_pTransform_Base.Find("Input_Base");
		m_pTransform_Button = m_pTransform_Input_Base.Find("Button");
		m_pSprite_Button = m_pTransform_Button.Find("Sprite_Button").GetComponent<UISprite>();
		m_pLabel_Button = m_pTransform_Button.Find("Label_Button").GetComponent<UILabel>();
		m_pLabel_Context = m_pTransform_Input_Base.Find("Label_Context").GetComponent<UILabel>();
		m_pLabel_Title = m_pTransform_Input_Base.Find("Label_Title").GetComponent<UILabel>();
		m_pSprite_Back = m_pTransform_Input_Base.Find("Sprite_Back").GetComponent<UISprite>();
		m_pSprite_Click = m_pTransform_Input_Base.Find("Sprite_Click").GetComponent<UISprite>();
		m_pTransform_TextBox_Base = m_pTransform_Input_Base.Find("TextBox_Base");
		m_pTransform_TextBox = m_pTransform_TextBox_Base.Find("TextBox_0");
		m_pLabel_TextBox = m_pTransform_TextBox.Find("Label_TextBox").GetComponent<UILabel>();
		m_pSprite_TextBox = m_pTransform_TextBox.Find("Sprite_TextBox").GetComponent<UISprite>();
		
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
	}

	// BoxType
	// 1. input
	// 2. Confirm
	// 3. error
	private void SetBoxType(string strMessage, int iType){
		// Any type other than 1 to 3 is stored but changes no widget.
		m_iBoxType = iType;
		
		switch(m_iBoxType){
		case 1:
			// Only input mode updates the saved title; modes 2 and 3 leave it as it was.
			m_strTitle = strMessage;

			m_pLabel_Title.gameObject.SetActive(true);
			m_pLabel_Context.gameObject.SetActive(false);
			m_pTransform_TextBox_Base.gameObject.SetActive(true);
			
			m_pLabel_Title.text = m_strTitle;
			break;
		case 2:
		case 3:
			m_pLabel_Title.gameObject.SetActive(false);
			m_pLabel_Context.gameObject.SetActive(true);
			m_pTransform_TextBox_Base.gameObject.SetActive(false);
			
			m_pLabel_Context.text = strMessage;
			break;
		}
	}

	/// <summary>
	/// Widgets change at once, while the animation in _OpenBox waits until any box still shown has
	/// closed.
	/// </summary>
	public void OpenBox(string strMessage, int iType = 1){
		Initialize();
		SetBoxType(strMessage, iType);
		StartCoroutine(_OpenBox());
	}
	
	public void CloseBox(){
		Initialize();

		// Does nothing when no box is open; otherwise the entered code is cleared before the close
		// animation.
		if(!m_bIsMessageBoxOpen){
			return;
		}

		m_strCouponNum = string.Empty;
		m_pLabel_TextBox.text = string.Empty;

		StartCoroutine(_CloseBox());
	}

	private IEnumerator _NetWorkProcess(){
		// The box closes while the request runs; the result box opened below waits in _OpenBox for
		// this close to end.
		StartCoroutine(_CloseBox());
		GameManager.Instance.ShowLoadingCicle();

		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_Static_Coupon(m_strCouponNum));
		// Polls every 0.01 s with no time limit until the network manager reports completion.
		while(!GameManager.Instance.m_pNetworkManager.m_bOK){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		GameManager.Instance.HideLoadingCicle();

		// When the reply is not received, error mode with game string 2007 is used.
		int iType = 3;
		string strResult = StringManager.GetGameString(2007, -1);
		
		if(!PacketParser.m_bRecvSuccess){
			OpenBox(strResult, iType);
		}
		else {
			// Error code 0 is the only success case: confirm mode, game string 9509 and a refresh
			// of the player's info. Codes 500 to 503 and any other code give error mode with their
			// own strings.
			switch(GameManager.Instance.m_pPacketParser.m_iErrorMessage){
			case 500:
				iType = 3;
				strResult = StringManager.GetGameString(9508, -1);
				break;
			case 501:
				iType = 3;
				strResult = StringManager.GetGameString(9506, -1);
				break;
			case 502:
				iType = 3;
				strResult = StringManager.GetGameString(9511, -1);
				break;
			case 503:
				iType = 3;
				strResult = StringManager.GetGameString(9513, -1);
				break;
			case 0:
				iType = 2;
				strResult = StringManager.GetGameString(9509, -1);
				m_pLobbyManager.RefreshMyInfo(true);
				break;
			default:
				iType = 3;
				strResult = StringManager.GetGameString(9512, -1);
				break;
			}
			
			OpenBox(strResult, iType);
		}
	}
	
	public override void OnChildClick (string ObjectName){
		if(ObjectName == "Sprite_Button"){
			switch(m_iBoxType){
			case 1:
				// Needs more than 8 characters; since input is cut to 10, only 9- or 10-character
				// codes are sent.
				if(m_strCouponNum.Length > 8){
					StartCoroutine(_NetWorkProcess());
				}
				break;
			case 2:
				// Confirm mode closes the box and then switches the lobby to the shop.
				StartCoroutine(_DestroyScene());
				break;
			case 3:
				// Error mode goes back to input mode with the saved title; OpenBox waits for this
				// close to finish.
				StartCoroutine(_CloseBox());
				OpenBox(m_strTitle, 1);
				break;
			}
		}
		else if(ObjectName == "Sprite_Click"){
			// The keyboard opens prefilled with the code entered so far.
			m_pKey = TouchScreenKeyboard.Open(m_strCouponNum, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
			StartCoroutine(_DivideCouponNum());
		}
	}

	private IEnumerator _DivideCouponNum(){
		// Checks every frame; a cancelled keyboard also ends the wait, and its text is still
		// taken.
		while(true){
			yield return null;
			if ((m_pKey.done) || (m_pKey.wasCanceled)){
				break;
			}
		}
		
		// E.g. "abcdefghijkl" is cut to "abcdefghij" and stored as "ABCDEFGHIJ".
		if(m_pKey.text.Length > 10){
			m_pKey.text = m_pKey.text.Substring(0, 10);
		}
		
		m_strCouponNum = m_pKey.text.ToUpper();
		m_pLabel_TextBox.text = m_strCouponNum;
		m_strCouponNum = m_pKey.text.ToUpper();
	}

	private IEnumerator _DestroyScene(){
		StartCoroutine(_CloseBox());

		// The lobby type changes only after the close animation has finished.
		while(m_bIsMessageBoxOpen){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Shop);
	}

	private IEnumerator _OpenBox(){
		Transform pTrans = m_pTransform_Input_Base;

		// Waits while a box is open or animating, so reopening after a close plays in order.
		while(m_bIsMessageBoxOpen || m_bIsMessageBoxScale){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		pTrans.localScale = Vector3.zero;
		pTrans.gameObject.SetActive(true);

		m_bIsMessageBoxOpen = true;
		m_bIsMessageBoxScale = true;
		
		float fDt = 0.0f;
		float fEt = 0.1f;
		
		// Scales from 0 to 1 over 0.1 s of frame time, e.g. 0.5 at 0.05 s, then snaps to exactly
		// 1.
		while(fDt < fEt){
			float fPer = fDt / fEt;
			pTrans.localScale = Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		pTrans.localScale = Vector3.one * 1.0f;
		m_bIsMessageBoxScale = false;
	}

	private IEnumerator _CloseBox(){
		Transform pTrans = m_pTransform_Input_Base;

		// Checks only the animating flag, so it can start as soon as an open animation ends.
		while(m_bIsMessageBoxScale){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		pTrans.localScale = Vector3.one;
		
		m_bIsMessageBoxScale = true;
		
		float fDt = 0.0f;
		float fEt = 0.1f;
		
		while(fDt < fEt){
			// Reverse ramp from 1 to 0 over 0.1 s; afterwards the box is hidden and both flags are
			// cleared.
			float fPer = 1.0f - fDt / fEt;
			pTrans.localScale = Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		pTrans.gameObject.SetActive(false);
		
		m_bIsMessageBoxScale = false;
		m_bIsMessageBoxOpen = false;
	}
}
