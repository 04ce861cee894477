/*
 * Shows the light burst and label that play behind an inventory upgrade. StartUpgradeAnimation
 * finds its child sprites and label on first use, writes the robot's m_iRare value into the label
 * and starts CheckUpgradeAnimate. After a fixed delay that coroutine grows and brightens the
 * light, reveals the label, waits until Lobby_Inventory_AnimationManager.IsChildAnimation() is
 * false, then fades the light and clears m_bAnimation. LoadResource and OnDestroy attach and
 * detach the effect atlas, and RingScaleAnimate pulses a ring while m_bIsChildAnim is set.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Inventory_Animation_Effect : MonoBehaviour
{
	public bool m_bAnimation = false;
	
	private UI_LobbyManager m_pLobby_Manager = null;
	
	private UISprite m_Sprite_Light = null;
	
	private UISprite[] m_Sprite_Ring = new UISprite[3];
	
	private UILabel m_Label_Egg = null;
	
	/// <summary>
	/// Set once LoadResource has assigned the atlas; OnDestroy detaches atlases only while it is
	/// true, and m_bDestroying blocks a second pass.
	/// </summary>
	private bool m_bResourceLoadComplete = false;
	private bool m_bDestroying = false;
	
	private bool m_bIsChildAnim = false;
	//===================================================
	private IEnumerator LoadResource()
	{
		// Waits in 0.01 s steps until the effect atlas is available, then gives it to the light
		// and all three rings.
		UIAtlas pAtlas1;
		
		while( GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Effect01", out pAtlas1 ) == false ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		
		m_Sprite_Light.atlas = pAtlas1;
		
		for ( int a = 0 ; a < 3 ; a++ )
		{
            		m_Sprite_Ring[ a ].atlas = pAtlas1;
		}
		
		m_bResourceLoadComplete = true;
	}
	
	//===================================================
	private void OnDestroy()
    	{
        	if ( m_bDestroying == true || m_bResourceLoadComplete == false ) return;
		
		m_bDestroying = true;
		
		m_Sprite_Light.atlas = null;
		
		for ( int a = 0 ; a < 3 ; a++ )
		{
            		m_Sprite_Ring[ a ].atlas = null;
		}
		
		m_bResourceLoadComplete = false;
    	}
    
	//===================================================
	private void Start()
	{
			
	}
	
	//===================================================
	private void Update()
	{
			
	}
	
	//===================================================
	public void StartUpgradeAnimation( int iRobotIndex )
	{
		if ( m_bAnimation == true ) return;
		
		if ( m_Sprite_Light == null )
		{
			m_Sprite_Light = transform.Find( "Sprite_Light" ).GetComponent< UISprite >();
			m_Sprite_Light.alpha = 0f;
			
			for ( int a = 0 ; a < 3 ; a++ )
			{
				// The rings are looked up as Sprite_Ring1 to Sprite_Ring3 and, like the light,
				// start hidden.
				m_Sprite_Ring[ a ] = transform.Find( "Sprite_Ring" + ( a + 1 ).ToString() ).GetComponent< UISprite >();
				m_Sprite_Ring[ a ].alpha = 0f;
			}
			
			m_Label_Egg = transform.Find( "Label_Egg" ).GetComponent< UILabel >();
			
			m_pLobby_Manager = GameObject.Find( "LobbyManager" ).GetComponent< UI_LobbyManager >();
		}
		
		gameObject.SetActive( true );
		
		_TInfoRobot tInfoRobot = Info.GetRobotManager().GetRobot( iRobotIndex );
		
		// The label shows m_iRare plus one, so 0 becomes "1"; it starts hidden at double size.
		m_Label_Egg.text = ( tInfoRobot.m_iRare + 1 ).ToString();
		m_Label_Egg.transform.localScale = Vector3.one * 2f;
		m_Label_Egg.alpha = 0f;
		
		m_bAnimation = true;
		
		StartCoroutine( CheckUpgradeAnimate() );
	}
	
	//===================================================
	private IEnumerator CheckUpgradeAnimate()
	{
		gameObject.SetActive( true );
		
		m_bIsChildAnim = true;
		
		m_bIsChildAnim = false;
		
		m_Sprite_Light.MakePixelPerfect();

		Vector3 vTempScale = m_Sprite_Light.transform.localScale;
		
		float fPer = 0.05f;
		
		yield return StartCoroutine( RUtil._WaitForSecound( 1.8f ) );
		
		// fPer goes 0.05, 0.15 … 0.95 in ten steps 0.05 s apart, so the light reaches 9.5 × its
		// captured scale before alpha is set to 1.
		while( fPer < 1 )
		{
			m_Sprite_Light.alpha = fPer;
			m_Sprite_Light.transform.localScale = vTempScale * 10 * fPer;
			fPer += 0.1f;
			yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
		}
		
		m_Sprite_Light.alpha = 1f;
		
		m_Label_Egg.alpha = 1f;
		
		while( Lobby_Inventory_AnimationManager.IsChildAnimation() )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
		}
		
		yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
		
		// fPer leaves the grow loop near 1.05, so the fade takes about eleven 0.1 steps before
		// alpha is forced to 0.
		while( fPer > 0 )
		{
			m_Sprite_Light.alpha = fPer;
			fPer -= 0.1f;
			yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
		}
		
		m_Sprite_Light.alpha = 0f;
		m_bAnimation = false;
	}
	
	//===================================================
	private IEnumerator RingScaleAnimate( UISprite pSprite )
	{		
		float fPer = 1f, fScale = 10f;																			// 애니메이션 정도, 스케일
		float fEase = 1f;																						// 이즈 값
		Vector3 vTempScale = pSprite.transform.localScale;
		
		// Shrinks with scale 10 × fPer²: fPer 1, 0.8, 0.6 and 0.4 give 10×, 6.4×, 3.6× and 1.6×
		// base, stopping at ease 0.04. It then restarts at 0.1× and grows on the same curve until
		// the ease passes 1, snaps to 10× and repeats; clearing m_bIsChildAnim stops it mid-pass.
		while ( m_bIsChildAnim == true )																		// 내부적 스케일인데 크기가 변경되면 다른 문제가 발생함
		{			
			while( m_bIsChildAnim == true && fEase > 0.1f )
			{
				pSprite.transform.localScale = vTempScale * fScale * fEase;
				fPer -= 0.2f;
				fEase = fPer * fPer;
				yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
			}
			
			fPer = 0.01f;
			pSprite.transform.localScale = vTempScale * fScale * fPer;
			while( m_bIsChildAnim == true && fEase < 1f )
			{
				pSprite.transform.localScale = vTempScale * fScale * fEase;
				fPer += 0.2f;
				fEase = fPer * fPer;
				yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
			}
			
			fPer = 1f;
			pSprite.transform.localScale = vTempScale * fScale * fPer;
		}
	}
}
