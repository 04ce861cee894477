/*
 * Drives the lobby achievement popup: ShowAchievement resets per-open state, and SetBox picks the
 * title, text, buttons and reward slots for the given show type. Reward icons load asynchronously,
 * and the scale-in animation waits on m_bResourceLoad before revealing the box. A first-completion
 * show sends the completion packet before opening, and the reward button sends the reward packet.
 * Each server reply re-enters ShowAchievement with a result or error show type, so the popup
 * redraws itself in place. m_bIsOpen and the click-blocking sprite stay set until the box closes
 * through button 1 or Escape.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Achieve_Popup : OnClick_Parent
{
	// Achieve_Manager._Achieve_Popup 의 종류 : Recv_Reward 는 목록에서 연 창 (진행도 / 보상 받기)
	public enum eAchieveState
	{
		Complete_Simple	= (int)Define.Achievement_PopupShowType.ePopupShow_Starts,
		Recv_Reward		= (int)Define.Achievement_PopupShowType.ePopupShow_Continue,
	}

    /// <summary>
    /// Root of the visible popup; it is scaled between zero and one for the open and close
    /// animations.
    /// </summary>
    private Transform m_pTransform_Base;

    private Transform m_pTransform_Button_Base;
    /// <summary>
    /// Index 0 is the button that sends the reward packet and index 1 is the one that only closes,
    /// as handled in OnChildClick.
    /// </summary>
    private Transform[] m_pTransform_Button = new Transform[2];
    /// <summary>
    /// Five reward slots, so SetItemPos and _Load_Icon index these arrays by reward position.
    /// </summary>
    private Transform[] m_pTransform_Item   = new Transform[5];

    private Transform m_pTransform_Item_Base;

    private UISprite[]	m_pSprite_Button = new UISprite[2];
	private UILabel[]	m_pLable_Button  = new UILabel[2];

	private UISprite[]	m_pSprite_Item   = new UISprite[5];
	private UILabel[]   m_pLabel_Item	 = new UILabel[5];

	private UILabel	m_pLabel_ItemGet;
	private UILabel m_pLabel_Context;
	private UILabel m_pLabel_Title;

	private UISprite m_pSprite_Back;
	private UISprite m_pSprite_Cant_Click;

	/// <summary>
	/// m_bIsComplete selects _SetComplete over _OpenBox at the end of SetBox; m_bClickOK decides
	/// whether _CloseBox really ends the popup; m_bIsShow gates Escape handling in KeyUpdate.
	/// </summary>
	private bool m_bIsInit;
	private bool m_bResourceLoad;
	private bool m_bIsOpen;
	private bool m_bIsComplete;
	private bool m_bClickOK;
	private bool m_bIsShow;

	private int m_iShowType;

	private Achieve_Manager._TAchieveData m_tAchieveData;
	/// <summary>
	/// Set by the packet coroutines and read by the error cases of SetBox, so it must be assigned
	/// before ShowAchievement is called with an error show type.
	/// </summary>
	private int m_iErrorCode;

	private float m_fItemOffset = 5.0f;
	/// <summary>
	/// Slot width plus m_fItemOffset gives the 115-unit step between reward centres used by
	/// SetItemPos.
	/// </summary>
	private float m_fItemWidth  = 110.0f * 1.0f;

	private Vector3[] m_vButtonPos = new Vector3[2];

 
	private void Initialize()
	{
		// Guarded so repeated ShowAchievement calls do the child lookups and start KeyUpdate only
		// once.
		if(m_bIsInit) { return; }
		m_bIsInit = true;

		// 판넬 ===============================
		m_pTransform_Base		= transform.Find("UI Root/Camera/Anchor/Panel/Achievement/Base");
		// 버튼 ===============================
		m_pTransform_Button_Base = m_pTransform_Base	.Find("Button_Base");

		for(int i = 0; i < 2; ++i)
		{
			m_pTransform_Button[i]	= m_pTransform_Button_Base.Find(string.Format("Button_{0}", i));
			// The authored button positions are saved so SetButton(true) can put them back after
			// SetButton(false) moved button 1 to the centre.
			m_vButtonPos[i]			= m_pTransform_Button[i].localPosition;

			m_pSprite_Button[i]		= m_pTransform_Button[i].Find(string.Format("Sprite_Button_{0}", i)).GetComponent<UISprite>();
			m_pLable_Button[i]		= m_pTransform_Button[i].Find(string.Format("Label_Button_{0}", i)).GetComponent<UILabel>();
		}

		// 아이템 =============================
		m_pTransform_Item_Base	= m_pTransform_Base	.Find("Item_Base");

		for(int i = 0; i < 5; ++i)
		{
			m_pTransform_Item[i]	= m_pTransform_Item_Base.Find(string.Format("Item_{0}", i));

			m_pSprite_Item[i]		= m_pTransform_Item[i].Find("Sprite_Item").GetComponent<UISprite>();
            m_pLabel_Item[i]        = m_pTransform_Item[i].Find("Label_Item").GetComponent<UILabel>();
		}

		m_pLabel_ItemGet		= m_pTransform_Item_Base	.Find("Label_ItemGet").GetComponent<UILabel>();

		// 텍스트 =============================
		m_pLabel_Context	= m_pTransform_Base.Find("Label_Context").GetComponent<UILabel>();
		m_pLabel_Title		= m_pTransform_Base.Find("Label_Title").GetComponent<UILabel>();

		// 배경 ===============================
		m_pSprite_Back		= m_pTransform_Base	 .Find("Sprite_Back").GetComponent<UISprite>();
		// The blocking sprite is a sibling of the base, not a child, so it stays active while the
		// base is scaled to zero or hidden.
		m_pSprite_Cant_Click	= m_pTransform_Base.parent.Find("Sprite_Cant_Click").GetComponent<UISprite>();



		m_pTransform_Base.gameObject.SetActive(false);		// 팝업도 꺼서 시작
		m_pSprite_Cant_Click.gameObject.SetActive(false);	// 잠깐 꺼두기


        // 초기 안보여주는 녀석들
        m_pTransform_Base.localScale = Vector3.zero;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);	// 폰트 세팅

        // Started once here; it idles until m_bIsOpen turns true.
        StartCoroutine(KeyUpdate());
	}

	public bool GetIsOpen()
	{
		return m_bIsOpen;
	}

	/// <summary>
	/// Each call re-initialises the per-open flags and the blocking sprite, so it serves both for a
	/// fresh open and for redrawing with a server result.
	/// </summary>
	public void ShowAchievement(int iShowType, Achieve_Manager._TAchieveData tAchieveData)
	{
		Initialize();

		
		m_pSprite_Cant_Click.gameObject.SetActive(true); // 잠금

		m_bIsOpen		= true;

		// Left false here so that item-showing types keep _OpenBox waiting until _LoadResource
		// sets it; types without items set it back to true inside SetBox.
		m_bResourceLoad = false;
		m_bIsComplete	= false; 
		m_bClickOK		= false;

		m_iShowType = iShowType;

		m_tAchieveData = tAchieveData;


		SetBox();
	}



    private void SetBox()
	{
		bool	bIsGneratingItemBox = true;		// 아이템 생성 해야하는지 여부

		string strTitle		= string.Empty;
		string strCotext	= string.Empty;
		string strItemGet	= string.Empty;

		// Show types not listed here leave every string empty and still open the box with item
		// loading.
		switch(m_iShowType)
		{
		case (int)Define.Achievement_PopupShowType.ePopupShow_Starts: // 업적 첫 달성
			// Title and description strings are found by offsetting the achievement index, for
			// example index 12 reads strings 4000012 and 4100012.
			strTitle	= StringManager.GetGameString(4000000 + m_tAchieveData.m_iIndex);
			strCotext	= StringManager.GetGameString(4100000 + m_tAchieveData.m_iIndex);

			bIsGneratingItemBox = false;
			m_bResourceLoad = true;
			// Routes this type to _SetComplete, so the box opens only after the server accepts the
			// completion.
			m_bIsComplete	= true;

			SetButton(true);
			m_pTransform_Item_Base.gameObject.SetActive(false);
			m_pLabel_Context.gameObject.SetActive(true);
			break;

		case (int)Define.Achievement_PopupShowType.ePopupShow_ClickItemBox: // 아이템 박스 들어오기
			strTitle	= StringManager.GetGameString(30000);
			strItemGet	= StringManager.GetGameString(30001);

			SetButton(false);
			m_pTransform_Item_Base.gameObject.SetActive(true);
			m_pLabel_Context.gameObject.SetActive(false);
			break;

		case (int)Define.Achievement_PopupShowType.ePopupShow_Continue: // 이어서 달성하기
			strTitle = StringManager.GetGameString(4000000 + m_tAchieveData.m_iIndex);

			// In the Continue type, the progress text goes into the item label, and the reward
			// button shows only for a completed but unreceived achievement.
			if(!m_tAchieveData.m_bIsComplete) // 달성한게 아니면 진행도 출력
			{
				strItemGet	= StringManager.GetGameString(4100000 + m_tAchieveData.m_iIndex);
				SetButton(false);
			}
			else if(!m_tAchieveData.m_bIsReceived && m_tAchieveData.m_bIsComplete)	// 달성했는데, 아직 보상을 못쳤다면 보상박스 나오라고
			{
				strItemGet	= StringManager.GetGameString(30002);
				SetButton(true);
			}
			else // 보상까지 다 받았으면.. 그냥 끌 수 있게
			{
				SetButton(false);
			}

			m_pTransform_Item_Base.gameObject.SetActive(true);
			m_pLabel_Context.gameObject.SetActive(false);
			break;

		case (int)Define.Achievement_PopupShowType.ePopupShow_IsTakeRewardError: // 보상 받았다고 숨기기
			strTitle = StringManager.GetGameString(30003);

			// An error code with no case here leaves the context text empty.
			switch(m_iErrorCode)
			{
			case -1:	strCotext = StringManager.GetGameString(738);	break; //  패킷 전송에러

			case 107:	strCotext = StringManager.GetGameString(30004);			break;	// 업적 숫자불일치
			case 109:	strCotext = StringManager.GetGameString(30005);			break;	// 달성 못함
			}

			SetButton(false);

			bIsGneratingItemBox = false;
			m_bResourceLoad = true;
			m_pTransform_Item_Base.gameObject.SetActive(false);
			m_pLabel_Context.gameObject.SetActive(true);

			break;

		case (int)Define.Achievement_PopupShowType.ePopupShow_IsCompleteError: // 달성했다고 숨기기
			strTitle = StringManager.GetGameString(30006);
			switch(m_iErrorCode)
			{
			case -1:	strCotext = StringManager.GetGameString(738);	break; //  패킷 전송에러
			case 104:	strCotext = StringManager.GetGameString(30007) + string.Format("({0})", m_tAchieveData.m_iIndex);	break;
			case 107:	strCotext = StringManager.GetGameString(30008);			break;	// 업적 숫자불일치
			case 109:	strCotext = StringManager.GetGameString(30009);				break;	// 달성 못함
			}
			
			SetButton(false);

			bIsGneratingItemBox = false;
			m_bResourceLoad = true;
			m_pTransform_Item_Base.gameObject.SetActive(false);
			m_pLabel_Context.gameObject.SetActive(true);
			break;
		}


		m_pLabel_Title.text		= strTitle;
		m_pLabel_Context.text	= strCotext;
		m_pLabel_ItemGet.text	= strItemGet;

		// _LoadResource starts first but runs its per-icon waits in later frames, while SetItemPos
		// places and shows the slots at once.
		if(bIsGneratingItemBox) // 아이템 표시해야하는 녀석은 아이템 픽스 시켜주고 열어
		{
			StartCoroutine(_LoadResource());
			SetItemPos();
		}

		// 연출 처리
		if(!m_bIsComplete)	
			StartCoroutine(_OpenBox		()); // 진행도 확인 상자
		else				
			StartCoroutine(_SetComplete	()); // 업적 달성
	}

	/// <summary>
	/// Centres the active reward slots around x = 0 and hides the rest. With 3 rewards, the half
	/// count is 1, and the loop takes one 115 step, giving -115, 0 and 115. With 4 rewards, it
	/// shifts by -57.5 and then one step, giving -172.5, -57.5, 57.5 and 172.5. With 0 rewards,
	/// every slot is hidden.
	/// </summary>
	private void SetItemPos()
	{
		int iItemCount = m_tAchieveData.GetRewardCount();

		float fItemPosX = 0.0f;

		int iHalfLeftover = (iItemCount - ( iItemCount % 2 ) ) / 2; 

		if( 0 == iItemCount % 2 )
		{
			fItemPosX -= (m_fItemWidth + m_fItemOffset) / 2.0f;
		}


		for(int i = 1; i < iHalfLeftover + iItemCount % 2; ++i)
		{
			fItemPosX -= m_fItemWidth + m_fItemOffset;
		}

		for(int i = 0; i < iItemCount; ++i)
		{
			m_pTransform_Item[i].localPosition = new Vector3(fItemPosX + i * (m_fItemWidth + m_fItemOffset), 0.0f);
			m_pTransform_Item[i].gameObject.SetActive(true);
		}

		for(int i = iItemCount; i < 5; ++i)
		{
			m_pTransform_Item[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With false, button 0 is hidden and button 1 is moved to the centre; button 1's active state
	/// is left as it is.
	/// </summary>
	private void SetButton(bool bShowAll = true)
	{
		if(bShowAll)				
		{
			for(int i = 0; i < 2; ++i)
			{
				m_pTransform_Button[i].localPosition = m_vButtonPos[i];
				m_pTransform_Button[i].gameObject.SetActive(true);
			}
		}
		else
		{
			m_pTransform_Button[0].gameObject.SetActive(false);
			m_pTransform_Button[1].localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Loads icons one after another, since each _Load_Icon is awaited before the next starts.
	/// </summary>
	private IEnumerator _LoadResource()
	{
		for(int i = 0; i < m_tAchieveData.GetRewardCount(); ++i)
		{
			yield return StartCoroutine(_Load_Icon(i));
		}


		m_bResourceLoad = true; // 리소스 준비완료
	}

	/// <summary>
	/// Picks the bundle, atlas and sprite from the reward type, and picks the slot label text.
	/// Robot rewards take their icon and atlas from the robot manager and read the public_roboticon
	/// bundle; other types use lobby_image/Lobby_06.
	/// </summary>
	private IEnumerator _Load_Icon(int iRewardIndex)
	{
		string strBundleName = "lobby_image";
		string strSpriteName = string.Empty;
		string strAtlasName = "Lobby_06";

		string strLabelText  = string.Empty;

		UIAtlas pAtlas = null;

		bool bIsZMReward = false;

		switch((Define.Achievement_RewardType)m_tAchieveData.m_iReward_Type[iRewardIndex])
		{
		case Define.Achievement_RewardType.ePlatinum: strSpriteName = "Stamp_06"; break;	// 플래티넘
		case Define.Achievement_RewardType.eEnergy:	  strSpriteName = "Stamp_09"; break;	// 에너지
		case Define.Achievement_RewardType.eGold:	  strSpriteName = "Stamp_07"; break;	// 골드
		case Define.Achievement_RewardType.eEmerald:  strSpriteName = "Stamp_08"; break;	// 에메랄드

		case Define.Achievement_RewardType.eRobot:
			bIsZMReward = true;

			_TSpriteRobot tSpriteRobot = Info.GetRobotManager().GetSpriteRobot(m_tAchieveData.m_iReward_Val[iRewardIndex]);

			strLabelText = string.Format("No. {0}", Info.GetRobotManager().GetRobot(tSpriteRobot.m_iIndex).m_iOtherIndex);

			strSpriteName = tSpriteRobot.m_strIconName;
            strAtlasName = tSpriteRobot.m_strIconAtlas;
            strBundleName = "public_roboticon";
            break;

		case Define.Achievement_RewardType.eItem:
			bIsZMReward = true;

			strSpriteName = "Stamp_12";

			strLabelText = string.Format(StringManager.GetGameString(320), m_tAchieveData.m_iReward_Val[iRewardIndex]);

			break;

		case Define.Achievement_RewardType.ePower:
            bIsZMReward = true;

			strSpriteName = "Stamp_13";

			strLabelText = string.Format(StringManager.GetGameString(320), m_tAchieveData.m_iReward_Val[iRewardIndex]);

			break;

		case Define.Achievement_RewardType.eItem_Ship:    strSpriteName = "Stamp_14";break;
		case Define.Achievement_RewardType.eItem_Planet:  strSpriteName = "Stamp_15";break;
		}

		// Plain currency rewards show their amount with group separators, for example 12345
		// becomes "12,345".
		if(!bIsZMReward)
			strLabelText = string.Format("{0:#,#}", m_tAchieveData.m_iReward_Val[iRewardIndex]);

        // Polls every 0.01 seconds until the asset bundle manager can return the atlas.
        while (!GameManager.Instance.m_pABManager.GetAtlas(strBundleName, strAtlasName, out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pSprite_Item[iRewardIndex].atlas = pAtlas;
		m_pSprite_Item[iRewardIndex].spriteName = strSpriteName;
        m_pSprite_Item[iRewardIndex].localSize.Set(110.0f, 110.0f);

		m_pLabel_Item[iRewardIndex].text = strLabelText;
	}

	private IEnumerator _OpenBox()
	{
		while(!m_bResourceLoad) // 리소스 로딩 완료 체크
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}


		m_pTransform_Base.gameObject.SetActive(true);


		float fDt = 0.0f;
		float fEt = 0.3f;

		// Scales the base up over 0.3 seconds of frame time, then sets it exactly to one, because
		// the last frame can end the loop short.
		while(fDt < fEt)
		{
			float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

			m_pTransform_Base.localScale = Vector3.one * fPer;


			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		m_pTransform_Base.localScale = Vector3.one;


		// Escape is honoured only after the box has fully opened.
		m_bIsShow = true; // 입력 받기
	}

	/// <summary>
	/// Shrinks the box over 0.1 seconds and deactivates it. Only when m_bClickOK is set does it
	/// clear m_bIsOpen and the blocking sprite; otherwise the popup stays logically open for the
	/// reply from _GetReward.
	/// </summary>
	private IEnumerator _CloseBox()
	{
		m_bIsShow = false; // 그만 반응해라!


		float fDt = 0.0f;
		float fEt = 0.1f;

		while(fDt < fEt)
		{
			float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

			m_pTransform_Base.localScale = Vector3.one * (1.0f - fPer);


			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		m_pTransform_Base.localScale = Vector3.zero;


		if(m_bClickOK) // 할일 안하고 취소 붙이면 이거 꺼짐
		{
			m_bIsOpen = false; // 꺼! 꺼! 꺼!
			m_pSprite_Cant_Click.gameObject.SetActive(false); // 해제
		}


		m_pTransform_Base.gameObject.SetActive(false);
	}

	public override void OnChildClick(string ObjectName)
	{
		// Both buttons fall through to _CloseBox; button 0 also starts the reward request, which
		// runs alongside the close animation.
		if(ObjectName == "Sprite_Button_0")
		{
			m_bClickOK = false; // 버튼 0으로 끄는 곳은 확인 패킷 보내야함 ㅎ
			StartCoroutine(_GetReward());
		}
		else if(ObjectName == "Sprite_Button_1")
		{
			m_bClickOK = true; // 버튼 1은 할일 안하면 됨
		}
		else
		{
			return;
		}

		StartCoroutine(_CloseBox());
	}

	/// <summary>
	/// Sends the reward packet and polls the network manager's m_bOK. The outcome comes from
	/// PacketParser: -1 when receiving failed, or else the parser's error message. The popup is
	/// then reopened either as the item box or as the reward error view.
	/// </summary>
	private IEnumerator _GetReward() // 못달성하면 일단 달성하고 보상처리
	{
		m_iErrorCode = 0;
		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);

		// 달성 패킷 보냄
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_SetAchievementRewarded(m_tAchieveData.m_iIndex));

		// 패킷 응답을 기다림
		while(!GameManager.Instance.m_pNetworkManager.m_bOK)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		if(!PacketParser.m_bRecvSuccess)	// 패킷을 잘못받았으면 뭔가 에러가 낫잖아
		{
			m_iErrorCode = -1; //  패킷 전송에러
		}
		else
		{
			m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
		}

		// 창 끄기
		GameManager.Instance.HideLoadingCicle(false);


		// 결과 확인
		if(m_iErrorCode == 0) // 0은 보상 주기완료
		{
			m_tAchieveData.m_bIsReceived = true; // 보상 줌

            // While the achievement lobby is current, the current type is set apart from the next
            // one, which is again the achievement lobby.
            if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Achievement)
            {
                UI_LobbyManager.SetNowLobbyType(ELobbyType.eLobbyType_Size);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Achievement);
            }
                
			
			ShowAchievement((int)Define.Achievement_PopupShowType.ePopupShow_ClickItemBox, m_tAchieveData); // 보상 받았다고 창 갱신
		}
		else
		{
			ShowAchievement((int)Define.Achievement_PopupShowType.ePopupShow_IsTakeRewardError, m_tAchieveData); // 보상 실패 창 갱신
		}
	}

	/// <summary>
	/// Runs for a first-completion show: the box stays hidden until the server answers. On success
	/// it opens the already-filled box; otherwise it redraws as the completion error view.
	/// </summary>
	private IEnumerator _SetComplete()
	{
		m_iErrorCode = 0;
		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);

		// 달성 패킷 보냄
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_SetAchievementComplete(m_tAchieveData.m_iIndex));

		// 패킷 응답을 기다림
		while(!GameManager.Instance.m_pNetworkManager.m_bOK)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		if(!PacketParser.m_bRecvSuccess)	// 패킷을 잘못받았으면 뭔가 에러가 낫잖아
		{
			m_iErrorCode = -1; //  패킷 전송에러
		}
		else
		{
			m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
		}

		// 창 끄기
		GameManager.Instance.HideLoadingCicle(false);


		// 결과 확인
		if(m_iErrorCode == 0) // 0은 달성 상황 왔음
		{
			StartCoroutine(_OpenBox());
		}
		else
		{
			ShowAchievement((int)Define.Achievement_PopupShowType.ePopupShow_IsCompleteError, m_tAchieveData); // 달성 실패 창 갱신
		}
	}

	/// <summary>
	/// Sends the same completion packet for the given data without showing the popup; the result is
	/// kept only in m_iErrorCode.
	/// </summary>
	public IEnumerator _SetComplete_Simple(Achieve_Manager._TAchieveData tAchieveData) // 알아서 성공하고 side ui 정상화 시킴
    {
        m_iErrorCode = 0;
        GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);

        // 달성 패킷 보냄
        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_SetAchievementComplete(tAchieveData.m_iIndex));

        // 패킷 응답을 기다림
        while (!GameManager.Instance.m_pNetworkManager.m_bOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (!PacketParser.m_bRecvSuccess)	// 패킷을 잘못받았으면 뭔가 에러가 낫잖아
        {
            m_iErrorCode = -1; //  패킷 전송에러
        }
        else
        {
            m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
        }

        // 창 끄기
        GameManager.Instance.HideLoadingCicle(false);
    }

	/// <summary>
	/// Ends once m_bIsOpen turns false after having been true. GetKey stays true while the key is
	/// held, so the one-second wait after a press keeps a held Escape from closing repeatedly.
	/// </summary>
	private IEnumerator KeyUpdate()
	{
		while(!m_bIsOpen)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}


		while(m_bIsOpen)
		{
			if(Input.GetKey(KeyCode.Escape))
			{
				if(m_bIsShow)
				{
					GameManager.Instance.m_pSoundManager.PlayButtonBack();
					m_bClickOK = true;
					StartCoroutine(_CloseBox());
				}

				yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
			}

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	}
}
