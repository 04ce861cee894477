/*
 * Shows one reward entry in a lobby reward list. SetItem caches the child widgets once, stores the
 * owning Lobby_Recommendation and the reward data, then starts a coroutine that picks the icon and
 * count text from the first reward's type. The coroutine polls the asset bundle manager until the
 * needed atlases exist, fills the labels and only then activates the item. Clicks on the back
 * sprite open the owner's reward window, and presses on it are passed to the owner, so SetItem
 * must run before any input or SetPosition call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Recommendation_Reward_Item : OnClick_Parent
{
	/// <summary>
	/// Owner set by SetItem; both input handlers call into it.
	/// </summary>
	private Lobby_Recommendation m_pLobby_Recommendation;

	private Transform m_pTransform_Item_Base;
	private UISprite m_pSprite_Invite_Reward_Back;
	private UISprite m_pSprite_Invite_Reward_Icon;
	private UILabel m_pLabel_Invite_Reward_Count;
	private UILabel m_pLabel_Invite_Reward_Sub;
	private UILabel m_pLabel_Invite_Reward_Title;

    private bool m_bInit = false;

	public _TLeagueReward m_tLeagueReward;

	/// <summary>
	/// Looks up the children under "Item_Base" only once, so SetItem can be called again to reuse
	/// the item for other data.
	/// </summary>
	private void Initialize(){
        if (m_bInit) return;
        m_bInit = true;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pTransform_Item_Base = transform.Find("Item_Base");
        m_pSprite_Invite_Reward_Back = m_pTransform_Item_Base.Find("Sprite_Invite_Reward_Back").GetComponent<UISprite>();
        m_pSprite_Invite_Reward_Icon = m_pTransform_Item_Base.Find("Sprite_Invite_Reward_Icon").GetComponent<UISprite>();
        m_pLabel_Invite_Reward_Count = m_pTransform_Item_Base.Find("Label_Invite_Reward_Count").GetComponent<UILabel>();
        m_pLabel_Invite_Reward_Sub = m_pTransform_Item_Base.Find("Label_Invite_Reward_Sub").GetComponent<UILabel>();
        m_pLabel_Invite_Reward_Title = m_pTransform_Item_Base.Find("Label_Invite_Reward_Title").GetComponent<UILabel>();
	}

	public void SetItem(Lobby_Recommendation pLobby_Recommendation,  _TLeagueReward tData){
        Initialize();

		m_pLobby_Recommendation = pLobby_Recommendation;
		m_tLeagueReward = tData;
		// Only reward index 0 is drawn; any further rewards are summarised by the count label.
		StartCoroutine(_Load_Icon(0));
	}

	public void SetPosition(Vector3 vPos){
		m_pTransform_Item_Base.localPosition = vPos;
	}

	private IEnumerator _Load_Icon(int iRewardIndex){
		string strBundleName = "lobby_image";
		string strSpriteName = string.Empty;
		string strAtlasName = "Lobby_Invite";
		string strLabelText = string.Empty;

		UIAtlas pAtlas = null;

		bool bIsZMReward = false;
		bool bIsNeedLoadResource = true;

		// A type with no case keeps an empty sprite name and still loads the default "lobby_image"
		// / "Lobby_Invite" atlas.
		switch(m_tLeagueReward.m_iReward_Type[iRewardIndex]){
		case 1:
			strSpriteName = "icon_reward_gold";		
			break;
		case 2:
			strSpriteName = "icon_reward_friend";		
			break;
		case 3:
			strSpriteName = "icon_reward_zem";		
			break;
		case 4:
			strSpriteName = "Stamp_08";		
			break;
		case 5:
			bIsZMReward = true;
			// Type 5 takes its icon from the robot's own atlas in the "public_roboticon" bundle
			// and labels it "No. " plus the robot's m_iOtherIndex.
			_TSpriteRobot tSpriteRobot = Info.GetRobotManager().GetSpriteRobot(m_tLeagueReward.m_iReward_Val[iRewardIndex]);
			strLabelText = string.Format("No. {0}", Info.GetRobotManager().GetRobot(tSpriteRobot.m_iIndex).m_iOtherIndex);
			strSpriteName = tSpriteRobot.m_strIconName;
			strAtlasName = tSpriteRobot.m_strIconAtlas;
			strBundleName = "public_roboticon";
			break;
		case 6:
			// Types 6 and 7 keep whatever atlas the icon already has and change only the sprite
			// name; their label is game string 320 formatted with the reward value.
			bIsNeedLoadResource = false;
			strSpriteName = "icon_vip";
			strLabelText = string.Format(StringManager.GetGameString(320, -1), m_tLeagueReward.m_iReward_Val[iRewardIndex]);
			break;
		case 7:
			bIsNeedLoadResource = false;
			strSpriteName = "icon_vvip";
			strLabelText = string.Format(StringManager.GetGameString(320, -1), m_tLeagueReward.m_iReward_Val[iRewardIndex]);
			break;
		}

		// Polls every 0.01 s until the "Lobby_04" atlas is available, because the back sprite
		// always uses it.
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pSprite_Invite_Reward_Back.atlas = pAtlas;

		if(bIsNeedLoadResource){
			if(!bIsZMReward){
				// Adds group separators, e.g. 12500 becomes "12,500"; with this format a value of
				// 0 gives an empty string.
				strLabelText = string.Format("{0:#,#}", m_tLeagueReward.m_iReward_Val[iRewardIndex]);
			}
			
			while(!GameManager.Instance.m_pABManager.GetAtlas(strBundleName, strAtlasName, out pAtlas)){
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			
			m_pSprite_Invite_Reward_Icon.atlas = pAtlas;
			m_pSprite_Invite_Reward_Icon.spriteName = strSpriteName;
		}
		else {
			m_pSprite_Invite_Reward_Icon.spriteName = strSpriteName;
		}
		m_pSprite_Invite_Reward_Icon.localSize.Set(90f, 90f);

		m_pLabel_Invite_Reward_Count.text = strLabelText;
		// With several rewards the count text is replaced by game string 370 with the number of
		// extra rewards, e.g. 3 rewards give 2.
		if(m_tLeagueReward.GetRewardCount() > 1){
			m_pLabel_Invite_Reward_Count.text = string.Format(StringManager.GetGameString(370, -1), m_tLeagueReward.GetRewardCount() - 1);
		}

		m_pLabel_Invite_Reward_Title.text = string.Format(StringManager.GetGameString(310, -1), m_tLeagueReward.m_iRankFrom);
		// The sub label shows game string 30013 only when the player's recommend count has reached
		// m_iRankFrom, e.g. rank 5 with 7 recommendations shows it.
		if(m_tLeagueReward.m_iRankFrom <= InfoMyChar.Info_iRecommendCount){
			m_pLabel_Invite_Reward_Sub.text = StringManager.GetGameString(30013, -1);
		}
		else {
			m_pLabel_Invite_Reward_Sub.text = string.Empty;
		}

		// Activates the item only after both atlases and every label are set.
		m_pTransform_Item_Base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only the back sprite reacts, opening the owner's reward window for this entry's m_iRankFrom.
	/// </summary>
	public override void OnChildClick (string ObjectName){
		if(ObjectName == "Sprite_Invite_Reward_Back"){
			m_pLobby_Recommendation.Open_RewardWnd(true, 0, m_tLeagueReward.m_iRankFrom);
		}
	}
	
	public override void OnChildPress (string ObjectName, bool bPressed){
		if(ObjectName == "Sprite_Invite_Reward_Back"){
			m_pLobby_Recommendation.OnChildPress(ObjectName, bPressed);
		}
	}
}
