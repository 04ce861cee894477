/*
 * Plays two animations on this object's robot icon, a power-up burst and an upgrade fade-out. Each
 * public start call is dropped while m_bAnimation is true, looks up the sprites and lobby manager
 * once, shows the icon at full alpha and starts one driving coroutine. The power-up coroutine
 * waits for an effect atlas and for Lobby_Inventory_AnimationManager to report no child animation.
 * It then runs two ring coroutines from a shared start time while it fades the glow sprite in and
 * out, and waits for the bonus text, if one was set, before hiding. The upgrade coroutine reports
 * the new robot, fades the icon out and hides the object.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Inventory_Animation_Center : MonoBehaviour
{
	private UI_LobbyManager m_pLobby_Manager = null;
	
	private Lobby_Inventory_PowerUp_Text	m_pLobby_Inventory_PowerUp_Text = null;
	
	private int m_iSuccessType = 0;																// 성공 여부
	
	public bool m_bAnimation = false;															// 애니메이션 중인지 체크
	
	private UISprite	m_pSprite = null;														// 로봇 아이콘을 넣어줌
	private UISprite	m_pSpriteEffect = null;													// 다른 스프라이트를 불러오다 보니 실제 아틀라스 이미지가 미리 찾아가지 않음
	
	private UISprite	m_pEffect1 = null;														// 다른 스프라이트를 불러오다 보니 실제 아틀라스 이미지가 미리 찾아가지 않음
	private UISprite	m_pEffect2 = null;														// 다른 스프라이트를 불러오다 보니 실제 아틀라스 이미지가 미리 찾아가지 않음
	
	public bool			m_bBonusTextCanPlay = false;											// 이펙트 타이밍 체크 텍스트는 좀 일찍 재생 되도록 변경
	
	/// <summary>
	/// Shared time origin for the glow fade-in and both ring coroutines, so all three stay in step;
	/// it is set only after child animations end.
	/// </summary>
	private float		m_fTimeEffectStartTime = 0f;
	
	/// <summary>
	/// Cleared when the second ring finishes; CheckPowerUpAnimate waits while it is true.
	/// </summary>
	private bool		SecondEffect = false;
		
	//===================================================
	public void SetText( Lobby_Inventory_PowerUp_Text pLobby_Inventory_PowerUp_Text )
	{
		m_pLobby_Inventory_PowerUp_Text = pLobby_Inventory_PowerUp_Text;
	}
	
	//===================================================
	public void StartPowerUpAnimation( int iRobotIndex, int iSuccessType )
	{
		// A call made while an animation runs is dropped, not queued, so the running robot icon
		// keeps playing.
		if ( m_bAnimation == true ) return;
		
		m_bBonusTextCanPlay = false;
		
		m_iSuccessType = iSuccessType;
		
		// The manager lookup is tied to the first sprite lookup, so both run once; GameObject.Find
		// needs an active object named LobbyManager.
		if ( m_pSprite == null )
		{
			m_pSprite = GetComponent< UISprite >();
			m_pLobby_Manager = GameObject.Find( "LobbyManager" ).GetComponent< UI_LobbyManager >();
		}
		
		if ( m_pSpriteEffect == null )																// 추가된 이펙트
		{
			m_pSpriteEffect = transform.Find( "Sprite" ).GetComponent< UISprite >();
		}
		
		if ( m_pEffect1 == null )																	// 추가된 이펙트
		{
			m_pEffect1 = transform.Find( "Eff1" ).GetComponent< UISprite >();
		}
		
		if ( m_pEffect2 == null )																	// 추가된 이펙트
		{
			m_pEffect2 = transform.Find( "Eff2" ).GetComponent< UISprite >();
		}
		
		GameManager.Instance.m_pABManager.SetRobotIcon( iRobotIndex, m_pSprite );
				
		gameObject.SetActive( true );
		
		m_pSprite.alpha = 1f;
		
		m_bAnimation = true;
		
		StartCoroutine( CheckPowerUpAnimate() );
	}

	//===================================================
	private IEnumerator _SecondEffectScale1()
	{
		float fPer = 0; float fScale = 0.2f;
		
		while( fPer < 2f )
		{
			// Progress counts half-seconds from the shared start: alpha rises to 1 by 0.5 s and
			// falls to 0 by 1 s while scale keeps growing, e.g. at 0.25 s fPer is 0.5 and scale is
			// 0.2 + 3 = 3.2, ending near 12.2.
			fPer = ( RealTime.time - m_fTimeEffectStartTime ) / 0.5f;
			
			if ( fPer < 1f )
			{
				m_pEffect1.alpha = fPer;
				m_pEffect1.transform.localScale = Vector3.one * ( fScale + fPer * 6 );
			}
			else
			{
				m_pEffect1.alpha = 2f - fPer;
				m_pEffect1.transform.localScale = Vector3.one * ( fScale + fPer * 6 );
			}

			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		// Resetting to invisible and small lets the next power-up start the ring from the same
		// state.
		m_pEffect1.alpha = 0f;
		
		m_pEffect1.transform.localScale = Vector3.one * 0.2f;
	}
	
	//===================================================
	private IEnumerator _SecondEffectScale2()
	{
		float fPer = 0; float fScale = 0.2f;
		
		while( fPer < 2f )
		{
			// Subtracting 0.4 delays this ring by 0.2 s; it peaks at 0.7 s, is gone by 1.2 s and
			// grows more slowly, to about 3.2.
			fPer = ( RealTime.time - m_fTimeEffectStartTime  ) / 0.5f - 0.4f;
			
			if ( fPer < 0f )
			{
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
				continue;
			}
			
			if ( fPer < 1f )
			{
				m_pEffect2.alpha = fPer;
				m_pEffect2.transform.localScale = Vector3.one * ( fScale + fPer * 1.5f );
			}
			else
			{
				m_pEffect2.alpha = 2f - fPer;
				m_pEffect2.transform.localScale = Vector3.one * ( fScale + fPer * 1.5f );
			}

			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		m_pEffect2.alpha = 0f;
		
		m_pEffect2.transform.localScale = Vector3.one * 0.2f;
		
		SecondEffect = false;
	}
	
	//===================================================
	private IEnumerator CheckPowerUpAnimate()
	{
		UIAtlas pAtlas;																		// 아틀라스를 가져옴
		
		// Polls every 0.01 s until the atlas is available, so the effect sprites get it before
		// they are drawn.
		while ( GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Effect01", out pAtlas ) == false )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		m_pEffect1.atlas = pAtlas;
		m_pEffect2.atlas = pAtlas;
		
		GameManager.Instance.m_pSoundManager.Play( "Effect_Upgrade" );
		
		while( Lobby_Inventory_AnimationManager.IsChildAnimation() )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
		}
		
		// Taken after the wait so the rings and glow do not run out while other animations play.
		m_fTimeEffectStartTime = RealTime.time;
		
		float fPer = 0f;																		// 알파값을 넣어줄것

		StartCoroutine( _SecondEffectScale1() );
		StartCoroutine( _SecondEffectScale2() );
		
		while( fPer < 1f )
		{
			// The glow fades in over 0.2 s; clamping to 1 ends the loop exactly at full alpha.
			fPer = ( RealTime.time - m_fTimeEffectStartTime  ) / 0.2f;
			if ( fPer > 1f ) fPer = 1f;
			
			m_pSpriteEffect.alpha = fPer;
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		if ( m_pLobby_Inventory_PowerUp_Text != null )
		{
			m_pLobby_Inventory_PowerUp_Text.PlayText( InfoMyChar.Info_PowerUp_BonusType );
		}
		
		yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
		
		float fTime = RealTime.time;
		
		while( fPer > 0f )
		{
			// Fades out over 0.6 s, e.g. 0.3 s after fTime fPer is 0.5.
			fPer = ( 0.6f - ( RealTime.time - fTime ) ) / 0.6f;
			if ( fPer < 0f ) fPer = 0f;
			
			m_pSpriteEffect.alpha = fPer;
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
		
		while( SecondEffect == true ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		
		if ( m_pLobby_Inventory_PowerUp_Text != null )
		{
			while( m_pLobby_Inventory_PowerUp_Text.GetIsDone() == false ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
		}
		
		m_bAnimation = false;
		
		gameObject.SetActive( false );
	}
	
	//===================================================
	public void StartUpgradeAnimation( int iRobotIndex )
	{
		// This path does not look up or use the ring sprites or the effect atlas.
		if ( m_bAnimation == true ) return;
		
		GameManager.Instance.m_pSoundManager.Play( "Effect_Transform" );
		
		if ( m_pSprite == null )
		{
			m_pSprite = GetComponent< UISprite >();
			m_pLobby_Manager = GameObject.Find( "LobbyManager" ).GetComponent< UI_LobbyManager >();
		}
		
		if ( m_pSpriteEffect == null )																// 추가된 이펙트
		{
			m_pSpriteEffect = transform.Find( "Sprite" ).GetComponent< UISprite >();
		}
		
		gameObject.SetActive( true );
				
		GameManager.Instance.m_pABManager.SetRobotIcon( iRobotIndex, m_pSprite );
		
		m_pSprite.alpha = 1f;
		
		m_bAnimation = true;
		
		StartCoroutine( CheckUpgradeAnimate() );
	}
	
	//===================================================
	private IEnumerator CheckUpgradeAnimate()
	{
		gameObject.SetActive( true );
		
		// The target robot comes from Lobby_Inventory_Upgrade and is reported to the lobby and
		// robot book before any waiting.
		_TInfoRobot tInfoRobot = Info.GetRobotManager().GetRobot( Lobby_Inventory_Upgrade.m_iUpgradeTarget );
			
		m_pLobby_Manager.ShowGetItem( tInfoRobot.m_iIndex, InfoMyChar.GetInventoryRobotCount() );
		
		GameManager.Instance.m_pRobotBookManager.SetRobotHave( tInfoRobot.m_iOtherIndex );
		
		while( Lobby_Inventory_AnimationManager.IsChildAnimation() )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
		}
		
		// Alpha drops by 0.1 every 0.05 s, about half a second; float subtraction may stop just
		// above or below zero, so alpha is forced to 0 afterwards.
		float fPer = 1f; float fAdd = 0.1f;															// 페이드 아웃
		while( fPer > 0f )
		{
			m_pSprite.alpha = fPer;
			yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
			fPer -= fAdd;	
		}
			
		m_pSprite.alpha = 0f;

		// Clearing the flag before the 1 s wait lets a new start call run during it.
		m_bAnimation = false;
		
		yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
			   		
        if ( m_bAnimation == false ) gameObject.SetActive( false );				// 그사이 시작된 애니메이션은 끄지 않음
	}
}
