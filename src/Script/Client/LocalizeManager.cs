/*
 * Loads the current language's game font from Resources and puts it on the UILabels under a given
 * root, remembering each label's earlier font so RevertFonts can restore it. RunLocalize finishes
 * on a later frame, so callers wait on GetIsDone. The font it replaces stays in a list until
 * DestroyBeforeItems unloads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 언어별 게임 폰트 : RunLocalize 가 선택된 언어 (StringManager.m_iLocal) 의 폰트를 읽고, SetFont 가 UI 의 라벨에 입힌다.
public class LocalizeManager : MonoBehaviour
{
	bool						m_bIsDone = true;
	int							m_iNowFileNum = 0;
	int							m_iAllFileNum = 0;

	int							m_iLocalizedLanguage = -1;
	Font						m_pGameFont = null;

	List<Font>					m_listBeforeItems = new List<Font>();					// 이전 언어의 폰트
	Dictionary<UILabel, Font>	m_mapOriginalFont = new Dictionary<UILabel, Font>();	// 바꾸기 전 라벨 폰트

	public bool GetIsDone()			{ return m_bIsDone; }
	public int GetNowFileNum()		{ return m_iNowFileNum; }
	public int GetAllFileNum()		{ return m_iAllFileNum; }
	public Font GetGameFont()		{ return m_pGameFont; }

	public float GetProgress()
	{
		if( m_iAllFileNum <= 0 )
			return 1.0f;

		return (float)m_iNowFileNum / m_iAllFileNum;
	}

	public void RunLocalize()
	{
		m_bIsDone = false;
		StartCoroutine( _RunLocalize() );
	}

	IEnumerator _RunLocalize()
	{
		// A negative language falls back to 1, which loads "Font/GameFont_01".
		int iLanguage = StringManager.m_iLocal < 0 ? 1 : StringManager.m_iLocal;

		if( iLanguage != m_iLocalizedLanguage )
		{
			m_iNowFileNum = 0;
			m_iAllFileNum = 1;

			// Labels get their original fonts back before the new font loads, so SetFont has to be
			// called again on each UI root afterwards.
			RevertFonts();
			if( m_pGameFont != null )
			{
				m_listBeforeItems.Add( m_pGameFont );
			}

			m_pGameFont = Resources.Load( string.Format( "Font/GameFont_{0:00}", iLanguage ), typeof( Font ) ) as Font;
			yield return null;

			m_iNowFileNum = 1;
			m_iLocalizedLanguage = iLanguage;
		}

		m_bIsDone = true;
	}

	// pRoot 아래 모든 라벨을 현재 언어의 폰트로
	public void SetFont( GameObject pRoot )
	{
		if( m_pGameFont == null || pRoot == null )
			return;

		foreach( UILabel pLabel in pRoot.GetComponentsInChildren<UILabel>( true ) )
		{
			// Labels that already use the game font are skipped, and only the first font recorded
			// for a label is kept, so repeated SetFont calls never overwrite the original.
			if( pLabel.trueTypeFont == m_pGameFont )
				continue;

			if( !m_mapOriginalFont.ContainsKey( pLabel ) )
				m_mapOriginalFont.Add( pLabel, pLabel.trueTypeFont );

			pLabel.trueTypeFont = m_pGameFont;
		}
	}

	// 바꾼 라벨들을 원래 폰트로
	public void RevertFonts()
	{
		foreach( KeyValuePair<UILabel, Font> pPair in m_mapOriginalFont )
		{
			if( pPair.Key != null )
				pPair.Key.trueTypeFont = pPair.Value;
		}
		m_mapOriginalFont.Clear();
	}

	// 이전 언어의 폰트 제거
	public void DestroyBeforeItems()
	{
		foreach( Font pFont in m_listBeforeItems )
		{
			// A listed font that is the same object as the current one is kept, as can happen
			// after switching away from a language and back.
			if( pFont != null && pFont != m_pGameFont )
				Resources.UnloadAsset( pFont );
		}
		m_listBeforeItems.Clear();
	}
}
