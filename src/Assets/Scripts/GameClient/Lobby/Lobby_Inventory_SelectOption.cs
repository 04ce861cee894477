/*
 * A confirm control under the inventory routes one click by the current inventory mode. Sell opens
 * the sell check, and both power-up select modes open the power-up screen. Team select writes 0
 * into the chosen party slot and puts team setting back to mode 1. Both Show and the click path
 * look up the lobby manager lazily on first use.
 */
using UnityEngine;

// 인벤토리 아래의 선택 창 : 판매 확인, 강화 재료 선택 끝, 팀 편성에서 멤버 빼기
public class Lobby_Inventory_SelectOption : OnClick_Parent
{
	private UI_LobbyManager	m_pLobbyManager;
	private int				m_iSelectPartyMember = -1;	// 팀 번호 * 10 + 슬롯
	private bool			m_bInitialize = false;

	void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		m_bInitialize = true;
	}

	public void Show()
	{
		if (!m_bInitialize)
			Initialize();

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public int GetTotalPrice()
	{
		return InfoMyChar.GetTotalSellPrice();
	}

	public void SetSelectPartyMember(int iSelectPartyMember)
	{
		m_iSelectPartyMember = iSelectPartyMember;
	}

	public override void OnChildClick(string ObjectName)
	{
		if (!m_bInitialize)
			Initialize();

		switch (Lobby_Inventory.GetMode())
		{
		case EInventoryMode.eInventoryMode_Sell:
			m_pLobbyManager.m_pLobby_Inventory.CheckSellPopup();
			break;
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			m_pLobbyManager.ShowPowerUp();
			break;
		case EInventoryMode.eInventoryMode_TeamSelect:
			// Splits the code given to SetSelectPartyMember, so 23 means team 2, slot 3, and that
			// slot is set to 0.
			InfoMyChar.SetParty(m_iSelectPartyMember / 10, m_iSelectPartyMember % 10, 0);
			m_pLobbyManager.GetTeamSetting().SetMode(1);
			break;
		}

		// The click sound plays in every mode, including modes the switch does nothing for.
		GameManager.Instance.m_pSoundManager.PlayButtonClick();
	}
}
