/*
 * Shows a banner that starts hidden with a locale-picked sprite. Meanwhile _GetTexture fetches an
 * XML, reads its LinkUrl and FileName values, and downloads that image into an added UITexture.
 * m_bProgress turns true once that attempt ends, whether or not it succeeded. Until then OnClick
 * ignores clicks and _ShowBanner waits. m_bIsGetTexture tells both whether the downloaded image
 * and link are available.
 */
using UnityEngine;
using System.Collections;

// 배너.
public class BannerClick : MonoBehaviour {

	private UISprite m_pSprite;
	private UITexture m_pTexture;
	private string m_strLink;
	private bool m_bIsGetTexture = false;
	private bool m_bProgress = false;

	void Awake () {
		m_pSprite = GetComponent<UISprite>();
		m_pSprite.alpha = 0.0f; // 알파0
		string strFormat = "banner03_{0}";
		string local = "kr";
		// With m_bKakao set, the kr sprite is always used; otherwise m_iLocal 0 picks kr, 2 picks
		// jp and any other value picks en.
		if( !DevelopInfo.m_bKakao ) {
			switch( StringManager.m_iLocal )
			{
			case 0:
				local = "kr";
				break;
			case 2:
				local = "jp";
				break;
			default:
				local = "en";
				break;
			}
		}
		m_pSprite.spriteName = string.Format( strFormat, local );

		StartCoroutine( _GetTexture() );
	}

	IEnumerator _GetTexture()
	{
		m_bProgress = false;
		StartCoroutine( RUtil._WaitForSecound(0.01f) );

		WWW www = new WWW ( "http://mobileimg.publisher.example/data/xml/zeta_game_ad_BannerInfo.xml" );
		yield return www;
		while ( !www.isDone )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		if( string.IsNullOrEmpty(www.error) ) {
			string strPattern1 = "<LinkUrl>";
			string strPattern2 = "<FileName>";
			string strLink1 = GetAddress( strPattern1, www );
			string strLink2 = GetAddress( strPattern2, www );

			WWW www1 = new WWW(strLink2);
			
			yield return www1;
			while ( !www1.isDone ) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}

			if( string.IsNullOrEmpty(www1.error) ) {
				// The texture is added hidden and only made visible by _ShowBanner.
				m_pTexture = gameObject.AddComponent<UITexture>();
				m_pTexture.alpha = 0.0f;
				m_pTexture.mainTexture = www1.texture;
				m_pTexture.width = 720;
				m_pTexture.height = 143;
				m_pTexture.depth = 100;

				m_strLink = strLink1;
				m_bIsGetTexture = true;
			}
		}

		m_bProgress = true;
	}

	string GetAddress ( string strPattern, WWW www )
	{
		// Returns the text between the first tag and the next '<'. For <LinkUrl>abc</LinkUrl>, iSP
		// points just past the tag, iLength counts 3 and abc is returned; a missing tag gives an
		// empty string.
		string strLink = string.Empty;
		if( www.text.Contains( strPattern ) ) {
			int iSP = www.text.IndexOf( strPattern, System.StringComparison.OrdinalIgnoreCase ) + strPattern.Length;
			int iLength = 0;
			for( int i = iSP; i < www.text.Length ; i++) {
				if( www.text[i] == '<' ) {
					break;
				}
				iLength++;
			}

			return www.text.Substring( iSP, iLength );
		}

		return string.Empty;
	}

	void OnClick()
	{
		if( m_bProgress == false ) return;
		if( m_bIsGetTexture == false && m_pSprite.spriteName == string.Empty ) return;

		// When there is no downloaded image or Gallavel_ShowPopButton is off, the link comes from
		// game string 9200 instead.
		if( InfoMyChar.Gallavel_ShowPopButton && m_bIsGetTexture ) {
			Application.OpenURL( m_strLink );
		}
		else {
			Application.OpenURL( StringManager.GetGameString(9200, -1) );
		}
	}

	public void ShowBanner()
	{
		StartCoroutine( _ShowBanner() );
	}

	IEnumerator _ShowBanner()
	{
		while( m_bProgress == false )
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		if( InfoMyChar.Gallavel_ShowPopButton ) {
			if( m_bIsGetTexture ) {
				m_pSprite.spriteName = string.Empty;
				m_pSprite.alpha = 1.0f;
				m_pTexture.alpha = 1.0f;
			}
			else {
				m_pSprite.alpha = 1.0f;
			}
		}
		else if( InfoMyChar.GetDirectTapAvailable() && StringManager.m_iLocal != 2 ) { // Tap 일 경우
			// This branch keeps the banner hidden and hands display to the AppManager's direct
			// tap; m_iLocal 2 never takes it.
			m_pSprite.alpha = 0.0f;
			GameManager.Instance.m_pAppManager.ShowDirectTap( true );
		}
		else {
			m_pSprite.alpha = 1.0f;
		}
	}
}
