/*
 * Drives a vertical scroll bar that stays in step with the inventory's Inventory_Center position.
 * Each Update first lays out the bar for the current inventory mode and then recomputes the bar
 * and inventory positions as fractions. While the bar is held, the inventory follows the bar;
 * otherwise the bar follows the inventory. Last, the inventory height for the current mode is
 * recorded. Presses arrive through OnPress or OnChildPress and start a coroutine that drags the
 * bar with the pointer inside its min–max range.
 */
using UnityEngine;
using System.Collections;


public class Lobby_Inventory_ScrollBar : OnClick_Parent{
	
	/// <summary>
	/// These are default values; RefreshScrollBar overwrites both every frame with one of two
	/// per-mode ranges.
	/// </summary>
	public float m_fBarPositionMin		= -264.0f;		//스크롤 바 포지션 min값
	public float m_fBarPositionMax		= 164.0f;		//max 값
	private bool m_bInit = false;
	private bool m_bPressed				= false;		//누른상태
	private bool m_bIsShow				= true;			//보여지는지
	/// <summary>
	/// This is set once the bar leaves a 10-unit band around its press position; a press that never
	/// does is released after more than 50 drag steps.
	/// </summary>
	private bool m_bMoving				= false;
	
	private Vector3 m_vPressPos			= Vector3.zero;
	
	private float m_fTotalLength;
	private float m_fScrollBar_Position_Percentage;
	
	private Lobby_Inventory m_pLobby_Inventory;
	private float m_fInventory_Center_Position_Percentage;
	private Transform m_pInventory_Center;
	private UISprite m_pScrollBar_Background;
	private UISprite m_pScrollBar;

	// 모드에 따른 보여지는 위치 저장
	private float m_fTeamSelectMode_Height    	= 0.0f;
	private float m_fPowerUpMode_Height 		= 0.0f;
	private float m_fPowerUpSelectMode_Height 	= 0.0f;
	private float m_fUpgradeMode_Height	    	= 0.0f;
	private float m_fSellMode_Height        	= 0.0f;
	private float m_fStorageMode_Height     	= 0.0f;


	/// <summary>
	/// 변수 초기화
	/// </summary>
	private void Initialize()
	{
		if( !m_bInit )
		{
			GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
			//초기화
			Vector3 vPos		= transform.localPosition;
			// The bar starts at the top, which UpDateTotalLength maps to fraction 0, matching an
			// inventory at y 0.
			vPos.y				= m_fBarPositionMax;//기본값은 높음 
			transform.localPosition = vPos;
				
			Transform pParent	= transform.parent;
			//컴포넌트 찾아오기 
			m_pScrollBar			 = transform.Find("Sprite").GetComponent<UISprite>();
			m_pInventory_Center		 = pParent.transform.FindChild("Inventory_Center").transform;
			m_pScrollBar_Background  = pParent.transform.Find("ScrollBar_Back").GetComponent<UISprite>();
			m_pLobby_Inventory       = m_pInventory_Center.transform.FindChild("Inventory_Base").GetComponent<Lobby_Inventory>();
			
			//수치 값 계산 
			UpDateTotalLength();
			
			m_bInit = true;
		}
	}

	/// <summary>
	/// 모드에 따라 스크롤바 위치 저장
	/// </summary>
	private void SaveHeight()
	{
		if(!m_bInit)
		{
			Initialize();
		}
	
		switch( Lobby_Inventory.GetMode())
		{
		    case EInventoryMode.eInventoryMode_TeamSelect:
				m_fTeamSelectMode_Height    = m_pInventory_Center.localPosition.y;
				break;
			case EInventoryMode.eInventoryMode_PowerUp:
				m_fPowerUpMode_Height 		= m_pInventory_Center.localPosition.y;
				break;
			case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
			case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
				m_fPowerUpSelectMode_Height = m_pInventory_Center.localPosition.y;
				break;
			case EInventoryMode.eInventoryMode_Upgrade:
				m_fUpgradeMode_Height		= m_pInventory_Center.localPosition.y;
				break;
			case EInventoryMode.eInventoryMode_Sell:
				m_fSellMode_Height			= m_pInventory_Center.localPosition.y;
				break;
			case EInventoryMode.eInventoryMode_Storage:
				m_fStorageMode_Height		= m_pInventory_Center.localPosition.y;
				break;
		}
	}

