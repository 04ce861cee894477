/*
 * Shows an operator's detail popup over the lobby. ShowPopup fills labels and sprites from the
 * operator's data, activates the popup and disables the lobby buttons. It then starts atlas
 * loading, an Escape watcher and OpenScene, which waits for the lobby title to stop sliding before
 * showing the operator's name. A click on any child, or Escape when the tutorial process value is
 * -1, hides the title and runs CloseScene. CloseScene restores the lobby title, re-enables the
 * lobby buttons, deactivates the popup and shows the portrait again in the select view.
 */
using UnityEngine;
using System.Collections;

public class Operator_Popup_Info : OnClick_Parent {

	public Operator_Select m_pOperator_Select;

	bool m_bIsShow;
	/// <summary>
	/// True from ShowPopup until OpenScene finishes, and again from a close request until
	/// CloseScene finishes; OnChildClick ignores clicks while it is set.
	/// </summary>
	bool m_bIsAction;

	UILabel m_pLabel_Age;
	UILabel m_pLabel_Age_Title;
	UILabel m_pLabel_Belong;
	UILabel m_pLabel_Belong_Title;
	UILabel m_pLabel_Rank;
	UILabel m_pLabel_Rank_Title;
	UILabel m_pLabel_Skill1;
	UILabel m_pLabel_Skill1_Name;
	UILabel m_pLabel_Skill2;
	UILabel m_pLabel_Skill3;

	UISprite m_pSprite_Emblem;
	UISprite m_pSprite_Operator_Illustration;
	UISprite m_pSprite_Rank;
	UISprite m_pSprite_Info_Back;

	int m_iIndex;

	UI_LobbyManager m_pLobby_Manager;
	_TOperator m_tOperator;

	bool m_bIsInit;
	bool m_bResourceLoadComplete;
	bool m_bDestroying;

	/// <summary>
	/// Polls every 0.01 seconds until the operator atlas is available, then assigns it to the
	/// emblem, rank and background sprites and resizes the first two to their sprite size.
	/// OnDestroy clears atlases only after this has completed.
	/// </summary>
	IEnumerator LoadResource()
	{
		UIAtlas pAtlas;
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_operator", "Operator_UI", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pSprite_Emblem.atlas = pAtlas;
		m_pSprite_Rank.atlas = pAtlas;
		m_pSprite_Info_Back.atlas = pAtlas;
		
		m_pSprite_Rank.MakePixelPerfect();
		m_pSprite_Emblem.MakePixelPerfect();

		m_bResourceLoadComplete = true;
	}


	void OnDestroy(){
		
		if(m_bDestroying || !m_bResourceLoadComplete)return;
		m_bDestroying = true;

		m_pSprite_Emblem.atlas = null;
		m_pSprite_Rank.atlas = null;
		m_pSprite_Info_Back.atlas = null;
		m_pSprite_Operator_Illustration.atlas = null;

		m_bResourceLoadComplete = false;
	}	

	void Initialize()
	{
		if(m_bIsInit)return;
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_pLabel_Age = transform.Find("Popup_Info/Label_Age").GetComponent<UILabel>();
		m_pLabel_Age_Title = transform.Find("Popup_Info/Label_Age_Title").GetComponent<UILabel>();
		m_pLabel_Belong = transform.Find("Popup_Info/Label_Belong").GetComponent<UILabel>();
		m_pLabel_Belong_Title = transform.Find("Popup_Info/Label_Belong_Title").GetComponent<UILabel>();
		m_pLabel_Rank = transform.Find("Popup_Info/Label_Rank").GetComponent<UILabel>();
		m_pLabel_Rank_Title = transform.Find("Popup_Info/Label_Rank_Title").GetComponent<UILabel>();
		m_pLabel_Skill1 = transform.Find("Popup_Info/Label_Skill1").GetComponent<UILabel>();
		m_pLabel_Skill1_Name = transform.Find("Popup_Info/Label_Skill_Name").GetComponent<UILabel>();
		m_pLabel_Skill2 = transform.Find("Popup_Info/Label_Skill2").GetComponent<UILabel>();
		m_pLabel_Skill3 = transform.Find("Popup_Info/Label_Skill3").GetComponent<UILabel>();

		m_pSprite_Emblem = transform.Find("Popup_Info/Sprite_Emblem").GetComponent<UISprite>();
		m_pSprite_Operator_Illustration = transform.Find("Popup_Info/Sprite_Operator_Illustration").GetComponent<UISprite>();
		m_pSprite_Rank = transform.Find("Popup_Info/Sprite_Rank").GetComponent<UISprite>();
		m_pSprite_Info_Back = transform.Find("Popup_Info/Sprite_Info_Back").GetComponent<UISprite>();

		RUtil.GetLobbyManager(transform.parent, out m_pLobby_Manager);
		
		m_bIsInit = true;
	}

	/// <summary>
	/// Maps 1 to 5 to Roman numerals; any other value, such as 0 or 6, gives an empty string.
	/// </summary>
	string ChangeRomeNumberic(int iNum)
	{
		switch(iNum)
		{
		case 1:
			return "I";
		case 2:
			return "II";
		case 3:
			return "III";
		case 4:
			return "IV";
		case 5:
			return "V";
		default:
			return string.Empty;
		}
	}

