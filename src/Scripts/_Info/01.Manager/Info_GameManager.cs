using UnityEngine;

/// <summary>
/// Owns the info managers as components on one object that is kept across scene loads.
/// </summary>
public class Info_GameManager : MonoBehaviour
{
	/// <summary>
	/// 인게임 관련 데이터
	/// </summary>
	public Info_InGame_Manager m_pInGame_Manager;

	/// <summary>
	/// 타이틀 관련 데이터
	/// </summary>
	public Info_Title_Manager m_pTitle_Manager;

	/// <summary>
	/// 마지막으로 들어간 콜로니 데이터
	/// </summary>
	public Info_Colony_Manager m_pColony_Manager;

	/// <summary>
	/// 로봇 데이터
	/// </summary>
	public Info_Robot_Manager m_pRobotManager;

	/// <summary>
	/// 스킬 데이터
	/// </summary>
	public Info_Skill_Manager m_pSkillManager;

	/// <summary>
	/// 가차
	/// </summary>
	public Info_Gacha_Manager m_pGachaManager;

	/// <summary>
	/// 이벤트
	/// </summary>
	public Info_Event_Manager m_pEventManager;
	
	// A reference to the singleton instance of this class
	private static Info_GameManager _instance;

	private void Awake()
	{		
		// Mark this game object to not be destroyed
		DontDestroyOnLoad( gameObject );

		// Managers assigned in the inspector are kept, and only the missing ones are added.
		if( m_pInGame_Manager == null )
		{
			m_pInGame_Manager = gameObject.AddComponent<Info_InGame_Manager>();
		}
		
		if( m_pTitle_Manager == null )
		{
			m_pTitle_Manager = gameObject.AddComponent<Info_Title_Manager>();
		}

		if( m_pColony_Manager == null )
		{			
			m_pColony_Manager = gameObject.AddComponent<Info_Colony_Manager>();
		}

		if( m_pRobotManager == null )
		{
			m_pRobotManager = gameObject.AddComponent<Info_Robot_Manager>();
		}

		if( m_pSkillManager == null )
		{
			m_pSkillManager = gameObject.AddComponent<Info_Skill_Manager>();
		}

		if( m_pGachaManager == null )
		{
			m_pGachaManager = gameObject.AddComponent<Info_Gacha_Manager>();
		}

		if( m_pEventManager == null )
		{
			m_pEventManager = gameObject.AddComponent<Info_Event_Manager>();
		}

		m_pSkillManager.Clear();
		m_pRobotManager.Initialize();

		m_pTitle_Manager.Initialize();
		m_pColony_Manager.Initialize();
		m_pInGame_Manager.Initialize();
		m_pSkillManager.Initialize();
		m_pGachaManager.Initialize();
		// This only sets a flag; event files are not loaded at startup.
		m_pEventManager.Initialize();
	}
	
	/// <summary>
	/// Uses an instance already in the scene or else creates one. Awake runs as the component is
	/// added, so the managers are set up before this returns.
	/// </summary>
	public static Info_GameManager Instance {
		get {			
			if (_instance == null) {
				_instance = (Info_GameManager)FindObjectOfType(typeof(Info_GameManager));
				if (_instance == null) {		
					_instance = new GameObject ("Info_GameManager", typeof(Info_GameManager)).GetComponent<Info_GameManager>();
				}
			}
			
			return _instance;
		}
	}
}
