/*
 * Keeps three lists of timed events: skill-up, gacha and gem stone. Each list is saved as a
 * tab-separated text file under the persistent data path and read back through a TextParser
 * component on the same GameObject. Each Save method writes the matching static last-input tick as
 * the file's first line and then stores that tick in PlayerPrefs; each Load method skips that line
 * and rebuilds the list from the rows below it. The static Get, Set and Compare helpers read and
 * write those PlayerPrefs ticks, so a caller can check whether a server tick matches the one saved
 * with the cached list. Initialize only sets a flag and is called at the start of every save and
 * load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class Info_Event_Manager : MonoBehaviour 
{
	/// <summary>
	/// Read only by Initialize, which sets it on the first call and returns early on every later
	/// call.
	/// </summary>
	private bool m_bIsInit;

	//날짜 데이터
	public List< _TSkillUpEvent > m_listSkillUpEventList = new List<_TSkillUpEvent>();
	public List< _TGachaEvent > m_listGachaEventList = new List<_TGachaEvent>();
	public List< _TGemStoneEvent > m_listGemStoneEventList = new List<_TGemStoneEvent>();
	//날짜 데이터의 마지막 요청 Tick
	public static long m_lSkillUpEventLastInput;
	public static long m_lGachaEventListLastInput;
	public static long m_lGemStoneEventLastInput;

	public void Initialize()
	{
		if( true == m_bIsInit )
		{
			return;
		}

		m_bIsInit = true;
	}

	public static void SetLastSkillUpEventGetTime(long lTick)
	{
		PlayerPrefs.SetString( "LastSkillUpEventGetTime", lTick.ToString() ); 
	}

	/// <summary>
	/// A missing key is first seeded with "0" so later reads find it; a stored value that does not
	/// parse as a long also yields 0.
	/// </summary>
	public static long GetLastSkillUpEventGetTime()
	{
		if( !PlayerPrefs.HasKey("LastSkillUpEventGetTime") )
		{
			PlayerPrefs.SetString( "LastSkillUpEventGetTime", "0" ); 
		}
		
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastSkillUpEventGetTime" ), out lTick ) == false)
		{
			return 0;
		}
		
		return lTick;
	}

	/// <summary>
	/// True only when the stored value parses and equals lServerTick exactly; an unset or malformed
	/// key gives false, because this method does not seed the key the way
	/// GetLastSkillUpEventGetTime does.
	/// </summary>
	public static bool CompareLastSkillUpEventGetTime(long lServerTick)
	{
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastSkillUpEventGetTime" ), out lTick ) == false)
		{
			return false;
		}

		if (lTick != lServerTick)
			return false;

		return true;
	}

	public void SaveSkillUpEventListData()
	{
		Initialize();		
		// File layout: the first line is m_lSkillUpEventLastInput, then one line per event with
		// start ticks, end ticks and bonus percent separated by tabs, so a row "100\t200\t15"
		// loads back as start tick 100, end tick 200 and bonus 15.
		string strFileName = Application.persistentDataPath + "/Event_3";
		
		StringBuilder sbWriteData = new StringBuilder();
		
		sbWriteData.AppendLine( string.Format( "{0}", m_lSkillUpEventLastInput ) );
		foreach( _TSkillUpEvent tEvent in m_listSkillUpEventList )
		{
			sbWriteData.AppendFormat( "{0}\t{1}\t{2}", tEvent.m_pDateTime_Start.Ticks, tEvent.m_pDateTime_End.Ticks, tEvent.m_iBonusPer );
			sbWriteData.AppendLine();			
		}
		
		// File.CreateText replaces any existing file, so the cache holds only the list as it stood
		// at this save.
		StreamWriter Writer = File.CreateText( strFileName );
		Writer.Write( sbWriteData.ToString() );
		Writer.Close();

		// Runs after the write, so PlayerPrefs records the tick only once the file has been
		// written.
		Info_Event_Manager.SetLastSkillUpEventGetTime( m_lSkillUpEventLastInput );
	}

	public void LoadSkillUpEventListData()
	{
		Initialize();

		// Cleared before the existence check, so a missing file leaves the list empty rather than
		// holding earlier entries.
		m_listSkillUpEventList.Clear();
		
		string strFileName = Application.persistentDataPath + "/Event_3";
		
		if (File.Exists(strFileName))
		{
			// Reuses a TextParser already on this GameObject or adds one; the gacha and gem stone
			// loaders share the same component.
			TextParser pTextParser = base.gameObject.GetComponent<TextParser>();
			if( pTextParser == null )			
			{
				pTextParser = base.gameObject.AddComponent<TextParser>();
			}
			
			// Any exception while reading or parsing is swallowed; rows already appended before
			// the failure stay in the list.
			try
			{
				using( StreamReader Reader = new StreamReader(strFileName) )		
				{
					pTextParser.SetString( Reader.ReadToEnd() );
					// Skips the header line that holds the saved last-input tick.
					pTextParser.JumpLine();

					//List에 데이터 넣기
					_TSkillUpEvent tEvent = new _TSkillUpEvent();

					// Reads one record ahead: each pass appends the record read on the previous
					// pass and then reads the next one, and the loop ends as soon as the parser
					// reports EOF after a read.
					tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
					tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );
					tEvent.m_iBonusPer = pTextParser.ReadBlockInt();					
					while( !pTextParser.EOF )					
					{
						m_listSkillUpEventList.Add( tEvent );	
						
						tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
						tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );
						tEvent.m_iBonusPer = pTextParser.ReadBlockInt();						
					}
				}
			}
			catch( Exception )
			{
			}
		}		
	}

	public static void SetLastGachaEventGetTime(long lTick)
	{
		PlayerPrefs.SetString( "LastGachaEventGetTime", lTick.ToString() ); 
	}
	
	public static long GetLastGachaEventGetTime()
	{
		if( !PlayerPrefs.HasKey("LastGachaEventGetTime") )
		{
			PlayerPrefs.SetString( "LastGachaEventGetTime", "0" ); 
		}
		
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastGachaEventGetTime" ), out lTick ) == false)
		{
			return 0;
		}
		
		return lTick;
	}
	
	public static bool CompareLastGachaEventGetTime(long lServerTick)
	{
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastGachaEventGetTime" ), out lTick ) == false)
		{
			return false;
		}
		
		if (lTick != lServerTick)
			return false;
		
		return true;
	}

	public void SaveGachaEventListData()
	{
		Initialize();		
		string strFileName = Application.persistentDataPath + "/Event_4";
		
		StringBuilder sbWriteData = new StringBuilder();
		
		sbWriteData.AppendLine( string.Format( "{0}", m_lGachaEventListLastInput ) );
		foreach( _TGachaEvent tEvent in m_listGachaEventList )
		{
			// Row order is gacha type, event type, event subtype, start ticks, end ticks;
			// LoadGachaEventListData reads the fields back in exactly this order.
			sbWriteData.AppendFormat( "{0}\t{1}\t{2}\t{3}\t{4}", tEvent.m_iGachaType, tEvent.m_iEventType, tEvent.m_iEventSubType, tEvent.m_pDateTime_Start.Ticks, tEvent.m_pDateTime_End.Ticks );
			sbWriteData.AppendLine();			
		}
		
		StreamWriter Writer = File.CreateText( strFileName );
		Writer.Write( sbWriteData.ToString() );
		Writer.Close();
		
		Info_Event_Manager.SetLastGachaEventGetTime( m_lGachaEventListLastInput );
	}
	
	public void LoadGachaEventListData()
	{
		Initialize();
		
		m_listGachaEventList.Clear();
		
		string strFileName = Application.persistentDataPath + "/Event_4";
		
		if (File.Exists(strFileName))
		{
			TextParser pTextParser = base.gameObject.GetComponent<TextParser>();
			if( pTextParser == null )			
			{
				pTextParser = base.gameObject.AddComponent<TextParser>();
			}
			
			try
			{
				using( StreamReader Reader = new StreamReader(strFileName) )		
				{
					pTextParser.SetString( Reader.ReadToEnd() );
					// Skips the header line that holds the saved last-input tick, as in the
					// skill-up loader.
					pTextParser.JumpLine();
					
					//List에 데이터 넣기
					_TGachaEvent tEvent = new _TGachaEvent();
					
					tEvent.m_iGachaType = pTextParser.ReadBlockInt();	
					tEvent.m_iEventType = pTextParser.ReadBlockInt();	
					tEvent.m_iEventSubType = pTextParser.ReadBlockInt();	
					tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
					tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );
					while( !pTextParser.EOF )					
					{
						m_listGachaEventList.Add( tEvent );	
						
						tEvent.m_iGachaType = pTextParser.ReadBlockInt();	
						tEvent.m_iEventType = pTextParser.ReadBlockInt();	
						tEvent.m_iEventSubType = pTextParser.ReadBlockInt();	
						tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
						tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );
					}
				}
			}
			catch( Exception )
			{
			}
		}		
	}

	public static void SetLastGemStoneEventGetTime(long lTick)
	{
		PlayerPrefs.SetString( "LastGemStoneEventGetTime", lTick.ToString() ); 
	}

	public static long GetLastGemStoneEventGetTime()
	{
		if( !PlayerPrefs.HasKey("LastGemStoneEventGetTime") )
		{
			PlayerPrefs.SetString( "LastGemStoneEventGetTime", "0" ); 
		}
		
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastGemStoneEventGetTime" ), out lTick ) == false)
		{
			return 0;
		}
		
		return lTick;
	}

	public static bool CompareLastGemStoneEventGetTime(long lServerTick)
	{
		long lTick = 0;
		if( long.TryParse( PlayerPrefs.GetString( "LastGemStoneEventGetTime" ), out lTick ) == false)
		{
			return false;
		}

		if (lTick != lServerTick)
			return false;

		return true;
	}

	public void SaveGemStoneEventListData()
	{
		Initialize();		
		string strFileName = Application.persistentDataPath + "/Event_5";
		
		StringBuilder sbWriteData = new StringBuilder();
		
		sbWriteData.AppendLine( string.Format( "{0}", m_lGemStoneEventLastInput ) );
		foreach( _TGemStoneEvent tEvent in m_listGemStoneEventList )
		{
			// Each gem stone row holds start and end ticks followed by every entry of m_iBonusVal;
			// the loader reads back exactly six bonus values per row, so the array length and that
			// count have to agree.
			sbWriteData.AppendFormat( "{0}\t{1}", tEvent.m_pDateTime_Start.Ticks, tEvent.m_pDateTime_End.Ticks );
			
			for(int i = 0; i < tEvent.m_iBonusVal.Length; i ++)
				sbWriteData.AppendFormat( "\t{0}", tEvent.m_iBonusVal[ i ] );
			sbWriteData.AppendLine();			
		}
		
		StreamWriter Writer = File.CreateText( strFileName );
		Writer.Write( sbWriteData.ToString() );
		Writer.Close();
		
		Info_Event_Manager.SetLastGemStoneEventGetTime( m_lGemStoneEventLastInput );
	}
	
	public void LoadGemStoneEventListData()
	{
		Initialize();
		
		m_listGemStoneEventList.Clear();
		
		string strFileName = Application.persistentDataPath + "/Event_5";
		
		if (File.Exists(strFileName))
		{
			TextParser pTextParser = base.gameObject.GetComponent<TextParser>();
			if( pTextParser == null )			
			{
				pTextParser = base.gameObject.AddComponent<TextParser>();
			}
			
			try
			{
				using( StreamReader Reader = new StreamReader(strFileName) )		
				{
					pTextParser.SetString( Reader.ReadToEnd() );
					pTextParser.JumpLine();
					
					//List에 데이터 넣기
					_TGemStoneEvent tEvent = new _TGemStoneEvent();
					// Scratch buffer that is refilled for every row and handed to SetBonusVal.
					int[] arrBuffVal = new int[6];
					
					
					tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
					tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );

					for(int i = 0; i < 6; i ++)
						arrBuffVal[ i ] = pTextParser.ReadBlockInt();
					
					tEvent.SetBonusVal( arrBuffVal );
					while( !pTextParser.EOF )					
					{
						m_listGemStoneEventList.Add( tEvent );	
						
						tEvent.m_pDateTime_Start = new DateTime( pTextParser.ReadBlockLong() );
						tEvent.m_pDateTime_End = new DateTime( pTextParser.ReadBlockLong() );

						for(int i = 0; i < 6; i ++)
							arrBuffVal[ i ] = pTextParser.ReadBlockInt();

						tEvent.SetBonusVal( arrBuffVal );
					}
				}
			}
			catch( Exception )
			{
			}
		}		
	}
}