	public void ShowPopup(int iIndex)
	{
		m_iIndex = iIndex;
		// The lazy setup here is keyed on one looked-up label rather than on m_bIsInit;
		// Initialize's own guard makes repeated calls harmless.
		if(m_pLabel_Age == null)Initialize();

		m_tOperator = Info_Operator_Manager.GetOperatorData(iIndex);
		_TOperatorSkill[] tOperatorSkill = m_tOperator.GetSkill();

		m_pLabel_Rank.text = string.Empty;
		// Ranks 1 to 4 each have their own string; any other rank gets the default.
		switch(m_tOperator.m_iRank)
		{
		case 1:
			m_pLabel_Rank.text += StringManager.GetGameString(811506);
			break;
		case 2:
			m_pLabel_Rank.text += StringManager.GetGameString(811507);
			break;
		case 3:
			m_pLabel_Rank.text += StringManager.GetGameString(811508);
			break;
		case 4:
			m_pLabel_Rank.text += StringManager.GetGameString(811509);
			break;
		default:
			m_pLabel_Rank.text += StringManager.GetGameString(811510);
			break;
		}
		// The sprite number is the rank plus 8, in two digits: rank 1 gives icon_class_09, rank 2
		// gives icon_class_10.
		m_pSprite_Rank.spriteName = string.Format(@"icon_class_{0:00}", m_tOperator.m_iRank + 8);
		m_pSprite_Rank.MakePixelPerfect();

		m_pLabel_Age.text = m_tOperator.m_iAge.ToString();
		m_pLabel_Age_Title.text = StringManager.GetGameString(811002);
		m_pLabel_Skill1.text = StringManager.GetGameString(811003);
		m_pLabel_Skill1_Name.text = m_tOperator.GetSkillName();

		// The skill array must hold at least two entries, since indexes 0 and 1 are read without a
		// length check.
		m_pLabel_Skill2.text = tOperatorSkill[0].GetSkillContext();
		m_pLabel_Skill3.text = tOperatorSkill[1].GetSkillContext();

		m_pLabel_Belong.text = m_tOperator.GetBelong();
		m_pLabel_Belong_Title.text = StringManager.GetGameString(811004);

		m_pSprite_Emblem.spriteName = @"oper_info_" + m_tOperator.m_iEmblem.ToString();
		m_pSprite_Emblem.MakePixelPerfect();
		
		m_pSprite_Operator_Illustration.alpha = 0.0f;		
		GameManager.Instance.m_pABManager.SetCaptinImage(iIndex, m_pSprite_Operator_Illustration);

		m_bIsAction = true;
		transform.gameObject.SetActive(true);
		
		StartCoroutine(LoadResource());
		m_pLobby_Manager.SetLobbyButtonActive(false);

		// Only one KeyUpdate loop runs per open popup; m_bIsShow is cleared on close, so the next
		// show starts a new one.
		if(!m_bIsShow)
		{
			m_bIsShow = true;
			StartCoroutine(KeyUpdate());
		}

		m_pLobby_Manager.HideTitle();
		StartCoroutine(OpenScene());
	}

	IEnumerator OpenScene()
	{
		// Waits in 0.01 second steps while the title is sliding, so the new text is set only after
		// the slide stops.
		while(m_pLobby_Manager.m_pLobbyTitle.m_bSlide)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pLobby_Manager.SetTitleText(m_tOperator.GetName());
		m_pLobby_Manager.ShowTitle();		

		m_bIsAction = false;
	}

	IEnumerator CloseScene()
	{
		GameManager.Instance.m_pSoundManager.PlayButtonBack();
		while(m_pLobby_Manager.m_pLobbyTitle.m_bSlide)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pLobby_Manager.SetTitleText(StringManager.GetGameString(800001));
		m_pLobby_Manager.ShowTitle();		
		
		m_bIsAction = false;
		m_bIsShow = false;
		
		m_pLobby_Manager.SetLobbyButtonActive(true);
		transform.gameObject.SetActive(false);

		m_pOperator_Select.SetIsShowPotrait(true);
	}

	/// <summary>
	/// Any child closes the popup; the name is not checked.
	/// </summary>
	public override void OnChildClick(string ObjectName){

		if(!m_bIsAction)
		{
			m_bIsAction = true;
			m_pLobby_Manager.HideTitle();
			StartCoroutine(CloseScene());
		}
	}

	IEnumerator KeyUpdate(){

		while(m_bIsShow)
		{
			if(Input.GetKey(KeyCode.Escape))
			{
				// Escape closes the popup only when the tutorial process value is -1, and only
				// after the key comes up. Otherwise the loop sleeps one second before checking
				// again.
				if(InfoMyChar.m_iTutorialProcess == -1)
				{
					while(!Input.GetKeyUp(KeyCode.Escape))
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
					
					GameManager.Instance.m_pSoundManager.PlayButtonBack();
					m_pLobby_Manager.SetLobbyButtonActive(true);

					GameManager.Instance.m_pSoundManager.PlayButtonBack();
					m_pLobby_Manager.HideTitle();
					m_bIsAction = true;
					StartCoroutine(CloseScene());
					m_bIsShow = false;
					
					break;
				}
				else
				{
					yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
				}
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	}
}