	/// <summary>
	/// 모드에 따른 높이
	/// </summary>
	/// <returns>The mode height.</returns>
	public float GetModeHeight()
	{
		switch( Lobby_Inventory.GetMode())
		{
		case EInventoryMode.eInventoryMode_TeamSelect:
			return m_fTeamSelectMode_Height;
			 
		case EInventoryMode.eInventoryMode_PowerUp:
			return m_fPowerUpMode_Height;
			
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			return m_fPowerUpSelectMode_Height;
			
		case EInventoryMode.eInventoryMode_Upgrade:
			return m_fUpgradeMode_Height;
			
		case EInventoryMode.eInventoryMode_Sell:
			return m_fSellMode_Height;
			
		case EInventoryMode.eInventoryMode_Storage:
			return m_fStorageMode_Height;
			
		default:
			// Unlisted modes report 0.
			return 0.0f;
		
		}	
	}
	
	/// <summary>
	/// x축 길에 따른 계산 
	/// </summary>
	private void UpDateTotalLength()
	{
		m_fTotalLength = m_fBarPositionMax - m_fBarPositionMin;
		// This is the fraction of the way down the track, (total - (y - min)) / total. With min
		// -264 and max 164 the total is 428; y 164 gives 0, y -264 gives 1, and y -50 gives 0.5.
		m_fScrollBar_Position_Percentage = ( m_fTotalLength - ( this.transform.localPosition.y + ( -1.0f * m_fBarPositionMin ) ) ) / m_fTotalLength;
		
		if( m_pLobby_Inventory.m_fMaxHeight != 0.0f )
		{
			// The inventory fraction uses the same scale, 0 at y 0 and 1 at m_fMaxHeight; a max
			// height of 0 forces 0.
			m_fInventory_Center_Position_Percentage = m_pInventory_Center.localPosition.y / m_pLobby_Inventory.m_fMaxHeight;
		}
		else
		{
			m_fInventory_Center_Position_Percentage = 0.0f;
		}
		
	}
	
	/// <summary>
	/// 스크롤바와	인벤토리 싱크
	/// </summary>
	public void Sync_InvCenter_And_ScrollBar()
	{
		if(m_bPressed == true)		//스크롤 바를 누르고 있는 경우 
			{
			Vector3 vPos	      =  m_pInventory_Center.localPosition;
			// While the bar is held, it leads: a bar fraction of 0.5 with a max height of 800 puts
			// the inventory at y 400.
			vPos.y		= m_pLobby_Inventory.m_fMaxHeight * m_fScrollBar_Position_Percentage;
			m_pLobby_Inventory.CheckBoxEnable();
			m_pInventory_Center.localPosition = vPos;
			}
		else						//스크롤 바를 누르고 있지 않는 경우 
			{
			Vector3 vPos		= transform.localPosition;
			// This inverts the bar fraction: inventory fraction 0 puts the bar at max, and 1 puts
			// it at min.
			vPos.y				= m_fBarPositionMin + m_fTotalLength * ( 1 - m_fInventory_Center_Position_Percentage) ;
			transform.localPosition = vPos;
			}
		
		
		  
		// SaveHeight runs after either branch, so the stored height for the current mode reflects
		// this frame's inventory position.
		SaveHeight();// 스크롤바 싱크 맞춰주기 
	}
	
	/// <summary>
	/// 스크롤바 MIn, Max 위치 정해주기 
	/// </summary>
	/// <param name="fMin">F minimum.</param>
	/// <param name="fMax">F max.</param>
	public void SetScrollBarMinMax(float fMin, float fMax)
	{
		m_fBarPositionMin = fMin;
		m_fBarPositionMax = fMax;
	}
	
	/// <summary>
	/// 스크롤바 보여주는지 
	/// </summary>
	/// <param name="bIsShow">If set to <c>true</c> b is show.</param>
	public void SetIsShow(bool bIsShow)
	{
		m_bIsShow = bIsShow;
		
		if(m_bIsShow == true)
			{
			m_pScrollBar.alpha = 1.0f;
			m_pScrollBar_Background.alpha = 1.0f;
			}
		else
			{
			m_pScrollBar.alpha = 0.0f;
			m_pScrollBar_Background.alpha = 0.0f;
			
			}
	}
	
