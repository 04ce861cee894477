/*
 * Plays the full-screen power-up and upgrade animations over the lobby inventory. Initialize, run
 * lazily by either Start method, creates ten shared child objects, a center animation, an effect
 * and a text object, and polls the asset-bundle manager for the background atlas. Each Start
 * method does nothing while UI_LobbyManager.m_bInventoryAnimation is set. Otherwise it gives each
 * used material slot to the child with the same index, along with a running order. It then starts
 * a coroutine that raises the panel depth, waits for the animations to finish, restores the lobby
 * UI and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_Inventory_AnimationManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the ten children outlive this component and IsChildAnimation can read them;
	/// Initialize only refills slots that compare equal to null, which in Unity includes destroyed
	/// objects.
	/// </summary>
	private static Lobby_Inventory_Animation_Child[] m_pChildScript = new Lobby_Inventory_Animation_Child[10];

	private GameObject gmObjMaster;

	private Lobby_Inventory_Animation_Center m_pMasterScript;

	private Lobby_Inventory_Animation_Effect m_pEffectScript;

	private UISprite m_pSprite_BackGround;

	private UIPanel m_pPanel;

	private UI_LobbyManager m_pLobbyManager;

	private bool m_bInitialize;

	private bool m_bResourceLoadComplete;

	private GameObject m_gmObjText;

	private Lobby_Inventory_PowerUp_Text m_pLobby_Inventory_PowerUp_Text;

	private bool m_bDestroying;

	/// <summary>
	/// Retries every 0.01 s until the atlas is available, then assigns it; OnDestroy clears the
	/// atlas only if this has finished.
	/// </summary>
	private IEnumerator LoadResource()
	{
		UIAtlas pAtlas;
		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_gacha", "Lobby_Gacha_Back", out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite_BackGround.atlas = pAtlas;
		m_bResourceLoadComplete = true;
	}

	/// <summary>
	/// Clears the background atlas at most once, and only if it was loaded.
	/// </summary>
	private void OnDestroy()
	{
		if (!m_bDestroying && m_bResourceLoadComplete)
		{
			m_bDestroying = true;
			m_pSprite_BackGround.atlas = null;
			m_bResourceLoadComplete = false;
		}
	}

	public Lobby_Inventory_Animation_Center GetAnimation_Center()
	{
		return m_pMasterScript;
	}

	private void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		GameObject original = Resources.Load("Prefeb/Lobby/Prefeb_Inventory_AnimationChild") as GameObject;
		for (int i = 0; i < 10; i++)
		{
			if (m_pChildScript[i] == null)
			{
				GameObject gameObject = Object.Instantiate(original) as GameObject;
				gameObject.transform.parent = base.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = new Vector3(0f, 0f, -5f);
				m_pChildScript[i] = gameObject.GetComponent<Lobby_Inventory_Animation_Child>();
			}
		}
		original = (Resources.Load("Prefeb/Lobby/Prefeb_Inventory_Animation") as GameObject);
		if (m_pMasterScript == null)
		{
			gmObjMaster = (Object.Instantiate(original) as GameObject);
			gmObjMaster.transform.parent = base.transform;
			gmObjMaster.transform.localScale = Vector3.one;
			gmObjMaster.transform.localPosition = new Vector3(0f, 0f, -5f);
			m_pMasterScript = gmObjMaster.GetComponent<Lobby_Inventory_Animation_Center>();
		}
		original = (Resources.Load("Prefeb/Lobby/Prefeb_Inventory_Animation_Effect") as GameObject);
		if (m_pEffectScript == null)
		{
			gmObjMaster = (Object.Instantiate(original) as GameObject);
			gmObjMaster.transform.parent = base.transform;
			gmObjMaster.transform.localScale = Vector3.one;
			gmObjMaster.transform.localPosition = new Vector3(0f, 0f, -5f);
			m_pEffectScript = gmObjMaster.GetComponent<Lobby_Inventory_Animation_Effect>();
		}
		original = (Resources.Load("Prefeb/Lobby/PowerUp_Text") as GameObject);
		if (m_pLobby_Inventory_PowerUp_Text == null)
		{
			m_gmObjText = (Object.Instantiate(original) as GameObject);
			m_gmObjText.transform.parent = base.transform;
			m_gmObjText.transform.localScale = Vector3.one;
			m_gmObjText.transform.localPosition = new Vector3(0f, 0f, -5f);
			m_pLobby_Inventory_PowerUp_Text = m_gmObjText.GetComponent<Lobby_Inventory_PowerUp_Text>();
		}
		m_pPanel = base.transform.GetComponent<UIPanel>();
		m_pSprite_BackGround = base.transform.Find("Sprite_BackGround").GetComponent<UISprite>();
		StartCoroutine(LoadResource());
		m_pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();
		m_bInitialize = true;
	}

	public void Start_InventoryPowerUpAnimation()
	{
		if (UI_LobbyManager.m_bInventoryAnimation)
		{
			return;
		}
		if (!m_bInitialize)
		{
			Initialize();
		}
		m_pSprite_BackGround.gameObject.SetActive(true);
		m_pLobbyManager.HideTitle();
		UI_LobbyManager.m_bInventoryAnimation = true;
		// Counts the selected materials first so each child knows the total. With materials in
		// slots 2 and 7, child 2 gets order 0 and child 7 gets order 1, both with a total of 2.
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			if (Lobby_Inventory_PowerUp.m_iSelectMaterialRobot[i] > 0)
			{
				num++;
			}
		}
		int num2 = 0;
		for (int j = 0; j < 10; j++)
		{
			if (Lobby_Inventory_PowerUp.m_iSelectMaterialRobot[j] > 0)
			{
				m_pChildScript[j].Set(Lobby_Inventory_PowerUp.m_iSelectMaterialRobot[j], num, num2);
				m_pChildScript[j].AnimationPowerUp();
				num2++;
			}
		}
		StartCoroutine(InventroyPowerUpAnimation());
	}

	public void Start_InventoryUpgradeAnimation()
	{
		if (UI_LobbyManager.m_bInventoryAnimation)
		{
			return;
		}
		if (!m_bInitialize)
		{
			Initialize();
		}
		m_pSprite_BackGround.gameObject.SetActive(true);
		m_pLobbyManager.HideTitle();
		// Only the first five children are used, one per upgrade item of the target robot,
		// numbered the same way as power-up materials.
		_TInfoRobot robot = Info.GetRobotManager().GetRobot(Lobby_Inventory_Upgrade.m_iUpgradeTarget);
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (robot.m_iUpgradeItem[i] > 0)
			{
				num++;
			}
		}
		int num2 = 0;
		for (int j = 0; j < 5; j++)
		{
			if (robot.m_iUpgradeItem[j] > 0)
			{
				m_pChildScript[j].Set(robot.m_iUpgradeItem[j], num, num2);
				m_pChildScript[j].AnimationUpgrade();
				num2++;
			}
		}
		UI_LobbyManager.m_bInventoryAnimation = true;
		StartCoroutine(InventroyUpgradeAnimation());
	}

	private IEnumerator InventroyPowerUpAnimation()
	{
		m_pPanel.depth = 7;
		m_pMasterScript.SetText(m_pLobby_Inventory_PowerUp_Text);
		// Integer Random.Range excludes its upper bound, so the center animation gets 1, 2 or 3.
		m_pMasterScript.StartPowerUpAnimation(Lobby_Inventory_PowerUp.m_iSelectBaseRobot, Random.Range(1, 4));
		// Polls every 0.2 s until the center animation reports it has finished.
		while (m_pMasterScript.m_bAnimation)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
		}
		m_pSprite_BackGround.gameObject.SetActive(false);
		// Power-up finishes by opening the power-up log rather than showing the title again.
		m_pLobbyManager.m_pLobby_PowerUp_Log.gameObject.SetActive(true);
		m_pLobbyManager.m_pLobby_PowerUp_Log.LogStart();
		UI_LobbyManager.m_bInventoryAnimation = false;
		m_pPanel.depth = 5;
	}

	private IEnumerator InventroyUpgradeAnimation()
	{
		m_pPanel.depth = 7;
		m_pMasterScript.StartUpgradeAnimation(Lobby_Inventory_Upgrade.m_iUpgradeBaseSprite);
		m_pEffectScript.StartUpgradeAnimation(Lobby_Inventory_Upgrade.m_iUpgradeBaseSprite);
		// An upgrade waits for both the center and the effect to finish.
		while (m_pMasterScript.m_bAnimation || m_pEffectScript.m_bAnimation)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
		}
		m_pEffectScript.gameObject.SetActive(false);
		m_pSprite_BackGround.gameObject.SetActive(false);
		m_pLobbyManager.ShowTitle();
		UI_LobbyManager.m_bInventoryAnimation = false;
		m_pPanel.depth = 5;
	}

	/// <summary>
	/// True while any created child is animating; slots that were never filled are skipped.
	/// </summary>
	public static bool IsChildAnimation()
	{
		for (int i = 0; i < 10; i++)
		{
			if (m_pChildScript[i] != null && m_pChildScript[i].IsAnimation())
			{
				return true;
			}
		}
		return false;
	}
}
