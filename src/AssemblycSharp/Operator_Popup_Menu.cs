/*
 * Shows a three-button popup for one operator and acts on the button chosen. SetMenu stores the
 * operator and builds the child references on first use. It then starts a coroutine that widens
 * the buttons to fit the labels. OnChildClick tells the buttons apart by the child names Sprite1
 * to Sprite3. Operator_Select fills in the three popup links when it initializes.
 */
using UnityEngine;
using System.Collections;

public class Operator_Popup_Menu : OnClick_Parent 
{	
	//Delegate To Parent
	public Operator_Popup_Confirm	m_pOperator_Popup_Confirm;
	public Operator_Select			m_pOperator_Select;
	public Operator_Popup_Info		m_pOperator_Info;
	
	//MyMenu
	private bool					m_bIsMine;
	/// <summary>
	/// Operator index passed to SetMenu; -1 until the first call.
	/// </summary>
	private int						m_iIndex = -1;
	/// <summary>
	/// Slot i belongs to child Btn_{i+1}, so slot order matches the Sprite1 to Sprite3 names
	/// checked in OnChildClick.
	/// </summary>
	private UILabel[]				m_pLabel_Menu = new UILabel[3];
	private UISprite[]				m_pSprite_Button = new UISprite[3];
	
	private UISprite				m_pSprite_BackGround;
	private UIPanel					m_pPanel;
	
	private UILabel					m_pLabel_Operator_Name;
	
	private Transform				m_pTransform_Base;
	
	//OperatorData
	private _TOperator				m_pOperatorData;
	
	/// <summary>
	/// Caches children by fixed path, so a missing path raises a NullReferenceException on
	/// GetComponent.
	/// </summary>
	private void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_pPanel				= GetComponent<UIPanel>();
		
		m_pTransform_Base		= transform.Find("Popup_Menu");
		
		m_pLabel_Menu[0]		= transform.Find("Popup_Menu/Btn_1/Label").GetComponent<UILabel>();
		m_pLabel_Menu[1]		= transform.Find("Popup_Menu/Btn_2/Label").GetComponent<UILabel>();
		m_pLabel_Menu[2]		= transform.Find("Popup_Menu/Btn_3/Label").GetComponent<UILabel>();
		
		for(int i=0; i<3; i++)
		{
			m_pLabel_Menu[i]	= transform.Find(string.Format("Popup_Menu/Btn_{0}/Label", i+1)).GetComponent<UILabel>();
			m_pLabel_Menu[i].text = StringManager.GetGameString((810001+i),-1);
			
			// The sprite under Btn_n is named Spriten, and that name is what arrives in
			// OnChildClick.
			m_pSprite_Button[i] = transform.Find(string.Format("Popup_Menu/Btn_{0}/Sprite{1}", i+1, i+1)).GetComponent<UISprite>();
		}
		
		m_pSprite_BackGround	= transform.Find("Popup_Menu/BackGround").GetComponent<UISprite>();
		
		m_pLabel_Operator_Name	= transform.Find("Popup_Menu/Label_Operator_Name").GetComponent<UILabel>();
	}

	public void SetMenu(int iIndex, _TOperator tOperatorData)
	{
		// A null first label means Initialize has not run yet, so the references are built lazily
		// on the first SetMenu.
		if(null == m_pLabel_Menu[0])
		{
			Initialize();
		}
		
		m_iIndex			= iIndex;
		
		// Ownership decides both the first button's text below and what that button does in
		// OnChildClick.
		m_bIsMine 			= InfoMyChar.IsHaveOperator(iIndex);
		
		m_pOperatorData		= tOperatorData;
	
		if(true == m_bIsMine)
		{
			m_pLabel_Menu[0].text 			= StringManager.GetGameString(810001,-1);
		}	
		else
		{
			m_pLabel_Menu[0].text 			= StringManager.GetGameString(810002,-1);
		}
		
		m_pLabel_Operator_Name.text			= m_pOperatorData.GetName();
	
		StartCoroutine(_SetButtonSize());
	}
	
	/// <summary>
	/// Shows the menu nearly transparent, waits a frame, then grows the button and background
	/// widths to the widest label; widths only ever grow here.
	/// </summary>
	private IEnumerator _SetButtonSize(){	
		int iWidth = m_pSprite_Button[0].width;
		
		bool bChange = false;
		
		m_pPanel.alpha = 0.001f;
		
		m_pTransform_Base.gameObject.SetActive(true);
		
		// The label widths are read only after this wait, so they are measured once the new text
		// has had a frame to update.
		yield return new WaitForEndOfFrame();
		
		for(int i=0; i<3; i++)
		{
			if(iWidth < m_pLabel_Menu[i].width)
			{
				iWidth = m_pLabel_Menu[i].width;
				bChange = true;
			}
		}
		
		if(iWidth < m_pLabel_Operator_Name.width)
		{
			iWidth = m_pLabel_Operator_Name.width;
			bChange = true;
		}
		
		if(true == bChange)
		{
			for(int i=0; i<3; i++)
			{
				// Example: the widest label is 100 and the button sprites are narrower, so the
				// buttons become 120 and the background 140.
				m_pSprite_Button[i].width = iWidth+(int)((float)iWidth*0.2f);
			}
			m_pSprite_BackGround.width = iWidth+(int)((float)iWidth*0.4f);
		}
		
		m_pPanel.alpha = 1.0f;
	}
	
	//Select
	override public void OnChildClick (string ObjectName)
	{
		if("Sprite1" == ObjectName){
			GameManager.Instance.m_pSoundManager.PlayButtonClick();
			// An owned operator becomes the captain straight away; an unowned one goes to the
			// confirm popup with the same index and data.
			if(true == m_bIsMine)
			{
				InfoMyChar.SetSelectCaptine(m_iIndex);
				m_pOperator_Select.SetSelect();
				InfoMyChar.RefreshLevel();
				
				m_pTransform_Base.gameObject.SetActive(false);
			}
			else
			{
				m_pTransform_Base.gameObject.SetActive(false);
				m_pOperator_Popup_Confirm.SetConfirm(m_iIndex, m_pOperatorData);
				m_pOperator_Popup_Confirm.gameObject.SetActive(true);
			}
		}
		//Info
		else if("Sprite2" == ObjectName){
			GameManager.Instance.m_pSoundManager.PlayButtonClick();
			
			m_pOperator_Info.ShowPopup(m_iIndex);
			
			// The portrait row is moved aside while info is shown, and
			// Operator_Select.SetIsShowPotrait(true) brings it back.
			m_pOperator_Select.SetIsShowPotrait(false);
			
			m_pTransform_Base.gameObject.SetActive(false);
		}
		//Cancel
		else if("Sprite3" == ObjectName){
			GameManager.Instance.m_pSoundManager.PlayButtonBack();
			m_pTransform_Base.gameObject.SetActive(false);
		}
	}
}
