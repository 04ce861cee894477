/*
 * Shows one ranker's row in the league list. SetData looks up the row's widgets once and fills
 * rank, nickname, level, points and tier from the ranker data. A coroutine then waits for the
 * robot icon atlas and the league UI atlas before assigning them. Presses on the row are passed to
 * the owning Lobby_LeagueRank together with the ranker's robot; the owner uses them for scrolling
 * and for the long press that opens robot info.
 */
using UnityEngine;
using System.Collections;

public class Lobby_LeagueRank_Item : OnClick_Parent 
{
    private bool						m_bInit						= false;
	private bool						m_bResourceLoad				= false;
	private Lobby_LeagueRank			m_pLobby_LeagueRank;
	
	private Transform					m_pTransform_Base;
	private UISprite					m_pSprite_Background;
	private UISprite					m_pSprite_RobotIcon;
	private UISprite					m_pSprite_Tier;
	private UILabel						m_pLabel_LeaguePoint;
	private UILabel						m_pLabel_Ranking;
	private UILabel						m_pLabel_UserRank;
	private UILabel						m_pLabel_NickName;
	private UILabel						m_pLabel_RobotLevel;
	
	/// <summary>
	/// Ranker data is kept so the icon coroutine and the press forwarding can reach the ranker's
	/// robot.
	/// </summary>
	private _TLeagueRanker				m_tRankerInfo;



	void Initialize()
	{
		if(m_bInit)
		{
			return;
		}
		m_bInit					= true;
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);			

		m_pTransform_Base		=	transform.Find("Base");
		m_pSprite_Background	=	m_pTransform_Base.Find("Sprite_Background").GetComponent<UISprite>();	
		m_pSprite_RobotIcon		=	m_pTransform_Base.Find("Sprite_RobotIcon").GetComponent<UISprite>();	
		m_pSprite_Tier			=	m_pTransform_Base.Find("Sprite_Tier").GetComponent<UISprite>();	
		m_pLabel_LeaguePoint	=	m_pTransform_Base.Find("Label_LeaguePoint").GetComponent<UILabel>();	
		m_pLabel_Ranking		=	m_pTransform_Base.Find("Label_Ranking").GetComponent<UILabel>();	
		m_pLabel_UserRank		=	m_pTransform_Base.Find("Label_UserRank").GetComponent<UILabel>();	
		m_pLabel_NickName		=	m_pTransform_Base.Find("Label_NickName").GetComponent<UILabel>();	
		m_pLabel_RobotLevel		=	m_pTransform_Base.Find("Label_RobotLevel").GetComponent<UILabel>();	

    }

	public void SetData( _TLeagueRanker tRankerInfo,	Lobby_LeagueRank pLobby_LeagueRank)
	{
		Initialize();
		
		m_pLobby_LeagueRank				= pLobby_LeagueRank;
		m_tRankerInfo					= tRankerInfo;

		string	stRanking				= System.Convert.ToString(m_tRankerInfo.m_iRanking);
		// Ranks 1 to 3 replace the number with the single letters a, b and c; every other rank
		// shows its number.
		switch(m_tRankerInfo.m_iRanking)
		{
		case 1:
			stRanking					= "a";
			break;
		case 2:
			stRanking					= "b";
			break;
		case 3:
			stRanking					= "c";
			break;
		}

		m_pLabel_Ranking.text			= stRanking;
		m_pLabel_NickName.text			= m_tRankerInfo.m_tUserInfo.m_strFriendName;
		m_pLabel_UserRank.text			= string.Format(StringManager.GetGameString(264), m_tRankerInfo.m_tUserInfo.m_iLevel);
		m_pLabel_LeaguePoint.text		= string.Format(StringManager.GetGameString(902), m_tRankerInfo.m_iLeaguePoint);
		m_pLabel_RobotLevel.text		= string.Format(StringManager.GetGameString(249), m_tRankerInfo.m_tUserInfo.m_tRobot.m_iLevel);
		
		int	iTier						=	tRankerInfo.m_tUserInfo.m_iLeagueTier;
		// Tier 0 uses Tier_05 tinted black, the same as the player's own tier display.
		if(iTier == 0)
		{
			iTier						=	5;
			m_pSprite_Tier.color		=	Color.black;
		}
		m_pSprite_Tier.spriteName		=	string.Format("Tier_0{0}", iTier);


		StartCoroutine(_LoadResource());

	}

	IEnumerator _LoadResource()
	{
		_TSpriteRobot	tSpriteRobot	=	Info.GetRobotManager().GetSpriteRobot(m_tRankerInfo.m_tUserInfo.m_tRobot.m_iRobotIndex);

		UIAtlas	pAtlas	=	null;


		// The robot icon atlas is loaded first, then the league atlas; each waits by polling every
		// 0.01 s with no timeout.
		while(GameManager.Instance.m_pABManager.GetAtlas("public_roboticon", tSpriteRobot.m_strIconAtlas, out pAtlas) == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pSprite_RobotIcon.atlas					=	pAtlas;
		m_pSprite_RobotIcon.spriteName				=	tSpriteRobot.m_strIconName;
		
		while(GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pAtlas) == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pSprite_Background.atlas					=	pAtlas;
		m_pSprite_Tier.atlas						=	pAtlas;
	}
	
	public void DestroyItem()
	{
		DestroyImmediate(gameObject);
	}
	/// <summary>
	/// Passes the press state up with this row's robot; SetData must have run first, because it
	/// sets the parent reference.
	/// </summary>
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		m_pLobby_LeagueRank.OnChildPress(ObjectName, bPressed, m_tRankerInfo.m_tUserInfo.m_tRobot);
	}
}
