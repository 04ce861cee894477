/*
 * Drives the lobby title bar: a left panel with title text and background sprites, a right panel
 * with a context button, and a back button found by name in the scene. Awake resolves the
 * children, starts the atlas load, marks the component initialized and applies the Main type, and
 * SetTitleType and SetTitle refuse to run before that. The Show coroutine slides and fades both
 * panels in or out, with m_bSlide making overlapping calls run one after another. Update starts a
 * coroutine that shows the arrow sprites until m_bIsStartTimmer clears.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Title : MonoBehaviour {
	
	/// <summary>
	/// m_bSlide is true while a Show animation runs; m_bShow records whether the bar is currently
	/// visible.
	/// </summary>
	public bool		m_bSlide = false;
	public bool		m_bShow = false;
	
	private Transform	m_pTitleLeft;
	private Transform	m_pTitleRight;
	private GameObject	m_pBtn_Back;
	
	private UILabel	m_pText_Title2;
	private UISprite m_pSprite_TitleLeft2;
	private Transform m_pTransformTitleLeft2;
	/// <summary>
	/// Fade step per 0.01 s wait; 0.08 takes 13 steps to pass 1.
	/// </summary>
	private float m_fSpeed = 0.08f;
	
	private UISprite m_pSprite_TitleLeft_Long;
	private UISprite m_pSprite_TitleLeft;
	private UISprite m_pSprite_Back;
	private UISprite m_pBtn_More;	
	private UISprite m_pArrow_R;
	private UISprite m_pArrow_L;
	private Lobby_Title_RightButton	m_pBtn_Right;
	
	private UILabel	m_pText_Title;
	private UILabel	m_pText_More;
	
	private bool	m_bInitialize = false;
	
	// 리소스 로드
	bool						m_bResourceLoadComplete = false;
	
	/// <summary>
	/// Resting x of the right panel; SetTitleType sets -47 for Main_More and 0 for Long_Back_More.
	/// </summary>
	public float				m_fTargetPos = 0f;
	
	private int					m_iAutoBlinkTime = 0;
	
	private bool				m_bDestroying = false;	// 리소스를 소멸시키고 있는 중이다.
	
	private bool				m_bIsStartTimmer = false;
	private bool				m_bAutoBlink = false;
	/// <summary>
	/// When false, SetAlpha keeps the right-button sprite at alpha 0.
	/// </summary>
	private bool				m_bButtonShow = true;
	
	/// <summary>
	/// Starts as None so that Awake's call with Main differs from it and is applied.
	/// </summary>
	private ETitleType			m_eTitleType = ETitleType.eTitleType_None;
	
	//-----------------------------------------------------------
	// 아틀라스 로드
	//-----------------------------------------------------------
	
	private IEnumerator LoadResource()
	{
		// 리소스 로드가 끝날 때까지 대기
		UIAtlas pAtlas;
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas) == false ) yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		
		// Every title sprite shares one atlas; OnDestroy clears the same five.
		m_pSprite_TitleLeft2.atlas			= pAtlas;
		m_pSprite_TitleLeft_Long.atlas		= pAtlas;
		m_pSprite_TitleLeft.atlas			= pAtlas;
		m_pSprite_Back.atlas				= pAtlas;
		m_pBtn_More.atlas					= pAtlas;
		
		m_bResourceLoadComplete				= true;
		
		yield break;
	}
	
	//-----------------------------------------------------------
	// OnDestroy
	//-----------------------------------------------------------
	
	void OnDestroy()
	{
		if( m_bDestroying == true ) return;
		if( m_bResourceLoadComplete == false ) return;
		
		m_bDestroying	= true;
		
		m_pSprite_TitleLeft2.atlas			= null;
		m_pSprite_TitleLeft_Long.atlas		= null;
		m_pSprite_TitleLeft.atlas			= null;
		m_pSprite_Back.atlas				= null;
		m_pBtn_More.atlas					= null;
		
		m_bResourceLoadComplete				= false;
	}
	
	//-----------------------------------------------------------
	// Back Button 유무 리턴
	//-----------------------------------------------------------
	
	public bool IsHaveBackButton()
	{
		// Uses the back button's own active flag, not its hierarchy state.
		return m_pBtn_Back.activeSelf;
	}
	
	public void SetRightButtonActive( bool bIsActive )
	{
		// Turns the right button and its label on or off together.
		m_pBtn_Right.gameObject.SetActive( bIsActive );
		m_pText_More.gameObject.SetActive( bIsActive );
	}
	
	//-----------------------------------------------------------
	// 초기 타입 지정
	//-----------------------------------------------------------
	
	public void SetTitleType( ETitleType eType )
	{
		if( m_bInitialize == false )
		{
			Info.MessageBox( "Lobby_Title Not Initialized - SetTitleType" );
			return;
		}
		
		// An unchanged type returns early, so visibility is not reapplied.
		if( m_eTitleType == eType ) return;
		
		m_eTitleType = eType;
		
		// Defaults that Main_More overrides to show the second title text.
		m_pText_Title.gameObject.SetActive( true );
		m_pText_Title2.gameObject.SetActive( false );
		
		m_bButtonShow = true;
		
		switch( m_eTitleType )
		{
		case ETitleType.eTitleType_Main:
			m_pBtn_Back.SetActive( false );
			m_pTitleLeft.gameObject.SetActive( true );
			m_pTitleRight.gameObject.SetActive( false );
			m_pSprite_TitleLeft_Long.gameObject.SetActive( false );
			m_pSprite_TitleLeft.gameObject.SetActive( true );
			
			m_pTransformTitleLeft2.gameObject.SetActive( false );
			break;

		case ETitleType.eTitleType_Main_More:
			// Main_More hides the right-button sprite through m_bButtonShow.
			m_bButtonShow = false;
			
			m_pBtn_Back.SetActive( false );
			m_pTitleLeft.gameObject.SetActive( true );
			m_pTitleRight.gameObject.SetActive( false );
			m_fTargetPos = -47f;
			m_pSprite_TitleLeft_Long.gameObject.SetActive( false );
			m_pSprite_TitleLeft.gameObject.SetActive( false );
			m_pTransformTitleLeft2.gameObject.SetActive( true );
			
			m_pText_Title.gameObject.SetActive( false );
			m_pText_Title2.gameObject.SetActive( true );
			break;
		
		case ETitleType.eTitleType_Long:
			m_pBtn_Back.SetActive( false );
			m_pTitleLeft.gameObject.SetActive( true );
			m_pTitleRight.gameObject.SetActive( false );
			m_pSprite_TitleLeft_Long.gameObject.SetActive( true );
			m_pSprite_TitleLeft.gameObject.SetActive( false );
			m_pTransformTitleLeft2.gameObject.SetActive( false );
			break;
			
		case ETitleType.eTitleType_Long_Back:
			m_pBtn_Back.SetActive( true );
			m_pTitleLeft.gameObject.SetActive( true );
			m_pTitleRight.gameObject.SetActive( false );
			m_pSprite_TitleLeft_Long.gameObject.SetActive( true );
			m_pSprite_TitleLeft.gameObject.SetActive( false );
			m_pTransformTitleLeft2.gameObject.SetActive( false );
			break;
			
		case ETitleType.eTitleType_Long_Back_More:
			m_pBtn_Back.SetActive( true );
			m_pTitleLeft.gameObject.SetActive( true );
			m_pTitleRight.gameObject.SetActive( true );
			m_fTargetPos = 0f;
			m_pSprite_TitleLeft_Long.gameObject.SetActive( true );
			m_pSprite_TitleLeft.gameObject.SetActive( false );
			m_pTransformTitleLeft2.gameObject.SetActive( false );
			
			// Uses reset style 0; SetTitle may then switch it to style 1.
			m_pBtn_Right.SetUISprite(0);
			break;
			
		// None hides both panels and the back button but leaves the left sprites as they were.
		case ETitleType.eTitleType_None:
			m_pBtn_Back.SetActive( false );
			m_pTitleLeft.gameObject.SetActive( false );
			m_pTitleRight.gameObject.SetActive( false );
			m_pTransformTitleLeft2.gameObject.SetActive( false );
			break;
		}
	}
	
	//-----------------------------------------------------------
	// 초기 타이틀 지정
	//-----------------------------------------------------------
	public void SetTitle( _TLobbyTitle tTitle )
	{
		if( m_bInitialize == false )
		{
			Info.MessageBox( "Lobby_Title", "Lobby_Title Not Initialized - SetTitle" );
			return;
		}
		
		// Applies the type first, so the texts below fill the labels it has made visible.
		SetTitleType( tTitle.m_eTitleType );
		
		m_pText_Title.text			= tTitle.GetTitleText();
		m_pText_Title2.text			= tTitle.GetTitleText();
		
		// The index is what the right button later sends to OnContextClick.
		m_pBtn_Right.SetButtonIndex( tTitle.m_iSubButtonIndex );
		
		// 우측 하단
		if( tTitle.GetSubButtonText() == "Reset" )
		{
			// Each known sub-button key picks a game string and right-arrow sprite 1; any other
			// key clears the label and leaves the sprite unchanged.
			m_pText_More.text		= StringManager.GetGameString(606);
			m_pBtn_Right.SetUISprite(1);
		}
		else if( tTitle.GetSubButtonText() == "Change" )
		{
			m_pText_More.text		= StringManager.GetGameString(605);
			m_pBtn_Right.SetUISprite(1);
		}
		else if( tTitle.GetSubButtonText() == "Reward" )
		{
			m_pText_More.text		= StringManager.GetGameString(600);
			m_pBtn_Right.SetUISprite(1);
		}
		else if( tTitle.GetSubButtonText() == "Vip_Info" )
		{
			m_pText_More.text		= StringManager.GetGameString(364);
			m_pBtn_Right.SetUISprite(1);
		}
		else
		{
			m_pText_More.text		= string.Empty;
		}
	}
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	
	void Awake()
	{
		m_pTitleLeft	= transform.Find( "_TitleLeft" );
		m_pTitleRight	= transform.Find( "_TitleRight" );
		// Searches the whole scene by name, not only this object's children.
		m_pBtn_Back		= GameObject.Find( "_BtnBack" );
		
		if( m_pTitleLeft == null || m_pTitleRight == null )
		{
			Info.MessageBox("Lobby_Title - Awake() - m_pTitleLeft, m_pTitleRight 가 널이다.");
		}
		
		// Sprites are told apart by name; the arrows are kept but hidden until the blink
		// coroutines show them.
		UISprite[] pUISprite_Childs						= m_pTitleLeft.GetComponentsInChildren<UISprite>();
		m_pText_Title									= m_pTitleLeft.Find( "_TitleText" ).GetComponent<UILabel>();
		m_pText_Title2									= m_pTitleLeft.Find( "_TitleText2" ).GetComponent<UILabel>();
		
		for( int i = 0; i < pUISprite_Childs.GetLength( 0 ); ++i )
		{
			if( pUISprite_Childs[ i ].name == "_TitleLeftBack" )				m_pSprite_TitleLeft			= pUISprite_Childs[ i ];
			else if( pUISprite_Childs[ i ].name == "_TitleLeftBack_Long" )		m_pSprite_TitleLeft_Long	= pUISprite_Childs[ i ];
			else if( pUISprite_Childs[ i ].name == "_BtnBack" )					m_pSprite_Back				= pUISprite_Childs[ i ];
			else if( pUISprite_Childs[ i ].name == "BackGround" )				m_pSprite_TitleLeft2		= pUISprite_Childs[ i ];
			else if( pUISprite_Childs[ i ].name == "Arrow_R" )
			{
				m_pArrow_R					= pUISprite_Childs[ i ];
				m_pArrow_R.gameObject.SetActive( false );
			}
			else if( pUISprite_Childs[ i ].name == "Arrow_L" )
			{
				m_pArrow_L					= pUISprite_Childs[ i ];
				m_pArrow_L.gameObject.SetActive( false );
			}
		}
		
		m_pTransformTitleLeft2				= m_pTitleLeft.Find( "_TitleLeftBack_2" );
		
		
		// The right panel's first UISprite, UILabel and Lobby_Title_RightButton found among its
		// children.
		m_pBtn_More						= m_pTitleRight.GetComponentInChildren<UISprite>();
		m_pText_More					= m_pTitleRight.GetComponentInChildren<UILabel>();
		m_pBtn_Right					= m_pTitleRight.GetComponentInChildren<Lobby_Title_RightButton>();
		
		
		// 포인터가 널이 아닌지 확인
		if( m_pSprite_TitleLeft_Long == null
		 || m_pSprite_TitleLeft == null
		 || m_pBtn_Back == null
		 || m_pBtn_More == null 
		 || m_pText_Title == null 
		 || m_pText_More == null
		 || m_pBtn_Right == null )
		{
			Info.MessageBox("Lobby_Title - Awake()에서 널이 나타남.");
		}
		

		// 로드
		StartCoroutine( LoadResource() );

		// 로컬라이즈 처리
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		// Set before SetTitleType because that method checks this flag.
		m_bInitialize = true;
		
		//--------
		// 디폴트
		//--------
		
		SetTitleType( ETitleType.eTitleType_Main );
	}
	
	//-----------------------------------------------------------
	// 매 프레임마다 행동
	//-----------------------------------------------------------
	
	void Update()
	{
		// When m_bAutoBlink is false, it arms the timer flag and starts AutoBlinkArrow2 once.
		// Show(true) clears m_bAutoBlink after its slide, so the next frame starts it again.
		if( m_bAutoBlink == false )
		{
			m_bIsStartTimmer	= true;
			
			m_bAutoBlink	= true;
			
			if( m_bIsStartTimmer )
				StartCoroutine( AutoBlinkArrow2() );
		}
	}
	
	/// <summary>
	/// Counts tenths of a second in m_iAutoBlinkTime while m_bIsStartTimmer stays true.
	/// </summary>
	IEnumerator CheckAutoBlinkTime()
	{
		while(m_bIsStartTimmer)
		{
			m_iAutoBlinkTime++;
			yield return StartCoroutine( RUtil._WaitForSecound(0.1f) );
		}
		m_bIsStartTimmer = false;
	}
	
	/// <summary>
	/// Shows both arrows for up to 50 waits of 0.1 s (about 5 s), or until the timer flag clears,
	/// then hides them and resets the blink state.
	/// </summary>
	IEnumerator AutoBlinkArrow()
	{
		m_bAutoBlink = true;
		m_pArrow_R.gameObject.SetActive( true );
		m_pArrow_L.gameObject.SetActive( true );
		
		int iTime = 0;
		while(iTime < 50 && m_bIsStartTimmer)
		{
			yield return StartCoroutine( RUtil._WaitForSecound(0.1f) );
			iTime++;
		}
		m_pArrow_R.gameObject.SetActive( false );
		m_pArrow_L.gameObject.SetActive( false );
		m_iAutoBlinkTime = 0;
		m_bAutoBlink = false;
	}
	
	/// <summary>
	/// Shows both arrows until m_bIsStartTimmer goes false; unlike AutoBlinkArrow it leaves
	/// m_bAutoBlink set.
	/// </summary>
	IEnumerator AutoBlinkArrow2()
	{
		m_bAutoBlink = true;
		m_pArrow_R.gameObject.SetActive( true );
		m_pArrow_L.gameObject.SetActive( true );
		
		while(m_bIsStartTimmer)
		{
			yield return StartCoroutine( RUtil._WaitForSecound(0.1f) );
		}
		m_pArrow_R.gameObject.SetActive( false );
		m_pArrow_L.gameObject.SetActive( false );
		m_iAutoBlinkTime = 0;
	}
	
	private void SetAlpha( float fAlpha )
	{
		// Clamps to 0–1 before applying the value to every title element.
		if( fAlpha > 1f )		fAlpha	= 1f;
		else if( fAlpha < 0f )	fAlpha	= 0f;
		
		m_pSprite_TitleLeft_Long.alpha	= fAlpha;
		m_pSprite_TitleLeft.alpha		= fAlpha;
		m_pSprite_TitleLeft2.alpha		= fAlpha;
		m_pArrow_R.alpha				= fAlpha;
		m_pArrow_L.alpha				= fAlpha;
		if(m_bButtonShow)
		{
			m_pBtn_More.alpha				= fAlpha;
			m_pText_More.alpha				= fAlpha;	
		}
		else
		{
			m_pBtn_More.alpha				= 0f;
			m_pText_More.alpha				= 0f;	
		}
		m_pText_Title.alpha				= fAlpha;
		m_pText_Title2.alpha				= fAlpha;
		m_pText_More.alpha				= fAlpha;
		m_pSprite_Back.alpha			= fAlpha;
	}
	
	public bool IsEmpty()
	{
		// Counts as empty when there is no title label or its text is the empty string.
		if( m_pText_Title == null )		return true;
		if( m_pText_Title.text == string.Empty )		return true;
		
		return false;
	}
	
	/// <summary>
	/// Does nothing when the title text is empty; otherwise it waits for any running slide, then
	/// shows or hides only if the state would change.
	/// </summary>
	public IEnumerator Show( bool bShow )
	{
		if( m_pText_Title == null )
		{
			Info.MessageBox( "Lobby_Title", "m_pText_Title Is NULL" );
			yield break;
		}
		
		// 문자열이 빈 상태가 아니라면
		if( m_pText_Title.text != string.Empty )
		{
			while( m_bSlide == true )	yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
			
			// Marks the slide as running so a second Show waits in the loop above.
			m_bSlide					= true;
			
			if( bShow )
			{
				if( m_bShow == false )
				{
					m_pArrow_R.gameObject.SetActive(false);
					m_pArrow_L.gameObject.SetActive(false);
			
					// Clearing the timer flag ends a running AutoBlinkArrow2, which hides the
					// arrows.
					m_bIsStartTimmer = false;
					m_iAutoBlinkTime = 0;
					float fAlpha				= 0f;
					
					Vector3 vPos				= m_pTitleLeft.localPosition;
					Vector3 vPos2				= m_pTitleRight.localPosition;
					
					// Each step sets alpha to fAlpha² (ease-in), moves the left panel's x from
					// -720 to 0 and the right panel's x from 200 + target to target. At fAlpha
					// 0.4: alpha 0.16, left -432, right 120 + target.
					while( fAlpha < 1f )
					{
						SetAlpha( fAlpha * fAlpha );
						vPos.x = (720f * fAlpha) - 720f;
						vPos2.x = ((200-(fAlpha*200)) + m_fTargetPos);
						yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
						
						fAlpha += m_fSpeed;
						
						m_pTitleLeft.localPosition = vPos;
						m_pTitleRight.localPosition = vPos2;
					}
					
					// Snaps to the final pose, since the loop stops on the first value past 1.
					vPos.x = 0;
					vPos2.x = m_fTargetPos;
					m_pTitleLeft.localPosition = vPos;
					m_pTitleRight.localPosition = vPos2;
					
					SetAlpha( 1f );
					
					m_bShow						= true;
				}
				
				m_bAutoBlink			= false;
			}
			else
			{
				if( m_bShow )
				{
					float fAlpha			= 1f;
					
					Vector3 vPos			= m_pTitleLeft.localPosition;
					Vector3 vPos2			= m_pTitleRight.localPosition;
					
					// Reverse fade: the left panel moves from 0 toward -720 while the right
					// panel's x goes from target toward 200 + target.
					while( fAlpha > 0f )
					{
						SetAlpha( fAlpha * fAlpha );
						vPos.x = -720 + (720 * fAlpha);
						vPos2.x = ((200-(fAlpha*200)) + m_fTargetPos);
						yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
						
						fAlpha -= m_fSpeed;
						
						m_pTitleLeft.localPosition = vPos;
						m_pTitleRight.localPosition = vPos2;
					}
					
					vPos.x = -720;
					// The final right position is -200 + target, not the value the loop was
					// heading toward.
					vPos2.x = -200 + m_fTargetPos;
					m_pTitleLeft.localPosition = vPos;
					m_pTitleRight.localPosition = vPos2;
					
					SetAlpha( 0f );
					
					m_bShow					= false;
				}
			}
			
			m_bSlide					= false;
		}
	}
}
