/*
 * Runs the lobby result screen shown after a dungeon run. Static fields gather the coin, exp and
 * dropped robots during play, and Show then plays the title, the exp or clear-time panel, the
 * first-clear panel and the monster panel in turn, waiting on each component's animating flag.
 * Clicks routed through OnChildClick either open a pending capsule or call Hide, which slides the
 * panels out, may show a friend-add card and a review prompt, and then hands control back through
 * ResultEnd. Initialize runs lazily on the first Show or Hide and looks up children by hierarchy
 * path.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Result : OnClick_Parent {

	public static int m_iCoin = 0;
	public static int m_iExp = 0;
	/// <summary>
	/// Parallel slot arrays sharing one index, where a zero robot index marks a free slot;
	/// Info.GetMaxResult() must not exceed their length of 12, or ClearData and AddDropItem index
	/// past the end.
	/// </summary>
	public static int[] m_iAddMonster = new int[12];
	public static bool[] m_bIsNewMonster = new bool[12];
	public static int[] m_iAddMonsterLevel = new int[12];


	UIPanel m_pPanel = null;
	bool m_bActive = false;

	Result_Exp m_pExp = null;
	Result_Monster m_pMonster = null;
	Result_Title m_pTitle = null;
	Result_LevleUp m_pLvUp = null;
	Result_FirstTimeClear m_pFtClear = null;
	Result_ClearTime m_pClearTime = null;
	UISprite m_pBackGround = null;

	UISprite m_pFriendRobot = null;
	UISprite m_pFriendBack = null;
	UILabel m_pFriend_Title = null;
	UILabel m_pFriend_Nickname = null;
	UILabel m_pFriend_RobotRank = null;
	UILabel m_pFriend_Rank = null;
	UILabel m_pFriend_Helper = null;
	UILabel m_pFriend_Question = null;
	UILabel m_pFriend_LastUse = null;
	UISprite m_pFriend_Tier = null;
	GameObject m_pFriend_OK1 = null;
	GameObject m_pFriend_OK = null;
	GameObject m_pFriend_Cancel = null;

	bool m_bInitialize = false;
	bool m_bCanClick = false;
	bool m_bShowCapsule = false;
	public bool m_bHiding = false;
	bool m_bFriendAddShow = false;
	bool m_bIsFirstClear = false;

	Transform m_pAddFriend;

	UI_LobbyManager m_pLobbyManager = null;

	/// <summary>
	/// Called from Show or Hide when the flag is still false, so every cached reference below
	/// exists before any animation coroutine touches it.
	/// </summary>
	void Initialize()
	{
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		m_pLobbyManager.SetLobbyButtonActive(false);
		m_pExp = transform.Find("ExpObject").GetComponent<Result_Exp>();
		m_pMonster = transform.Find("MonsterObject").GetComponent<Result_Monster>();
		m_pTitle = transform.Find("TitleObject").GetComponent<Result_Title>();
		m_pLvUp = transform.Find("LvUpObject").GetComponent<Result_LevleUp>();
		m_pBackGround = transform.Find("BackGround").GetComponent<UISprite>();
		m_pFtClear = transform.Find("FirstTimeClear").GetComponent<Result_FirstTimeClear>();
		m_pClearTime = transform.Find("ClearTimeObject").GetComponent<Result_ClearTime>();

		_TColony pColonyInfo = InfoMyChar.GetSelectDungeonInfo();
		transform.Find("TitleObject/Label_Title").GetComponent<UILabel>().text = "- " + pColonyInfo.GetColonyGroupTitle();
		transform.Find("TitleObject/Label_Title2").GetComponent<UILabel>().text = pColonyInfo.GetColonyName() + " -";

		m_pAddFriend = transform.Find ("AddFriend");
		m_pFriendRobot = m_pAddFriend.Find("Robot").GetComponent<UISprite>();
		m_pFriendBack = m_pAddFriend.Find("Sprite").GetComponent<UISprite>();
		m_pFriend_Title = m_pAddFriend.Find("Text_Title").GetComponent<UILabel>();
		m_pFriend_Nickname = m_pAddFriend.Find("Text_Name").GetComponent<UILabel>();
		m_pFriend_Rank = m_pAddFriend.Find ("Text_Rank").GetComponent <UILabel>();
		m_pFriend_RobotRank = m_pAddFriend.Find("Text_RobotRank").GetComponent<UILabel>();
		m_pFriend_Helper = m_pAddFriend.Find ("Text_GetHelper").GetComponent <UILabel>();
		m_pFriend_Question = m_pAddFriend.Find ("Text_Question").GetComponent <UILabel>();
		m_pFriend_LastUse = m_pAddFriend.Find ("Text_Last").GetComponent <UILabel>();
		m_pFriend_Tier = m_pAddFriend.Find("Image_Base/Sprite_Tier").GetComponent<UISprite>();
		m_pFriend_OK1 = m_pAddFriend.Find ("OK1").gameObject;
		m_pFriend_OK = m_pAddFriend.Find ("OK").gameObject;
		m_pFriend_Cancel = m_pAddFriend.Find ("Cancel").gameObject;



		m_pPanel = gameObject.GetComponent<UIPanel>();

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_bInitialize = true;

		// On the first Show this runs after Show has set the flag to true, so the flag ends up
		// false that time and stays true on later Shows.
		InfoMyChar.m_bIsFirstRunApp = false;

		StartCoroutine(LoadImage());
	}

	/// <summary>
	/// Polls the asset bundle manager every 0.01 seconds until the atlas is loaded, then applies it
	/// to the friend card background.
	/// </summary>
	IEnumerator LoadImage()
	{
		UIAtlas pAtlas;
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pFriendBack.atlas = pAtlas;
	}

	/// <summary>
	/// Clears the atlas references that LoadImage and SetRobotIcon assigned.
	/// </summary>
	void OnDestroy()
	{
		m_pFriendBack.atlas = null;
		m_pFriendRobot.atlas = null;
	}
	public static void ClearData()
	{
		m_iCoin = 0;
		m_iExp = 0;
		for(int i=0; i<Info.GetMaxResult(); ++i)
		{
			m_iAddMonster[i] = 0;
			m_iAddMonsterLevel[i] = 0;
			m_bIsNewMonster[i] = false;
		}
	}

	/// <summary>
	/// Puts the drop into the first free slot; when every slot is full the drop is not recorded.
	/// </summary>
	public static void AddDropItem(int iDropItem, int iDropLevel)
	{
		for(int i=0; i< Info.GetMaxResult(); ++i)
		{
			if(m_iAddMonster[i] == 0)
			{
				m_iAddMonster[i] = iDropItem;
				m_iAddMonsterLevel[i] = iDropLevel;

				// A robot whose book state is below 2 is flagged new only in its first slot. For
				// example, drops A, B, A with A unopened flag slot 0 but not slot 2, because slot
				// 0 already holds A.
				if(GameManager.Instance.m_pRobotBookManager.GetRobotBookOpenState(Info.GetRobotManager().GetRobot(m_iAddMonster[i]).m_iOtherIndex) < 2)
				{
					int iDuplication = 0;
					for(int j=0; j<i; ++j)
					{
						if(m_iAddMonster[j] == m_iAddMonster[i])
							iDuplication++;
					}

					if(iDuplication == 0)
						m_bIsNewMonster[i] = true;	
				}
				break;
			}
		}

		int iExpType = Info.GetRobotManager().GetRobot(iDropItem).m_iExpType;

		_TInventoryRobot temp;
		temp = new _TInventoryRobot();
		temp.Set(-1, iDropItem, Info.GetLevelToEXP(iDropLevel, iExpType), iExpType, 1, 1, 0, 0, 0, false);
	}

	public void PanelAlpha(float fAlpha)
	{
		if(m_pPanel != null)
		{
			m_pPanel.alpha = fAlpha;
		}
	}
	public float GetPanelAlpha()
	{
		if(m_pPanel != null)
		{
			return m_pPanel.alpha;
		}
		return 0f;
	}
	/// <summary>
	/// Resets clicking until ResultAnimation finishes its panels and sets m_bCanClick again.
	/// </summary>
	public void Show()
	{
		InfoMyChar.m_bIsFirstRunApp = true;
		m_bCanClick = false;
		if(m_bInitialize == false)
		{
			Initialize();
		}
		m_bActive = true;
		InfoMyChar.m_bShowResult = false;
		m_pBackGround.gameObject.SetActive(true);
		StartCoroutine(ResultAnimation());
		//Show Exp, Monster
	}
	public void Hide()
	{
		// Guards against a second HideResult running while one is active; HideResult clears the
		// flag near its end.
		if(m_bHiding)
		{
			return;
		}
		m_bHiding = true;
		m_bCanClick = false;
		if(m_bInitialize == false)
		{
			Initialize();
		}
		StartCoroutine(HideResult());
	}

	IEnumerator ResultAnimation()
	{
		// Uses integer division: 1,000,000 / 1000 = 1000 takes the title-only and clear-time path,
		// while 999,999 gives 999 and shows exp and monsters.
		if(InfoMyChar.Info_LastEntranceColony / 1000 >= 1000)
			m_pTitle.m_bIsTitleOnly = true;
		m_pTitle.StartAnimation();

		InfoMyChar.CheckDungeonComplete();

		//친구 정보
		if(InfoMyChar.Info_Friend_Data.IsEmpty() == false)
		{
			// The icon is set here, well before HideResult slides the friend card in.
			GameManager.Instance.m_pABManager.SetRobotIcon(InfoMyChar.Info_Friend_Data.m_tRobot.m_iRobotIndex, m_pFriendRobot);
		}

		while(m_pTitle.m_bAnimate)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}

		if(InfoMyChar.Info_LastEntranceColony / 1000 < 1000)
		{
			m_pExp.StartAnimation();
			
			while(m_pExp.m_bAnimate)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
			}
		}
		else
		{
			m_pClearTime.StartAnimation(InfoMyChar.Info_LastDungeonClearTime);
			while(m_pClearTime.GetIsAnimated())
			{
				yield return new WaitForEndOfFrame();
			}
		}

		Debug.Log(string.Format("last entrance colony index : {0}", InfoMyChar.Info_LastEntranceColony));
		Debug.Log(string.Format("Is All Complete Colony : {0}", InfoMyChar.IsAllCompleteColony(InfoMyChar.Info_LastEntranceColony)));
		Debug.Log(string.Format("is this colony cleared : {0}", InfoMyChar.Info_IsThisColonyCleared));

		// The first-clear panel plays only when every colony in the group is complete and this
		// colony had not been cleared before; m_bIsFirstClear later gates the review prompt.
		if(InfoMyChar.IsAllCompleteColony(InfoMyChar.Info_LastEntranceColony) 
		   && InfoMyChar.Info_IsThisColonyCleared == false)
		{
			m_bIsFirstClear = true;
			m_pFtClear.RunAnimation();
			while(m_pFtClear.m_bIsFirstClear)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
			}
		}

		if(InfoMyChar.Info_LastEntranceColony / 1000 < 1000)
		{
			m_pMonster.StartAnimation();
			
			while(m_pMonster.m_bAnimate)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
			}
		}

		// While a capsule is pending, clicks open it through OnChildClick, and
		// WaitForDropItemAnimation ends this wait once the monster animation stops.
		m_bShowCapsule = m_pMonster.m_bHaveCapsule;

		m_bCanClick = true;
		while(m_bShowCapsule)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}
		yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
	}

	IEnumerator HideResult()
	{
		m_pTitle.Hide();
		if(InfoMyChar.Info_LastEntranceColony / 1000 < 1000)
		{
			m_pExp.Hide();
			m_pMonster.Hide();
			m_pLvUp.Hide();
		}
		m_pFtClear.Hide();
		m_pClearTime.Hide();

		// On the clear-time path the exp and monster panels are not hidden, so this wait relies on
		// their flags still being false.
		while(m_pTitle.m_bAnimate || m_pExp.m_bAnimate || m_pMonster.m_bAnimate)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}

		//친구 정보
		if(InfoMyChar.Info_Friend_Data.m_iLeagueTier != 0)
		{
			m_pFriend_Tier.gameObject.SetActive(true);

			UIAtlas pAtlas = null;
			while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pAtlas))
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			m_pFriend_Tier.atlas = pAtlas;
			
			// Builds the sprite name from the tier number, so tier 3 becomes "Tier_03".
			m_pFriend_Tier.spriteName = string.Format("Tier_0{0}", InfoMyChar.Info_Friend_Data.m_iLeagueTier);
		}
		if(InfoMyChar.Info_Friend_Data.IsEmpty() == false)
		{
			m_pFriend_OK1.SetActive(false);
			m_pFriend_OK.SetActive(false);
			m_pFriend_Cancel.SetActive(false);

			// A helper who is not yet a friend gets the OK and Cancel buttons. An existing friend
			// gets only OK1, and the helper text stays blank when no points were earned.
			if(InfoMyChar.IsMyFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex) == false)
			{
				m_pFriend_Title.text = StringManager.GetGameString(727);
				m_pFriend_Helper.text = string.Format(StringManager.GetGameString(726), InfoMyChar.Info_Friend_AddPointDungeon);
				m_pFriend_Question.text = StringManager.GetGameString(728);
				m_pFriend_OK.SetActive(true);
				m_pFriend_Cancel.SetActive(true);
			}
			else
			{
				m_pFriend_Title.text = StringManager.GetGameString(731);
				if(InfoMyChar.Info_Friend_AddPointDungeon > 0)
				{
					m_pFriend_Helper.text = string.Format(StringManager.GetGameString(726), InfoMyChar.Info_Friend_AddPointDungeon);
				}
				else
				{
					m_pFriend_Helper.text = string.Empty;
				}
				m_pFriend_Question.text = string.Empty;
				m_pFriend_OK1.SetActive(true);
			}
			
			m_pFriend_Nickname.text = InfoMyChar.Info_Friend_Data.m_strFriendName;
			m_pFriend_Rank.text = InfoMyChar.Info_Friend_Data.m_iLevel.ToString();
			if(InfoMyChar.Info_Friend_Data.m_tRobot.IsMaxLevel())
			{
				m_pFriend_RobotRank.text = string.Format(StringManager.GetGameString(249), StringManager.GetGameString(211103));
			}
			else
			{
				m_pFriend_RobotRank.text = string.Format(StringManager.GetGameString(249), InfoMyChar.Info_Friend_Data.m_tRobot.m_iLevel.ToString());
			}
			
			if(InfoMyChar.Info_Friend_Data.m_bIsFriend)
			{
				RUtil.SetDateTimeString(InfoMyChar.Info_Friend_Data.m_TimePlay, m_pFriend_LastUse);
			}
			else 
			{
				m_pFriend_LastUse.text = string.Empty;
			}	
			// ShowFriendAdd sets m_bFriendAddShow before its first yield, so the loop below sees
			// true at once and waits until HideFriendAdd clears it after a button press.
			StartCoroutine(ShowFriendAdd());


			while(m_bFriendAddShow)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
			}
		}
		
		m_bActive = false;
		m_pBackGround.gameObject.SetActive(false);
		m_bHiding = false;
		
		bool bIsReview = false;
		if(m_bIsFirstClear && InfoMyChar.Info_LastEntranceColony < 9000)
		{
			// The prompt appears only while no answer has been saved. Saving 1 or 0 afterwards
			// keeps it from appearing again.
			if(RUtil.LoadReview() == -1)
			{
				GameManager.Instance.OpenDialog(StringManager.GetGameString(2119),
			                                StringManager.GetGameString(2120),
			                                StringManager.GetGameString(50003),
			                                StringManager.GetGameString(50004));
				
				while(GameManager.Instance.GetIsDialogOpen())
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}

				if(GameManager.Instance.GetDialogResult())
				{
					bIsReview = true;
					RUtil.SaveReview(1);
					Application.OpenURL(DevelopInfo.GetProjectURL());
				}
				else
				{
					RUtil.SaveReview(0);
				}

				GameManager.Instance.DestroyDialogBox();
			}
		}
		

		// Friend data is cleared before ResultEnd, so the next result screen starts with no
		// helper.
		InfoMyChar.Info_Friend_Data.Clear();
		

		m_pLobbyManager.ResultEnd();
	}

	IEnumerator WaitForDropItemAnimation()
	{
		while(m_pMonster.m_bAnimate)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}
		m_bShowCapsule = false;
	}
	/// <summary>
	/// Slides the card from x = 720 toward 0 in 60-unit steps. The last loop position is 60, so the
	/// card is then snapped to 0.
	/// </summary>
	IEnumerator ShowFriendAdd()
	{
		m_bFriendAddShow = true;
		Vector3 vPos = m_pAddFriend.localPosition;
		
		float f = 720;
		while(f > 0)
		{
			vPos.x = f;
			m_pAddFriend.localPosition = vPos;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			f -= 60;
		}
		
		vPos.x = 0;
		m_pAddFriend.localPosition = vPos;
	}
	/// <summary>
	/// Slides the card back out to 720 in 60-unit steps and then applies the player's choice.
	/// </summary>
	IEnumerator HideFriendAdd(bool bAddFriend)
	{
		Vector3 vPos = m_pAddFriend.localPosition;

		float f = 0;
		while(f < 720)
		{
			vPos.x = f;
			m_pAddFriend.localPosition = vPos;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			f += 60;
		}
		
		vPos.x = 720;
		m_pAddFriend.localPosition = vPos;

		Debug.Log(InfoMyChar.GetFriendCount());

		if(bAddFriend)
		{
			// When the friend list is full, a message box is shown instead of a request; otherwise
			// the request is sent and the loading circle stays up until the network manager
			// reports OK.
			if(InfoMyChar.Info_iMaxFriend > InfoMyChar.GetTrueFriendCount())
			{
				GameManager.Instance.ShowLoadingCicle(0,0,0,true);
				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_AddFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex));
				
				while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
				
				GameManager.Instance.HideLoadingCicle(false);
			}
			else
			{
				m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(3007), 1, 1 );
			}
		}
		// Releases the wait in HideResult.
		m_bFriendAddShow = false;
	}
	/// <summary>
	/// Button names are checked first. Any click then either opens a pending capsule or starts Hide
	/// once clicking is enabled. Hide clears m_bCanClick, so later friend-card clicks do not hide
	/// twice.
	/// </summary>
	public override void OnChildClick(string ObjectName)
	{
		if(ObjectName == "Cancel" || ObjectName == "OK1")
		{
			StartCoroutine(HideFriendAdd(false));
		}
		else if(ObjectName == "OK")
		{
			StartCoroutine(HideFriendAdd(true));
		}
		//Check Show Capsule
		if(m_bCanClick)
		{
			if(m_bShowCapsule)
			{
				m_pMonster.AnimateCapsule();
				StartCoroutine(WaitForDropItemAnimation());
			}
			else
			{
				m_bCanClick = false;
				Hide();
			}
		}
		// Replays the level-up or first-clear effect on a click once its previous run has ended.
		if(m_pLvUp != null && m_pLvUp.m_bIsAnimationEnd && m_pLvUp.m_bIsLevelUp)
			m_pLvUp.RunAnimation();
		if(m_pFtClear != null && m_pFtClear.m_bIsAnimationEnd && m_pFtClear.m_bIsFirstClear)
			m_pFtClear.RunAnimation();
	}

	public bool IsActive ()
	{
		return m_bActive;
	}
}
