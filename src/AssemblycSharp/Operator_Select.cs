/*
 * Runs the operator selection screen, which slides in and out of the lobby. Initialize builds one
 * portrait prefab per operator in a horizontal row. It keys that portrait's label and sprite
 * references by operator index and links the three popups to this object and to each other.
 * SetSelect repaints the row from the player's owned operators and current captain. A click opens
 * the menu popup only when no slide or popup is active, and holding a press for 0.6 seconds opens
 * the info popup. Every public entry point initializes lazily.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Operator_Select : MonoBehaviour {
	//Basis
	private	UIPanel	m_pPanel_Operator_Select;
	private Transform m_pOperator_Potrait_Anchor;
	private UIPanel m_Panel_Popup_Confirm;
	private UIPanel	m_Panel_Popup_Menu;
	private UIPanel m_Panel_Popup_Info;
	private Transform m_Transform_PopupBase;

	//////////////////////////////////////////////////
	//Child
	//////////////////////////////////////////////////
	private Operator_Popup_Menu			m_pOperator_Popup_Menu;
	private Operator_Popup_Confirm		m_pOperator_Popup_Confirm;
	private Operator_Popup_Info			m_pOperator_Popup_Info;
	///////////////////////////////////////////////////
	
	private int							m_iSelectIndex				= -1;
	private int							m_iSelectIndex_Before		= -1;
	
	/// <summary>
	/// True while a slide animation runs; OnClick ignores clicks until it clears.
	/// </summary>
	private bool 						m_bIsOpenAction;
	
	/// <summary>
	/// Set by OnPress and cleared by OnRelease or by OnPressCheck once the long press fires; it
	/// keeps the OnPressCheck loop alive.
	/// </summary>
	private bool						m_bPress;
	
	private int							m_iIndex;
	
	/// <summary>
	/// Anchor position saved when the row is hidden; it stays Vector3.zero until the first hide.
	/// </summary>
	private Vector3						m_vPotrait_Anchor_Pos;
	
	//Potrait
	private float						m_fFirstXPosition			= 80.0f;
	/// <summary>
	/// Portrait x is first position plus offset times row position, so the third portrait (row
	/// position 2) sits at 80 + 280 = 360.
	/// </summary>
	private float						m_fDispositionOffset		= 140.0f;
	
	/// <summary>
	/// All five dictionaries are keyed by the operator's m_iIndex, not by row position.
	/// </summary>
	private Dictionary<int,GameObject>	m_pOperator_Selected_Sprite = new Dictionary<int, GameObject>();
	private Dictionary<int,UISprite>	m_pOperator_Portrait		= new Dictionary<int, UISprite>();
	private Dictionary<int,UISprite>	m_pOperator_GemStone		= new Dictionary<int, UISprite>();
	private Dictionary<int,UILabel>		m_pOperator_Price			= new Dictionary<int, UILabel>();
	private Dictionary<int,UILabel>		m_pOperator_Using			= new Dictionary<int, UILabel>();
	
	private UI_LobbyManager				m_pLobbyManager;
	
	private bool						m_bInitialize;
	/// <summary>
	/// Makes CloseScene act once until HideScene resets it.
	/// </summary>
	public bool 						m_bSceneClosing;
	
	private void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		// Starts at x 800, which is also where CloseSceneAction ends.
		this.transform.localPosition 		= new Vector3(800,0,0);

		RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);

		// The children and the portrait row are built only while the panel reference is null, so a
		// second Initialize skips this block.
		if(null == m_pPanel_Operator_Select)
		{
			m_pPanel_Operator_Select	= transform.Find("Panel_Operator_Select").GetComponent<UIPanel>();
			m_Panel_Popup_Confirm		= transform.Find("Panel_Popup_Confirm").GetComponent<UIPanel>();
			m_Panel_Popup_Menu			= transform.Find("Panel_Popup_Menu").GetComponent<UIPanel>();
			m_Transform_PopupBase		= m_Panel_Popup_Menu.transform.Find("Popup_Menu");
			m_Panel_Popup_Info			= transform.Find("Panel_Popup_Info").GetComponent<UIPanel>();

			m_pOperator_Popup_Menu		= m_Panel_Popup_Menu.GetComponent("Operator_Popup_Menu") as Operator_Popup_Menu;
			m_pOperator_Popup_Confirm	= m_Panel_Popup_Confirm.GetComponent("Operator_Popup_Confirm") as Operator_Popup_Confirm;
			m_pOperator_Popup_Info		= m_Panel_Popup_Info.GetComponent("Operator_Popup_Info") as Operator_Popup_Info;
			// Each popup gets a link back to this screen, and the menu and confirm popups also get
			// links to each other.
			m_pOperator_Popup_Menu.m_pOperator_Select = m_pOperator_Popup_Confirm.m_pOperator_Select = m_pOperator_Popup_Info.m_pOperator_Select = this;
			m_pOperator_Popup_Menu.m_pOperator_Popup_Confirm	= m_pOperator_Popup_Confirm;
			m_pOperator_Popup_Menu.m_pOperator_Info			= m_pOperator_Popup_Info;
			m_pOperator_Popup_Confirm.m_pOperator_Popup_Menu	= m_pOperator_Popup_Menu;
			m_pOperator_Potrait_Anchor	= transform.Find("Panel_Operator_Select/Operator_Portrait_Anchor");

			m_iSelectIndex_Before		= InfoMyChar.GetSelectCaptine();
				
			Dictionary<int, _TOperator> _OperatorDictionary = Info_Operator_Manager.GetOperatorDictionary();

			int iIndex = 0;
			foreach (_TOperator tOperator in _OperatorDictionary.Values)
			{
				GameObject pPrefeb = Resources.Load("Prefeb/Lobby/Operator_Portrait") as GameObject;
				GameObject pObject = Object.Instantiate(pPrefeb) as GameObject;
				
				pObject.transform.parent		= m_pOperator_Potrait_Anchor;
				pObject.transform.localScale	= Vector3.one;
				
				// All portraits share the y position -330.
				pObject.transform.localPosition = new Vector3(m_fFirstXPosition + m_fDispositionOffset*iIndex, -330.0f, 0.0f);
				
				//Potrait
				UISprite pPotrait = pObject.transform.Find("Sprite_Operator").GetComponent<UISprite>();

				UIAtlas atlas;
				if(RUtil.GetAtlas("Operator/" + tOperator.m_strAtlas_Select, out atlas))
				{
					pPotrait.atlas			= atlas;
					pPotrait.spriteName		= tOperator.m_strSprite_Select;
				}
				
				// Every portrait starts dark; SetSelect turns the owned ones white.
				pPotrait.color				= new Color(0.15f, 0.15f, 0.15f, 1.0f);
				
				// Dictionary.Add throws if two operators share an m_iIndex.
				m_pOperator_Portrait.Add(tOperator.m_iIndex, pPotrait);
				//Gemstone
				UISprite pGem	= pObject.transform.Find("Sprite_Gem").GetComponent<UISprite>();
				
				m_pOperator_GemStone.Add(tOperator.m_iIndex, pGem);
				
				Operator_Portrait script = pObject.GetComponent("Operator_Portrait") as Operator_Portrait;
				script.Set(tOperator.m_iIndex);
				
				//Price
				UILabel pPrice = pObject.transform.Find("Label_Price").GetComponent<UILabel>();
				
				pPrice.text = string.Format("{0}",tOperator.m_iPrice);
				
				m_pOperator_Price.Add(tOperator.m_iIndex, pPrice);
				
				UILabel pUsing = pObject.transform.Find("Label_Using").GetComponent<UILabel>();
				
				pUsing.text = StringManager.GetGameString(810006,-1);
				pUsing.gameObject.SetActive(false);
				
				m_pOperator_Using.Add(tOperator.m_iIndex, pUsing);
				
				GameObject pSelected = pObject.transform.Find("Sprite_Operator_Selected").gameObject;
				m_pOperator_Selected_Sprite.Add(tOperator.m_iIndex, pSelected);
				
				++iIndex;
			}
			// SetSelect re-enters Initialize because the flag is still false; this time the cached
			// panel skips the block, so the call only sets the flag.
			SetSelect();
		}
		m_bInitialize = true;
	}
	
	/// <summary>
	/// Hiding saves the anchor position and moves the row to x 360; showing restores the last saved
	/// position.
	/// </summary>
	public void SetIsShowPotrait(bool bIsShow)
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		if(true == bIsShow)
		{
			m_pOperator_Potrait_Anchor.localPosition = m_vPotrait_Anchor_Pos;
		}
		else
		{
			m_vPotrait_Anchor_Pos = m_pOperator_Potrait_Anchor.localPosition;
			
			Vector3 vPos = m_pOperator_Potrait_Anchor.localPosition;
			
			vPos.x = 360.0f;
			
			m_pOperator_Potrait_Anchor.localPosition = vPos;
		}
	}
	
	public void SetSelect()
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		// Only the current captain shows the selected marker.
		foreach(int iKey in m_pOperator_Selected_Sprite.Keys)
		{
			GameObject pObject = m_pOperator_Selected_Sprite[iKey];

			if(iKey == InfoMyChar.GetSelectCaptine())
			{
				pObject.SetActive(true);
			}
			else
			{
				pObject.SetActive(false);
			}
		}
		
		//°ř˝^µéŔş ŔĚŔü »óĹÂŔÇ »ö»óŔ¸·Î şˇ˝ÄÇŃ´Ů.
		for(int i=0; i<InfoMyChar.GetOperatorCount(); i++)
		{
			// For each owned operator: white portrait, price and gem hidden, and the ownership
			// label shown.
			int iOperatorIndex = InfoMyChar.GetOperator(i);
			
			m_pOperator_Portrait[iOperatorIndex].color		= Color.white;
			m_pOperator_Price[iOperatorIndex].gameObject.SetActive(false);
			
			m_pOperator_Using[iOperatorIndex].text			= StringManager.GetGameString(810005, -1);
			m_pOperator_Using[iOperatorIndex].gameObject.SetActive(true);
			
			m_pOperator_GemStone[iOperatorIndex].gameObject.SetActive(false);
		}
		
		//°ř˝^µé ÁßżˇĽ­ »ç¶óÁř ľŕŔÔ»çŔÇ »ö»óŔ» şÎĂ˘˝ĂĹ˛´Ů.
		m_pOperator_Price[InfoMyChar.GetSelectCaptine()].gameObject.SetActive(false);
		m_pOperator_Using[InfoMyChar.GetSelectCaptine()].text			= StringManager.GetGameString(810006,-1);
		m_pOperator_Using[InfoMyChar.GetSelectCaptine()].gameObject.SetActive(true);
		
		m_pLobbyManager.m_pLobby_MyInfo.RefreshPortrait();
	}
	
	/////////////////////////////////////////////////////////////
	
	public void OpenScene()
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		// Blocks clicks until OpenSceneAction finishes; any popup left open is hidden first.
		m_bIsOpenAction				= true;

		m_Transform_PopupBase.gameObject.SetActive(false);
		m_Panel_Popup_Confirm.gameObject.SetActive(false);
		m_Panel_Popup_Info.gameObject.SetActive(false);
		StartCoroutine(OpenSceneAction());
	}
	public void CloseScene()
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		if(false == m_bSceneClosing)
		{
			m_bSceneClosing = true;
			m_pLobbyManager.m_pLobby_MyInfo.ActiveButton(true);
			// Clears the lobby buttons and hands this screen to GameManager; the slide-out itself
			// runs in HideScene.
			GameManager.Instance.SetOperator(this);
		}
	}
	public void HideScene(bool bSuccess)
	{	
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		// Clears the closing flag so the next CloseScene acts again; bSuccess is not read.
		StartCoroutine(CloseSceneAction());
		
		m_bSceneClosing		= false;
	}
	
	/// <summary>
	/// Moves from x 500 toward 0 in steps of 50 while adding 0.1 alpha per step, so 10 steps reach
	/// x 0 and alpha 1.0.
	/// </summary>
	IEnumerator OpenSceneAction()
	{
		Vector3 vOriginalPos = Vector3.zero;
		
		transform.localPosition = new Vector3(500.0f, transform.localPosition.y, transform.localPosition.z);
		
		m_pPanel_Operator_Select.alpha	= 0.0f;
		
		while(transform.localPosition.x > vOriginalPos.x)
		{
			Vector3 vTemp = transform.localPosition;
			vTemp.x-= 50;
			transform.localPosition = vTemp;
			
			m_pPanel_Operator_Select.alpha += 0.1f;
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
		}
		
		transform.localPosition = vOriginalPos;
		m_bIsOpenAction = false;
	}
	/// <summary>
	/// Moves toward x 800 in steps of 50 while lowering alpha by 0.1 per step; starting from 0,
	/// that takes 16 steps.
	/// </summary>
	IEnumerator CloseSceneAction()
	{
		m_bIsOpenAction							= true;
		
		m_Panel_Popup_Info.gameObject.SetActive(false);
		m_Panel_Popup_Confirm.gameObject.SetActive(false);
		m_Transform_PopupBase.gameObject.SetActive(false);
		
		Vector3 vOriginalPos 					= new Vector3(800.0f, transform.localPosition.y, transform.localPosition.z);
		
		m_pPanel_Operator_Select.alpha			= 1.0f;
		
		while(transform.localPosition.x < vOriginalPos.x)
		{
			Vector3 vTemp = transform.localPosition;
			vTemp.x += 50.0f;
			transform.localPosition = vTemp;
			
			m_pPanel_Operator_Select.alpha -= 0.1f;
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
		}
		
		transform.localPosition = vOriginalPos;
		m_bIsOpenAction = false;
	}
	
	//¸ÖĆĽĹÍÄˇ żÜżˇ ¸»ŔĚ ľř±â ¶§ą®żˇ ,
	//Bad Recognization
	IEnumerator OnPressCheck()
	{
		float fDt = 0.0f;
		
		while(true == m_bPress)
		{
			if(fDt > 0.6f)
			{
				m_bPress = false;
				
				//Press żěÂřŔĚ ˝ÇĆĐÇŃ °ć¿ěżˇ´Â Ľ±ĹĂÇŇ Ľö ľř´Ů.
				if(Color.black.Equals(m_pOperator_Selected_Sprite[m_iIndex].transform.parent.Find("Sprite_Operator").GetComponent<UISprite>().color))
				{
					yield break;
				}
					
				GameManager.Instance.m_pSoundManager.PlayButtonClick();

				m_pOperator_Popup_Info.ShowPopup( m_iIndex );
				
				SetIsShowPotrait(false);
			}
			
			yield return new WaitForEndOfFrame();
			
			fDt += Time.deltaTime;
		}
	}
	
	void OnClick(int iIndex)
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
		
		m_iIndex	= iIndex;
		// A click counts only when no slide runs and the menu, confirm and info popups are all
		// hidden.
		if(false == m_bIsOpenAction && 
			false == m_Transform_PopupBase.gameObject.activeInHierarchy && 
			false == m_Panel_Popup_Confirm.gameObject.activeInHierarchy && 
			false == m_Panel_Popup_Info.gameObject.activeInHierarchy)
		{
			GameManager.Instance.m_pSoundManager.PlayButtonClick();

			// The click sound has already played, but a portrait colored exactly black opens no
			// menu.
			if(Color.black.Equals(m_pOperator_Selected_Sprite[iIndex].transform.parent.Find("Sprite_Operator").GetComponent<UISprite>().color))
			{
				//Disable
				return;
			}
			m_pOperator_Popup_Menu.SetMenu(iIndex, Info_Operator_Manager.GetOperatorData(iIndex));
		}
	}
	
	public void HideInfo()
	{
		if(null != m_pOperator_Popup_Info)
		{
			// Hands the info popup the child name "Click" through its own click handler.
			m_pOperator_Popup_Info.OnChildClick("Click");
		}
	}
	
	void OnPress(int iIndex)
	{
		m_iIndex	= iIndex;
		m_bPress	= true;
		// Each press starts a new checker, and OnRelease ends it at its next frame.
		StartCoroutine(OnPressCheck());
	}
	void OnRelease(int iIndex)
	{
		m_iIndex = iIndex;
		m_bPress = false;
	}
}
