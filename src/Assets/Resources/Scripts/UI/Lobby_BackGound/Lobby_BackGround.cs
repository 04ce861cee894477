/*
 * Controls the lobby background panel. It shows or hides the panel and the notice text together
 * with the lobby buttons, and it cross-fades to a background picked by lobby type. Each background
 * change copies the current image into an overlay, loads the new atlas from the lobby_background
 * bundle when needed, and fades the overlay out. IsResourceLoad reports whether at least one such
 * change has finished.
 */
using UnityEngine;
using System.Collections;

public class Lobby_BackGround : MonoBehaviour
{
	UISprite	m_pBGSprite;
	UISprite	m_pBGSprite_OverRap;

	UILabel		m_pTextNotice;

	UIPanel		m_pPanel;

	UISprite	m_pNoticeBG;

	UI_LobbyManager m_pLobbyManager;

	bool		m_bResourceLoadComplete;

	bool		m_bInit;

	int			m_iLoadCount;

	public bool IsResourceLoad()
	{
		return m_bResourceLoadComplete;
	}

	void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);


		// The notice label and its backdrop are found under the parent's Panel_MainButton, so this
		// object must sit beside it.
		m_pTextNotice	= transform.parent.Find("Panel_MainButton/Notice/Panel_RollingText/Announcement").GetComponent<UILabel>();

		m_pNoticeBG		= transform.parent.Find("Panel_MainButton/Notice/NoticeBG").GetComponent<UISprite>();

		m_pPanel		= GetComponent<UIPanel>();

		// Fills m_pLobbyManager, which OpenScene and CloseScene use to toggle the lobby buttons.
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);


		m_pBGSprite				= transform.Find("Lobby/Lobby_BackGround")		 .GetComponent<UISprite>();
		m_pBGSprite_OverRap		= transform.Find("Lobby/Lobby_BackGround_OverRap").GetComponent<UISprite>();


		m_bInit = true;
	}

	/// <summary>
	/// Drops the atlas references held by the two sprites when the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		m_pBGSprite.atlas			= null;
		m_pBGSprite_OverRap.atlas	= null;
	}

	public void OpenScene()
	{
		if(!m_bInit)
		{
			Initialize();
		}


		m_pPanel.alpha			= 1.0f;
		m_pTextNotice.alpha		= 1.0f;
		m_pLobbyManager.SetLobbyButtonActive(true);
	}

	public void CloseScene()
	{
		if(!m_bInit)
		{
			Initialize();
		}


		m_pPanel.alpha			= 0.0f;
		m_pTextNotice.alpha		= 0.0f;
		m_pLobbyManager.SetLobbyButtonActive(false);
	}

	public void SetLobbyBackGround(ELobbyType eLobby)
	{
		if(!m_bInit)
		{
			Initialize();
		}


		// Several lobby types share one atlas and differ only in sprite name; any type not listed
		// falls back to BG_normal.
		switch (eLobby)
		{
			case ELobbyType.eLobbyType_TimeAttack:
			case ELobbyType.eLobbyType_ColonySelect:
            case ELobbyType.eLobbyType_LeagueMission:
				StartCoroutine(SetLobbyBackGround("Lobby_IngameReady_BackGround_01", "select_BG0"));
				break;

			case ELobbyType.eLobbyType_Colony_Special:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround02", "BG_technical"));
				break;

			case ELobbyType.eLobbyType_Colony_Elite:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround01", "BG_special"));
				break;

			case ELobbyType.eLobbyType_BattleShipInfo:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround03", "ship_back"));
				break;

			case ELobbyType.eLobbyType_GameReady:
				StartCoroutine(SetLobbyBackGround("Lobby_IngameReady_BackGround_01", "Battle_BG"));
				break;

			case ELobbyType.eLobbyType_Colony_Normal2:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround04", "BG_s05"));
				break;

			case ELobbyType.eLobbyType_Colony_Normal3:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround04", "BG_s06"));
				break;

			default:
				StartCoroutine(SetLobbyBackGround("Lobby_BackGround01", "BG_normal"));
				break;
		}
	}

	/// <summary>
	/// Loads the notice backdrop atlas only while it is still unset. The current background is
	/// copied into the overlay at full alpha, the new atlas is fetched only when none is set or its
	/// name differs, and then the overlay fades out to reveal the new sprite.
	/// </summary>
	IEnumerator SetLobbyBackGround(string AtrasName, string FileName)
	{
		UIAtlas pAtlas;


		if(m_pNoticeBG.atlas == null)
		{
			while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_02", out pAtlas))
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}

			m_pNoticeBG.atlas = pAtlas;
		}


		// Copying before the swap keeps the old image on screen while the new atlas loads.
		m_pBGSprite_OverRap.atlas = m_pBGSprite.atlas;
		m_pBGSprite_OverRap.spriteName = m_pBGSprite.spriteName;
		m_pBGSprite_OverRap.alpha = 1.0f;


		if(m_pBGSprite.atlas == null)
		{
			while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_background", AtrasName, out pAtlas))
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}

			m_pBGSprite.atlas = pAtlas;

			++m_iLoadCount;
		}
		else if(m_pBGSprite.atlas.name != AtrasName)
		{
			while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_background", AtrasName, out pAtlas))
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}

			m_pBGSprite.atlas = pAtlas;
			
			++m_iLoadCount;
		}

		m_pBGSprite.spriteName = FileName;


		float fAlpha = 1.0f;

		
		
		// Steps alpha down by 0.05 per 0.01-second wait, which is about 20 steps. Alpha is then
		// set exactly to zero, because repeated float subtraction need not land on it.
		while(fAlpha > 0.0f)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

			m_pBGSprite_OverRap.alpha = fAlpha;

			fAlpha -= 0.05f;
		}

		m_pBGSprite_OverRap.alpha = 0.0f;


		// Set once the first fade completes and never cleared here, so later changes are not
		// reflected.
		m_bResourceLoadComplete = true;
	}
}
