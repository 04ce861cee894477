/*
 * Builds one lobby list row from a Lobby_List_DataBase record. SetData fills in the title, the
 * new/clear badge and the background style, and for colony lobbies it also sets bonus and
 * time-left text and starts loading a boss image in the background. Initialize looks up the child
 * widgets under "Base" once and parks Base at x=720; MoveItem later slides Base to zero or back to
 * 720. Clicks and presses are passed to the owning Lobby_List_v2 by SendMessage with m_iIndex, so
 * input does nothing until SetLobbyList has been called.
 */
using UnityEngine;
using System.Collections;

public class Lobby_List_ItemBase : OnClick_Parent
{
	/// <summary>
	/// Receives the forwarded click and press messages; while it is null, all input on the row is
	/// ignored.
	/// </summary>
	public Lobby_List_v2				m_pLobby_List = null;

	public Transform		m_pTransform_Base = null;
	public UILabel			m_pLabel_Title = null;
	public UILabel			m_pLabel_Bonus = null;
	public UILabel			m_pLabel_LimitTime = null;
	public UISprite			m_pSprite_NewOrClear = null;
	public UISprite			m_pSprite_RoboSprite = null;
	public UISprite			m_pSprite_BackGround = null;
	public int				m_iIndex = 0;
	/// <summary>
	/// Copied from the data in SetData. Its value modulo 10000 chooses the colony branch, and the
	/// full value chooses icons and event handling.
	/// </summary>
	public int				m_iButtonIndex = 0;
	public bool				m_bInit = false;
	public bool				m_bPressed = false;

	/// <summary>
	/// Called at the end of Initialize, after Base has been found. SetData and the bonus setters
	/// use these four widgets, so an override that skips them leaves them unset.
	/// </summary>
	public virtual void AdditionalComponentsInitialize()
	{
		m_pLabel_Title						= m_pTransform_Base.Find("Label_Title").GetComponent<UILabel>();
		m_pLabel_Bonus						= m_pTransform_Base.Find("Label_Bonus").GetComponent<UILabel>();
		m_pLabel_LimitTime					= m_pTransform_Base.Find("Label_LimitTime").GetComponent<UILabel>();
		m_pSprite_NewOrClear				= m_pTransform_Base.Find("Sprite_NewOrClear").GetComponent<UISprite>();

	}
	/// <summary>
	/// Runs only once, and SetData calls it, so a row works without calling this first. Base starts
	/// at x=720, the same spot _MoveItem uses for moving out.
	/// </summary>
	public void Initialize()
	{
		if( m_bInit ) return;
		m_bInit = true;

		m_pTransform_Base					= this.transform.Find("Base");
		m_pTransform_Base.localPosition = new Vector3(720.0f, 0.0f, 0.0f);

		m_pSprite_RoboSprite				= m_pTransform_Base.Find("Sprite_RoboSprite").GetComponent<UISprite>();
		m_pSprite_BackGround				= m_pTransform_Base.Find("Sprite_BackGround").GetComponent<UISprite>();

		AdditionalComponentsInitialize();
	}

	public int GetButtonIndex()
	{
		return m_iButtonIndex;
	}

	public void SetLobbyList( Lobby_List_v2 pLobby_List )
	{
		m_pLobby_List = pLobby_List;
	}

	/// <summary>
	/// Returns 0 until Initialize has found the background sprite.
	/// </summary>
	public float GetHeight()
	{
		if (m_pSprite_BackGround == null)
			return 0.0f;

		return (float)m_pSprite_BackGround.height;
	}

	/// <summary>
	/// Reads the row's own transform, not Base, so the slide animation does not change this value.
	/// </summary>
	public float GetItemPos()
	{
		return this.transform.localPosition.y;
	}
	public void SetItemPos( Vector3 vPos )
	{
		this.transform.localPosition = vPos;
	}

