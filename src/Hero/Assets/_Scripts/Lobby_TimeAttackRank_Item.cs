/*
 * Fills one row of the time-attack ranking list from a _TTimeAttackRanker record and passes
 * presses on that row back to the owning Lobby_TimeAttackRank. SetData runs the one-time widget
 * lookup and writes all text and the tier sprite name at once. It then starts a coroutine that
 * waits for two atlases from the asset bundle manager before assigning them, so the robot icon and
 * the background only appear once those atlases are ready. The stored ranker record is reused
 * later to send the ranker's robot along with each press.
 */
using System;
using System.Collections;
using UnityEngine;

public class Lobby_TimeAttackRank_Item : OnClick_Parent
{
	private bool m_bInit;

	private bool m_bResourceLoad;

	private Lobby_TimeAttackRank m_ppLobby_TimeAttackRank;

	private Transform m_pTransform_Base;

	private UISprite m_pSprite_Background;

	private UISprite m_pSprite_RobotIcon;

	private UISprite m_pSprite_Tier;

	private UILabel m_pLabel_ClearTime;

	private UILabel m_pLabel_Ranking;

	private UILabel m_pLabel_UserRank;

	private UILabel m_pLabel_NickName;

	private UILabel m_pLabel_RobotLevel;

	private _TTimeAttackRanker m_tRankerInfo;

	/// <summary>
	/// Finds the row's widgets under the "Base" child. m_bInit makes repeat calls return at once,
	/// so SetData can call this every time.
	/// </summary>
	private void Initialize()
	{
		if (this.m_bInit)
		{
			return;
		}
		this.m_bInit = true;
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		this.m_pTransform_Base = base.transform.Find("Base");
		this.m_pSprite_Background = this.m_pTransform_Base.Find("Sprite_Background").GetComponent<UISprite>();
		this.m_pSprite_RobotIcon = this.m_pTransform_Base.Find("Sprite_RobotIcon").GetComponent<UISprite>();
		this.m_pSprite_Tier = this.m_pTransform_Base.Find("Sprite_Tier").GetComponent<UISprite>();
		this.m_pLabel_ClearTime = this.m_pTransform_Base.Find("Label_ClearTime").GetComponent<UILabel>();
		this.m_pLabel_Ranking = this.m_pTransform_Base.Find("Label_Ranking").GetComponent<UILabel>();
		this.m_pLabel_UserRank = this.m_pTransform_Base.Find("Label_UserRank").GetComponent<UILabel>();
		this.m_pLabel_NickName = this.m_pTransform_Base.Find("Label_NickName").GetComponent<UILabel>();
		this.m_pLabel_RobotLevel = this.m_pTransform_Base.Find("Label_RobotLevel").GetComponent<UILabel>();
	}

	public void SetData(_TTimeAttackRanker tRankerInfo, Lobby_TimeAttackRank pLobby_TimeAttackRank)
	{
		this.Initialize();
		this.m_ppLobby_TimeAttackRank = pLobby_TimeAttackRank;
		this.m_tRankerInfo = tRankerInfo;
		// Ranks 1 to 3 get fixed text instead of the number. For example, rank 2 shows "b", while
		// rank 7 shows "7".
		string text = this.m_tRankerInfo.m_iRanking.ToString();
		switch (this.m_tRankerInfo.m_iRanking)
		{
		case 1:
			text = "a";
			break;
		case 2:
			text = "b";
			break;
		case 3:
			text = "c";
			break;
		}
		this.m_pLabel_Ranking.text = text;
		this.m_pLabel_NickName.text = this.m_tRankerInfo.m_tUserInfo.m_strFriendName;
		this.m_pLabel_UserRank.text = string.Format(StringManager.GetGameString(264, -1), this.m_tRankerInfo.m_tUserInfo.m_iLevel);
		// Shows minutes, seconds and hundredths. For 1 min 5.237 s this gives "1 \" 5 ' 23",
		// because 237 ms / 10 = 23. TimeSpan.Minutes is only the 0–59 part, so whole hours are not
		// included.
		this.m_pLabel_ClearTime.text = string.Format(string.Format("{0} \" {1} ' {2}", this.m_tRankerInfo.m_pTimeSpanClearTime.Minutes, this.m_tRankerInfo.m_pTimeSpanClearTime.Seconds, this.m_tRankerInfo.m_pTimeSpanClearTime.Milliseconds / 10), new object[0]);
		this.m_pLabel_RobotLevel.text = string.Format(StringManager.GetGameString(249, -1), this.m_tRankerInfo.m_tUserInfo.m_tRobot.m_iLevel);
		// A tier of 0 is drawn with the tier 5 sprite tinted black. A tier of 3 gives the sprite
		// name "Tier_03".
		int num = tRankerInfo.m_tUserInfo.m_iLeagueTier;
		if (num == 0)
		{
			num = 5;
			this.m_pSprite_Tier.color = Color.black;
		}
		this.m_pSprite_Tier.spriteName = string.Format("Tier_0{0}", num);
		base.StartCoroutine(this._LoadResource());
	}

	/// <summary>
	/// Polls every 0.01 s until each atlas is loaded. The sprite names set in SetData only take
	/// effect once an atlas is assigned. The background and the tier sprite share the
	/// "Lobby_League_UI" atlas.
	/// </summary>
	private IEnumerator _LoadResource()
	{
		_TSpriteRobot sprite = Info.GetRobotManager().GetSpriteRobot(this.m_tRankerInfo.m_tUserInfo.m_tRobot.m_iRobotIndex);
		UIAtlas uIAtlas = null;
		while (!GameManager.Instance.m_pABManager.GetAtlas("public_roboticon", sprite.m_strIconAtlas, out uIAtlas))
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		this.m_pSprite_RobotIcon.atlas = uIAtlas;
		this.m_pSprite_RobotIcon.spriteName = sprite.m_strIconName;
		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out uIAtlas))
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		this.m_pSprite_Background.atlas = uIAtlas;
		this.m_pSprite_Tier.atlas = uIAtlas;
	}

	public void DestroyItem()
	{
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Sends the press with this row's robot, so the list can act on the ranker that was pressed.
	/// </summary>
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		this.m_ppLobby_TimeAttackRank.OnChildPress(ObjectName, bPressed, this.m_tRankerInfo.m_tUserInfo.m_tRobot);
	}
}