	/// <summary>
	/// 보여지는지 
	/// </summary>
	/// <returns><c>true</c>, if is show, <c>false</c> otherwise.</returns>
	public bool GetIsShow()
	{
		return m_bIsShow;
	}
	
	/// <summary>
	/// 모드에 따라 스크롤바 수치 변화
	/// </summary>
	private void RefreshScrollBar()
	{
		// Hiding only zeroes alpha; OnPressCheck then skips dragging because m_bIsShow is false.
		if( m_pLobby_Inventory.m_fMaxHeight <= 0 )
		{
			SetIsShow( false );	
		}
		else
		{
			SetIsShow( true );
		}

		// These list modes get a taller background and a wider range; all other modes use the
		// shorter layout below.
		if( Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_TeamSelect || 
			Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUpMultiSelect ||
			Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUpSingleSelect ||
			Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Sell )
		{
			m_pScrollBar_Background.transform.localPosition = new Vector3( 342.0f, 0.0f, 0.0f );
			m_pScrollBar_Background.height					= 530;
			SetScrollBarMinMax( -235.0f, 225.0f );
		}
		else
		{
			m_pScrollBar_Background.transform.localPosition = new Vector3( 342.0f, -50.0f, 0.0f );
			m_pScrollBar_Background.height					= 510;
			SetScrollBarMinMax( -264.0f, 164.0f );
		}
	}

	void Start() 
	{
		Initialize();
	}

	public bool GetIsPressed()
	{
		return m_bPressed;
	}

	// Update is called once per frame
	void Update () 
	{
		RefreshScrollBar(); // 모드에 줹라 스크롤 바 설정 
		UpDateTotalLength();//총길이 계산
		Sync_InvCenter_And_ScrollBar();//스크롤바와 인벤토리 싱크 
		
	}
	public void OnPress(bool bPressed)
	{
		m_bPressed = bPressed;				//버튼 누름 체크		눌림 체크
		m_vPressPos = UI_LobbyManager.GetMousePositionToLocal();		//누른 장소
			
		if( bPressed )
		{
			m_bMoving = false;
			// A release sets m_bPressed to false, which ends this coroutine's loop.
			StartCoroutine(OnPressCheck());//코루틴 
		}
	}

	private IEnumerator OnPressCheck()
	{
		if( m_bIsShow )
		{
			// The drag works on a local copy of the position, so pointer deltas accumulate and are
			// clamped before being written back.
			Vector3 vPos	= transform.localPosition;	
			float fBasePos	= vPos.y;
			
			int iTime = 0;
			while(m_bPressed == true)			//눌려져있는 시간에 계속 
			{
				// The bar moves by the pointer's vertical change since the last step, and then the
				// baseline is reset.
				vPos.y += UI_LobbyManager.GetMousePositionToLocal().y - m_vPressPos.y;		
				m_vPressPos = UI_LobbyManager.GetMousePositionToLocal();
			
				if( vPos.y < m_fBarPositionMin )
				{
					vPos.y = m_fBarPositionMin; //컨트롤 	min 보다 아래는 못가게 컨트롤  
				}
			
				if( vPos.y > m_fBarPositionMax )
				{
					vPos.y = m_fBarPositionMax;//컨트롤  max 위로는 못가게 컨트롤 
				}
				transform.localPosition = vPos;
				
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				
				++iTime;
				// Movement counts only beyond 10 units either way from where the press began.
				if( fBasePos + 10 < vPos.y || fBasePos - 10 > vPos.y )
				{
					m_bMoving = true;
				}
				
				if( ( m_bMoving == false ) && ( iTime > 50 ) )
				{
					// A press held for more than 50 steps without dragging is dropped, which hands
					// control back to the inventory-driven branch of Sync.
					m_bPressed = false;
				}
			}
		}
	}

	public override void OnChildClick ( string ObjectName )
	{
	}

	// 버튼을 눌렀나?
	public override void OnChildPress( string ObjectName, bool bPressed )
	{
		// Child presses go through the same drag handling as a direct press.
		OnPress( bPressed );
	}
}
