/*
 * Keeps a table of robots keyed by robot index, each with an open state, and stores it as a
 * tab-separated text file under the persistent data path. Almost every public method first calls
 * Initialize, which on first use either builds an all-zero table in memory or loads the file. A
 * robot's state rises from 0 to 1 when it is met and to 2 when it is owned. Meetings can be
 * queued, then applied together with a single save.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class RobotBookManager : MonoBehaviour 
{
	private bool	m_bIsInit;

	public Dictionary< int, _TRobotBook > m_pMapRobotBookTable	= new Dictionary< int, _TRobotBook >();
	public List< int >	m_pListRobotMeetStack					= new List< int >();
	
	private string		m_strFullPath			= string.Empty;
	
	private void		Initialize()
	{
		if (m_bIsInit) return;
		
		// The flag is raised before the path is set and the table is built, so the Initialize
		// calls inside create, load and save return at once instead of recursing.
		m_bIsInit = true;
		m_strFullPath = Application.persistentDataPath + "/RobotBook";
		
		if (!File.Exists(m_strFullPath))
		{
			// This only builds the table in memory; the file is first written by a later save.
			CreateEmptyRobotBook();
		}
		else
		{
			LoadRobotBook();
		}
	}

	private void		CreateEmptyRobotBook()
	{
		Initialize();
		
		m_pMapRobotBookTable.Clear();
		
		_TRobotBook pInfo		= new _TRobotBook();
		// Indices run from 1 through GetLastMonsterIndex inclusive, and each starts at state 0.
		for (int i = 1; i < DevelopInfo.GetLastMonsterIndex() + 1 ; ++i)
		{
			pInfo.m_iIndex		= i;
			pInfo.m_iOpenState	= 0;
			
			m_pMapRobotBookTable.Add( pInfo.m_iIndex, pInfo );
		}
	}

	private void		SaveRobotBook()
	{
		Initialize();
		
		StringBuilder	pBuilder 	= new StringBuilder();
		foreach( int iKeyValue in m_pMapRobotBookTable.Keys )
		{
			int iOpenState			= m_pMapRobotBookTable[iKeyValue].m_iOpenState;
			
			pBuilder.AppendFormat("{0}\t{1}", iKeyValue, iOpenState);	
			pBuilder.AppendLine();
		}
		
		// CreateText replaces the whole file, and each line holds an index, a tab and a state.
		StreamWriter file = File.CreateText(m_strFullPath);
		file.Write(pBuilder.ToString());
		file.Close();
	}
	
	private bool		LoadRobotBook()
	{
		Initialize();
		
		m_pMapRobotBookTable.Clear();
		_TRobotBook pInfo		= new _TRobotBook();
		
		bool bIsSuccess			= true;
		try
		{
			using( StreamReader inputFile = new StreamReader( m_strFullPath ) )
			{
				string strBuffer = string.Empty;
				while( (strBuffer = inputFile.ReadLine()) != null )
				{
					// A line with no tab gives -1 here, so Substring throws and the catch makes
					// the load return false.
					int iSeperatePoint	= strBuffer.IndexOf('\t');
		    	    
					int tempValue		= 0;
					int iOpenState		= 0;
					if (Int32.TryParse(strBuffer.Substring(0, iSeperatePoint), out tempValue))		// Index
					{
						pInfo.m_iIndex	= tempValue;
					}

					if (Int32.TryParse(strBuffer.Substring(iSeperatePoint+1), out iOpenState))		// 등장, 획득
					{
						pInfo.m_iOpenState = iOpenState;
					}
					
					// Lines whose index fails to parse or parses as 0 are skipped.
					if (tempValue != 0)
					{
						m_pMapRobotBookTable.Add( pInfo.m_iIndex, pInfo );
					}
				}
			}
		}
		catch (Exception)
		{
			bIsSuccess =	false;
		}
		
		// 0427 : RobotCount가 변경되서 세이브파일의 캐릭터가 부족한 경우 하나하나 안으로 추가 제작.
		if (bIsSuccess)
		{
			// This pads the table when more robots exist than the file holds: a file with indices
			// 1 to 40 and a last index of 45 gains 41 to 45 at state 0, and the file is then
			// rewritten.
			if (m_pMapRobotBookTable.Count < DevelopInfo.GetLastMonsterIndex())
			{
				for (int i = m_pMapRobotBookTable.Count + 1; i <= DevelopInfo.GetLastMonsterIndex(); i++)
				{
					_TRobotBook pTemp	= new _TRobotBook();
					pTemp.m_iIndex		= i;
					pTemp.m_iOpenState	= 0;
					
					m_pMapRobotBookTable.Add( pTemp.m_iIndex, pTemp );
				}
				
				SaveFile();
			}
		}
		return bIsSuccess;
	}
	
	public void			SaveFile()
	{
		Initialize();
		SaveRobotBook();
	}
	
	public void			ResetRobotBook()
	{
		CreateEmptyRobotBook();
		SaveFile();
	}
	
	public void			SaveRobotMeetStack()
	{
		Initialize();
		// Each queued index is applied as met, then the queue is cleared and the file is written
		// once.
		foreach (int iId in m_pListRobotMeetStack)
		{
			SetRobotMeet(iId);
		}
		
		m_pListRobotMeetStack.Clear();
		SaveRobotBook();
	}
	
	public void			AddRobotMeetStack(int iIndex)
	{
		Initialize();
		m_pListRobotMeetStack.Add(iIndex);
	}
	
	public void			SetRobotMeet(int iIndex)
	{
		Initialize();
		if (m_pMapRobotBookTable.ContainsKey(iIndex))
		{
			_TRobotBook pRobotInfo 		= m_pMapRobotBookTable[iIndex];
			// A robot that is already owned keeps state 2, so meeting it never lowers its state.
			if (pRobotInfo.m_iOpenState < 2)
			{
				pRobotInfo.m_iOpenState	= 1;
				m_pMapRobotBookTable.Remove(iIndex);
				m_pMapRobotBookTable.Add(iIndex, pRobotInfo);
			}
		}
	}
		
	public void			SetRobotHave(int iIndex)
	{
		Initialize();
		if (m_pMapRobotBookTable.ContainsKey(iIndex))
		{
			_TRobotBook pRobotInfo 		= m_pMapRobotBookTable[iIndex];
			pRobotInfo.m_iOpenState		= 2;
			m_pMapRobotBookTable.Remove(iIndex);
			m_pMapRobotBookTable.Add(iIndex, pRobotInfo);
		}
	}
	
	public int 			GetRobotBookOpenState(int iIndex)
	{
		Initialize();
		if (m_pMapRobotBookTable.ContainsKey(iIndex))
		{
			return m_pMapRobotBookTable[iIndex].m_iOpenState;
		}
		// Indices that are not in the table read as state 0.
		return 0;
	}
	
	public int			GetOpenRobotCount()
	{
		int iCount = 0;
		foreach (_TRobotBook pInfo in m_pMapRobotBookTable.Values)
		{
			// Only owned robots (state 2 or above) are counted, not robots that have merely been
			// met.
			if (pInfo.m_iOpenState > 1)
			{
				iCount++;
			}
		}
		
		return iCount;
	}
}
