/*
 * Holds one sound's settings: the text loader reads volume, delay, audio name and bundle name in
 * that order, clears the clip and loop flag, and Set attaches the clip later.
 */
using UnityEngine;

public class _TAudioClip
{
	public AudioClip m_pSound;
	
	public bool m_bIsLoop;
	public bool m_bIsRealTimeLoad;
	public float m_fVolume;
	
	public float m_fDely;
	
	public string m_strBundleName;
	public string m_strAudioName;
	
	public void LoadFromTextParser( TextParser pParser )
	{
		m_pSound			= null;
		m_bIsLoop			= false;
		m_bIsRealTimeLoad	= true;
		m_fVolume			= pParser.ReadBlockFloat();
		m_fDely				= pParser.ReadBlockFloat();		
		m_strAudioName		= pParser.ReadBlockString();
		m_strBundleName		= pParser.ReadBlockString();
	}
	
	public void Set( AudioClip pAudio, bool bIsRealTimeLoad )
	{
		m_pSound			= pAudio;
		m_bIsRealTimeLoad	= bIsRealTimeLoad;
	}
	
	public void SetLoop( bool bIsLoop )
	{
		m_bIsLoop			= bIsLoop;
	}
}
