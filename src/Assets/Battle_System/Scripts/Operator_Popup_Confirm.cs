/*
 * Runs a purchase confirmation popup for an operator: SetConfirm records the operator's index and
 * price and shows the price. OK calls GameManager.OperatorBuy when the gem balance covers the
 * price; otherwise it opens the gem purchase prompt and hides. Cancel just hides. BuyCompleted
 * refreshes the selection and player info, hides the popup and releases the click lock.
 */
using UnityEngine;

public class Operator_Popup_Confirm : OnClick_Parent {

	public Operator_Popup_Menu m_pOperator_Popup_Menu;
	public Operator_Select m_pOperator_Select;

	UILabel m_pLabel_Price;
	UISprite m_pSprite_Gem;

	int m_iIndex;
	int m_iGem;

	UI_LobbyManager m_pLobbyManager;

	bool m_bDestroying;
	bool m_bInitialize;
	/// <summary>
	/// Set while a purchase request is pending; every click is ignored until BuyCompleted clears
	/// it.
	/// </summary>
	bool m_bWaittingClick;

	void OnDestroy(){
		if(m_bDestroying || !m_bInitialize)return;
		m_bDestroying = true;

		m_pSprite_Gem.atlas = null;
	}	

	void Initialize()
	{
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_pLabel_Price = transform.Find("Popup_Confirm/Label_Price").GetComponent<UILabel>();
		m_pSprite_Gem = transform.Find("Popup_Confirm/Sprite_Gem").GetComponent<UISprite>();
		m_pSprite_Gem.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

		m_bInitialize = true;
	}

	public void SetConfirm(int iIndex, _TOperator tOperator)
	{
		if(!m_bInitialize)Initialize();

		m_iGem = tOperator.m_iPrice;
		m_pLabel_Price.text = tOperator.m_iPrice.ToString();
		m_iIndex = iIndex;

	}
	public override void OnChildClick(string ObjectName)
	{
		if(!m_bInitialize)Initialize();

		if(m_bWaittingClick)return;
		
		if(ObjectName == "Sprite_OK")
		{
			GameManager.Instance.m_pSoundManager.PlayButtonClick();
			// An equal balance is enough: 50 gems buys a price of 50.
			if(InfoMyChar.Info_iGem >= m_iGem)
			{
				m_bWaittingClick = true;
				GameManager.Instance.OperatorBuy(m_iIndex, this);
			}
			else
			{
				m_pLobbyManager.m_pLobby_Using_Gem.ConfirmPurchase();
				gameObject.SetActive(false);
			}
		}
		else if(ObjectName == "Sprite_Cancel")
		{
			GameManager.Instance.m_pSoundManager.PlayButtonBack();
			gameObject.SetActive(false);
		}
	}

	public void BuyCompleted(bool bBuy)
	{
		if(!m_bInitialize)Initialize();

		m_pOperator_Select.SetSelect();
		m_pLobbyManager.RefreshMyInfo(true);
		gameObject.SetActive(false);

		m_bWaittingClick = false;
	}
}
