/*
 * Drives the lobby referral screen: a scrollable list of referral reward rows, a box for entering
 * a referrer ID, and two popups, one for rewards and one for messages. Initialize runs once,
 * caches the UI hierarchy and builds the reward table from a bundled text resource, then lets
 * asset-bundle entries replace or add entries by index. OpenScene asks the server for the player's
 * referral info, then fills the top box and rebuilds the list through RefreshData. ID submission
 * and reward claims follow the same pattern: disable the lobby buttons, show the loading circle,
 * send a packet, poll until it completes, and open a popup with the result. Both popups share the
 * _Open_Popup scale animation, which the m_bIsAnimate and m_bIsPopupOpen flags serialize. Dragging
 * moves the list, a release after a fast drag keeps it sliding, and the scrollbar is kept in step
 * after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Child widgets report clicks and presses through the OnChildClick and OnChildPress overrides, and
/// both dispatch on the child object's name.
/// </summary>
public class Lobby_Recommendation : OnClick_Parent {

	#region ResourceLoad
	
	/// <summary>
	/// Prefab instantiated once per opening of the reward popup, under Reward_Item.
	/// </summary>
	private GameObject m_pGameObject_Reward;
	/// <summary>
	/// Prefab instantiated once per visible list row by SetList.
	/// </summary>
	private GameObject m_pGameObject_List_Item;
	
	#endregion
	
	#region Transforms
	
	#region Main
	
	private Transform 			m_pTransform_Base;
	private Transform			m_pTransform_Main;
	private Transform			m_pTransform_Main_Base;
	private Transform			m_pTransform_Bottom;
	private Transform			m_pTransform_Top;
	
	private UIPanel 			m_pPanel_Main;
	
	private Transform			m_pTransform_List_Base;
	private Transform 			m_pTransform_Item_List;
	
	private Transform 			m_pTransform_Button_Check;
	private Transform 			m_pTransform_Button_Invite;
	private Transform 			m_pTransform_Top_Input;
	private Transform 			m_pTransform_Top_Text;
	
	private UILabel 			m_pLabel_Top_Title;
	private UISprite			m_pSprite_Top_Box;
	private UISprite			m_pSprite_Check;
	private UISprite			m_pSprite_Invite;
	private UILabel 			m_pLabel_Check;
	private UILabel 			m_pLabel_Invite;
	private UILabel 			m_pLabel_Input_Back;
	private UISprite			m_pSprite_Input_Back;
	private UILabel 			m_pLabel_Top_Text_Context;
	private UILabel 			m_pLabel_Top_Text_Title;
	private UISprite			m_pSprite_Top_Text_Box;
	
	#endregion
	
	#region PopUp_Message
	
	private Transform 			m_pTransform_Popup_Message;
	private UIPanel 			m_pPanel_Popup_Message;
	private Transform 			m_pTransform_Popup_Message_Base;
	private Transform 			m_pTransform_Button_Popup_Message_Close;
	private UILabel 			m_pLabel_Popup_Message_Close;
	private UISprite			m_pSprite_Popup_Message_Close;
	private UILabel 			m_pLabel_Popup_Message_Context;
	private UILabel 			m_pLabel_Popup_Message_Title;
	private UISprite			m_pSprite_Popup_Message_Back;
	
	#endregion
	
	#region PopUp_Reward
	
	private Transform 			m_pTransform_Popup_Reward;
	private UIPanel 			m_pPanel_Popup_Reward;
	private Transform 			m_pTransform_Popup_Reward_Base;
	private Transform 			m_pTransform_Button_Popup_Reward_Close;
	private UILabel 			m_pLabel_Popup_Reward_Close;
	private UISprite			m_pSprite_Popup_Reward_Close;
	private Transform 			m_pTransform_Button_Popup_Reward_Get;
	private UILabel 			m_pLabel_Popup_Reward_Get;
	private UISprite			m_pSprite_Popup_Reward_Get;
	private UILabel 			m_pLabel_Popup_Reward_Context;
	private UILabel 			m_pLabel_Popup_Reward_Title;
	private Transform 			m_pTransform_Reward_Item;
	private UISprite			m_pSprite_Popup_Reward_Back;
	
	#endregion
	
	#region ScrollBar
	
	private Transform 			m_pTransform_Scrollbar;
	private UISprite			m_pSprite_Scrollbar_Back;
	private UISprite			m_pSprite_Scrollbar_Front;
	private Transform 			m_pTransform_Gap;
	
	#endregion
	
	#endregion
	
	#region Members
	
	/// <summary>
	/// Guards Initialize so the hierarchy lookups and reward-table parsing run only once.
	/// </summary>
	private bool 				m_bInit 				= false;
	/// <summary>
	/// True while _Open_Popup is scaling a popup; any other _Open_Popup waits for it to clear, and
	/// _KeyUpdate ignores Escape while it is set.
	/// </summary>
	private bool 				m_bIsAnimate 			= false;
	/// <summary>
	/// Shared by both popups: set at the start of an open animation and cleared only when a close
	/// animation ends. _KeyUpdate loops while it is true, and _DestroyRewardItem waits for it to
	/// clear.
	/// </summary>
	private bool 				m_bIsPopupOpen 			= false;
	/// <summary>
	/// 1 after opening the reward popup, 2 after opening the message popup; _KeyUpdate uses it to
	/// pick which popup Escape closes.
	/// </summary>
	private int					m_iOpenWnd				= -1;
	
	/// <summary>
	/// Reward widget made by SetRewardWnd and destroyed by _DestroyRewardItem after the popup has
	/// closed.
	/// </summary>
	private Lobby_BattleMessage_Item_Reward 		m_pSelectedItem			= null;
	
	private UI_LobbyManager 	m_pUI_LobbyManager;
	/// <summary>
	/// Mirrors the press state from OnChildPress; _CheckDrag runs while it is true, and
	/// CheckSliding stops when a new press sets it.
	/// </summary>
	private bool				m_bPressed				= false;
	/// <summary>
	/// Non-null while a touch keyboard is open, which stops OnChildClick from opening a second one.
	/// </summary>
	private TouchScreenKeyboard	m_pKeyboard				= null;
	
	/// <summary>
	/// Reward table keyed by each entry's m_iIndex; SetList and the reward popup look entries up by
	/// index.
	/// </summary>
	private Dictionary<int, _TLeagueReward> m_map_Recommend_Reward = new Dictionary<int, _TLeagueReward>();
	/// <summary>
	/// Row components currently instantiated, in display order; the row count drives the scroll
	/// extents and scrollbar size.
	/// </summary>
	private List<Lobby_Recommendation_Reward_Item> m_listRecommend_List = new List<Lobby_Recommendation_Reward_Item>();
	
	/// <summary>
	/// Static map; SetList skips any index present as a key, whatever its bool value.
	/// </summary>
	public static Dictionary<int, bool> m_map_Recommend_Reward_Get = new Dictionary<int, bool>();
	
	/// <summary>
	/// Row pitch used for the scroll extents; SetList places rows with a literal 104, so the two
	/// must match.
	/// </summary>
	private float				m_fList_Offset			= 104.0f;
	private float				fCellHeight				= 104.0f;
	
	/// <summary>
	/// Scroll bounds for Main_Base's local y: start is 0, and end is the total height, raised to
	/// start if it is smaller.
	/// </summary>
	private float 				m_fList_Item_Start_Y			= 0.0f;
	private float 				m_fList_Item_End_Y				= 0.0f;
	private float 				m_fList_Total_Height			= 0f;
	
	/// <summary>
	/// Scrollbar thumb size as a fraction of the back sprite's height, kept between the Min and Max
	/// values set in SetList.
	/// </summary>
	private float 				m_fScrollBarFrontSize			= 0f;
	private float 				m_fScrollBarFrontSizeMax		= 0f;
	private float 				m_fScrollBarFrontSizeMin		= 0f;
	private float 				m_fScrollBarHeight				= 0f;
	
	/// <summary>
	/// Current list y, read by SyncScrollBar2List to place the thumb.
	/// </summary>
	private float 				m_fScrollingPos		= 0f;
	private float 				m_fBasePos			= 0f;
	private float 				fTotalHeight;
	
	/// <summary>
	/// Pointer positions sampled one frame apart in _CheckDrag.
	/// </summary>
	private Vector3				m_vPos1				= Vector3.zero;
	private Vector3				m_vPos2				= Vector3.zero;
	
	/// <summary>
	/// Vertical pointer movement over the last frame; CheckSliding keeps applying it with decay
	/// after release.
	/// </summary>
	private float				m_fSwapeRate 		= 0.0f;
	
	/// <summary>
	/// Original local positions of the Close [0] and Get [1] reward buttons, captured before
	/// anything moves them so SetRewardWnd can restore them.
	/// </summary>
	private Vector3[]			m_vRewardButtonPos = new Vector3[2];
	
	/// <summary>
	/// Reward index that _GetReward sends to the server; set when the reward popup opens and by
	/// SetSelectedReward.
	/// </summary>
	private int					m_iSelectedReward	= -1;
	
	#endregion
	
	#region Utility

	/// <summary>
	/// 초기화 작업 후, 윈도우 오픈
	/// </summary>
	private void Initialize(){
		
		// Any later call returns at once, so callers can invoke Initialize freely before touching
		// cached fields.
		if (m_bInit) return;
		
		m_bInit = true;
		RUtil.GetLobbyManager(transform.parent, out m_pUI_LobbyManager);
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_pGameObject_Reward 		= Resources.Load("Prefeb/Lobby/Battle_Message_Item_Reward") as GameObject;
		m_pGameObject_List_Item 	= Resources.Load("Prefeb/Lobby/Lobby_Recommendation_Reward_Item") as GameObject;
		
		// Each lookup assumes its child exists; a missing one leaves null and the next Find or
		// GetComponent on it throws.
		m_pTransform_Base 			= this.transform.Find("Base");
		
			m_pTransform_Main 			= m_pTransform_Base.Find("Main");
			
				m_pPanel_Main				= m_pTransform_Main.Find("Panel_Main").GetComponent<UIPanel>();
				m_pTransform_Main_Base		= m_pPanel_Main.transform.Find("Main_Base");
				
					m_pTransform_Gap 			= m_pTransform_Main_Base.Find("Gap");
					
						m_pTransform_Bottom 		= m_pTransform_Gap.Find("Bottom");
						m_pTransform_Top 			= m_pTransform_Gap.Find("Top");
				
				m_pTransform_List_Base 		= m_pTransform_Bottom.transform.Find("List_Base");
				m_pTransform_Item_List 		= m_pTransform_List_Base.Find("Item_List");
				
				m_pTransform_Button_Check 	= m_pTransform_Top.Find("Button_Check");
				m_pTransform_Button_Invite 	= m_pTransform_Top.Find("Button_Invite");
				m_pTransform_Top_Input 		= m_pTransform_Top.Find("Top_Input");
				m_pTransform_Top_Text 		= m_pTransform_Top.Find("Top_Text");
				
				m_pLabel_Top_Title 			= m_pTransform_Top.Find("Label_Top_Title").GetComponent<UILabel>();
				m_pSprite_Top_Box		 	= m_pTransform_Top.Find("Sprite_Top_Box").GetComponent<UISprite>();
				m_pSprite_Check			 	= m_pTransform_Button_Check.Find("Sprite_Check").GetComponent<UISprite>();
				m_pSprite_Invite			= m_pTransform_Button_Invite.Find("Sprite_Invite").GetComponent<UISprite>();
				m_pLabel_Check 				= m_pTransform_Button_Check.Find("Label_Check").GetComponent<UILabel>();
				m_pLabel_Invite 			= m_pTransform_Button_Invite.Find("Label_Invite").GetComponent<UILabel>();
				m_pLabel_Input_Back 		= m_pTransform_Top_Input.Find("Label_Input_Back").GetComponent<UILabel>();
				m_pSprite_Input_Back	 	= m_pTransform_Top_Input.Find("Sprite_Input_Back").GetComponent<UISprite>();
				m_pLabel_Top_Text_Context 	= m_pTransform_Top_Text.Find("Label_Top_Text_Context").GetComponent<UILabel>();
				m_pLabel_Top_Text_Title 	= m_pTransform_Top_Text.Find("Label_Top_Text_Title").GetComponent<UILabel>();
				m_pSprite_Top_Text_Box	 	= m_pTransform_Top_Text.Find("Sprite_Top_Text_Box").GetComponent<UISprite>();
				
		m_pTransform_Popup_Message 			= m_pTransform_Base.Find("Popup_Message");
		
			m_pPanel_Popup_Message 				= m_pTransform_Popup_Message.Find("Panel_Popup_Message").GetComponent<UIPanel>();
			m_pTransform_Popup_Message_Base		= m_pPanel_Popup_Message.transform.Find("Popup_Message_Base");
			
				m_pTransform_Button_Popup_Message_Close = m_pTransform_Popup_Message_Base.Find("Button_Popup_Message_Close");
				m_pLabel_Popup_Message_Close 		= m_pTransform_Button_Popup_Message_Close.Find("Label_Popup_Message_Close").GetComponent<UILabel>();
				m_pSprite_Popup_Message_Close 		= m_pTransform_Button_Popup_Message_Close.Find("Sprite_Popup_Message_Close").GetComponent<UISprite>();
				m_pLabel_Popup_Message_Context 		= m_pTransform_Popup_Message_Base.Find("Label_Popup_Message_Context").GetComponent<UILabel>();
				m_pLabel_Popup_Message_Title 		= m_pTransform_Popup_Message_Base.Find("Label_Popup_Message_Title").GetComponent<UILabel>();
				m_pSprite_Popup_Message_Back 		= m_pTransform_Popup_Message_Base.Find("Sprite_Popup_Message_Back").GetComponent<UISprite>();
		
		m_pTransform_Popup_Reward 			= m_pTransform_Base.Find("Popup_Reward");
		
			m_pPanel_Popup_Reward 				= m_pTransform_Popup_Reward.Find("Panel_Popup_Reward").GetComponent<UIPanel>();
			m_pTransform_Popup_Reward_Base 		= m_pPanel_Popup_Reward.transform.Find("Popup_Reward_Base");
			
				m_pTransform_Button_Popup_Reward_Close = m_pTransform_Popup_Reward_Base.Find("Button_Popup_Reward_Close");
				// Positions are recorded here, before SetRewardWnd ever centers the Close button.
				m_vRewardButtonPos[0] = m_pTransform_Button_Popup_Reward_Close.localPosition;
				m_pLabel_Popup_Reward_Close 		= m_pTransform_Button_Popup_Reward_Close.Find("Label_Popup_Reward_Close").GetComponent<UILabel>();
				m_pSprite_Popup_Reward_Close 		= m_pTransform_Button_Popup_Reward_Close.Find("Sprite_Popup_Reward_Close").GetComponent<UISprite>();
				
				m_pTransform_Button_Popup_Reward_Get= m_pTransform_Popup_Reward_Base.Find("Button_Popup_Reward_Get");
				m_vRewardButtonPos[1] = m_pTransform_Button_Popup_Reward_Get.localPosition;
				m_pLabel_Popup_Reward_Get 			= m_pTransform_Button_Popup_Reward_Get.Find("Label_Popup_Reward_Get").GetComponent<UILabel>();
				m_pSprite_Popup_Reward_Get 			= m_pTransform_Button_Popup_Reward_Get.Find("Sprite_Popup_Reward_Get").GetComponent<UISprite>();
				
				m_pLabel_Popup_Reward_Context 		= m_pTransform_Popup_Reward_Base.Find("Label_Popup_Reward_Context").GetComponent<UILabel>();
				m_pLabel_Popup_Reward_Title 		= m_pTransform_Popup_Reward_Base.Find("Label_Popup_Reward_Title").GetComponent<UILabel>();
				
				m_pTransform_Reward_Item 			= m_pTransform_Popup_Reward_Base.Find("Reward_Item");
				m_pSprite_Popup_Reward_Back 		= m_pTransform_Popup_Reward_Base.Find("Sprite_Popup_Reward_Back").GetComponent<UISprite>();
				
		m_pTransform_Scrollbar 				= m_pTransform_Main.Find("Scrollbar");
		
			m_pSprite_Scrollbar_Back			= m_pTransform_Scrollbar.Find("Sprite_Scrollbar_Back").GetComponent<UISprite>();
			m_pSprite_Scrollbar_Front 			= m_pTransform_Scrollbar.Find("Sprite_Scrollbar_Front").GetComponent<UISprite>();
			
			
		// A temporary GameObject hosts the TextParser component only for the two parse passes and
		// is destroyed at the end.
		GameObject pTempObj = new GameObject("TempObj");
		TextParser pTempParser = pTempObj.AddComponent( "TextParser" ) as TextParser;
		
		TextAsset pText = Resources.Load("Text/Recommend", typeof(TextAsset)) as TextAsset;
		pTempParser.SetString(pText.text);
		// The first two lines of the text are skipped before the first record is read.
		pTempParser.JumpLine();
		pTempParser.JumpLine();
		
		_TLeagueReward _tReward = new _TLeagueReward();
		_tReward.GetFromTextParser( pTempParser );
		
		// Reads one record ahead: a record is read, and the next EOF check decides whether the
		// loop continues.
		while( !pTempParser.EOF)
		{
			// Dictionary.Add throws if this resource repeats an index.
			m_map_Recommend_Reward.Add(_tReward.m_iIndex, _tReward);
			_tReward.GetFromTextParser( pTempParser );
		}
		
		
		Object pTextAsset;
		// When the text bundle holds a "Recommend" asset, its records override the built-in table:
		// matching indices are replaced and new ones added.
		if ( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Recommend", (pText).GetType(), out pTextAsset) )
		{
			pText = pTextAsset as TextAsset;
			pTempParser.SetString(pText.text);
			pTempParser.JumpLine();
			pTempParser.JumpLine();
			
			_TLeagueReward _newReward = new _TLeagueReward();
			_newReward.GetFromTextParser( pTempParser );
			
			while(!pTempParser.EOF)
			{
				// Removing before Add avoids the duplicate-key exception that a plain Add would
				// raise for an overridden index.
				if(m_map_Recommend_Reward.ContainsKey(_newReward.m_iIndex)){
					m_map_Recommend_Reward.Remove(_newReward.m_iIndex);
				}
				m_map_Recommend_Reward.Add(_newReward.m_iIndex, _newReward);
				_newReward.GetFromTextParser( pTempParser );
			}
			
		}
		// DestroyImmediate removes the temporary parser host within this call.
		DestroyImmediate(pTempObj);
	}
	
	/// <summary>
	/// 추천인 창을 오픈
	/// </summary>
	public void OpenScene(){		
		// The top box is shown only after _GetMyRecommendInfo succeeds.
		Initialize();
		StartCoroutine(_GetMyRecommendInfo());
	}
	
	/// <summary>
	/// 추천인 창을 닫고, 리스트 객체를 모두 파괴
	/// </summary>
	public void CloseScene(){
		// Hiding the top box means a later OpenScene shows it again only once fresh server data
		// has arrived.
		ClearRecommedList();
		m_pTransform_Top.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 서버 값에 기반하여 reset
	/// </summary>
	private void RefreshData(){
		
		// Both steps read InfoMyChar, so they must run after the server response has updated it.
		SetUpperBox();
		SetList();
	}
	
	/// <summary>
	/// 박스의 텍스트 정보 업데이트
	/// </summary>
	private void SetUpperBox(){
		
		m_pLabel_Top_Title.text 		= StringManager.GetGameString(141);
		m_pLabel_Top_Text_Title.text 	= StringManager.GetGameString(142);
		// Game string 143 is formatted with the player's current referral count.
		m_pLabel_Top_Text_Context.text 	= string.Format(StringManager.GetGameString(143), InfoMyChar.Info_iRecommendCount);
		
		// Once the player has recommended someone, the input label shows string 144 in place of an
		// ID, and OnChildClick then blocks both the keyboard and the check button.
		if (InfoMyChar.Info_bRecommended)
		{
			m_pLabel_Input_Back.text = StringManager.GetGameString(144);
		}
		else
		{
			m_pLabel_Input_Back.text = string.Empty;
		}
		
		m_pLabel_Invite.text = StringManager.GetGameString(315);
		m_pLabel_Check.text = StringManager.GetGameString(50003);
	}
	
	/// <summary>
	/// 추천인 리스트 Destroy
	/// </summary>
	private void ClearRecommedList(){
		foreach (Lobby_Recommendation_Reward_Item item in m_listRecommend_List)
		{
			// DestroyImmediate removes old rows at once, so SetList can build new rows in the same
			// frame without overlap.
			DestroyImmediate(item.gameObject);
		}
		
		m_listRecommend_List.Clear();
	}
	
	/// <summary>
	/// 추천인 리스트 생성
	/// </summary>
	private void SetList(){
		
		ClearRecommedList();
		
		m_pTransform_Item_List.localPosition = Vector3.zero;
		// Row count is Count-1 unless the player's referral count reaches it, in which case it
		// becomes count+1. Example: 22 table entries give 21 rows; 25 referrals give 26 rows.
		int iMax = m_map_Recommend_Reward.Count - 1;
		if (iMax < InfoMyChar.Info_iRecommendCount)
		{
			iMax = InfoMyChar.Info_iRecommendCount + 1;
		}
		int itemCount = 0;
		for (int i=1; i<=iMax; ++i)
		{
			// Skipped indices do not advance itemCount, so the remaining rows stay packed with no
			// gaps.
			if (m_map_Recommend_Reward_Get.ContainsKey(i))
				continue;
			
			int j = i;
			// Rows past the table reuse its last entry. Example: Count 22 and i 24 give j 21. Keys
			// 1 through Count-1 must all exist, or the indexer throws.
			if (j > m_map_Recommend_Reward.Count -1)
			{
				j = m_map_Recommend_Reward.Count -1;
			}
			
			GameObject pItem = Instantiate(m_pGameObject_List_Item) as GameObject;
			pItem.transform.parent = m_pTransform_Item_List;
			// Rows stack downward 104 units apart, by position in the list rather than by index.
			pItem.transform.localPosition = new Vector3(0,-104.0f * itemCount,0);
			pItem.transform.localScale = Vector3.one;
			
			_TLeagueReward _reward = m_map_Recommend_Reward[j];
			// The row number i is written into the entry's m_iRankFrom before the row receives it.
			_reward.m_iRankFrom = i;
			Lobby_Recommendation_Reward_Item cItem = pItem.GetComponent<Lobby_Recommendation_Reward_Item>();
			cItem.SetItem(this, _reward);
			m_listRecommend_List.Add(cItem);
			
			++itemCount;
		}
		
		m_fList_Item_Start_Y = 0;
		// Simplifies to 104*(n-3): 5 rows give 208 units of scroll travel, and 3 or fewer give 0
		// or less, which the next check lifts to 0.
		m_fList_Total_Height = m_fList_Offset * m_listRecommend_List.Count + (m_pPanel_Main.baseClipRegion.w - m_fList_Offset * 3.0f) - m_pPanel_Main.baseClipRegion.w;
		m_fList_Item_End_Y = m_fList_Total_Height;
	
		if(m_fList_Item_Start_Y > m_fList_Item_End_Y)
		{
			m_fList_Item_End_Y = m_fList_Item_Start_Y;
		}
		
		Vector3 vTempPos = m_pTransform_Main_Base.localPosition;
		vTempPos.y = m_fList_Item_Start_Y;
		m_pTransform_Main_Base.localPosition = vTempPos;

		// The scrollbar appears only when more than three rows exist, which is all that fit
		// without scrolling.
		if(m_listRecommend_List.Count>3)
		{
			// 스크롤 바 설정
			fTotalHeight 				= m_pPanel_Main.baseClipRegion.w * 0.5f;
			m_fScrollBarFrontSizeMax		= 0.8f;
			m_fScrollBarFrontSizeMin		= 0.2f;
			
			// The bar height comes from the back sprite's localScale.y and scales the thumb-size
			// fraction in SetScrollBar.
			m_fScrollBarHeight			= m_pSprite_Scrollbar_Back.transform.localScale.y;
			
			m_pTransform_Scrollbar.gameObject.SetActive(true);
			SetScrollBar();
			
			// The list was just reset to the start, so this clamp matters only when the end bound
			// lies below it.
			m_fScrollingPos = m_pTransform_Main_Base.localPosition.y;
			if(m_fScrollingPos > m_fList_Item_End_Y)
			{
				vTempPos = m_pTransform_Main_Base.localPosition;
				vTempPos.y = m_fList_Item_End_Y;
				m_pTransform_Main_Base.localPosition = vTempPos;
				m_fScrollingPos = m_fList_Item_End_Y;
			}
			
			SyncScrollBar2List();
		}
		else
		{
			vTempPos = m_pTransform_Main_Base.localPosition;
			vTempPos.y = 0f;
			m_pTransform_Main_Base.localPosition = vTempPos;
			
			m_pTransform_Scrollbar.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 보상 창을 엶
	/// type:
	/// 0. 연결 시도
	/// 1. 보상 받기
	/// 2. 연결 성공
	/// </summary>
	public void Open_RewardWnd(bool bIsOpen, int iType = -1, int iReward = -1){
		// Opening records the window type and index and builds the contents; closing queues
		// destruction of the reward widget. Either way the scale animation waits for any running
		// animation to finish.
		Initialize();
		
		if ( bIsOpen ) {
			m_iOpenWnd = 1;
			m_iSelectedReward = iReward;
			SetRewardWnd(iType, iReward);
		}else
		{
			StartCoroutine(_DestroyRewardItem());
		}
		
		StartCoroutine(_Open_Popup(m_pTransform_Popup_Reward, m_pTransform_Popup_Reward_Base, bIsOpen));
	}

	/// <summary>
	/// 보상 창 세팅
	/// </summary>
	/// <param name='iType'>
	/// 0. 연결 시도
	/// 1. 보상 받기
	/// 2. 연결 성공
	/// </param>
	private void SetRewardWnd(int iType, int iReward){
		
		// Restores both buttons, because an earlier call may have hidden Get and centered Close.
		m_pTransform_Button_Popup_Reward_Close.localPosition = m_vRewardButtonPos[0];
		m_pTransform_Button_Popup_Reward_Get.localPosition = m_vRewardButtonPos[1];
		m_pTransform_Button_Popup_Reward_Get.gameObject.SetActive(true);
		
		int iRewardValue = iReward;
		// The table lookup caps the index at 21, so reward 35 shows entry 21's contents, while the
		// title still shows 35.
		if (iRewardValue > 20)
		{
			iRewardValue = 21;
		}
		
		bool bIsReadyToReward = false;
		// The reward is claimable only when the player's referral count has reached the reward's
		// index.
		if (iReward <= InfoMyChar.Info_iRecommendCount )
		{
			bIsReadyToReward = true;
		}
		
		GameObject pItem = Instantiate(m_pGameObject_Reward) as GameObject;
		pItem.transform.parent = m_pTransform_Reward_Item;
		pItem.transform.localPosition = Vector3.zero;
		pItem.transform.localScale = Vector3.one;
		
		m_pSelectedItem = pItem.GetComponent<Lobby_BattleMessage_Item_Reward>();
		// The widget stays hidden until _SetRewardItem fills it after the popup root becomes
		// active.
		m_pSelectedItem.HideReward();
		StartCoroutine(_SetRewardItem(m_pSelectedItem, iRewardValue));
		
		m_pLabel_Popup_Reward_Close.text = StringManager.GetGameString(50003);
		m_pLabel_Popup_Reward_Get.text = StringManager.GetGameString(30010);
		
		m_pLabel_Popup_Reward_Title.text = string.Format(StringManager.GetGameString(311), iReward);
		
		// Type 0 previews a reward: when it is claimable the Get button stays with string 30002;
		// otherwise Get is hidden, Close is centered and the item drops 40 units.
		if ( iType == 0 ) {
			
			m_pLabel_Popup_Reward_Context.text = (bIsReadyToReward) ? StringManager.GetGameString(30002) : string.Empty;
			if (!bIsReadyToReward)
			{
				m_pTransform_Button_Popup_Reward_Get.gameObject.SetActive(false);
				Vector3 vTemp = m_pTransform_Button_Popup_Reward_Close.localPosition;
				vTemp.x = 0;
				m_pTransform_Button_Popup_Reward_Close.localPosition = vTemp;
				m_pSelectedItem.SetBasePosition(new Vector3(0, -40, 0));
			}
		} else {
			
			// Types 1 and 2 report a result, so only a centered Close remains.
			m_pTransform_Button_Popup_Reward_Get.gameObject.SetActive(false);
			Vector3 vTemp = m_pTransform_Button_Popup_Reward_Close.localPosition;
			vTemp.x = 0;
			m_pTransform_Button_Popup_Reward_Close.localPosition = vTemp;
			
			m_pLabel_Popup_Reward_Context.text = StringManager.GetGameString(912);
			
			// OpenScene fetches the referral info again, so the top box and list reflect the claim
			// or link just made.
			OpenScene();
			
			if ( iType == 2 ) {
				//참여 성공
				m_pLabel_Popup_Reward_Title.text = StringManager.GetGameString(145);
			}
		}
	}
	
	private IEnumerator _SetRewardItem(Lobby_BattleMessage_Item_Reward pItem, int iReward){
		// Polls each frame until _Open_Popup has activated the popup root.
		while(!m_pTransform_Popup_Reward.gameObject.activeSelf){
			yield return new WaitForEndOfFrame();
		}
		
		// The map indexer throws if iReward is not a key; _CheckInputID opens the popup with index
		// 0.
		pItem.SetReward(m_map_Recommend_Reward[iReward]);
	}
	
	private IEnumerator _DestroyRewardItem(){
		// Waits for the close animation to finish, so the widget does not disappear while the
		// popup is still shrinking.
		while (m_bIsPopupOpen)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (m_pSelectedItem != null) DestroyImmediate(m_pSelectedItem.gameObject);
		m_pSelectedItem = null;
	}
	
	#region Messageborx
	
	public bool GetIsRecommendWndOpen(){
		// Reports the flag shared by both popups, not just the reward popup.
		return m_bIsPopupOpen;
	}
	
	/// <summary>
	/// 메시지 창을 엶
	/// </summary>
	public void Open_MessageWnd(bool bIsOpen, string strTitle = "", string strContext = ""){
		Initialize();
		// Only opening sets the window type and texts; closing just runs the shrink animation.
		if ( bIsOpen ) {
			m_iOpenWnd = 2;
			SetMessageWnd(strTitle, strContext);
		}		
		StartCoroutine(_Open_Popup(m_pTransform_Popup_Message, m_pTransform_Popup_Message_Base, bIsOpen));
	}

	/// <summary>
	/// 메시지 State 별 값 Set
	/// </summary>
	private void SetMessageWnd(string strTitle, string strContext){
		
		m_pLabel_Popup_Message_Title.text = strTitle;
		m_pLabel_Popup_Message_Context.text = strContext;
		m_pLabel_Popup_Message_Close.text = StringManager.GetGameString(50003);
	}
	
	IEnumerator _Open_Popup(Transform pTransform_Base, Transform pTransform, bool bIsOpen){
		// Polls every 0.01 s until no other popup animation is running, then claims the lock.
		while(m_bIsAnimate){
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
			
		m_bIsAnimate = true;
		
		if ( bIsOpen ) {
			// Opening starts from scale 0 and activates the root; closing starts from full scale.
			pTransform.localScale = Vector3.zero;
			
			m_bIsPopupOpen = true;
			pTransform_Base.gameObject.SetActive(true);
		} else {
			pTransform.localScale = Vector3.one;
		}
		
		float fDt = 0.0f;
		float fStart = Time.time;
		float fPer = 0.0f;
		float fEt = 0.2f;
		
		// Runs for 0.2 s of Time.time on an eased 0-to-1 curve, reversed when closing, one step
		// per frame.
		while (fDt < fEt) {
			fPer = RUtil.CircularEaseOut(fDt, fEt, 0.0f, 1.0f);
			
			if(!bIsOpen){
				fPer = 1.0f - fPer;
			}
			
			pTransform.localScale = Vector3.one * fPer;
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStart;
		}
		
		// Snaps to the exact final scale, because the last eased frame may stop short of 1.
		if ( bIsOpen ) {
			pTransform.localScale = Vector3.one;
			
			// A _KeyUpdate loop starts here on each open and runs until the popup flag clears.
			StartCoroutine(_KeyUpdate());
		} else {
			m_bIsPopupOpen = false;
			pTransform_Base.gameObject.SetActive(false);
		}
		m_bIsAnimate = false;
	}
	
	/// <summary>
	/// 키 누를 시 실시간 업데이트
	/// </summary>
	IEnumerator _KeyUpdate(){
		while (m_bIsPopupOpen) 
		{
			// Input.GetKey is true for every frame the key is held, so the wait after a close
			// stops one press from acting twice.
			if (Input.GetKey(KeyCode.Escape) && !m_bIsAnimate) 
			{
				if(m_iOpenWnd == 1){
					Open_RewardWnd(false);
				}else if(m_iOpenWnd == 2){
					Open_MessageWnd(false);
				}
				
				// window가 닫히는 큰 문제때문에 강제 키 업 딜레이 설정
				yield return StartCoroutine( RUtil._WaitForSecound(1.0f) );
			}
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
	}
	
	/// <summary>
	/// ID 체크
	/// </summary>
	private void CheckInputID(){
		
		bool bResult = true;
		long iRecommendID = 0;
		// The ID must be exactly 10 characters long before any parsing happens.
		if (m_pLabel_Input_Back.text.Length != 10)
		{
			bResult = false;
		}
		else
		{
			long iMyID = 0;
			long.TryParse(InfoMyChar.Info_UID, out iMyID);
			// A failed TryParse leaves 0, which the range test below then rejects.
			long.TryParse(m_pLabel_Input_Back.text, out iRecommendID);
			
			// 1000000000~9999999999 범위내
			if (iRecommendID / 1000000000 < 1)
			{
				bResult = false;
			}
			else if(iMyID == iRecommendID)
			{
				bResult = false;
			}
		}
		
		if( bResult ){

			StartCoroutine( _CheckInputID(iRecommendID) );
		}else {
			// 실패했을 경우
			Open_MessageWnd(true, StringManager.GetGameString(171), StringManager.GetGameString(146));
		}
	}
	
	/// <summary>
	/// id 유효성 체크
	/// </summary>
	private IEnumerator _CheckInputID(long iRecommendID){
		
		// Lobby buttons stay disabled from the request until the result is handled, and are
		// re-enabled on every path.
		m_pUI_LobbyManager.SetLobbyButtonActive(false);
		
		GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
		yield return StartCoroutine( RUtil._WaitForSecound(0.5f) );
		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Recommend_User(iRecommendID) );
		
		// Waits without a timeout until the network manager reports the work finished, then reads
		// the parser's error code.
		while (!GameManager.Instance.m_pNetworkManager.m_bOK) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		GameManager.Instance.HideLoadingCicle(false);
		
		if(GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0) {
			// 이미 추천하신 후입니다.
			if(GameManager.Instance.m_pPacketParser.m_iErrorMessage == 107){
				Open_MessageWnd(true, StringManager.GetGameString(171), StringManager.GetGameString(313));
			}else{
				Open_MessageWnd(true, StringManager.GetGameString(171), StringManager.GetGameString(146));
			}
			
		} else {
			// 연결 성공
			Open_RewardWnd(true, 2, 0);
			
			RefreshData();
		}
		
		m_pUI_LobbyManager.SetLobbyButtonActive(true);
		m_pUI_LobbyManager.RefreshMyInfo();
	}
	
	#endregion
	
	/// <summary>
	/// 보상 받기
	/// </summary>
	private IEnumerator _GetReward(){
		
		m_pUI_LobbyManager.SetLobbyButtonActive(false);
		
		GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
		yield return StartCoroutine( RUtil._WaitForSecound(0.5f) );
		// Sends whatever m_iSelectedReward holds; OnChildClick has already started closing the
		// popup, which does not reset that index.
		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_Recommend_Reward(m_iSelectedReward) );
		
		while (!GameManager.Instance.m_pNetworkManager.m_bOK) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		GameManager.Instance.HideLoadingCicle(false);
		
		if(GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0) {
			Open_MessageWnd(true, StringManager.GetGameString(171), StringManager.GetGameString(30003));
		} else {
			// On success the reward popup reopens as type 1; its animation waits until the close
			// animation has finished.
			Open_RewardWnd(true, 1, m_iSelectedReward);
			
			RefreshData();
		}
		m_pUI_LobbyManager.SetLobbyButtonActive(true);
		m_pUI_LobbyManager.RefreshMyInfo();
	}
	
	//=====================================================================================
	// 정보 불러오기
	//=====================================================================================
	
	private IEnumerator _GetMyRecommendInfo(){
		
		m_pUI_LobbyManager.SetLobbyButtonActive(false);
		
		GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
		yield return StartCoroutine( RUtil._WaitForSecound(0.5f) );
		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_Recommend_Info() );
		
		while (!GameManager.Instance.m_pNetworkManager.m_bOK) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		GameManager.Instance.HideLoadingCicle(false);
		
		// On failure a message box (string 2006) is shown, the next lobby is set to the shop, and
		// the coroutine waits until the box closes.
		if(GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0) {
			m_pUI_LobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(2006), 1, 1);
			
			UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Shop);
			
			while(Lobby_MessageBox.m_bShow){
				yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
			}
			
		} else {
			RefreshData();
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
			
			UIAtlas pAtlas;
			// Polls without a limit until the "Lobby_Invite" atlas from "lobby_image" is
			// available.
			while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_Invite", out pAtlas)){
				yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
			}
			
			m_pSprite_Top_Text_Box.atlas = pAtlas;
			m_pSprite_Invite.atlas = pAtlas;
			
			// The top box appears only after its sprites have their atlas.
			m_pTransform_Top.gameObject.SetActive(true);
		}
		
		m_pUI_LobbyManager.SetLobbyButtonActive(true);
	}
	
	public override void OnChildClick (string ObjectName)
	{
		// Separate if statements, not else-if; each name matches at most one branch.
		if( ObjectName == "Sprite_Popup_Reward_Close" ){
			Open_RewardWnd(false);
		}
		
		if( ObjectName == "Sprite_Popup_Message_Close" ){
			Open_MessageWnd(false);
		}
		
		if( ObjectName == "Sprite_Popup_Reward_Get" ){
			// Closes the popup, then claims the reward whose index is still held in
			// m_iSelectedReward.
			Open_RewardWnd(false);
			StartCoroutine(_GetReward());
		}
		
		// The keyboard opens only for players who have not yet recommended anyone, and only if
		// none is already open.
		if (ObjectName == "Sprite_Input_Back" && !InfoMyChar.Info_bRecommended && m_pKeyboard == null )
		{
			ActiveKeyboard();
		}
		
		// An empty input is ignored without a message; any other input is validated by
		// CheckInputID.
		if (ObjectName == "Sprite_Check" && !InfoMyChar.Info_bRecommended && m_pLabel_Input_Back.text.Length != 0)
		{
			CheckInputID();
		}
		
		if(ObjectName == "Sprite_Invite")
		{
			// With the Korean language setting the invite opens m_pGallavelManager.OpenFriendJoin;
			// otherwise it opens KakaoTalk.
			if(StringManager.m_iLocal == (int)eLanguage.kor)
				GameManager.Instance.m_pGallavelManager.OpenFriendJoin();
			else {
				GameManager.Instance.m_pAppManager.OpenKakaoTalk();
			}
		}
	}

	public override void OnChildPress (string ObjectName, bool bPressed)
	{
		if ( ObjectName == "Sprite_Invite_Reward_Back" || 
			(ObjectName == "Sprite_Input_Back" ) ||
			(ObjectName == "Sprite_Check") ||
			(ObjectName == "Sprite_Invite") ||
			(ObjectName == "Sprite_Top_Box")
		) {
			
			// Acts only when the state changes, so repeated press events do not start several drag
			// coroutines.
			if ( m_bPressed != bPressed ) {
				m_bPressed = bPressed;
				
				if ( m_bPressed ) {
					StartCoroutine(_CheckDrag());
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the index that the next _GetReward call will send.
	/// </summary>
	public void SetSelectedReward(int iReward){		
		m_iSelectedReward = iReward;
	}
	
	private void ActiveKeyboard(){
		
			// Opens a number pad prefilled with the current label text.
			m_pKeyboard = TouchScreenKeyboard.Open( string.Empty, TouchScreenKeyboardType.NumberPad, false, false, false, false, string.Empty);
			m_pKeyboard.text = m_pLabel_Input_Back.text;
			
			StartCoroutine(_TouchKeyboardOpen());
	}
	
	private IEnumerator _TouchKeyboardOpen()
	{
		while (true){
			// Yields first, then checks once per frame until the keyboard is done or cancelled.
			yield return null;
			if( m_pKeyboard.done || m_pKeyboard.wasCanceled){
				break;
			}
		}
		
		// Input longer than 10 characters is cut to 10, matching the length that CheckInputID
		// requires.
		if (m_pKeyboard.text.Length > 10)
		{
			m_pKeyboard.text = m_pKeyboard.text.Substring(0, 10);
		}
		// The label takes the keyboard's text even after a cancel; clearing m_pKeyboard lets the
		// keyboard open again.
		m_pLabel_Input_Back.text = m_pKeyboard.text;
		m_pKeyboard = null;
	}
	
	private IEnumerator _CheckDrag(){
		
		bool bMoving 			= false;
		m_fSwapeRate 		= 0.0f;
		
		float fDt = 0.0f;
		// Each frame, the pointer's vertical movement over that frame is added to the list's y,
		// clamped to the scroll bounds.
		while(m_bPressed){
			m_vPos1 = UI_LobbyManager.GetMousePositionToLocal();
			
			yield return new WaitForEndOfFrame();
			
			fDt += Time.deltaTime;
			m_vPos2 = UI_LobbyManager.GetMousePositionToLocal();
			
			m_fSwapeRate = m_vPos2.y - m_vPos1.y;
			
			Vector3 vTemp = m_pTransform_Main_Base.localPosition;
			vTemp.y += (m_fSwapeRate);
			
			// Any frame moving more than 10 units marks the gesture as a fling, which makes the
			// list keep sliding after release.
			if(Mathf.Abs(m_fSwapeRate)>10.0f){
				bMoving = true;
			}
			
			if (vTemp.y < m_fList_Item_Start_Y)
			{
				vTemp.y = m_fList_Item_Start_Y;
			}

			if (vTemp.y > m_fList_Item_End_Y)
			{
				vTemp.y = m_fList_Item_End_Y;
			}
			
			m_fScrollingPos = vTemp.y;
			m_pTransform_Main_Base.localPosition = vTemp;
			
			SyncScrollBar2List();
		}
		
		if(bMoving){
			StartCoroutine(CheckSliding());
		}
	}
	
	private IEnumerator CheckSliding(){
		
		Vector3 vTempPos = m_pTransform_Main_Base.localPosition;
		
		// The last frame's movement keeps being applied, divided by 1.12 each frame (10, 8.93,
		// 7.97, …), until its square is at most 0.05 (about 0.22 units).
		while (m_fSwapeRate*m_fSwapeRate>0.05f){
			vTempPos.y = (m_fSwapeRate) + vTempPos.y;
			
			// Hitting either bound clamps the position and ends the slide; the lines after the
			// loop apply the clamped position.
			if(vTempPos.y < m_fList_Item_Start_Y){
				vTempPos.y = m_fList_Item_Start_Y;
				break;
			}
			
			if(vTempPos.y > m_fList_Item_End_Y)
			{
				vTempPos.y = m_fList_Item_End_Y;
				break;
			}
			m_fScrollingPos = vTempPos.y;
			m_pTransform_Main_Base.localPosition = vTempPos;
			
			SyncScrollBar2List();
			
			m_fSwapeRate = m_fSwapeRate / 1.12f;
			
			// A new press ends the slide so _CheckDrag can take over.
			if(m_bPressed){
				break;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		m_fScrollingPos = vTempPos.y;
		m_pTransform_Main_Base.localPosition = vTempPos;
		
		SyncScrollBar2List();
	}
	
	
	/// <summary>
	/// 스크롤바 크기 계산
	/// </summary>
	private void SetScrollBar(){
		// The first branch gives the fixed Max size; the second shrinks the thumb by 3% of the bar
		// height per row beyond three.
		if(m_listRecommend_List.Count <= 3)
		{
			m_fScrollBarFrontSize = m_fScrollBarFrontSizeMax;		
		}
		else
		{
			// With bar height 1: 8 rows give 0.95-0.15 = 0.8; 30 rows give 0.14, which is raised
			// to 0.2.
			m_fScrollBarFrontSize = m_fScrollBarHeight * (0.95f - (m_listRecommend_List.Count - 3) * 0.03f);
			if(m_fScrollBarFrontSize < m_fScrollBarFrontSizeMin)
			{
				m_fScrollBarFrontSize = m_fScrollBarFrontSizeMin;		
			}
		}
			
		// The thumb's pixel height is the back sprite's height times the size fraction.
		m_pSprite_Scrollbar_Front.height = (int)(m_pSprite_Scrollbar_Back.height * m_fScrollBarFrontSize);
	}
	
	/// <summary>
	/// 스크롤바 포지션 계산
	/// </summary>
	private void SyncScrollBar2List(){
		// Returns early when the scrollbar is hidden, which is the case whenever the list has
		// three rows or fewer.
		if(!m_pTransform_Scrollbar.gameObject.activeSelf) return;
		
		// 스크롤 바 리스트
		// 최대치
		float fBarLocalYPos = (m_pSprite_Scrollbar_Back.localSize.y) * ( m_fScrollBarHeight - m_fScrollBarFrontSize) * 0.5f;
		// 비율
		float fRate = Mathf.Abs(( m_fScrollingPos - m_fList_Item_Start_Y) / m_fList_Total_Height) * 2;
		
		if( fRate > 2.0f )
		{
			fRate = 2.0f;
		}
		else if( fRate < 0.0f )
		{
			fRate = 0.0f;
		}
		// 최종
		float fLateBarPos = (fBarLocalYPos) - (fBarLocalYPos * fRate);
		
		Vector3 _p = m_pSprite_Scrollbar_Front.transform.localPosition;
		_p.y = fLateBarPos;
		m_pSprite_Scrollbar_Front.transform.localPosition = _p;
	}
	#endregion
}
