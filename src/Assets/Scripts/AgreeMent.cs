/*
 * Drives an agreement panel with four entries and two checkboxes. Start runs Initialize once to
 * cache the child transforms, labels and sprites, then SetButton lays out the entries for the
 * current m_iLocal. OnChildClick routes each click by child name: Show buttons open pages,
 * CheckClick buttons toggle m_bIsChecked, and Sprite_Agree sets m_bIsReadAll and records the
 * agreement through RUtil. In checkbox mode (DevelopInfo.m_bKakao or m_iLocal 0), Sprite_Agree
 * does this only once both boxes are ticked.
 */
using UnityEngine;

public class AgreeMent : OnClick_Parent {

	public bool m_bIsReadAll;

	private bool m_bIsInit;
	private Transform[] m_Transform_Agreement = new Transform[4];
	private Transform[] m_pTransform_CheckBox = new Transform[2];
	private UILabel[] m_pLabel_Check = new UILabel[2];
	private	UISprite[] m_pSprite_Check = new UISprite[2];
	private bool[] m_bIsChecked = new bool[2];

	void Start () {
		Initialize();
	}
	
	private void Initialize() {
		if( m_bIsInit ) return;
		m_bIsInit = true;

		// Agreement children are named from 1 (Agreement_1 to Agreement_4), while the checkbox
		// children below are named from 0, so index i maps to Agreement_{i+1}.
		for( int i = 0 ; i < 4 ; i++ ) {
			m_Transform_Agreement[i] = transform.Find( string.Format( "Agreement_{0}", i + 1 ) );
		}

		for( int i = 0 ; i < 2 ; i++ ) {
			m_pTransform_CheckBox[i] = transform.Find( string.Format( "CheckBox_{0}", i ) );
			m_pLabel_Check[i] = m_pTransform_CheckBox[i].Find( string.Format( "Label_Check_{0}", i ) ).GetComponent<UILabel>();
			m_pSprite_Check[i] = m_pTransform_CheckBox[i].Find( string.Format( "Sprite_Check_{0}", i ) ).GetComponent<UISprite>();
			// Checkboxes are only switched on here in checkbox mode; otherwise their active state
			// is left as the scene set it.
			if( DevelopInfo.m_bKakao || StringManager.m_iLocal == 0 ) {
				m_pTransform_CheckBox[i].gameObject.SetActive( true );
			}

			m_bIsChecked[i] = false;
		}

		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		SetButton();
	}

	private void SetButton() {
		// m_iLocal 2 shows all four entries, with the first two packed at -100 and -180; any other
		// value hides entries 3 and 4 and places the first two lower.
		if( StringManager.m_iLocal == 2 ) {
			m_Transform_Agreement[0].localPosition = new Vector3( 0.0f, -100.0f, 0.0f );
			m_Transform_Agreement[1].localPosition = new Vector3( 0.0f, -180.0f, 0.0f );
			m_Transform_Agreement[2].gameObject.SetActive( true );
			m_Transform_Agreement[3].gameObject.SetActive( true );
		}
		else {
			if( DevelopInfo.m_bKakao || StringManager.m_iLocal == 0 ) {
				m_Transform_Agreement[0].localPosition = new Vector3( 0.0f, -130.0f, 0.0f );
			}
			else {
				m_Transform_Agreement[0].localPosition = new Vector3( 0.0f, -160.0f, 0.0f );
			}
			m_Transform_Agreement[1].localPosition = new Vector3( 0.0f, -280.0f, 0.0f );
			m_Transform_Agreement[2].gameObject.SetActive( false );
			m_Transform_Agreement[3].gameObject.SetActive( false );
		}
	}
	
	public override void OnChildClick (string ObjectName)
	{
		// Layout is reapplied on every click, before the name is matched.
		SetButton();

		if( ObjectName == "Sprite_Show_1" ) {
			if( !DevelopInfo.m_bKakao ) {
				if( StringManager.m_iLocal == 0 ) {
					Application.OpenURL( "http://studio.example/kr/terms_of_service.php" );
				}
				else if( StringManager.m_iLocal == 2 ) {
					Application.OpenURL( "http://mobileweb.publisher.example/agreement/agreement.aspx?goto=zeta" );
				}
				else {
					Application.OpenURL( "http://studio.example/en/terms_of_service.php" );
				}
			}
			else {
				// With the m_bKakao flag set, the same page as for m_iLocal 0 opens whatever
				// m_iLocal is.
				Application.OpenURL( "http://studio.example/kr/terms_of_service.php" );
			}
		}
		else if( ObjectName == "Sprite_Show_2" ) {
			if( !DevelopInfo.m_bKakao ) {
				if( StringManager.m_iLocal == 0 ) {
					Application.OpenURL( "http://studio.example/kr/privacy.php" );
				}
				else if( StringManager.m_iLocal == 2 ) {
					Application.OpenURL( "http://mobileweb.publisher.example/privacypolicy/privacypolicy.aspx?goto=zeta" );
				}
				else {
					Application.OpenURL( "http://studio.example/en/privacy.php" );
				}
			}
			else {
				Application.OpenURL( "http://studio.example/kr/privacy.php" );
			}
		}
		else if( ObjectName == "Sprite_Show_3" ) {
			Application.OpenURL( "http://mobileweb.publisher.example/commercial/commercial.aspx?goto=zeta" );
		}
		else if( ObjectName == "Sprite_Show_4" ) {
			Application.OpenURL( "http://www.publisher.example/home.htmls?pn=guide" );
		}
		else if( ObjectName == "Sprite_Agree" ) {
			if( DevelopInfo.m_bKakao || StringManager.m_iLocal == 0 ) {
				// Returning early leaves m_bIsReadAll false until both boxes are ticked.
				if( !m_bIsChecked[0] || !m_bIsChecked[1] ) {
					return;
				}
			}
			m_bIsReadAll = true;
			RUtil.SetUserAgreement( 2 );
		}
		else if( ObjectName.Contains("Sprite_CheckClick") ) {
			int tmp = -1;
			// The last character picks the box: Sprite_CheckClick1 gives tmp 1, which toggles box
			// 1 and its check sprite; digits 2 to 9 are rejected by the bound below.
			int.TryParse( ObjectName.Substring(ObjectName.Length - 1), out tmp );
			if( tmp != -1 && tmp < 2 ) {
				m_bIsChecked[tmp] = !m_bIsChecked[tmp];
				m_pSprite_Check[tmp].gameObject.SetActive( m_bIsChecked[tmp] );
			}
		}
	}
}
