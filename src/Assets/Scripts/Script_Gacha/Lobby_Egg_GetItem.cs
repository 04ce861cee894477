/*
 * Plays the reveal sequence for one gacha capsule. It shows the rarity number, spins it in, bursts
 * a set of scaling and fading effect sprites, then pops in the robot image. SetItem is the only
 * entry point: it binds the child objects on first use, then starts two coroutines in parallel.
 * LoadRobotImage assigns the atlases, while ShowAnimation waits for the first effect atlas before
 * animating. m_bAnimation stays true from SetItem until ShowAnimation finishes, and _Robot is
 * started from inside the burst loop and joined through m_bRobotAni before the sequence ends.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Egg_GetItem : MonoBehaviour {

	UILabel						m_pSpriteEgg;
	UISprite					m_pSpriteData;
	/// <summary>
	/// Set true by SetItem and cleared only as the last steps of ShowAnimation; callers poll it to
	/// know when the reveal is over.
	/// </summary>
	public bool					m_bAnimation;

	Transform					m_pTransformRight;
	Transform					m_pTransformLeft;
	Transform					m_pTransformCenter1;
	Transform					m_pTransformCenter2;
	Transform					m_pTransformCenter3;
	UISprite					m_pSpriteRight;
	UISprite					m_pSpriteLeft;
	UISprite					m_pSpriteCenter1;
	UISprite					m_pSpriteCenter2;
	UISprite					m_pSpriteCenter3;
	UISprite					m_pSpriteWhiteOut;

	UI_LobbyManager				m_pLobbyManager;
	int							m_iRare;

	/// <summary>
	/// Guards Initialize so child lookups happen once, on the first SetItem, which may arrive
	/// before Start.
	/// </summary>
	bool						m_bInitialize;

	Lobby_GotTicket				m_pLobby_GotTicket;
	bool						m_bRobotAni;

	/// <summary>
	/// Per-step delay of the ten-step robot pop-in in _Robot.
	/// </summary>
	public float fTime = 0.03f;

	void Initialize(){

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_pSpriteData		= transform.Find("Sprite_Robo").GetComponent<UISprite>();
		m_pSpriteEgg		= transform.Find ("Label").GetComponent<UILabel>();

		m_pTransformRight	= transform.Find("Effect_Right");
		m_pTransformLeft	= transform.Find("Effect_Left");
		m_pTransformCenter1	= transform.Find("Effect_Center1");
		m_pTransformCenter2	= transform.Find("Effect_Center2");
		m_pTransformCenter3	= transform.Find("Effect_Center3");

		m_pSpriteRight		= m_pTransformRight.Find("Sprite").GetComponent<UISprite>();
		m_pSpriteLeft		= m_pTransformLeft.Find("Sprite").GetComponent<UISprite>();
		m_pSpriteCenter1	= m_pTransformCenter1.Find("Sprite").GetComponent<UISprite>();
		m_pSpriteCenter2	= m_pTransformCenter2.Find("Sprite").GetComponent<UISprite>();
		m_pSpriteCenter3	= m_pTransformCenter3.Find("Sprite").GetComponent<UISprite>();
		m_pSpriteWhiteOut	= transform.Find("SpriteWhiteOut").GetComponent<UISprite>();

		// getGotTicket parents the ticket under this manager's lobby base, so this lookup must
		// finish before either coroutine runs.
		RUtil.GetLobbyManager(transform.parent, out	m_pLobbyManager);

		m_bInitialize		= true;

	}

	public void SetItem( int iItemIndex, bool bRolling ){
		m_bAnimation		= true;
		if ( !m_bInitialize ){
			Initialize();
		}

		// Hidden until _Robot fades it in; ShowAnimation's burst loop checks for exactly 0 to
		// decide when to start _Robot.
		m_pSpriteData.alpha = 0.0f;

		
		_TInfoRobot pInfo = Info.GetRobotManager (). GetRobot (iItemIndex);
		
		m_iRare				= pInfo.m_iRare;
		m_pSpriteEgg.text	= pInfo.m_iRare.ToString();
		
		// Reset here on each call because ShowAnimation rotates the label and moves it around.
		m_pSpriteEgg.transform.localScale = Vector3.one * 2.0f;

		StartCoroutine( LoadRobotImage( iItemIndex ) );

		StartCoroutine( ShowAnimation( bRolling ) );
	}

	IEnumerator LoadRobotImage( int iRobotIndex ){
		if(Info_Gacha_Manager.m_bIsGetTicket	== true){
			getGotTicket ();
		}

		UIAtlas				pAtlas;
		// Polls every 0.01 s until the bundle manager can hand out the atlas; Effect01 feeds four
		// effect sprites and Effect02 feeds only Center2.
		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_gacha", "Lobby_Gacha_Effect01", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}
		// Assigning m_pSpriteRight here releases ShowAnimation, which waits for this sprite's
		// atlas to be non-null.
		m_pSpriteRight.atlas		= pAtlas;
		m_pSpriteLeft.atlas			= pAtlas;
		m_pSpriteCenter1.atlas		= pAtlas;
		m_pSpriteCenter3.atlas		= pAtlas;

		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_gacha", "Lobby_Gacha_Effect02", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}
		m_pSpriteCenter2.atlas		= pAtlas;

		_TSpriteRobot	tSpriteRobot			= Info.GetRobotManager().GetSpriteRobot( iRobotIndex );

		// Cleared first so the following poll can tell when SetRobotImage has actually attached an
		// atlas.
		m_pSpriteData.atlas = null;
		GameManager.Instance.m_pABManager.SetRobotImage( iRobotIndex, m_pSpriteData, 0.0f );
		
		while ( m_pSpriteData.atlas == null ){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}
		
	}
	private void getGotTicket(){
		GameObject	pLoadObject		= Resources.Load("Prefeb/Lobby/Lobby_GetTicket") as GameObject;
		GameObject pGameObject		= Instantiate( pLoadObject ) as GameObject;
		pGameObject.transform.parent		= m_pLobbyManager.GetLobbyBase();
		pGameObject.transform.localPosition = Vector3.zero;
		pGameObject.transform.localScale	= Vector3.one;		
		m_pLobby_GotTicket					= pGameObject.GetComponent < Lobby_GotTicket >();

		}

	IEnumerator ShowAnimation( bool bRolling ){
		// Set at the start of the reveal; _Robot clears it once the robot image starts to appear.
		Lobby_Gacha.m_bIsRolling = true;


		if ( bRolling ){
			// When rolling, the label starts 500 units to the right and later travels to the
			// centre.
			m_pSpriteEgg.transform.localPosition = new Vector3( 500, 0, 0 );
			
			yield return StartCoroutine(RUtil._WaitForSecound( 0.3f ) );
		}
		else{
			m_pSpriteEgg.transform.localPosition = Vector3.zero;
		}

		// The effect sprites have no atlas until LoadRobotImage reaches its first assignment, so
		// the burst cannot start earlier.
		while ( m_pSpriteRight.atlas == null ){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}

		m_pSpriteEgg.alpha			= 1.0f;
		m_pSpriteData.alpha			= 0.0f;
		m_pSpriteCenter1.alpha		= 0.0f;
		m_pSpriteCenter2.alpha		= 0.0f;
		m_pSpriteCenter3.alpha		= 0.0f;
		m_pSpriteLeft.alpha			= 0.0f;
		m_pSpriteRight.alpha		= 0.0f;
		m_pSpriteWhiteOut.alpha		= 0.0f;
		m_pTransformRight.localRotation	= Quaternion.identity;
		m_pTransformLeft.localRotation	= Quaternion.identity;

		// In the upgrade and result lobbies the label is centred and rolling is cancelled. Upgrade
		// first waits for the inventory's centre animation and then 1 s; result waits 0.5 s.
		if ( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_UnitUpgrade ){
			m_pSpriteEgg.transform.localPosition	= Vector3.zero;

			bRolling = false;

			while ( m_pLobbyManager.m_pInventroyAnimation.GetAnimation_Center().m_bAnimation ){
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			}

			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
		}
		else if ( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Result ){
			m_pSpriteEgg.transform.localPosition	= Vector3.zero;

			bRolling = false;
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
		}
			


		if ( bRolling ){
			float				fPosY				= 0;
			float				fPosX				= 500;
			// Moves 20 units per step from 500, so 25 steps, turning the label 25 degrees each
			// time before snapping upright at the centre.
			while ( fPosX > 0 ){
				m_pSpriteEgg.transform.Rotate( 0, 0, 25 );

				m_pSpriteEgg.transform.localPosition	= new Vector3( fPosX, fPosY, 0 );
				yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );

				fPosX -= 20;
			}
			
			m_pSpriteEgg.transform.localRotation	= Quaternion.identity;
			m_pSpriteEgg.transform.localPosition	= new Vector3( 0, 0, 0 );
		}
		float	fSize						= 0.01f;
		// Alpha starts above 1 and drops 0.08 per frame, so Center1 stays strong for several
		// frames and reaches 0 around the 25th.
		m_pSpriteCenter1.alpha				= 2.0f;
		m_pSpriteRight.alpha				= 1.0f;
		m_pSpriteLeft.alpha					= 2.0f;

		if ( m_iRare > 0 ){
			string strGachaSound = "Effect_Gacha_OpenCapsule{0}";

			// Rarities above 4 share the fifth sound; for example rarity 7 plays
			// "Effect_Gacha_OpenCapsule5". Rarity 0 or below plays nothing.
			if ( m_iRare > 4 ){
				GameManager.Instance.m_pSoundManager.Play( string.Format(strGachaSound, 5) );
			}
			else{
				GameManager.Instance.m_pSoundManager.Play( string.Format(strGachaSound, m_iRare) );
			}
		}

		GameObject				newText = null;
		Lobby_Gacha_Text			pText	= null;
		// The rarity text prefab exists only for rarity above 2, and its rarity is set at frame 35
		// of the loop below.
		if ( m_iRare > 2 ){
			GameObject	pLoadObject		= Resources.Load("Prefeb/Lobby/Gacha_Font") as GameObject;
			newText						= Instantiate( pLoadObject ) as GameObject;
			newText.transform.parent		= transform;
			newText.transform.localPosition = Vector3.zero;
			newText.transform.localScale	= Vector3.one;

			pText							= newText.GetComponent<Lobby_Gacha_Text>();
		}

		// Fifty frames about 0.02 s apart. fSize grows by 0.3 per frame from 0.01, and the other
		// effects use offsets of it: at frame 14 Center2 scales to 4.21 - 4 = 0.21, and at frame
		// 21 Center3 scales to (6.31 - 6) * 4 = 1.24.
		for ( int i = 0 ; i < 50; ++i ){
			m_pTransformCenter1.localScale 		= fSize * Vector3.one;
			m_pSpriteCenter1.alpha				-= 0.08f;

			if ( i == 35 && m_iRare > 2 ){
				pText.SetRare( m_iRare );
			}

			if ( i < 40 ){
				if ( i > 13 ){
					m_pTransformCenter2.localScale 		= (fSize - 4 ) * Vector3.one;
					m_pSpriteCenter2.alpha				+= 0.08f;
				}
				
				if ( i > 20 ){
					if ( i == 21 ){
						m_pSpriteCenter3.alpha		= 1.0f;
					}
					m_pTransformCenter3.localScale 		= (fSize - 6 ) * Vector3.one * 4.0f;
					m_pSpriteCenter3.alpha				-= 0.06f;
				}
			}
			else{
				m_pSpriteCenter1.alpha				= 0.0f;
				m_pSpriteCenter2.alpha				= 0.0f;
				m_pSpriteCenter3.alpha				= 0.0f;
				m_pSpriteLeft.alpha					= 0.0f;
				m_pSpriteRight.alpha				= 0.0f;
			}

			int		x						= 28;
			// Frames 29 to 33 raise the white-out by 0.2 each, to full. Later frames fade it by
			// 0.001 * i, for example 0.034 at frame 34, clamped at 0, and hide the rarity label.
			if ( i > x ){
				if ( i <= x + 5 ){
					m_pSpriteWhiteOut.alpha += 0.2f;
				}
				else{
					m_pSpriteCenter2.alpha			= 0;
					m_pSpriteWhiteOut.alpha			-= 0.001f * i;
					if ( m_pSpriteWhiteOut.alpha	< 0 ){
						m_pSpriteWhiteOut.alpha		= 0;
					}

					m_pSpriteEgg.alpha				= 0;

					// _Robot sets the robot alpha to 0.5 before its first yield, so this check and
					// its m_bRobotAni guard stop the pop-in from restarting on later frames.
					if ( m_pSpriteData.alpha == 0.0f ){
						StartCoroutine(_Robot());
					}
				}
			}

			m_pTransformRight.Rotate( 0, 0, 2 + Random.Range( 0.0f, 7.0f ) );
			m_pTransformRight.localScale		= fSize * Vector3.one * 0.5f;
			m_pSpriteRight.alpha				-= 0.04f;

			m_pTransformLeft.Rotate( 0, 0, -2 + Random.Range( -7.0f, 0.0f ) );
			m_pTransformLeft.localScale			= fSize * Vector3.one * 0.8f;
			m_pSpriteLeft.alpha					-= i * 0.005f;

			fSize								+= 0.3f;

			yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
		}
		m_pSpriteCenter1.alpha				= 0.0f;
		m_pSpriteCenter2.alpha				= 0.0f;
		m_pSpriteCenter3.alpha				= 0.0f;
		m_pSpriteLeft.alpha					= 0.0f;
		m_pSpriteRight.alpha				= 0.0f;
		m_pSpriteWhiteOut.alpha				= 0.0f;

		// Joins the robot pop-in before the sequence is reported finished.
		while ( m_bRobotAni ){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
		}

		if ( newText ){
			// When rarity text was shown, it stays 0.9 s longer before it is destroyed and unused
			// assets are released.
			yield return StartCoroutine( RUtil._WaitForSecound( 0.9f ) );
			Destroy( newText );
			Resources.UnloadUnusedAssets();
		}

		m_bAnimation	= false;


		// Resets the static flag that LoadRobotImage reads.
		Info_Gacha_Manager.m_bIsGetTicket = false;
	}
	public void DestroyTicket( ){
		// Clears the reference, so a later _Robot call creates a fresh ticket object.
		if ( m_pLobby_GotTicket != null ){
			m_pLobby_GotTicket.DestroyTicket();
			m_pLobby_GotTicket	= null;
		}


		}
	IEnumerator _Robot(){

		Lobby_Gacha.m_bIsRolling		= false;

		if ( !m_bRobotAni ){
			m_bRobotAni					= true;


			if ( m_pLobby_GotTicket == null ){
				getGotTicket();
			}
			if(Lobby_Gacha.getIsGacha() == false){
				// The ticket is shown only when the got item value lies between 640 and 645
				// inclusive. Outside a gacha, InfoMyChar's single value is checked; during one,
				// the value for Lobby_Gacha's current item is checked.
				if(InfoMyChar.GetGachaGetItem() >= 640 && InfoMyChar.GetGachaGetItem() <= 645){
					if ( m_pLobby_GotTicket != null ){
						m_pLobby_GotTicket.ShowTicket();
					}
				}			

			}
			else{
				if(InfoMyChar.GetGachaGetItem2(Lobby_Gacha.getShowGetItem()) >= 640 && InfoMyChar.GetGachaGetItem2(Lobby_Gacha.getShowGetItem()) <= 645){
					if ( m_pLobby_GotTicket != null ){
						m_pLobby_GotTicket.ShowTicket();
					}

				}
			}





			// Shrinks from 1.25 by 0.025 per step and raises alpha from 0.5 by 0.05 per step,
			// reaching 1.0 for both after ten steps; the final assignments remove float drift.
			float		fSize							= 1.25f;
			m_pSpriteData.transform.localScale			= Vector3.one * fSize;
			m_pSpriteData.alpha							= 0.5f;

			for ( int	i = 0 ; i < 10 ; ++i ){
				yield return StartCoroutine(RUtil._WaitForSecound( fTime ));


				fSize									-= 0.025f;
				m_pSpriteData.transform.localScale		= Vector3.one * fSize;
				m_pSpriteData.alpha						+= 0.05f;
			}

			m_pSpriteData.transform.localScale			= Vector3.one;
			m_pSpriteData.alpha							= 1.0f;
			m_bRobotAni									= false;
		}

	}

}
