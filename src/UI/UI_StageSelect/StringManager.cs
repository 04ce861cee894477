/*
 * Loads localized strings into one static dictionary per language slot, keyed by integer string
 * ID. The tables are filled lazily by Initialize on the first lookup. CheckPatchData can later
 * overwrite entries with packs taken from an asset bundle. Every lookup resolves a slot from
 * m_iLocal or an explicit argument, and returns a "Text Invalid (n)." placeholder when the ID is
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by language slot, from 0 to DevelopInfo.GetNumLanguage() - 1.
	/// </summary>
	static Dictionary<int, string>[] m_mapGameString;
	static bool m_bInitialize = false;
	
	// 언어 번호 : ES, BR 는 공지를 EN 으로 받는다
	public enum LocalDef
	{
		/// <summary>
		/// These numbers are values of m_iLocal, not positions in the table array.
		/// </summary>
		EN = 1,
		ES = 5,
		BR = 6,
	}

	/// <summary>
	/// Current language. A negative value falls back to slot 1, and 99 maps to the last slot when
	/// m_bKakao is set.
	/// </summary>
	public static int m_iLocal = -1;
	/// <summary>
	/// Shared scratch value that every lookup overwrites with the slot it resolved.
	/// </summary>
	static int m_iLocalBase = -1;
	
	public StringManager( ) {}
	
	static void Initialize()
	{
		int iLocalSize = DevelopInfo.GetNumLanguage();
		m_mapGameString = new Dictionary<int, string>[iLocalSize];

		if( DevelopInfo.m_bTextAssetReadLog ){	
			Debug.LogError( "StringManager Read Text" );
		}

		GameObject newObj = new GameObject( "TempObj" );
		// TextParser is a MonoBehaviour, so it needs a temporary GameObject to host it. That
		// object is destroyed after all packs are read.
		TextParser pParser = ( TextParser )newObj.AddComponent("TextParser");

		TextAsset[] StringFileArray = new TextAsset[iLocalSize];

		for( int i = 0 ; i < DevelopInfo.GetNumLanguage() ; ++i )
		{
			int tmpLocalStringCount = i;

			//카카오
			if( DevelopInfo.m_bKakao && tmpLocalStringCount == DevelopInfo.GetNumLanguage() - 1)
			{
				tmpLocalStringCount = 99;
			}

			// The {0:00} format pads the number to two digits, so 1 gives "Text/LangaugePack_01".
			StringFileArray[i] = Resources.Load( string.Format("Text/LangaugePack_{0:00}", tmpLocalStringCount), typeof( TextAsset ) ) as TextAsset;
		
			if( m_mapGameString[i] == null )
			{
				m_mapGameString[i] = new Dictionary<int, string>();
			}
			else
			{
				m_mapGameString[i].Clear();
			}

			InitTextData( pParser, StringFileArray[i], m_mapGameString[i] );
		}

		m_bInitialize = true;
		Object.Destroy( newObj );
	}

	/// <summary>
	/// Skips the header line, then reads tab-separated ID and text pairs until the parser reports
	/// EOF. On a duplicate ID the first text is kept and the clash is logged.
	/// </summary>
	static void InitTextData( TextParser pParser, TextAsset StringFile, Dictionary<int, string> mapGameString )
	{
		pParser.SetString( StringFile.text );
		pParser.JumpLine();
		
		int iIndex = pParser.ReadBlockInt();
		string inputString = pParser.ReadBlockString();

		while( !pParser.EOF )
		{
            if( mapGameString.ContainsKey( iIndex ) )
			{
				Debug.LogError( "글자 겹침 .... " + iIndex + " - " + inputString );
			}
			else
			{
				mapGameString.Add( iIndex, inputString );
			}
	
			iIndex = pParser.ReadBlockInt();
			inputString = pParser.ReadBlockString();
		}
	}


	/// <summary>
	/// Does not call Initialize itself, so m_mapGameString must already be filled or the indexing
	/// below fails. Packs that are missing from the bundle are skipped.
	/// </summary>
	public static void CheckPatchData()
	{
		TextAsset tempTextAsset = new TextAsset();
		UnityEngine.Object tempObject = new UnityEngine.Object();

		GameObject newObj = new GameObject( "TempObj" );
		TextParser pParser = ( TextParser )newObj.AddComponent("TextParser");

		for( int i = 0 ; i < DevelopInfo.GetNumLanguage() ; ++i )
		{
			int tmpLocalStringCount = i;

			//카카오
			if( DevelopInfo.m_bKakao && tmpLocalStringCount == DevelopInfo.GetNumLanguage() - 1)
			{
				tmpLocalStringCount = 99;
			}
			
			if( GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), string.Format("LangaugePack_{0:00}", tmpLocalStringCount) , tempTextAsset.GetType(), out tempObject  ) )
			{
                tempTextAsset = tempObject as TextAsset;

                pParser.SetString(tempTextAsset.text);
				pParser.JumpLine();
				
				int iIndex = pParser.ReadBlockInt();
				string inputString = pParser.ReadBlockString();
				
				while( !pParser.EOF )
				{
					// A patched entry replaces any existing text for the same ID.
					if( m_mapGameString[i].ContainsKey( iIndex ) )
					{
						m_mapGameString[i].Remove( iIndex );
					}

					m_mapGameString[i].Add( iIndex, inputString );

					iIndex = pParser.ReadBlockInt();
					inputString = pParser.ReadBlockString();
				}
			}
		}

		Object.Destroy( newObj );
	}
	
	
	/// <summary>
	/// A negative iSelectLocal means "use m_iLocal". Any other value picks that slot directly.
	/// </summary>
	public static string GetGameString( int iStringIndex, int iSelectLocal = -1 )
	{
		if( !m_bInitialize )
		{
			Initialize();
		}

		if( iSelectLocal < 0 )
		{
			m_iLocalBase = m_iLocal;
		}
		else
		{
			m_iLocalBase = iSelectLocal;
		}

		if( m_iLocalBase < 0 )
		{
			// Falls back to slot 1 when no language has been chosen.
			m_iLocalBase = 1; //한국어(?)
		}
		else if( DevelopInfo.m_bKakao && m_iLocalBase == 99 )
		{
			m_iLocalBase = DevelopInfo.GetNumLanguage() - 1; //마지막 번호는 카카오
		}
		
		if( m_mapGameString[m_iLocalBase].ContainsKey( iStringIndex ) )
		{
            return m_mapGameString[m_iLocalBase][ iStringIndex ];
		}
		return string.Format("Text Invalid ({0}).", iStringIndex.ToString());
	}
	
	
	/// <summary>
	/// Returns the text before the first newline. Text with no newline gives "No new Line (n)."
	/// rather than the whole string.
	/// </summary>
	public static string GetGameStringTitle( int iStringIndex )
	{
		if( !m_bInitialize )
		{
			Initialize();
		}
		
		m_iLocalBase = m_iLocal;
		
		if( m_iLocalBase < 0 )
		{
			m_iLocalBase = 1; //한국어(?)
		}
		else if( DevelopInfo.m_bKakao && m_iLocalBase == 99 )
		{
			m_iLocalBase = DevelopInfo.GetNumLanguage() - 1; //마지막 번호는 카카오
		}

		if( !m_mapGameString[m_iLocalBase].ContainsKey( iStringIndex ) )
		{
			return string.Format("Text Invalid ({0}).", iStringIndex.ToString());
		}
		
		string strResult = m_mapGameString[m_iLocalBase][ iStringIndex ];
		
		for( int i = 0 ; i < strResult.Length ; ++i )
		{
			if( strResult[i] == '\n' )
			{
				return strResult.Substring( 0, i );
			}
		}
		
		return string.Format( "No new Line ({0}).", iStringIndex.ToString() );
	}
	
	public static string GetGameStringContents( int iStringIndex )
	{
		if( !m_bInitialize )
		{
			Initialize();
		}
		
		m_iLocalBase = m_iLocal;
		
		if( m_iLocalBase < 0 )
		{
			m_iLocalBase = 1; //한국어(?)
		}
		else if( DevelopInfo.m_bKakao && m_iLocalBase == 99 )
		{
			m_iLocalBase = DevelopInfo.GetNumLanguage() - 1; //마지막 번호는 카카오
		}
		
		Debug.Log( iStringIndex );

		if( !m_mapGameString[m_iLocalBase].ContainsKey( iStringIndex ) )
		{
			return string.Format("Text Invalid ({0}).", iStringIndex.ToString());
		}
		
		string strResult = m_mapGameString[m_iLocalBase][ iStringIndex ];
		
		string strTitle = GetGameStringTitle( iStringIndex );
		
		// For the text "Title\nBody", the title length is 5, so Substring(5) returns "\nBody" with
		// the newline at its front.
		return strResult.IndexOf( '\n' ) < 0 ? strResult : strResult.Substring( strTitle.Length );
	}
	
	/// <summary>
	/// Counts how many IDs exist in a block of 100 derived from iContextIndex. iSubContextIndex is
	/// set to the block start plus 1.
	/// </summary>
	public static int GetSubStringCount( int iContextIndex, out int iSubContextIndex )
	{
		if( !m_bInitialize )
		{
			Initialize();
		}
		
		int iCheckCount = 0;
		
		// Counts the nonzero digits at the ten-thousands, thousands and hundreds places, stopping
		// at the first zero. For 12003 the digits are 1 and 2, then 0, so the count is 2.
		for( int i = 10000 ; i >= 100 ; i /= 10 )
		{
			if( iContextIndex / i % 10 == 0 )
			{
				break;
			}
			
			iCheckCount++;
		}

		// With all three digits nonzero, nothing is searched and both results are 0.
		if( iCheckCount >= 3 )
		{
			iSubContextIndex = 0;
			return 0;
		}

		int iFindIndexBase = 10000;
		if( iCheckCount == 1 )
		{
			iFindIndexBase = 1000;
		}
		else if( iCheckCount == 2 )
		{
			iFindIndexBase = 100;
		}
	
		// For 12003 the base is 100, so 120 + 3 = 123, and the block starts at 12300. That gives
		// iSubContextIndex 12301, and IDs 12300 to 12399 are counted.
		int iFindBaseCount = iContextIndex / iFindIndexBase + iContextIndex % 10;
		int iFindBaseIndex = iFindBaseCount * iFindIndexBase;
		
		iSubContextIndex = iFindBaseIndex + 1;

		int iResultCount = 0;

		m_iLocalBase = m_iLocal;
		
		if( m_iLocalBase < 0 )
		{
			m_iLocalBase = 1; //한국어(?)
		}
		else if( DevelopInfo.m_bKakao && m_iLocalBase == 99 )
		{
			m_iLocalBase = DevelopInfo.GetNumLanguage() - 1; //마지막 번호는 카카오
		}

		for( int i = 0 ; i < 100 ; ++i )
		{
			if( m_mapGameString[m_iLocalBase].ContainsKey( iFindBaseIndex + i ) )
			{
				iResultCount++;
			}
		}
		
		return iResultCount;
	}
}
