/*
 * Plays one looping background track at a time on the AudioSource of the same object, choosing the
 * clip from the eBGMList value. PlayBGM(eBGMName) reads the "Sound_BGM" preference and passes
 * either the requested track or eBGM_None to Play. Play loads and starts a clip only when the
 * track differs from m_NowPlayBGM. m_PlayBGM keeps the last request so that RefreshBGM can apply
 * it again. m_bFadeOut links FadeOutBGM to later play requests.
 */
using UnityEngine;
using System.Collections;

public class BGMManager : MonoBehaviour
{

	public enum eBGMList
	{
		eBGM_Openning = 0,		// 오프닝 BGM.
		eBGM_Lobby,			// 로비 BGM.
		eBGM_Game1,			// 인게임1 BGM.
		eBGM_Game2,			// 인게임2 BGM.
		eBGM_Boss,
		eBGM_None,			// BGM 없음.
		eBGM_Change,		// BGM 변경.
	}

	private AudioClip		m_BGMClip;					// BGM 클립.
	private AudioSource		m_BGMSource;				// BGM 사운드.

	public  eBGMList		m_PlayBGM = eBGMList.eBGM_None;
	public	eBGMList		m_NowPlayBGM = eBGMList.eBGM_None;
	/// <summary>
	/// Set by FadeOutBGM and cleared by PlayBGM(eBGMName), so a new track request ends any fade
	/// that is still running.
	/// </summary>
	private bool			m_bFadeOut = false;

	// 배경음악 Fadeout.	
	public void FadeOutBGM()
	{
		m_bFadeOut = true;
		StartCoroutine( FadeOut() );
	}
	
	IEnumerator FadeOut()
	{
		// Starts at 0.5, the volume that Play sets, and drops by 0.05 every 0.03 seconds, so the
		// fade takes about ten steps.
		float fSound = 0.5f;
		
		while( m_bFadeOut ) {
			fSound -= 0.05f;
			m_BGMSource.volume = fSound;
			
			if( fSound <= 0 )
				break;
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.03f) );
		}
		
		m_bFadeOut = false;
	}

	public void RefreshBGM()
	{
		PlayBGM( m_PlayBGM );
	}

	
	public void PlayBGM()
	{
		if( this.m_BGMSource == null ) {
			this.m_BGMSource = this.GetComponent<AudioSource>();;
			if( this.m_BGMSource == null )
				return;
		}
		this.m_BGMSource.Play();
	}

	public void StopBGM()
	{
		if( this.m_BGMSource == null ) {
			this.m_BGMSource = this.GetComponent<AudioSource>();;
			if( this.m_BGMSource == null )
				return;
		}
		this.m_BGMSource.Stop();
	}
		 
	// BGM을 골라서 호출. eBGM_Change는 사용 금지.
	public void PlayBGM( eBGMList eBGMName )
	{
		m_bFadeOut = false;

		if( this.m_BGMSource == null ) {
			this.m_BGMSource = this.GetComponent<AudioSource>();;
			if( this.m_BGMSource == null )
				return;
		}
		
		// Info.InitGame is called when the preference has never been stored.
		if( !PlayerPrefs.HasKey("Sound_BGM") )
			Info.InitGame();

		// Only a stored value of 1 plays the request. Any other value stops the source through
		// eBGM_None, while m_PlayBGM still records the request for RefreshBGM.
		if( PlayerPrefs.GetInt("Sound_BGM") == 1 )
			Play( eBGMName );
		else
			Play( eBGMList.eBGM_None );


		this.m_PlayBGM = eBGMName;
	}
	
	// BGM을 골라서 호출. eBGM_Change는 사용 금지.
	private void Play( eBGMList eBGMName )
	{
		// Asking again for the track that is already playing returns here, so it is not restarted
		// and its volume is left as it is.
		if( eBGMName == m_NowPlayBGM )
			return;
		
		m_NowPlayBGM = eBGMName;
		Object pRetObject = null;
		
		switch( eBGMName ) {
		case eBGMList.eBGM_Openning :
			m_BGMClip = Resources.Load("BGM/INTRO_001") as AudioClip;
			break;
			
		case eBGMList.eBGM_Lobby :
			GameManager.Instance.m_pABManager.GetAssetByType("LOBBY_001", "LOBBY_001", typeof(AudioClip), out pRetObject );
			m_BGMClip = (AudioClip)pRetObject;
			break;
			
		case eBGMList.eBGM_Game1 :
			GameManager.Instance.m_pABManager.GetAssetByType("BGM_001", "BGM_001", typeof(AudioClip), out pRetObject );
			m_BGMClip = (AudioClip)pRetObject;
			break;
			
		case eBGMList.eBGM_Game2 :
			GameManager.Instance.m_pABManager.GetAssetByType("BGM_002", "BGM_002", typeof(AudioClip), out pRetObject );
			m_BGMClip = (AudioClip)pRetObject;
			break;
		case eBGMList.eBGM_Boss :
			GameManager.Instance.m_pABManager.GetAssetByType("BGM_Boss", "BGM_Boss", typeof(AudioClip), out pRetObject );
			m_BGMClip = (AudioClip)pRetObject;
			break;
			
		case eBGMList.eBGM_None :
			m_BGMClip = null;
			break;
			
		default :
			break;
		}
		
		
		m_BGMSource.clip = m_BGMClip;		// 배경음 음원 설정.
		// eBGM_None, or any lookup that yields null, stops the source. A loaded clip plays looping
		// at volume 0.5.
		if( m_BGMClip == null ) {
			m_BGMSource.Stop();
		}
		else {
			m_BGMSource.volume = 0.5f;
			m_BGMSource.loop = true;			// 배경음 무한 반복.
			m_BGMSource.Play();
		}
	}
}
