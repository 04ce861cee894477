/*
 * Shows a slide-in popup filled from the player data in InfoMyChar.Info_FindFriend, and sends a
 * friend request when OK is pressed. Show places the popup off to the right, slides it in with
 * ShowEvent and fills it through SetFriend. Hide slides it back out and destroys it. Initialize
 * looks up the children lazily, and both SetFriend and OnChildClick run it first. The OK button's
 * gray color also serves as its disabled state: SetFriend grays it when the two counts match, and
 * OnChildClick then skips AddFriend.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Friend_AddPopup : OnClick_Parent
{
	private UISprite				m_pRobot;
	private UISprite				m_pStartMark;
	private UISprite				m_pSprite_Back1;
	private UISprite				m_pButtonOK;


	private UILabel					m_pLabel_RobotRank;
	private UILabel					m_pLabel_ID;
	private UILabel					m_pLabel_Nickname;
	private UILabel					m_pLabel_Rank;
	private UILabel					m_pLabel_FriendCount;

	private UISprite				m_pSprite_Tier;	//윗쪽 틀

	/// <summary>
	/// Found through the parent transform in Initialize; AddFriend uses it to open the result
	/// message box.
	/// </summary>
	private UI_LobbyManager			m_pLobbyManager;


	private  bool					m_bInitialize;
	private  bool					m_bClick;

	public Lobby_Friend_AddPopup()		{
	}

	/// <summary>
	/// Needs the children Robot, Mark, OK/OK, Sprite, the Text_ labels and Image_Base/Sprite_Tier
	/// under this transform, and sets m_bInitialize last so callers run it only once.
	/// </summary>
	private void Initialize() {
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );

		m_pRobot					= transform.Find("Robot").GetComponent<UISprite>();
		m_pStartMark				= transform.Find("Mark").GetComponent<UISprite>();
		m_pButtonOK					= transform.Find("OK/OK").GetComponent<UISprite>();
		m_pSprite_Back1				= transform.Find("Sprite").GetComponent<UISprite>();

		m_pLabel_ID					= transform.Find("Text_ID").GetComponent<UILabel>();
		m_pLabel_Nickname			= transform.Find("Text_Name").GetComponent<UILabel>();
		m_pLabel_Rank				= transform.Find("Text_Rank").GetComponent<UILabel>();
		m_pLabel_RobotRank          = transform.Find("Text_RobotRank").GetComponent<UILabel>();
		m_pLabel_FriendCount		= transform.Find("Text_Friend").GetComponent<UILabel>();
		m_pSprite_Tier				= transform.Find("Image_Base/Sprite_Tier").GetComponent<UISprite>();


		StartCoroutine(InitializeImage());

		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		m_bInitialize = true;
	}

	/// <summary>
	/// Polls the asset bundle manager every 0.01 seconds until each atlas is ready, loading the
	/// background atlas first and the tier atlas second.
	/// </summary>
	private IEnumerator InitializeImage()	{
		UIAtlas pAtlas;

		while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas) == false)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));		

		m_pSprite_Back1.atlas = pAtlas;
		
		while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pAtlas) == false)
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ));
        
		m_pSprite_Tier.atlas = pAtlas;

	}	
	private void OnDestroy()
	{		
		m_pSprite_Back1.atlas	= null;
		m_pRobot.atlas			= null;
	}

	public void SetFriend()	{

		if(m_bInitialize == false)
			Initialize();
		
		// 로봇
		GameManager.Instance.m_pABManager.SetRobotIcon( InfoMyChar.Info_FindFriend.m_tRobot.m_iRobotIndex, m_pRobot );
		
		// Only star values 1, 5 and 9 pick an icon; any other value leaves the Mark sprite as it
		// was.
		switch(InfoMyChar.Info_FindFriend.m_iStarRobot)
		{
		case 1:
			{
				m_pStartMark.spriteName = "icon_skill_01";					
			}
			break;
		case 5:
			{
				m_pStartMark.spriteName = "icon_skill_03";					
			}
			break;
		case 9:
			{
				m_pStartMark.spriteName = "icon_skill_02";
			}
			break;
		}
		
		m_pLabel_ID.text = string.Format(StringManager.GetGameString(1109), InfoMyChar.Info_FindFriend.m_lFriendIndex);
		
		m_pLabel_Nickname.text = InfoMyChar.Info_FindFriend.m_strFriendName;
		
		// Game string 1110 gets the robot's m_iSkillLevel as its first value and
		// m_iLeaderSkillLevel as its second.
		m_pLabel_FriendCount.text = string.Format(StringManager.GetGameString(1110), InfoMyChar.Info_FindFriend.m_tRobot.m_iSkillLevel, InfoMyChar.Info_FindFriend.m_tRobot.m_iLeaderSkillLevel);
		
		//친구가 꽉 차 있는 경우...
		if(InfoMyChar.Info_FindFriend.m_tRobot.m_iSkillLevel == InfoMyChar.Info_FindFriend.m_tRobot.m_iLeaderSkillLevel)
		{
			m_pLabel_FriendCount.color = Color.red;
			m_pButtonOK.color = Color.gray;			
		}
		
		m_pLabel_Rank.text = InfoMyChar.Info_FindFriend.m_iLevel.ToString();

        if (InfoMyChar.Info_FindFriend.m_tRobot.IsMaxLevel())
            m_pLabel_RobotRank.text = string.Format(StringManager.GetGameString(249), StringManager.GetGameString(211103));
        else
            m_pLabel_RobotRank.text = string.Format(StringManager.GetGameString(249), InfoMyChar.Info_FindFriend.m_tRobot.m_iLevel.ToString());

		// 티어 삽입
		// 불르는 시점에서 리그-뎅가 0인 경우 티어 아이콘을 보여주지 않음...
		if(InfoMyChar.Info_FindFriend.m_iLeagueTier != 0)
		{
			m_pSprite_Tier.gameObject.SetActive(true);
			// A tier of 3 gives the sprite name Tier_03; with tier 0 the tier sprite's active
			// state is not changed here.
			m_pSprite_Tier.spriteName = string.Format("Tier_0{0}", InfoMyChar.Info_FindFriend.m_iLeagueTier);
		}
		
	}

	public void Show()
	{
		// 폴업 보이기..
		var targetpos = new Vector3(720f, 0f, -2f);
			// Placing it at x = 720 before activating keeps the first visible frame at the same
			// start point ShowEvent uses.
			this.transform.localPosition = targetpos;
		
		gameObject.SetActive(true);
		StartCoroutine(ShowEvent());
		
		// 친구 정보를 보여줌...
		SetFriend();

	}

	public void Hide()
	{
		StartCoroutine(HideEvent());
	}

	/// <summary>
	/// Moves 75 units left per 0.01-second wait, so x = 720, 645, ... 45 over ten steps; the loop
	/// ends at -30 and the last line snaps x to exactly 0.
	/// </summary>
	private IEnumerator ShowEvent()
	{
		var targetpos = new Vector3(720f, 0f, -2f);

		while (targetpos.x > 0)
		{
			transform.localPosition = targetpos;

			targetpos.x -= 75;

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		targetpos.x = 0;
		transform.localPosition = targetpos;
	}

	/// <summary>
	/// Mirrors ShowEvent: x = 0, 75, ... 675 over ten steps, then the object is destroyed once x
	/// reaches 750.
	/// </summary>
	private IEnumerator HideEvent()
	{
		var targetpos = new Vector3(0f, 0f, -2f);

		while (targetpos.x < 720f)
		{
			transform.localPosition = targetpos;

			targetpos.x += 75;

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		Object.Destroy(gameObject);
		
	}
	
	public override void OnChildClick(string ObjectName)
	{
		if(m_bInitialize == false)
			Initialize();
		
		m_bClick = true;
		
		if(ObjectName == "OK")
		{
			// A gray OK button means SetFriend found the two counts equal, so no request is sent
			// and the click flag is cleared.
			if(	m_pButtonOK.color != Color.gray )
			{
				StartCoroutine(AddFriend());
			}
			else
				m_bClick = false;
		}
		else if(ObjectName == "Cancel")
		{
			UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Friend);			
		}
	}
	
	/// <summary>
	/// Shows the loading circle and sends the add-friend packet for the found player's index. It
	/// then polls the network manager's m_bOK every 0.1 seconds before returning to the friend
	/// lobby and showing game string 2106 with that index.
	/// </summary>
	private IEnumerator AddFriend()
	{
		GameManager.Instance.ShowLoadingCicle();
		
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_AddFriend(InfoMyChar.Info_FindFriend.m_lFriendIndex));		
		
		while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		
		GameManager.Instance.HideLoadingCicle(false);
		
		m_bClick = false;
		UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Friend);
		m_pLobbyManager.CreateMessageBox(string.Empty, string.Format(StringManager.GetGameString(2106), InfoMyChar.Info_FindFriend.m_lFriendIndex), 4);
	}
}
