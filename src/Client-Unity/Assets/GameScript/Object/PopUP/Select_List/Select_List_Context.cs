#define ARK_PROFILE

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Select_List_Context : MonoBehaviour
{
	public int m_iButtonIndex = 0;
	private UILabel m_pBonus		= null;
	private UILabel m_pLimitTime	= null;
	
	private UISprite m_pHead		= null;
	private UISprite m_pNew			= null;
	private UISprite m_pClear		= null;
	private UISprite m_pRobo_Sprite	= null;
	
	private	UILabel m_pTitle		= null;
	private UILabel m_pRank			= null;
	private UILabel m_pID			= null;
	private UILabel m_pLevel		= null;
	private UILabel m_pTimeSpan		= null;
	private UILabel m_pFriend		= null;
	
	private UISprite m_pSprite_Tier = null;
	
	private GameObject m_pBtn_Accept	= null;
	private	GameObject m_pBtn_Refuse	= null;
	private	GameObject m_pBtn_Reception	= null;
	private UISprite m_pAttribute		= null;
	private UISprite m_pFavorit			= null;
	
	private UILabel m_pLabel_Friend		= null;
	private UILabel m_pLabel_Accept		= null;
	private UILabel m_pLabel_Refuse		= null;
	private UILabel m_pLabel_Reception	= null;
	
	private UILabel m_pRare				= null;
	
	private UILabel m_pSelect			= null;
	
	private UISprite m_pBackGround		= null;
	
	public struct Bonus
	{
		public int BonusType;		// BuffType
		public float BonusPercent;
		public TimeSpan LeftTime;
		public string Info;
		public string TimeLimit;
	}
	
	List<Bonus> mBonusInfo = new List<Bonus>();

	IEnumerator _ShowBonusText()
	{	
		int count = mBonusInfo.Count;
		if(count == 0)
		{
			m_pBonus.text = string.Empty;
			m_pLimitTime.text = string.Empty;
		}
		else if(count == 1)
		{
			m_pBonus.text = mBonusInfo[0].Info;
			m_pLimitTime.text = mBonusInfo[0].TimeLimit;
		}
		else
		{
			float fDt = 0.0f;
			float fEt = 1.0f;
			float fStop = 2.0f;
			float fScale = 5.0f;
			
			float fPer = 0.0f;
			int iDirection = 1;
			
			int iIndex = 0;
			
			fEt = fEt / fScale;
			
			// 초기값 설정
			m_pBonus.text = mBonusInfo[iIndex].Info;
			m_pLimitTime.text = mBonusInfo[iIndex].TimeLimit;
			m_pBonus.alpha = 0.0f;
			m_pLimitTime.alpha = 0.0f;
			
			while(true)
			{
				if(iDirection > 0)
				{
					if(fDt < fEt)
					{
						fPer = fDt * fScale;
						m_pBonus.alpha = fPer;
						m_pLimitTime.alpha = fPer;
						yield return new WaitForEndOfFrame();
						fDt += Time.deltaTime;
					}
					else
					{
						m_pBonus.alpha = 1.0f;
						m_pLimitTime.alpha = 1.0f;
						yield return new WaitForEndOfFrame();
						fDt = 0.0f;
						iDirection = 0;
					}
				}
				else if(iDirection == 0)
				{
					if(fDt < 1.0f)
					{
						yield return new WaitForEndOfFrame();
						fDt += Time.deltaTime;
					}
					else
					{
						yield return new WaitForEndOfFrame();
						fDt = fEt;
						iDirection = -1;
					}
				}
				else
				{
					if(fDt > 0.0f)
					{
						fPer = fDt * fScale;
						m_pBonus.alpha = fPer;
						m_pLimitTime.alpha = fPer;
						yield return new WaitForEndOfFrame();
						fDt -= Time.deltaTime;
					}
					else
					{
						if(++iIndex >= count)
						{
							iIndex = 0;
						}
						m_pBonus.text = mBonusInfo[iIndex].Info;
						m_pLimitTime.text = mBonusInfo[iIndex].TimeLimit;
						m_pBonus.alpha = 0.0f;
						m_pLimitTime.alpha = 0.0f;
						yield return new WaitForEndOfFrame();
						fDt = 0.0f;
						iDirection = 1;
					}
				}
			}
		}
	}
	
	public void SetBattleShipSelect( bool bIsSelect )
	{
		m_pSelect.gameObject.SetActive( bIsSelect );
	}
	
	IEnumerator CheckLimitTime()
	{
		if( m_bCountDown == false )
		{
			m_bCountDown = true;
			
			while( m_iBounus != 0 )
			{
				yield return StartCoroutine(RUtil._WaitForSecound(60.0f));
				m_iLimitTime -= 1;
				if( m_iLimitTime < 0 )
				{
					m_iBounus = 0;
					break;
				}
			}
			
			m_bCountDown = false;
		}
	}
	
	int m_iBounus	= 0;
	int m_iLimitTime= 0;
	
	bool m_bCountDown = false;
	
	IEnumerator _MoveToCenter()
	{
		m_bMoving = true;
		
		Vector3 vPos = transform.localPosition;
		m_fPostionY = vPos.y;
		
		SetAlpha(0.0f);
		float fStartTime = Time.time;
		float fPer = 0.0f;
		while( (Time.time-fStartTime) < 0.3f )
		{
			fPer = (Time.time - fStartTime)* 4.0f;
			if(fPer > 1.0f)
			{
				fPer = fPer - 1.0f;
				vPos.x = -360*fPer;
				SetAlpha(1.0f);
			}
			else
			{
				SetAlpha(fPer);
				vPos.x = m_fBasePos - (m_fBasePos * fPer);
			}
			vPos.y = m_fPostionY;
			transform.localPosition = vPos;
			yield return new WaitForEndOfFrame();
		}
		SetAlpha(1.0f);
		vPos.x = 0;
		vPos.y = m_fPostionY;
		transform.localPosition = vPos;
		m_bMoving = false;
		InfoMyChar.Info_ContextListMoveCenterDone++;
	}
	
	public IEnumerator _MoveToRight()
	{
		m_bMoving = true;
		
		Vector3 vPos = transform.localPosition;
		m_fPostionY = vPos.y;
		float fStartTime = Time.time;
		float fPer = 0.0f;
		while( (Time.time-fStartTime) < 0.25f )
		{
			fPer = (Time.time - fStartTime)* 4.0f;
			SetAlpha(1.0f-fPer);
			vPos.x += m_fBasePos * fPer;
			yield return new WaitForEndOfFrame();
			vPos.y = m_fPostionY;
			transform.localPosition = vPos;
		}
		vPos.x = m_fBasePos;
		SetAlpha(0.0f);
		vPos.y = m_fPostionY;
		transform.localPosition = vPos;
		m_bMoving = false;
	}
	
	// Use this for initialization
	void Awake()
	{
		Transform pTransform;
		pTransform = transform.Find("Bonus");
		if(pTransform != null)
			m_pBonus = pTransform.GetComponent<UILabel>();
		
		pTransform = transform.Find("Limit Time");
		if(pTransform != null)
			m_pLimitTime = pTransform.GetComponent<UILabel>();
		
		
		pTransform = transform.Find("Title");
		if(pTransform != null)
			m_pTitle = pTransform.GetComponent<UILabel>();
		
		pTransform = transform.Find("New");
		if(pTransform != null)
			m_pNew = pTransform.GetComponent<UISprite>();
		pTransform = transform.Find("Clear");
		if(pTransform != null)
			m_pClear = pTransform.GetComponent<UISprite>();
		
		pTransform = transform.Find("BackGround");
		if(pTransform != null)
			m_pBackGround = pTransform.GetComponent<UISprite>();
		pTransform = transform.Find("Robo_Sprite");
		if(pTransform != null)
			m_pRobo_Sprite = pTransform.GetComponent<UISprite>();
		
		pTransform = transform.Find("Label_Rank");
		if(pTransform != null)	
			m_pRank = pTransform.GetComponent<UILabel>();
		else
		{
			pTransform = transform.Find("Label_Context");
			if(pTransform != null)	
				m_pRank = pTransform.GetComponent<UILabel>();
		}
		pTransform = transform.Find("Label_ID");
		if(pTransform != null)	
			m_pID = pTransform.GetComponent<UILabel>();
		pTransform = transform.Find("Label_Lv");
		if(pTransform != null)	
			m_pLevel = pTransform.GetComponent<UILabel>();
		
		pTransform = transform.Find("Label_TimeSpan");
		if(pTransform != null)	
			m_pTimeSpan = pTransform.GetComponent<UILabel>();
		
		pTransform = transform.Find("Label_Friend");
		if(pTransform != null)	
			m_pFriend = pTransform.GetComponent<UILabel>();
		
		pTransform = transform.Find("Btn_Accept");
		if(pTransform != null)	
			m_pBtn_Accept = pTransform.gameObject;
		pTransform = transform.Find("Btn_Refuse");
		if(pTransform != null)	
			m_pBtn_Refuse = pTransform.gameObject;
		pTransform = transform.Find("Btn_Reception");
		if(pTransform != null)
			m_pBtn_Reception = pTransform.gameObject;
		
		pTransform = transform.Find("Label_Friend");
		if(pTransform != null)
		{
			m_pLabel_Friend = pTransform.GetComponent<UILabel>();
			m_pLabel_Friend.text = StringManager.GetGameString(513103,-1);
		}
		pTransform = transform.Find("Label_Accept");
		if(pTransform != null)
		{
			m_pLabel_Accept = pTransform.GetComponent<UILabel>();
			m_pLabel_Accept.text = StringManager.GetGameString(513104,-1);
		}
		pTransform = transform.Find("Label_Refuse");
		if(pTransform != null)
		{
			m_pLabel_Refuse = pTransform.GetComponent<UILabel>();
			m_pLabel_Refuse.text = StringManager.GetGameString(513105,-1);
		}
		pTransform = transform.Find("Label_Reception");
		if(pTransform != null)
		{
			m_pLabel_Reception = pTransform.GetComponent<UILabel>();
			m_pLabel_Reception.text = StringManager.GetGameString(513106,-1);
		}
		
		pTransform = transform.Find("Sprite_Attribute");
		if(pTransform != null)
			m_pAttribute = pTransform.GetComponent<UISprite>();
		
		pTransform = transform.Find("Sprite_Favorit");
		if(pTransform != null)
		{
			m_pFavorit = pTransform.GetComponent<UISprite>();
			m_pFavorit.gameObject.SetActive(false);
		}
		
		pTransform = transform.Find("Label_Rare");
		if(pTransform != null)
		{
			m_pRare = pTransform.GetComponent<UILabel>();
			m_pRare.text = string.Empty;
		}
		
		pTransform = transform.Find("Label_Select");
		if(pTransform != null)
		{
			m_pSelect = pTransform.GetComponent<UILabel>();
			m_pSelect.text = StringManager.GetGameString(810006,-1);
		}
		
		pTransform = transform.Find("TierBase/Sprite_Tier");
		if(pTransform != null)
			m_pSprite_Tier = pTransform.GetComponent<UISprite>();
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject);
		
		m_fBasePos = 720.0f;
	}
	public bool MoveToCenter( bool bAnimation = false )
	{
		if( transform.localPosition.y < 450 && transform.localPosition.y > -350 )
			bAnimation = true;
		
		if( bAnimation == true )
			StartCoroutine(_MoveToCenter() );
		else
		{
			Vector3 vPos = Vector3.zero;
			vPos.y = transform.localPosition.y;
			transform.localPosition = vPos;
		}
		return bAnimation;
	}
	
	public void SetCenterAlign()
	{
		m_pTitle.pivot = UIWidget.Pivot.Center;
		m_pTitle.transform.localPosition = new Vector3(0f, -65f, -2f);
	}
	
	public void SetGemData(string strTitle, string strBouns,UIAtlas pAtlas, int iType = 0 )
	{
		m_pBackGround.atlas = pAtlas;
		switch( iType )
		{
		case 1:		// VVIP
			m_pBackGround.spriteName = "list_background_VVIP";
			break;
		case 2:		// VIP
			m_pBackGround.spriteName = "list_background_VIP";
			break;
		}
		
		m_pTitle.text = strTitle;
		m_pBonus.text = strBouns;
	}
	
	#if ARK_PROFILE
	public void SetBattleShipData(UIAtlas pAtlasBG, UIAtlas pAtlas, string strID, int iRank, int iRare)
	{
		int iRootIndex = 9999 + (m_iButtonIndex % 100);
		
		m_pBackGround.atlas = pAtlasBG;
		
		m_pRobo_Sprite.atlas = pAtlas;
		m_pRobo_Sprite.spriteName = string.Format("icon_shiplevel_{0:00}", m_iButtonIndex % 100);
		m_pRobo_Sprite.MakePixelPerfect();
		
		m_pID.text = strID;
		m_pRank.text = StringManager.GetGameString(511002,-1) + iRank.ToString();
		
		if(InfoMyChar.Info_iLevel < iRank)
			m_pRank.color = Color.red;
		
		for(int i = 0; i < iRare; ++i)
			m_pRare.text += "@";
		
		if(Info.GetLastBattleShipIndex() < iRootIndex)
		{
			m_pRobo_Sprite.color = Color.black;
		}
	}
	#endif
	
	public void SetFriendData(_TFriendList tFriendData, bool bFriendPoint, UIAtlas pBackGround)
	{
		m_pBackGround.atlas = pBackGround;
		StartCoroutine(_GetFavoriteStar());
		m_pID.text = tFriendData.m_strFriendName;
		m_pID.MakePixelPerfect();
		
		float fWidth = m_pID.width;
		string strName = tFriendData.m_strFriendName;
		int i=0;
		
		while( fWidth > 230f )
		{
			++i;
			m_pID.text = strName.Substring(0, strName.Length - i ) +"....";
			m_pID.MakePixelPerfect();
			fWidth = m_pID.width;
		}
		
		m_pRank.text = StringManager.GetGameString(511002,-1) + tFriendData.m_iLevel.ToString();
		switch(InfoMyChar.m_eFriend_Sort)
		{
		case EFriend_Sort.By_Atk:
			m_pLevel.text = tFriendData.m_tRobot.GetLevelAtk( true ).ToString();
			break;
		case EFriend_Sort.By_Heal:
			m_pLevel.text = tFriendData.m_tRobot.GetLevelHeal( true ).ToString();
			break;
		case EFriend_Sort.By_Hp:
			m_pLevel.text = tFriendData.m_tRobot.GetLevelHP( true ).ToString();
			break;
		case EFriend_Sort.By_Rare:
			m_pLevel.text = tFriendData.m_tRobot.GetRobotInfo().m_iRare.ToString();
			break;
		default:
			{
				m_pLevel.text = StringManager.GetGameString(511001,-1) + tFriendData.m_tRobot.m_iLevel.ToString();
				if(tFriendData.m_tRobot.GetAllPlus() > 0)
				{
					StartCoroutine(_Switch_Level_Plus(tFriendData.m_tRobot.m_iLevel, tFriendData.m_tRobot.GetAllPlus() ));
				}
			}
			break;
		}
		
		switch(tFriendData.m_iStarRobot)	
		{
		case 1:
			m_pAttribute.spriteName = "icon_skill_01";
			break;
		case 5:
			m_pAttribute.spriteName = "icon_skill_03";
			break;
		case 9:
			m_pAttribute.spriteName = "icon_skill_02";
			break;
		default:
			break;
		}
		
		if(tFriendData.m_bIsFriend == true)
		{
			m_pFriend.text = StringManager.GetGameString(730,-1);
			
			if(bFriendPoint == true)
			{
				if(RUtil.IsToday(tFriendData.m_TimeUsed) == true)
					m_pTimeSpan.text = string.Empty;
				else
					m_pTimeSpan.text = StringManager.GetGameString(744,-1);
			}
			else
			{
				m_pTimeSpan.text = RUtil.SetDateTimeString(tFriendData.m_TimePlay);
			}
		}	
		else
		{
			m_pFriend.text = StringManager.GetGameString(729,-1);
			
			if(bFriendPoint == true)
			{
				m_pTimeSpan.text = string.Format(StringManager.GetGameString(745,-1), 5 );
			}
			else
			{
				m_pTimeSpan.text = RUtil.SetDateTimeString(tFriendData.m_TimePlay);
			}
		}
		
		_TInventoryRobot pRobot = tFriendData.m_tRobot;
		GameManager.Instance.m_pABManager.SetRobotIcon(pRobot.m_iRobotIndex,  m_pRobo_Sprite);
		m_pFavorit.gameObject.SetActive( tFriendData.m_bIsFavorite );
		if(tFriendData.m_iLeagueTier != 0)
		{
			m_pSprite_Tier.gameObject.SetActive(true);
			m_pSprite_Tier.spriteName = string.Format("Tier_0{0}", tFriendData.m_iLeagueTier);
		}
		if( tFriendData.m_bIsFavorite )
		{
			StartCoroutine( _Blink_Favorite() );
		}
	}
	
	IEnumerator _Switch_Level_Plus(int iLevel, int iPlus)
	{
		bool bShowLevel = true;
		float fDt = 0.0f;
		float fEt = 1.0f;
		while(true)
		{
			float fPer = Mathf.Sin(Mathf.PI * fDt / fEt );
			m_pLevel.alpha = fPer;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
			
			if(fDt > fEt)
			{
				fDt = 0.0f;
				bShowLevel = !bShowLevel;
				if( bShowLevel )
					m_pLevel.text = StringManager.GetGameString(511001,-1) + iLevel.ToString();
				else
					m_pLevel.text = "[FFA500]+" + iPlus.ToString() + "[FFFFFF]";
			}
		}
	}
	
	IEnumerator _Blink_Favorite()
	{
		float fDt = 0.0f;
		float fEt = 1.2f;
		while(true)
		{
			float fPer = Mathf.Sin(Mathf.PI * fDt / fEt );
			m_pFavorit.alpha = fPer;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
			
			if(fDt > fEt)
			{
				fDt = 0.0f;
			}
		}
	}
	
	public void SetSearchData(string strID )
	{
		m_pID.text = string.Format("[000000]{0:0,0}[FFFFFF]", long.Parse(strID) );
	}
	
	public void SetMailData(_TMail tMail, UIAtlas pBackGround)
	{
		m_pID.text = tMail.m_pFriend.m_strFriendName;
		
		
		float fWidth;
		{
			fWidth = m_pID.relativeSize.x * m_pID.transform.localScale.x;
		}
		
		string strName = tMail.m_pFriend.m_strFriendName;
		int i=0;
		
		while( fWidth > 230f )
		{
			++i;
			m_pID.text = strName.Substring(0, strName.Length - i ) +"....";
			fWidth = m_pID.relativeSize.x * m_pID.transform.localScale.x;
		}
		
		m_pLevel.text = StringManager.GetGameString(511001,-1) + tMail.m_pFriend.m_tRobot.m_iLevel.ToString();
		
		TimeSpan pDelta = RUtil.GetTimeNow().Subtract( tMail.m_TimeAdd );
		if(pDelta.Days > 0)
		{
			m_pTimeSpan.text = string.Format(StringManager.GetGameString(511006,-1), (pDelta.Days).ToString() );
		}
		else if(pDelta.Hours > 0)
		{
			m_pTimeSpan.text = string.Format(StringManager.GetGameString(511005,-1), (pDelta.Hours).ToString() );
		}
		else if(pDelta.Minutes > 0)
		{
			m_pTimeSpan.text = string.Format(StringManager.GetGameString(511004,-1), (pDelta.Minutes).ToString() );
		}
		else
			m_pTimeSpan.text = string.Format(StringManager.GetGameString(511004,-1), 1 );
		
		switch( tMail.m_iType )
		{
		case 1:	// 포인트 전달
		case 2:	// 친구 요청
			GameManager.Instance.m_pABManager.SetRobotIcon(tMail.m_pFriend.m_tRobot.m_iRobotIndex, m_pRobo_Sprite );
			switch( tMail.m_pFriend.m_iStarRobot )
			{
			case 1:
				m_pAttribute.spriteName = "icon_skill_01";
				break;
			case 5:
				m_pAttribute.spriteName = "icon_skill_03";
				break;
			case 9:
				m_pAttribute.spriteName = "icon_skill_02";
				break;
			default:
				break;
			}
			break;
		case 4:	// 공식 공지
			m_pAttribute.gameObject.SetActive(false);
			GameManager.Instance.m_pABManager.SetRobotIcon(9996, m_pRobo_Sprite );
			break;
		default:	// 기타 공지
			m_pAttribute.gameObject.SetActive(false);
			GameManager.Instance.m_pABManager.SetRobotIcon(9997, m_pRobo_Sprite );
			break;
		}
		
		switch( tMail.m_iType )
		{
		case 1: // 포인트 전달
			{
				int iLength = tMail.m_strContext.Length;
				if( iLength > 10 )
					iLength = 10;
				
				m_pRank.text = tMail.m_strContext.Substring(0, iLength ) + "...";
			}
			
			m_pBackGround.atlas = pBackGround;
			m_pBackGround.spriteName = "list_manage";
			m_pBtn_Accept.SetActive(false);
			m_pBtn_Refuse.SetActive(false);
			m_pBtn_Reception.SetActive(true);
			m_pLabel_Accept.gameObject.SetActive(false);
			m_pLabel_Refuse.gameObject.SetActive(false);
			m_pLabel_Friend.gameObject.SetActive(false);
			m_pLabel_Reception.gameObject.SetActive(true);
			break;
		case 2: // 친구 요청
			m_pRank.text = StringManager.GetGameString(511002,-1) + tMail.m_pFriend.m_iLevel.ToString();
			m_pBackGround.atlas = pBackGround;
			m_pBackGround.spriteName = "list_friend2";
			m_pBtn_Accept.SetActive(true);
			m_pBtn_Refuse.SetActive(true);
			m_pBtn_Reception.SetActive(false);
			m_pLabel_Accept.gameObject.SetActive(true);
			m_pLabel_Refuse.gameObject.SetActive(true);
			m_pLabel_Friend.gameObject.SetActive(true);
			m_pLabel_Reception.gameObject.SetActive(false);
			break;
		default:
			m_pLevel.text = string.Empty;
			{
				int iLength = tMail.m_strContext.Length;
				if( iLength > 10 )
					iLength = 10;
				
				m_pRank.text = tMail.m_strContext.Substring(0, iLength ) + "...";
			}
			m_pBackGround.atlas = pBackGround;
			m_pBackGround.spriteName = "list_manage";
			m_pBtn_Accept.SetActive(false);
			m_pBtn_Refuse.SetActive(false);
			m_pBtn_Reception.SetActive(true);
			m_pLabel_Accept.gameObject.SetActive(false);
			m_pLabel_Refuse.gameObject.SetActive(false);
			m_pLabel_Friend.gameObject.SetActive(false);
			m_pLabel_Reception.gameObject.SetActive(true);
			break;
		}
	}
	
	IEnumerator _GetBossImage(string strAtlasName, string strSpriteName)
	{
		UIAtlas pRoboAtlas = null;
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_missionboss", strAtlasName, out pRoboAtlas ) == false )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f) );
		}
		m_pRobo_Sprite.atlas = pRoboAtlas;
		m_pRobo_Sprite.spriteName = strSpriteName;
		m_pRobo_Sprite.MakePixelPerfect();
		
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pRoboAtlas ) == false )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f) );
		}
		m_pNew.atlas = pRoboAtlas;
		m_pClear.atlas = pRoboAtlas;
	}
	
	IEnumerator _GetFavoriteStar()
	{
		UIAtlas pRoboAtlas = null;
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pRoboAtlas ) == false )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f) );
		}
		m_pFavorit.atlas = pRoboAtlas;
		
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pRoboAtlas ) == false )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f) );
		}
		m_pSprite_Tier.atlas = pRoboAtlas;
	}
	
	public void SetData(string strTitle, int iStyle, UIAtlas pAtlas, bool bIsClear = false, bool bIsNew = false)
	{
		mBonusInfo.Clear();

		m_pBackGround.atlas = pAtlas;
		m_pTitle.text = strTitle;
		m_pNew.gameObject.SetActive( bIsNew );
		m_pClear.gameObject.SetActive( bIsClear );
		
		if(pAtlas.name == "Lobby_04")
		{
			RUtil.SetSpriteBorder(
				pAtlas, "list_background01"
				, 220, 220
				, 0, 0 );
		}
		
		int iRootIndex = m_iButtonIndex % 10000;
		if(UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Hangar_Normal
		   || UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Colony_Normal2
		   || UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Colony_Normal3
		   || UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Colony_Special
		   || UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Colony_Elite)
		{
			int iEventRootIndex = iRootIndex/1000+10000;
			if(iRootIndex/1000 == 0
			   || iRootIndex/1000 == 5
			   || iRootIndex/1000 == 6)
			{
				int iType = Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusType(iRootIndex%1000);
				TimeSpan pLeftTime = Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusTimeLeft(iRootIndex%1000);
				SetBonusEvent(iType, pLeftTime);
			}
			else if(iRootIndex/1000 == 1)
			{
				TimeSpan pLeftTime = Info_GameManager.Instance.m_pColony_Manager.GetSpecialColonyTimeLeft(iRootIndex);
				SetBonusEvent(1000, Info_GameManager.Instance.m_pColony_Manager.GetSpecialColonyTimeLeft(iRootIndex));
			}
			
			else if(iRootIndex/1000 == 2)
			{
				TimeSpan pLeftTime = Info_GameManager.Instance.m_pColony_Manager.GetOperationColonyBonusTimeLeft(iRootIndex);
				SetBonusEvent(2, pLeftTime);
			}
			
			// 이벤트 보너스
			List<_TSpecialColonyEvent> pEventList = Info.GetColonyManager().GetAvailableSpecialColonyEventList( iEventRootIndex );
			for(int index = 0; index < pEventList.Count; ++index)
			{
				SetBonusPercentEvent(pEventList[index].m_iBonusType, pEventList[index].GetTimeLeft(), pEventList[index].m_iBonusPer );
			}
			pEventList = Info.GetColonyManager().GetAvailableSpecialColonyEventList( iRootIndex );
			for(int index = 0; index < pEventList.Count; ++index)
			{
				SetBonusPercentEvent(pEventList[index].m_iBonusType, pEventList[index].GetTimeLeft(), pEventList[index].m_iBonusPer );
			}
			
			// 이벤트 보스 이미지로 변경
			_TColony tColony = Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Title(iRootIndex);
			StartCoroutine( _GetBossImage(tColony.m_strBossAtlas, (iStyle/10).ToString() ) );
			
			if(bIsClear == false)
				m_pRobo_Sprite.color = Color.gray;
			else
				m_pRobo_Sprite.color = Color.white;
		}
		else
		{
			SetBonusEvent(0, TimeSpan.MinValue);
			// 데이트 스킬업
			if( m_iButtonIndex == 210003 )
			{
				if( Info.GetEventManager().m_listSkillUpEventList.Count != 0 )
				{
					foreach(_TSkillUpEvent pEvent in Info.GetEventManager().m_listSkillUpEventList)
					{
						if( pEvent.IsAvailable() == false )
							continue;
						
						TimeSpan pLeftTime = pEvent.m_pDateTime_End - RUtil.GetTimeNow();
						SetBonusPercentEvent(101, pLeftTime, pEvent.m_iBonusPer);
						
						break;
					}
				}
			}
			// 보수가챠 체력이 배증 관련
			else if( m_iButtonIndex == 410002
				    || m_iButtonIndex == 410004
				   )
			{
				if( Info.GetEventManager().m_listGachaEventList.Count != 0 )
				{
					foreach(_TGachaEvent pEvent in Info.GetEventManager().m_listGachaEventList)
					{
						if( pEvent.IsAvailable() == false )
							continue;
						
						// 갓패스 
						if(m_iButtonIndex == 410002
							&& pEvent.m_iGachaType == 2
						   && pEvent.m_iEventType == 21)
						{
							GameObject iconPrefab = Resources.Load("Prefeb/Lobby/GodPassIcon") as GameObject;
							GameObject iconObject = Instantiate(iconPrefab) as GameObject;
							iconObject.transform.parent = gameObject.transform;
							iconObject.transform.localPosition = Vector3.zero;
							iconObject.transform.localScale = Vector3.one;
							
							TimeSpan pLeftTime = pEvent.m_pDateTime_End - RUtil.GetTimeNow();
							SetTimeLeft(pLeftTime);
						}
						// 체력이 배증
						else if(m_iButtonIndex == 410004
						   && pEvent.m_iGachaType == 3)
						{
							TimeSpan pLeftTime = pEvent.m_pDateTime_End - RUtil.GetTimeNow();
							SetTimeLeft(pLeftTime);
						}
					}
				}
			}
			// 젬션
			else if( m_iButtonIndex == 310001 )
			{
				if( Info.GetEventManager().m_listGemStoneEventList.Count != 0 )
				{
					foreach(_TGemStoneEvent pEvent in Info.GetEventManager().m_listGemStoneEventList)
					{
						if( pEvent.IsAvailable() == false )
							continue;
						
						GameObject iconPrefab = Resources.Load("Prefeb/Lobby/GodPassIcon") as GameObject;
						GameObject iconObject = Instantiate(iconPrefab) as GameObject;
						iconObject.transform.parent = gameObject.transform;
						iconObject.transform.localPosition = Vector3.zero;
						iconObject.transform.localScale = Vector3.one;
						iconObject.GetComponent<Lobby_Gacha_GodPass>().SetImage(m_iButtonIndex);
						
						TimeSpan pLeftTime = pEvent.m_pDateTime_End - RUtil.GetTimeNow();
						SetTimeLeft(pLeftTime);
						
						break;
					}
				}
			}
			switch(m_iButtonIndex)
			{
			// 이벤트 뽀찌
				case 310007:
				case 310008:
				case 310009:
				case 210003:
				case 510001:
				{
					if( m_iButtonIndex == 510001 && DevelopInfo.m_bKakao )
						break;
					GameObject iconPrefab = Resources.Load("Prefeb/Lobby/ListIcon") as GameObject;
					GameObject iconObject = Instantiate(iconPrefab) as GameObject;
					iconObject.transform.parent = gameObject.transform;
					iconObject.transform.localPosition = Vector3.zero;
					iconObject.transform.localScale = Vector3.one;
					Lobby_ListIcon pIcon = iconObject.GetComponent<Lobby_ListIcon>();
					pIcon.SetPosition(new Vector3(-210.0f, -60.0f, 0.0f));
					pIcon.SetIcon(m_iButtonIndex);
				}break;
			}
		}
		StartCoroutine(_ShowBonusText());
		
		if(iStyle >= 30 && iStyle <= 40)
		{
			
		}
		else
		{
			switch( iStyle%10 )
			{
			case 0:
				m_pBackGround.spriteName = "list_background01";
				break;
			case 1:
				m_pBackGround.spriteName = "list_background02";
				break;
			case 2:
				m_pBackGround.spriteName = "list_background03";
				break;
			case 3:
				m_pRobo_Sprite.alpha = 0.0f;
				m_pBackGround.spriteName = "list_background_04";
				m_pBackGround.MakePixelPerfect();
				break;
			case 4:
				m_pRobo_Sprite.spriteName = string.Format("list_iconc{0:00}", 1);
				m_pRobo_Sprite.alpha = 1.0f;
				m_pBackGround.spriteName = "list_friend";
				m_pBackGround.MakePixelPerfect();
				m_pBackGround.transform.localScale = new Vector3(660, 123, 0);
				
				break;
			case 5:
				m_pRobo_Sprite.alpha = 0.0f;
				m_pBackGround.spriteName = "list_background_04";
				m_pBackGround.MakePixelPerfect();
				
				if(GameManager.Instance.m_pAchieve_Manager.GetAchieveData(m_iButtonIndex%1000).m_bIsReceived ==true)
				{
					m_pLimitTime.text = StringManager.GetGameString(30012,-1);	
				}
				else if(GameManager.Instance.m_pAchieve_Manager.GetAchieveData(m_iButtonIndex%1000).m_bIsComplete ==true)
				{
					m_pLimitTime.text = StringManager.GetGameString(30013,-1);	
				}
				
				break;
			default:
				m_pBackGround.spriteName = "list_background01";
				break;
			}
		}
			
		if( m_iButtonIndex == 410004 )
		{
			m_pBackGround.spriteName = iStyle.ToString();
		}
		else if(m_iButtonIndex == 410001)
		{
			m_pBackGround.spriteName = "list_background_04";
		}
		else if(m_iButtonIndex == 410002)
		{
			m_pBackGround.spriteName = "list_background_gacha02";
		}
		else if(m_iButtonIndex == 410003)
		{
			m_pBackGround.spriteName = "list_background_04";
		}
		else if(m_iButtonIndex == 410005)
		{
			m_pBackGround.spriteName = "list_background_04";
		}
		else if(m_iButtonIndex == 510001)
		{
			if(DevelopInfo.m_bKakao)
			{
				m_pBackGround.spriteName = "list_background_kakao_friend";
			}
			else
			{
				m_pBackGround.spriteName = "list_background_04";
			}
		}
		
		m_pRobo_Sprite.MakePixelPerfect();
	}
	public void SetTimeLeft(TimeSpan pLimitTime)
	{
		string strBon = string.Empty;
		string strTimeLeft = string.Empty;
		
		if(pLimitTime.Ticks <= 0)
			return;
		if(pLimitTime.Ticks > 0)
		{
			if(pLimitTime.Days > 0)
				strTimeLeft = string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
			else if(pLimitTime.Hours > 0)
				strTimeLeft = string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
			else
				strTimeLeft = string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
		}
		
		Bonus bon = new Bonus();
		bon.BonusType = 0;
		bon.BonusPercent = 0;
		bon.Info = strBon;
		bon.TimeLimit = strTimeLeft;
		mBonusInfo.Add(bon);
	}
	
	public void SetBonusEvent(int iBonus, TimeSpan pLimitTime)
	{
		float fBon = 0;
		string strBon = string.Empty;
		string strTimeLeft = string.Empty;
		
		if(iBonus==0 || pLimitTime.Ticks <= 0)
			return;
		
		switch( iBonus )
		{
		case 1://BAD
			strBon = StringManager.GetGameString(1103,-1);
			fBon = 0.5f;
			break;
		case 2://GOOD
			strBon = StringManager.GetGameString(1104,-1);
			fBon = 1.5f;
			break;
		case 3://GREAT
			strBon = StringManager.GetGameString(1105,-1);
			fBon = 2;
			break;
		case 101://스킬업 이벤트
			strBon = StringManager.GetGameString(1105,-1);
			break;
		case 1000:// 제한시간 상점
			strBon = StringManager.GetGameString(1116, -1);
			break;
		}
		
		if(pLimitTime.Ticks > 0)
		{
			if(pLimitTime.Days > 0)
				strTimeLeft = string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
			else if(pLimitTime.Hours > 0)
				strTimeLeft = string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
			else
				strTimeLeft = string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
		}
		
		int i;
		for(i=0; i<mBonusInfo.Count; ++i)
		{
			if(mBonusInfo[i].BonusType != iBonus)
				continue;
			if(mBonusInfo[i].BonusPercent > fBon)
				return;
			if(mBonusInfo[i].LeftTime.CompareTo(pLimitTime) > 0)
				return;
			mBonusInfo .RemoveAt(i);
		}
		
		{
			Bonus bon = new Bonus();
			bon.BonusType = iBonus;
			bon.BonusPercent = fBon;
			bon.LeftTime = pLimitTime;
			bon.Info = strBon;
			bon.TimeLimit = strTimeLeft;
			mBonusInfo.Add(bon);
		}
	}
	
	public void SetBonusPercentEvent(int iBonus, TimeSpan pLimitTime, int iBonusPer)
	{
		float fBon = (float)iBonusPer * 0.01f;
		string strBon = string.Empty;
		string strTimeLeft = string.Empty;
		
		if(iBonus==0 || pLimitTime.Ticks <= 0)
			return;
		
		switch( iBonus )
		{
		case 1:
			strBon = string.Format(StringManager.GetGameString(1112, -1), fBon);
			break;
		case 2:
			strBon = string.Format(StringManager.GetGameString(1114, -1), fBon);
			break;
		case 3:
			strBon = string.Format(StringManager.GetGameString(1113, -1), fBon);
			break;
		case 4:
			strBon = StringManager.GetGameString(1103,-1);
			break;
		case 101:
			strBon = string.Format(StringManager.GetGameString(1115, -1), fBon);
			break;
		}
		
		if(pLimitTime.Days > 0)
			strTimeLeft = string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
		else if(pLimitTime.Hours > 0)
			strTimeLeft = string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
		else
			strTimeLeft = string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
		
		int i;
		for(i=0; i<mBonusInfo.Count; ++i)
		{
			if(mBonusInfo[i].BonusType != iBonus)
				continue;
			if(mBonusInfo[i].BonusPercent > fBon)
				return;
			if(mBonusInfo[i].LeftTime.CompareTo(pLimitTime) > 0)
				return;
			mBonusInfo .RemoveAt(i);
		}
		
		{
			Bonus bon = new Bonus();
			bon.BonusType = iBonus;
			bon.BonusPercent = fBon;
			bon.LeftTime = pLimitTime;
			bon.Info = strBon;
			bon.TimeLimit = strTimeLeft;
			mBonusInfo.Add(bon);
		}
	}
	
	public void SetTextColor()
	{
		m_pTitle.color = new Color(15.0f/255.0f, 243.0f/255.0f, 112.0f/255.0f);
	}

	void SetAlpha( float fAlpha )
	{
		if(fAlpha > 1.0f)fAlpha = 1.0f;
		if(fAlpha < 0.0f)fAlpha = 0.0f;
		
		fAlpha *= fAlpha;
		
		if(m_pBonus != null)
			m_pBonus.alpha = fAlpha;
		
		if(m_pLimitTime != null)
			m_pLimitTime.alpha = fAlpha;
		
		if(m_pNew != null)
			m_pNew.alpha = fAlpha;
		if(m_pTitle != null)
			m_pTitle.alpha = fAlpha;
		
		if(m_pBackGround != null)
			m_pBackGround.alpha = fAlpha;
	}
	
	
	
	int	m_iIndex = 0;
	public void SetIndex(int iIndex)
	{
		m_iIndex = iIndex;
	}
	
	float	m_fPostionY= 0;
	bool	m_bMoving	= false;
	
	public void SetPosY(float fPosY)
	{
		if(null == this)
			return;

		if(m_bMoving == false)
		{
			Vector3 vPos = transform.localPosition;
			vPos.y = fPosY;
			transform.localPosition = vPos;
		}
		else
		{
			m_fPostionY = fPosY;
		}
	}
	
	float	m_fBasePos	= 720.0f;
	
	public float GetHeight()
	{
		if(m_pBackGround == null)
			return 0;
		return m_pBackGround.height;
	}
	
	public void OnClick()
	{
		if(transform.parent.parent == null)
			return;
		transform.parent.parent.SendMessage("OnClick", m_iIndex);
	}
	
	void OnPress(bool isPressed)
	{
		if(transform.parent.parent == null)
			return;
		
		if(isPressed == true)
			transform.parent.parent.SendMessage("OnPress", m_iIndex);
		else
			transform.parent.parent.SendMessage("OnRelease", m_iIndex);
	}
	
	
	public void DestoryContext()
	{
		StartCoroutine(DestroyObject());
	}
	
	IEnumerator DestroyObject()
	{
		m_bMoving = true;
		
		Vector3 vPos = transform.localPosition;
		m_fPostionY = vPos.y;
		SetAlpha(1.0f);
		
		float fStartTime = Time.time;
		float fPer = 0.0f;
		
		while( (Time.time-fStartTime) < 0.25f )
		{
			fPer = (Time.time - fStartTime)* 4.0f;
			SetAlpha(1.0f-fPer);
			vPos.x = m_fBasePos * fPer;
			yield return new WaitForEndOfFrame();
			vPos.y = m_fPostionY;
			transform.localPosition = vPos;
		}
		gameObject.SetActive(false);
		SetAlpha(0.0f);
		
		Destroy( gameObject );
		
		m_bMoving = false;
	}

	public void SetButtonIndex(int iIndex)
	{
		m_iButtonIndex = iIndex;

		switch(m_iButtonIndex)
		{
		case 210006:	SetNumber( InfoMyChar.m_iInventoryNewRobotCount ); break;
		case 410001:	SetNumber( InfoMyChar.Info_iFriendPoint/200 ); break;
		case 410003:	SetNumber( InfoMyChar.Info_iTicket ); break;
		case 410005:	SetNumber( InfoMyChar.Info_iZetaTicket ); break;
		case 510002:	SetNumber( InfoMyChar.GetNewFriendCount() ); break;
		case 510004:	SetNumber( InfoMyChar.GetNewMailCount() ); break;
		case 610005:	SetNumber( Achieve_Manager.GetRewardNum() ); break;
		case 510001:	SetNumber( InfoMyChar.GetRecommendRewardCount()); break;
		}
	}
	void SetNumber(int iNumber)
	{
		if(iNumber <= 0)
			return;
		GameObject iconPrefab = Resources.Load("Prefeb/Lobby/Lobby_List_NumberAlret") as GameObject;
		GameObject iconObject = Instantiate(iconPrefab) as GameObject;
		iconObject.transform.parent = gameObject.transform;
		iconObject.transform.localPosition = new Vector3(268, -62, 0);
		iconObject.transform.localScale = Vector3.one;
		UI_LobbyManager pLobbyManager = null;
		RUtil.GetLobbyManager(transform, out pLobbyManager);
		iconObject.GetComponent<UISprite>().atlas = pLobbyManager.GetAtlas("Lobby_MyInfo_02");
		iconObject.GetComponentInChildren<UILabel>().text = iNumber.ToString();
	}
	public int GetButtonIndex()
	{
		return m_iButtonIndex;
	}
	public void MoveFront(int iCount)
	{
		if(m_pBackGround != null)
			m_pBackGround.depth += iCount;
		if(m_pBonus != null)
			m_pBonus.depth += iCount;
		if(m_pTitle != null)
			m_pTitle.depth += iCount;
		
		UILabel pLabel = null;
		if(transform.Find("Label1") != null)
			pLabel = transform.Find("Label1").GetComponent<UILabel>();
		if(pLabel != null)
			pLabel.depth = pLabel.depth + iCount;
		
		pLabel = null;
		if(transform.Find("Label2") != null)
			pLabel = transform.Find("Label2").GetComponent<UILabel>();
		if(pLabel != null)
			pLabel.depth = pLabel.depth + iCount;

	}
}