	public virtual void SetData( Lobby_List_DataBase pData )
	{
		Initialize();

		m_iIndex				= pData.m_iIndex;
		m_iButtonIndex			= pData.m_iButtonIndex;
		m_pSprite_BackGround.atlas	= pData.m_pBackground_Atlas;

		m_pLabel_Title.text		= pData.m_strTitle;

		// The badge is hidden by default; only clear types 1 and 2 make it visible, and any other
		// value leaves it transparent.
		m_pSprite_NewOrClear.alpha	= 0.0f;
		
		switch(pData.m_iClearType)
		{
		case 1:
			m_pSprite_NewOrClear.spriteName	= "Icon_New";
			m_pSprite_NewOrClear.alpha = 1.0f;
			break;
		case 2:
			m_pSprite_NewOrClear.spriteName	= "Icon_Clear";
			m_pSprite_NewOrClear.alpha = 1.0f;
			break;
		}

		if("Lobby_04" == m_pSprite_BackGround.atlas.name)
		{
			RUtil.SetSpriteBorder(pData.m_pBackground_Atlas, "list_background01", 220, 220, 0, 0);
		}

		// Colony lookups use only the last four digits of the button index. For example, 31205
		// gives 1205, whose thousands digit 1 chooses the third branch below.
		int iRealButtonIndex = m_iButtonIndex % 10000;

		if(
			ELobbyType.eLobbyType_Colony_Normal == UI_LobbyManager.GetNextLobbyType()  ||
			ELobbyType.eLobbyType_Colony_Normal2 == UI_LobbyManager.GetNextLobbyType() ||
			ELobbyType.eLobbyType_Colony_Normal3 == UI_LobbyManager.GetNextLobbyType() ||
			ELobbyType.eLobbyType_Colony_Special == UI_LobbyManager.GetNextLobbyType() ||
			ELobbyType.eLobbyType_Colony_Elite == UI_LobbyManager.GetNextLobbyType() )
		{
			//이벤트 던전일 때 
			int iGuarantee = iRealButtonIndex / 1000 + 10000;
			// The guarantee event key is the thousands digit plus 10000, so 1205 looks up 10001.
			// When that event exists and is available, its time left is kept in tDungeonBonus.
			_TSpecialColonyEvent pGuaranteeEvent = new _TSpecialColonyEvent();
			_TSpecialColonyEvent pEvent;
			System.TimeSpan tDungeonBonus = new System.TimeSpan(0);

			bool bIsGuarantee = false;
			if( Info.GetColonyManager().GetIsColonyHasEvent( iGuarantee, out pGuaranteeEvent) && pGuaranteeEvent.IsAvailable())
			{
				bIsGuarantee = true;
				tDungeonBonus = pGuaranteeEvent.GetTimeLeft();
			}

			//평시
			if( 0 == (iRealButtonIndex / 1000))//뒤에서 3자리
			{
				// With thousands digit 0, the colony manager supplies the base bonus type and
				// time, and an available event for the same index then overwrites the labels.
				int iBonusType							= Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusType(iRealButtonIndex);
				System.TimeSpan tNormalColonyBonusTime	= Info_GameManager.Instance.m_pColony_Manager.GetNormalColonyBonusTimeLeft(iRealButtonIndex);

				SetBonus(iBonusType, tNormalColonyBonusTime);

				//ColonyManager 에 다른 뭐 BonusEvent가 등록되어 있을 수 있잖아.
				if( Info.GetColonyManager().GetIsColonyHasEvent( iRealButtonIndex, out pEvent) && pEvent.IsAvailable())
				{
					int		iBonusType2	= pEvent.m_iBonusType;
					int		iBonusPer2	= pEvent.m_iBonusPer;
					System.TimeSpan tColonyBonusTime2 = pEvent.m_pDateTime_End - RUtil.GetTimeNow();

					SetBonusEventDungeon(iBonusType2, tColonyBonusTime2, iBonusPer2);
				}

				// The guarantee event replaces the text when no index event is available, or when
				// its bonus percent is strictly higher; on a tie the index event's text stays.
				if(bIsGuarantee)
				{
					if(pEvent.IsAvailable())
					{
						if(pGuaranteeEvent.m_iBonusPer > pEvent.m_iBonusPer)
						{
							SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, pGuaranteeEvent.GetTimeLeft(), pGuaranteeEvent.m_iBonusPer);
						}
					}
					else
					{
						SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, pGuaranteeEvent.GetTimeLeft(), pGuaranteeEvent.m_iBonusPer);
					}
				}
			}
			//운영
			else if( 2 == (iRealButtonIndex / 1000))//운영식민지
			{
				// Thousands digit 2 always uses base bonus type 2, which SetBonus shows as string
				// 1104.
				int		iBonusType = 2;
				System.TimeSpan tOperationColonyBonusTime = Info_GameManager.Instance.m_pColony_Manager.GetOperationColonyBonusTimeLeft(iRealButtonIndex);

				SetBonus(iBonusType, tOperationColonyBonusTime);

				//ColonyManager 에 다른 뭐 BonusEvent가 등록되어 있을 수 있잖아.
				if( Info.GetColonyManager().GetIsColonyHasEvent( iRealButtonIndex, out pEvent ) && pEvent.IsAvailable())
				{
					int		iBonusType2					= pEvent.m_iBonusType;
					int		iBonusPer2					= pEvent.m_iBonusPer;
					System.TimeSpan tColonyBonusTime2	= pEvent.m_pDateTime_End - RUtil.GetTimeNow();

					SetBonusEventDungeon(iBonusType2, tColonyBonusTime2, iBonusPer2);
				}

				if(bIsGuarantee)
				{
					if(pEvent.IsAvailable())
					{
						if(pGuaranteeEvent.m_iBonusPer > pEvent.m_iBonusPer)
						{
							SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, pGuaranteeEvent.GetTimeLeft(), pGuaranteeEvent.m_iBonusPer);
						}
					}
					else
					{
						SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, pGuaranteeEvent.GetTimeLeft(), pGuaranteeEvent.m_iBonusPer);
					}
				}
			}

			//시간한정식민지
			else if( 1 == (iRealButtonIndex / 1000))//특수식민지
			{
				// Thousands digit 1 first shows only a countdown, because SetTimeLeft clears the
				// bonus label. An event then shows its bonus with the shorter of the two remaining
				// times; for example, a 3-day colony and a 5-hour event show hours.
				System.TimeSpan tSpecialColonyTimeLeft = Info_GameManager.Instance.m_pColony_Manager.GetSpecialColonyTimeLeft(iRealButtonIndex);
				System.TimeSpan tColonyNewTimeLeft = tSpecialColonyTimeLeft;

				SetTimeLeft(tSpecialColonyTimeLeft);

				//ColonyManager 에 다른 뭐 BonusEvent가 등록되어 있을 수 있잖아.
				if( Info.GetColonyManager().GetIsColonyHasEvent( iRealButtonIndex, out pEvent) && pEvent.IsAvailable())
				{
					int		iBonusType2					= pEvent.m_iBonusType;
					int		iBonusPer2					= pEvent.m_iBonusPer;
					System.TimeSpan tSpecialColonyTimeLeft2		= pEvent.m_pDateTime_End - RUtil.GetTimeNow();

					//더 짧게 남아있는 바뀌껄로
					if(tSpecialColonyTimeLeft2.Ticks < tColonyNewTimeLeft.Ticks)
					{
						tColonyNewTimeLeft = tSpecialColonyTimeLeft2;
					}

					SetBonusEventDungeon(iBonusType2, tColonyNewTimeLeft, iBonusPer2);
				}

				//GUARANTEE 시간한정식민지 만약 실행중일 경우
				if(bIsGuarantee)
				{
					// Here the countdown starts again from the guarantee time, capped by the
					// colony's own time rather than by the index event's time.
					tColonyNewTimeLeft = tDungeonBonus;

					if(tSpecialColonyTimeLeft.Ticks < tColonyNewTimeLeft.Ticks)
					{
						tColonyNewTimeLeft = tSpecialColonyTimeLeft;
					}
					//이벤트 던전과 시간한정 던전이 겹칠 때?
					if(pEvent.IsAvailable())
					{
						if(pGuaranteeEvent.m_iBonusPer > pEvent.m_iBonusPer)
						{
							SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, tColonyNewTimeLeft, pGuaranteeEvent.m_iBonusPer);
						}
					}
					else
					{
						SetBonusEventDungeon(pGuaranteeEvent.m_iBonusType, tColonyNewTimeLeft, pGuaranteeEvent.m_iBonusPer);
					}
				}
			}
			else
			{
				// TimeSpan.MinValue has negative ticks, so SetBonus also takes its clearing path
				// and empties both labels.
				SetBonus(0, System.TimeSpan.MinValue);
			}
				
			// The boss image atlas comes from the colony data, and the sprite name is the style's
			// tens digit (style 42 gives "4"). The coroutine may fill the sprite in after SetData
			// returns.
			_TColony pColony2					= Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Title(iRealButtonIndex);

			string strAtlasName					= pColony2.m_strBossAtlas;
			string strSpriteName				= (pData.m_iStyle / 10).ToString();
			StartCoroutine( _GetBossImage(strAtlasName, strSpriteName));

			// The boss is tinted gray for every clear type except 2.
			if(2 != pData.m_iClearType)
				m_pSprite_RoboSprite.color = Color.gray;
			else
				m_pSprite_RoboSprite.color = Color.white;
		}
		else
		{
			// Non-colony lobbies clear both labels first; the event handling below can fill them
			// in again.
			SetBonus(0, System.TimeSpan.MinValue);

			//바로레기온, 바로레기온 보상이용가능 등 같이 200003 인데 UI 가 다른 경우도 있으니 이렇게 처리,
			if(210003 == m_iButtonIndex)// 레기온 쪽 UI 변경 적용
			{
				if(0 != Info.GetEventManager().m_listSkillUpEventList.Count)
				{
					// Only the first available skill-up event is shown, and it uses bonus type
					// 101.
					foreach(_TSkillUpEvent item in Info.GetEventManager().m_listSkillUpEventList)
					{
						if(item.IsAvailable())
						{
							System.TimeSpan tSkillUpBonus = item.m_pDateTime_End - RUtil.GetTimeNow();

							SetBonusEventDungeon(101, tSkillUpBonus, item.m_iBonusPer);
							break;
						}
					}
				}
			}
			//커뮤니티 쪽 프리미엄 가챠 이벤트
			else if( 410002 == m_iButtonIndex || 410004 == m_iButtonIndex)
			{
				if(0 != Info.GetEventManager().m_listGachaEventList.Count)
				{
					// This loop has no break, so every matching available gacha event is applied
					// and the last one's time is what stays. For 410002, each match also creates
					// another GodPassIcon child.
					foreach(_TGachaEvent item in Info.GetEventManager().m_listGachaEventList)
					{
						if(item.IsAvailable())
						{
							if (m_iButtonIndex == 410002 && item.m_iGachaType == 2 && item.m_iEventType == 21)
							{
								GameObject pObject = Resources.Load("Prefeb/Lobby/GodPassIcon") as GameObject;
								GameObject pObj = Instantiate(pObject) as GameObject;
								pObj.transform.parent = transform;
								pObj.transform.localPosition = Vector3.zero;
								pObj.transform.localScale = Vector3.one;
								System.TimeSpan tGachaEventBonus = item.m_pDateTime_End - RUtil.GetTimeNow();
								SetTimeLeft(tGachaEventBonus);
							}
							else if (m_iButtonIndex == 410004 && item.m_iGachaType == 3)
							{
								System.TimeSpan tGachaEventBonus = item.m_pDateTime_End - RUtil.GetTimeNow();
								SetTimeLeft(tGachaEventBonus);
							}
						}
					}
				}
			}

			switch(m_iButtonIndex)
			{
			case 310007://facebook
			case 310008://twitter
			case 310009://youtube
			case 210003://vip
			case 510001: //친구초대하기 icon
				{
					// The icon prefab is parented at local position zero with scale one, and then
					// its Base is placed at (-210, -60). Lobby_ListIcon decides which sprite, if
					// any, becomes visible.
					GameObject pObject	= Resources.Load("Prefeb/Lobby/ListIcon") as GameObject;
					GameObject pObj		= Instantiate(pObject) as GameObject;
					pObj.transform.parent = transform;
					pObj.transform.localPosition=Vector3.zero;
					pObj.transform.localScale=Vector3.one;
					Lobby_ListIcon pICon = pObj.GetComponent<Lobby_ListIcon>();
					pICon.SetPosition( new Vector3(-210.0f, -60.0f, 0.0f) );
					pICon.SetIcon(m_iButtonIndex);
				}break;
			}
		}

		// The ones digit of the style chooses the background. Button 410004 instead uses the whole
		// style number as the sprite name, so style 7 gives sprite "7".
		if( 410004 != m_iButtonIndex )
		{
			switch( (int)(pData.m_iStyle % 10)) 
			{
			case 0:
				m_pSprite_BackGround.spriteName = "list_background01";
				break;
			case 1:
				m_pSprite_BackGround.spriteName = "list_background02";
				break;
			case 2:
				m_pSprite_BackGround.spriteName = "list_background03";
				break;
			case 3:
				// Styles 3 and 5 hide the boss sprite by setting its alpha to zero.
				m_pSprite_RoboSprite.alpha		= 0.0f;
				m_pSprite_BackGround.spriteName	= "list_background_04";
				m_pSprite_BackGround.MakePixelPerfect();
				break;

			case 4:
				m_pSprite_RoboSprite.spriteName	= string.Format("list_iconc{0:00}",1);
				m_pSprite_RoboSprite.alpha = 1.0f;
				m_pSprite_BackGround.spriteName = "list_friend";
				m_pSprite_BackGround.MakePixelPerfect();
				// The scale is assigned after MakePixelPerfect, so this value is the one that
				// stays.
				m_pSprite_BackGround.transform.localScale	= new Vector3(660.0f, 123.0f, 0.0f);
				break;
			case 5:
				m_pSprite_RoboSprite.alpha		= 0.0f;
				m_pSprite_BackGround.spriteName	= "list_background_04";
				m_pSprite_BackGround.MakePixelPerfect();
				
				//일단은 업적 보상 적용 여부는 서버에서 이미 도달한 업적 중 가장 최근 것을 보내주는 방식이니
				//하나의 버튼에서 아직 보상을 받지도 않았는데 다음업적버튼이 생성될 수가 없다.
				if(GameManager.Instance.m_pAchieve_Manager.GetAchieveData(m_iButtonIndex % 1000).m_bIsReceived)//보상 받음
				{
					// The achievement key is the last three digits of the button index. Received
					// takes priority over complete, and if neither is true the time label keeps
					// whatever was set earlier.
					m_pLabel_LimitTime.text	= StringManager.GetGameString(30012, -1);
				}
				else if(GameManager.Instance.m_pAchieve_Manager.GetAchieveData(m_iButtonIndex % 1000).m_bIsComplete)//보상 미받음
				{
					m_pLabel_LimitTime.text	= StringManager.GetGameString(30013, -1);
				}
				break;
			default:
				m_pSprite_BackGround.spriteName	= "list_background01";
				break;
			}
		}
		else//410004
		{
			m_pSprite_BackGround.spriteName	= pData.m_iStyle.ToString();
		}
		// This runs even while _GetBossImage is still waiting, so it sizes whatever image the
		// sprite has now; the coroutine sizes it again once the boss atlas arrives.
		m_pSprite_RoboSprite.MakePixelPerfect();
	}

	/// <summary>
	/// Bonus types 0 to 3 and 101 set the bonus label, and other values leave it unchanged. A time
	/// that is not positive clears both labels, so a bonus whose time has run out shows nothing.
	/// </summary>
	public void SetBonus(int iBonus, System.TimeSpan pLimitTime)
	{
		switch(iBonus)
		{
		case 0:
			m_pLabel_Bonus.text	= string.Empty;
			m_pLabel_LimitTime.text = string.Empty;
			break;
		case 1:
			m_pLabel_Bonus.text	= StringManager.GetGameString(1103, -1);
			break;
		case 2:
			m_pLabel_Bonus.text	= StringManager.GetGameString(1104, -1);
			break;
		case 3:
			m_pLabel_Bonus.text	= StringManager.GetGameString(1105, -1);//2배표시
			break;
		case 101:
			m_pLabel_Bonus.text	= StringManager.GetGameString(1105, -1);//2배표시
			break;
		}

		// Only the largest nonzero unit is shown. For example, 1 day 5 hours shows 1 day, 45
		// minutes shows 45, and anything under a minute shows 0 minutes.
		if(0 < pLimitTime.Ticks)
		{
			if(0 < pLimitTime.Days)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
			}
			else if(0 < pLimitTime.Hours)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
			}
			else
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
			}
		}
		else
		{
			m_pLabel_LimitTime.text = string.Empty;
			m_pLabel_Bonus.text	= string.Empty;
		}
	}

	public void SetBonusEventDungeon(int iBonus, System.TimeSpan pLimitTime, int iBonusPer)
	{
		// The percent is scaled by 0.01 before formatting, so 150 becomes 1.5.
		float fiBonusPer = iBonusPer * 0.01f;
		switch(iBonus)
		{
		// Types 0 and 2 return at once and leave both labels, including the time, untouched.
		case 0:
			return;
		case 1:
			m_pLabel_Bonus.text	= string.Format(StringManager.GetGameString(1112, -1), fiBonusPer);
			break;
		case 2:
			return;
		case 3:
			m_pLabel_Bonus.text	= string.Format(StringManager.GetGameString(1113, -1), fiBonusPer);
			break;
		case 4:
			m_pLabel_Bonus.text	= StringManager.GetGameString(1103, -1);// "획득량 증가";
			break;
		case 101:
			m_pLabel_Bonus.text	= string.Format(StringManager.GetGameString(1115, -1), fiBonusPer);
			break;
		}

		if(0 < pLimitTime.Ticks)
		{
			if(0 < pLimitTime.Days)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
			}
			else if(0 < pLimitTime.Hours)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
			}
			else
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
			}
		}
		else
		{
			m_pLabel_LimitTime.text = string.Empty;
			m_pLabel_Bonus.text		= string.Empty;
		}
	}

	public void SetTimeLeft(System.TimeSpan pLimitTime)
	{
		// The bonus label is always emptied, so only a countdown can remain.
		m_pLabel_Bonus.text=string.Empty;
		if(0 < pLimitTime.Ticks)
		{
			if(0 < pLimitTime.Days)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1102, -1), pLimitTime.Days);
			}
			else if(0 < pLimitTime.Hours)
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1101, -1), pLimitTime.Hours);
			}
			else
			{
				m_pLabel_LimitTime.text	= string.Format(StringManager.GetGameString(1100, -1), pLimitTime.Minutes);
			}
		}
		else
		{
			m_pLabel_LimitTime.text = string.Empty;
			m_pLabel_Bonus.text		= string.Empty;
		}
	}

	/// <summary>
	/// Checks every 0.01 s, with no retry limit, until the boss atlas is available, then applies
	/// it. It then waits the same way for the Lobby_01 atlas used by the badge sprite.
	/// </summary>
	IEnumerator _GetBossImage( string strAtlasName, string strSpriteName )
	{
		//Lobby는 이전꺼 유지하지만. 지우고 넣긴 해야하니까...
		UIAtlas pRoboAtlas = null;
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_missionboss", strAtlasName, out pRoboAtlas))// 이곳에서 pAtlas를 넣어줍니다.
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite_RoboSprite.atlas	= pRoboAtlas;
		m_pSprite_RoboSprite.spriteName	= strSpriteName;
		m_pSprite_RoboSprite.MakePixelPerfect();

		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pRoboAtlas))// 이곳에서 pAtlas를 넣어줍니다.
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite_NewOrClear.atlas	= pRoboAtlas;
	}

	public override void OnChildClick( string ObjectName )
	{
		// IsClickLocked blocks only clicks; presses and releases below are still forwarded.
		if(null == m_pLobby_List) return;
		if(m_pLobby_List.IsClickLocked) return;// 클릭이 잠겨있으면 리턴.

		m_pLobby_List.SendMessage("OnClick", m_iIndex);
	}
	public override void OnChildPress( string ObjectName, bool bPressed)
	{
		if(null == m_pLobby_List) return;

		if(bPressed)
		{
			m_pLobby_List.SendMessage("OnPress", m_iIndex);
		}
		else
		{
			m_pLobby_List.SendMessage("OnRelease", m_iIndex);
		}
	}

	/// <summary>
	/// Each call starts a new coroutine without stopping earlier ones, and the delay is counted
	/// from the call.
	/// </summary>
	public void MoveItem(bool bMoveIn, float fDelay)
	{
		StartCoroutine( _MoveItem(bMoveIn, fDelay ) );
	}
	IEnumerator _MoveItem(bool bMoveIn, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		Vector3 vMoveTo = Vector3.zero;
		if( bMoveIn == false )
		{
			vMoveTo = new Vector3(720.0f, 0.0f, 0.0f);
		}
		// Slides Base over 0.2 s from where it is now, so an interrupted slide continues from its
		// current position. Moving in targets zero, and moving out targets 720 as in Initialize.
		AnimationController pCont = new AnimationController();
		yield return StartCoroutine( RUtil._Animation_Position(pCont, m_pTransform_Base, 0.2f, m_pTransform_Base.localPosition, vMoveTo, E_ANIMATION_STYLE.NORMAL, false ) );
	}

}
