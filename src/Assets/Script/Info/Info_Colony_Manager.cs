/*
 * Loads stage (colony) tables from text resources and files each row by its index: index / 1000
 * picks a category (0–9, or 1000 for indexes from 1000000 up to 1000999), and an index ending in 0
 * goes to that category's title list while the rest go to its stage list. Initialize must run
 * first and does its work only once. CheckPatchData then merges tables from an asset bundle over
 * that data, with a repeated index replacing the stored entry. Special colonies and bonus events
 * from the server are kept in lists that the Save and Load methods mirror into files under
 * persistentDataPath, with a stamp kept in PlayerPrefs for comparison with the server's. The
 * lookup methods derive next stages, titles, bonus time windows and clear-condition text from
 * these tables.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
/// <summary>
/// A MonoBehaviour so it can create and Destroy a temporary GameObject for parsing, and reuse a
/// TextParser component on its own gameObject when reading saved lists.
/// </summary>
public class Info_Colony_Manager : MonoBehaviour
{
	/// <summary>
	/// Stage lists, one per category, filled by ColonyAdd in file order; they hold only indexes
	/// that are not multiples of 10.
	/// </summary>
	List<_TColony> m_InfoColony_Normal			= new List<_TColony>();
	List<_TColony> m_InfoColony_Special			= new List<_TColony>();
	List<_TColony> m_InfoColony_Elite			= new List<_TColony>();
	List<_TColony> m_InfoColony_Master			= new List<_TColony>();
	List<_TColony> m_InfoColony_Raid			= new List<_TColony>();
	List<_TColony> m_InfoColony_Tutorial		= new List<_TColony>();
	List<_TColony> m_InfoColony_League			= new List<_TColony>();
	List<_TColony> m_InfoColony_Extra			= new List<_TColony>();
	List<_TColony> m_InfoColony_TimeAtk			= new List<_TColony>();
	List<_TColony> m_InfoColony_Normal2			= new List<_TColony>();
	List<_TColony> m_InfoColony_Normal3			= new List<_TColony>();
	
	/// <summary>
	/// Title lists, one per category, holding indexes that are multiples of 10; GetColonyData_Title
	/// finds an entry by rounding a stage index down to its tens, e.g. 2034 to 2030.
	/// </summary>
	List<_TColony> m_InfoColony_Normal_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Special_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Elite_Title		= new List<_TColony>();
	List<_TColony> m_InfoColony_Master_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Raid_Title		= new List<_TColony>();
	List<_TColony> m_InfoColony_Tutorial_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_League_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Extra_Title		= new List<_TColony>();
	List<_TColony> m_InfoColony_TimeAtk_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Normal2_Title	= new List<_TColony>();
	List<_TColony> m_InfoColony_Normal3_Title	= new List<_TColony>();
	
	/// <summary>
	/// Returned by lookups that find nothing; Initialize sets its index to -1 so callers can test
	/// for that.
	/// </summary>
	_TColony m_tEmptyColony;

	//서버로부터 이벤트 받아서 저장...
	List<_TSpecialColony>		m_pListSpecialColonyAvailable = new List<_TSpecialColony>();
	/// <summary>
	/// GetIsColonyHasEvent matches these events by index alone, while the filtered
	/// GetAvailableSpecialColonyEventList also requires IsAvailable.
	/// </summary>
	List<_TSpecialColonyEvent>	m_pListSpecialColonyEvent = new List<_TSpecialColonyEvent>();

	//길드 방어전 콜로니 리스트(closeTime)로 계산하기 때문에 Clear하지 말것;
	List<_TGuerrillaColony>		m_pListGuerrillaColony = new List<_TGuerrillaColony>();
	/// <summary>
	/// Extra mission rows keyed by colony index, handed out whole by GetExtraColonyList.
	/// </summary>
	Dictionary<int, _TExtraColony> m_pMapExtraColony = new Dictionary<int, _TExtraColony>();
	/// <summary>
	/// Bonus rows keyed by colony index; their day-of-week and time-table fields each pack two
	/// digits that GetNormalColonyBonusTimeLeft splits apart.
	/// </summary>
	Dictionary<int, _TNormalColonyBonus> m_pMapNormalColonyBonus = new Dictionary<int, _TNormalColonyBonus>();

	/// <summary>
	/// Clear conditions per colony index, holding at most one condition of each type because both
	/// loaders replace a repeated type.
	/// </summary>
	Dictionary<int, List<_TColonyCondition>> m_pMapColonyCondition = new Dictionary<int, List<_TColonyCondition>>();

	/// <summary>
	/// Set by the first Initialize, so later calls from the Add, Save and Load methods return at
	/// once.
	/// </summary>
	bool	m_bIsInit = false;
	bool    m_bIsGetFirst = false;	// 스페셜 탭을 처음 누르면 시간이 리프레시 됨.
	
	/// <summary>
	/// Server stamps that the save methods write as the first line of Event_1 and Event_2 and copy
	/// into PlayerPrefs.
	/// </summary>
	public static long m_lSpecialColonyAvailableLastInput = 0;
	public static long m_lSpecialColonyEventLastInput = 0;

	/// <summary>
	/// Loads DUNGEON_INFO, NormalDungeonBonus, Extra_Mission and Dungeon_Condition from Resources,
	/// in that order, through one shared TextParser.
	/// </summary>
	public void	Initialize()
	{
		// The flag is set before any table is read, so if a load throws partway through, a later
		// call does not retry it.
		if(m_bIsInit)
			return;
		m_bIsInit = true;

		m_tEmptyColony.m_iColonyIndex = -1;

		//초기화
		m_InfoColony_Normal.Clear();
		m_InfoColony_Special.Clear();
		m_InfoColony_Elite.Clear();
		m_InfoColony_Master.Clear();
		m_InfoColony_Raid.Clear();
		m_InfoColony_Tutorial.Clear();
		m_InfoColony_League.Clear();
		m_InfoColony_Extra.Clear();
		m_InfoColony_TimeAtk.Clear();
		m_InfoColony_Normal2.Clear();
		m_InfoColony_Normal3.Clear();
		
		m_InfoColony_Normal_Title.Clear();
		m_InfoColony_Special_Title.Clear();
		m_InfoColony_Elite_Title.Clear();
		m_InfoColony_Master_Title.Clear();
		m_InfoColony_Raid_Title.Clear();
		m_InfoColony_Tutorial_Title.Clear();
		m_InfoColony_League_Title.Clear();
		m_InfoColony_Extra_Title.Clear();
		m_InfoColony_TimeAtk_Title.Clear();
		m_InfoColony_Normal2_Title.Clear();
		m_InfoColony_Normal3_Title.Clear();
		
		// The special lists are emptied only on this first run; anything appended before that run
		// would be lost.
		m_pListSpecialColonyAvailable.Clear();
		m_pListSpecialColonyEvent.Clear();
		//-----------------------------------------------

		TextAsset ta = (TextAsset)Resources.Load("Text/DUNGEON_INFO", typeof(TextAsset));
		// A throwaway GameObject hosts the TextParser and is destroyed once all four tables are
		// read.
		GameObject temp = new GameObject("TempObj");
		TextParser tp = temp.AddComponent("TextParser") as TextParser;
		tp.SetString(ta.text);
		
		tp.JumpLine(); // 타이틀
		tp.JumpLine(); // 옵션 설명
		
		_TColony tColony; 
		
		tColony = new _TColony();
		// Each pass parses one row and files it through ColonyAdd, which replaces an entry with
		// the same index in place and otherwise appends it.
		while(!tp.EOF)
		{
			tColony.GetFromTextParser(tp);
			ColonyAdd(tColony);
		}
		
		ta = (TextAsset)Resources.Load("Text/NormalDungeonBonus", typeof(TextAsset));
		tp.SetString(ta.text);
		tp.JumpLine(); // 타이틀
		
		_TNormalColonyBonus tNormalColonyBonus = new _TNormalColonyBonus();
		// Reads one row ahead, so each loop test checks EOF after a read and before that row is
		// stored.
		tNormalColonyBonus.GetFromTextParser(tp);
		while(!tp.EOF)
		{
			// Dictionary.Add throws ArgumentException on an existing key, so this file must not
			// list a colony index twice; CheckPatchData removes the old key first instead.
			m_pMapNormalColonyBonus.Add(tNormalColonyBonus.m_iColonyIndex, tNormalColonyBonus);
			tNormalColonyBonus.GetFromTextParser(tp);
		}
		
		ta = (TextAsset)Resources.Load("Text/Extra_Mission", typeof(TextAsset));
		tp.SetString(ta.text);
		
		tp.JumpLine(); // 타이틀
		tp.JumpLine(); // 옵션 설명
		
		_TExtraColony tExtraColony = new _TExtraColony();
		tExtraColony.GetFromTextParser(tp);
		while(!tp.EOF)
		{
			// The same rule applies here: extra mission indexes must be unique within this file.
			m_pMapExtraColony.Add(tExtraColony.m_iColonyIndex, tExtraColony);
			tExtraColony.GetFromTextParser(tp);
		}
		
		ta = (TextAsset)Resources.Load("Text/Dungeon_Condition", typeof(TextAsset));
		tp.SetString(ta.text);
		// This table skips a single header line, while DUNGEON_INFO and Extra_Mission each skip
		// two.
		tp.JumpLine(); // 옵션 설명
		
		_TColonyCondition tColonyCondition = new _TColonyCondition();
		tColonyCondition.GetFromTextParser(tp);
		while(!tp.EOF)
		{
			List<_TColonyCondition> tList;
			// The colony's list is taken out of the map and re-added after the update, because
			// Dictionary.Add would throw on the existing key.
			if(!m_pMapColonyCondition.ContainsKey(tColonyCondition.m_iColonyIndex))
			{
				tList = new List<_TColonyCondition>();
			}
			else
			{
				tList = m_pMapColonyCondition[tColonyCondition.m_iColonyIndex];
				m_pMapColonyCondition.Remove(tColonyCondition.m_iColonyIndex);
			}
			_TColonyCondition tDuplication = new _TColonyCondition();
			bool bIsDuplicated = false;
			// Looks for an earlier condition of the same type for this colony; the new row
			// replaces it and goes to the end of the list. For rows of type 2, then 5, then 2
			// again, the list ends as [5, new 2].
			foreach(_TColonyCondition tColonyCondition2 in tList)
			{
				if(tColonyCondition2.m_iConditionType == tColonyCondition.m_iConditionType)
				{
					tDuplication = tColonyCondition2;
					bIsDuplicated = true;
					break;
				}
			}
			if(bIsDuplicated)
			{
				tList.Remove(tDuplication);
			}
			tList.Add(tColonyCondition);
			m_pMapColonyCondition.Add(tColonyCondition.m_iColonyIndex, tList);
			tColonyCondition.GetFromTextParser(tp);
		}
		
		
		// Only the temporary parser object goes; the loaded tables stay in this component's
		// fields.
		Destroy(temp);
	}

	/// <summary>
	/// Merges table overrides from the text asset bundle on top of the Initialize data, and skips
	/// any of the four tables the bundle lookup does not return. Call it after Initialize: a first
	/// Initialize run afterwards would clear the patched stage lists, and its Dictionary.Add calls
	/// would throw on keys already patched in.
	/// </summary>
	public void CheckPatchData()
	{
		// These instances exist only so that ta.GetType() can name TextAsset as the type to look
		// up and obj has a value before the out call.
		TextAsset ta = new TextAsset();
		UnityEngine.Object obj = new UnityEngine.Object();
		
		GameObject temp = new GameObject("TempObj");
		TextParser tp = temp.AddComponent("TextParser") as TextParser;

		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "DUNGEON_INFO", ta.GetType(), out obj))
		{
			ta 				= obj as TextAsset;
			tp.SetString(ta.text);
			tp.JumpLine(); // 타이틀
			tp.JumpLine(); // 옵션 설명
			_TColony tColony = new _TColony();
			tColony.GetFromTextParser(tp);
			// Reads one row ahead so EOF is tested before each row is filed; ColonyAdd overwrites
			// a stage whose index already exists and keeps its list position.
			while(!tp.EOF)
			{
				ColonyAdd(tColony);
				tColony.GetFromTextParser(tp);
			}
		}

		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "NormalDungeonBonus", ta.GetType(), out obj))
		{
			ta 				= obj as TextAsset;
			tp.SetString(ta.text);
			tp.JumpLine(); // 타이틀
			_TNormalColonyBonus tNormalColonyBonus = new _TNormalColonyBonus();
			tNormalColonyBonus.GetFromTextParser(tp);
			while (!tp.EOF)
			{
				// A patch row overrides the stored one: the old key is dropped before Add so a
				// repeated index does not throw.
				if(m_pMapNormalColonyBonus.ContainsKey(tNormalColonyBonus.m_iColonyIndex))
				{
					m_pMapNormalColonyBonus.Remove(tNormalColonyBonus.m_iColonyIndex);
				}
				m_pMapNormalColonyBonus.Add(tNormalColonyBonus.m_iColonyIndex, tNormalColonyBonus);
				tNormalColonyBonus.GetFromTextParser(tp);
			}
		}
		
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Extra_Mission", ta.GetType(), out obj))
		{
			ta 				= obj as TextAsset;
			tp.SetString(ta.text);
			tp.JumpLine(); // 타이틀
			tp.JumpLine(); // 옵션 설명
			
			_TExtraColony tExtraColony = new _TExtraColony();
			tExtraColony.GetFromTextParser(tp);
			while(!tp.EOF)
			{
				// Same override rule for extra missions, keyed by colony index.
				if (m_pMapExtraColony.ContainsKey(tExtraColony.m_iColonyIndex))
				{
					m_pMapExtraColony.Remove(tExtraColony.m_iColonyIndex);
				}
				m_pMapExtraColony.Add(tExtraColony.m_iColonyIndex, tExtraColony);
				tExtraColony.GetFromTextParser(tp);
			}
		}

		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Dungeon_Condition", ta.GetType(), out obj))
		{
			ta 				= obj as TextAsset;			
			tp.SetString(ta.text);
			// Conditions merge per type as in Initialize: a patched type replaces the existing one
			// for that colony, and types the patch does not list are kept.
			tp.JumpLine(); // 옵션 설명
			
			_TColonyCondition tColonyCondition = new _TColonyCondition();
			tColonyCondition.GetFromTextParser(tp);
			while(!tp.EOF)
			{
				List<_TColonyCondition> tList;
				if(!m_pMapColonyCondition.ContainsKey(tColonyCondition.m_iColonyIndex))
				{
					tList = new List<_TColonyCondition>();
				}
				else
				{
					tList = m_pMapColonyCondition[tColonyCondition.m_iColonyIndex];
					m_pMapColonyCondition.Remove(tColonyCondition.m_iColonyIndex);
				}
				_TColonyCondition tDuplication = new _TColonyCondition();
				bool bIsDuplicated = false;
				foreach(_TColonyCondition tColonyCondition2 in tList)
				{
					if(tColonyCondition2.m_iConditionType == tColonyCondition.m_iConditionType)
					{
						tDuplication = tColonyCondition2;
						bIsDuplicated = true;
						break;
					}
				}
				if(bIsDuplicated)
				{
					tList.Remove(tDuplication);
				}
				tList.Add(tColonyCondition);
				m_pMapColonyCondition.Add(tColonyCondition.m_iColonyIndex, tList);
				tColonyCondition.GetFromTextParser(tp);
			}
		}

		Destroy(temp);
	}

	//stage Index 가 이미 있는지를 검사.
	bool DuplicateCheck(List<_TColony> pList, _TColony tColony, out int iIndex)
	{
		// iIndex ends as the position of the first entry with the same colony index, or as
		// pList.Count when none matches; callers use it only when true is returned.
		iIndex = 0;
		foreach (_TColony tData in pList)
		{
			if(tColony.m_iColonyIndex == tData.m_iColonyIndex)
				return true;
					
			iIndex++;
		}

		return false;
	}

	/// <summary>
	/// Files a row by category (index / 1000) and by whether it is a title (index % 10 == 0).
	/// Example: 2030 goes to the elite title list, 2034 to the elite stage list, and 1000015 to the
	/// time-attack stage list. A quotient with no case, such as for 10000 to 999999, drops the row
	/// without a message.
	/// </summary>
	void ColonyAdd(_TColony tColony)
	{
		int iSameDataIndex = -1;
		
		switch(tColony.m_iColonyIndex / 1000)
		{
		case 0 : // normal
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Normal_Title, tColony, out iSameDataIndex))
				{
					// Replacing at the same position rather than appending keeps a patched row
					// where the original row stood in the list.
					m_InfoColony_Normal_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Normal, tColony, out iSameDataIndex))
				{
					m_InfoColony_Normal.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal.Add(tColony);
				}
			}
			break;
		case 1 : // special
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Special_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Special_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Special_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Special_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Special, tColony, out iSameDataIndex))
				{
					m_InfoColony_Special.RemoveAt(iSameDataIndex);
					m_InfoColony_Special.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Special.Add(tColony);
				}
			}
			break;
		case 2 : // elite
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Elite_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Elite_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Elite_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Elite_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Elite, tColony, out iSameDataIndex))
                {
					m_InfoColony_Elite.RemoveAt(iSameDataIndex);
					m_InfoColony_Elite.Insert(iSameDataIndex, tColony);
                }
                else
                {
					m_InfoColony_Elite.Add(tColony);
				}
			}
			break;
		case 3 : // master
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Master_Title, tColony, out iSameDataIndex))
                {
					m_InfoColony_Master_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Master_Title.Insert(iSameDataIndex, tColony);
                }
                else
                {
					m_InfoColony_Master_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Master, tColony, out iSameDataIndex))
                {
					m_InfoColony_Master.RemoveAt(iSameDataIndex);
					m_InfoColony_Master.Insert(iSameDataIndex, tColony);
                }
                else
                {
					m_InfoColony_Master.Add(tColony);
				}
			}
			break;
		case 4 : // raid
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Raid_Title, tColony, out iSameDataIndex))
                {
					m_InfoColony_Raid_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Raid_Title.Insert(iSameDataIndex, tColony);
                }
                else
                {
					m_InfoColony_Raid_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Raid, tColony, out iSameDataIndex))
				{
					m_InfoColony_Raid.RemoveAt(iSameDataIndex);
					m_InfoColony_Raid.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Raid.Add(tColony);
				}
			}
			break;
		case 5 : // normal2	hell
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Normal2_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Normal2_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal2_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal2_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Normal2, tColony, out iSameDataIndex))
				{
					m_InfoColony_Normal2.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal2.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal2.Add(tColony);
				}
			}
			break;
		case 6 : // normal3 hard
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Normal3_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Normal3_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal3_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal3_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Normal3, tColony, out iSameDataIndex))
				{
					m_InfoColony_Normal3.RemoveAt(iSameDataIndex);
					m_InfoColony_Normal3.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Normal3.Add(tColony);
				}
			}
			break;
		case 7 : // extra
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Extra_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Extra_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Extra_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Extra_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Extra, tColony, out iSameDataIndex))
				{
					m_InfoColony_Extra.RemoveAt(iSameDataIndex);
					m_InfoColony_Extra.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Extra.Add(tColony);
				}
			}
			break;
		case 8 : // league
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_League_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_League_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_League_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_League_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_League, tColony, out iSameDataIndex))
				{
					m_InfoColony_League.RemoveAt(iSameDataIndex);
					m_InfoColony_League.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_League.Add(tColony);
				}
			}
			break;
		case 9 : // tutorial
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_Tutorial_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_Tutorial_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_Tutorial_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Tutorial_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_Tutorial, tColony, out iSameDataIndex))
				{
					m_InfoColony_Tutorial.RemoveAt(iSameDataIndex);
					m_InfoColony_Tutorial.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_Tutorial.Add(tColony);
				}
			}
			break;
		case 1000 : // TimeAttack
			if(tColony.m_iColonyIndex % 10 == 0)
			{
				if(DuplicateCheck(m_InfoColony_TimeAtk_Title, tColony, out iSameDataIndex))
				{
					m_InfoColony_TimeAtk_Title.RemoveAt(iSameDataIndex);
					m_InfoColony_TimeAtk_Title.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_TimeAtk_Title.Add(tColony);
				}
			}
			else
			{
				if(DuplicateCheck(m_InfoColony_TimeAtk, tColony, out iSameDataIndex))
				{
					m_InfoColony_TimeAtk.RemoveAt(iSameDataIndex);
					m_InfoColony_TimeAtk.Insert(iSameDataIndex, tColony);
				}
				else
				{
					m_InfoColony_TimeAtk.Add(tColony);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns the stage after iColonyIndex: first index + 1 in the same stage list, else stage 1
	/// of the next group of ten, else the input unchanged. Example: 1015 gives 1016 if it is
	/// listed, else 1021 if that is listed, else 1015. Categories 3, 4, 7 and 9 have no case here,
	/// so their list stays empty and the input comes back.
	/// </summary>
	public int GetColony_Next(int iColonyIndex)
	{
		List<_TColony> iList = new List<_TColony>();
		switch(iColonyIndex / 1000)
		{
		case 0 : // normal
			iList = m_InfoColony_Normal;
			break;
		case 1 : // special
			iList = m_InfoColony_Special;
			break;
		case 2 : // elite
			iList = m_InfoColony_Elite;
			break;
		case 5:
			iList = m_InfoColony_Normal2;
			break;
		case 6:
			iList = m_InfoColony_Normal3;
			break;
		case 8 : // league
			iList = m_InfoColony_League;
			break;
		case 1000 : // TimeAttack
			iList = m_InfoColony_TimeAtk;
			break;
		}
		
		int iResult = iColonyIndex + 1;
		for(int i = 0; i < iList.Count; ++i)
		{
			if(iList[i].m_iColonyIndex == iResult)
			{
				return iResult;
			}
		}
		
		iResult = iColonyIndex / 10;
		// Example: 1019 / 10 = 101, and 101 * 10 + 11 = 1021, the first stage after title 1020.
		iResult = iResult * 10 + 11; // next stage 1
		
		for(int i = 0; i < iList.Count; ++i)
		{
			if(iList[i].m_iColonyIndex == iResult)
			{
				return iResult;
			}
		}
		return iColonyIndex;
	}

	/// <summary>
	/// Linear search of the category's stage list. A category with no case or a missing index
	/// yields m_tEmptyColony; title indexes ending in 0 are never in these lists, so they also give
	/// the empty colony.
	/// </summary>
	public _TColony GetColonyData_Data(int iColonyIndex)
	{
		List<_TColony> iList = new List<_TColony>();
		switch(iColonyIndex / 1000)
		{
		case 0 : // normal
			iList = m_InfoColony_Normal;
			break;
		case 1 : // special
			iList = m_InfoColony_Special;
			break;
		case 2 : // elite
			iList = m_InfoColony_Elite;
			break;
		case 3 : // master
			iList = m_InfoColony_Master;
			break;
		case 4 : // raid
			iList = m_InfoColony_Raid;
			break;
		case 5:
			iList = m_InfoColony_Normal2;
			break;
		case 6:
			iList = m_InfoColony_Normal3;
			break;
		case 7 : // extra
			iList = m_InfoColony_Extra;
			break;
		case 8 : // league
			iList = m_InfoColony_League;
			break;
		case 9 : // tutorial
			iList = m_InfoColony_Tutorial;
			break;
		case 1000 : // TimeAttack
			iList = m_InfoColony_TimeAtk;
			break;
		}

		for(int i = 0; i < iList.Count; ++i)
		{
			if(iList[i].m_iColonyIndex == iColonyIndex)
			{
				return (iList[i]);
			}
		}

		return (m_tEmptyColony);
	}
	
	/// <summary>
	/// Finds the title entry for a stage by dropping its last digit: 3047 looks up 3040 in the
	/// master title list. A miss shows a message box and returns m_tEmptyColony.
	/// </summary>
	public _TColony GetColonyData_Title(int iColonyIndex)
	{
		List<_TColony> iList = new List<_TColony>();
		switch(iColonyIndex / 1000)
		{
		case 0 : // normal
			iList = m_InfoColony_Normal_Title;
			break;
		case 1 : // special
			iList = m_InfoColony_Special_Title;
			break;
		case 2 : // elite
			iList = m_InfoColony_Elite_Title;
			break;
		case 3 : // master
			iList = m_InfoColony_Master_Title;
			break;
		case 4 : // raid
			iList = m_InfoColony_Raid_Title;
			break;
		case 5:
			iList = m_InfoColony_Normal2_Title;
			break;
		case 6:
			iList = m_InfoColony_Normal3_Title;
			break;
		case 7 : // extra
			iList = m_InfoColony_Extra_Title;
			break;
		case 8 : // league
			iList = m_InfoColony_League_Title;
			break;
		case 9 : // tutorial
			iList = m_InfoColony_Tutorial_Title;
			break;
		case 1000 : // TimeAttack
			iList = m_InfoColony_TimeAtk_Title;
			break;
		}
		int iIndex = iColonyIndex / 10;
		iIndex *= 10;
		for(int i = 0; i < iList.Count; ++i)
		{
			if(iList[i].m_iColonyIndex == iIndex)
			{
				return (iList[i]);
			}
		}
		Info.MessageBox("Info_Colony_Manager", "GetColonyData returned NULL - iColonyIndex - " + iColonyIndex);
		return (m_tEmptyColony);
	}
	
	/// <summary>
	/// iType is the category number, index / 1000, so time attack is 1000. An unknown type shows a
	/// message box and returns m_InfoColony_Normal, the normal stage list.
	/// </summary>
	public List<_TColony> GetColonyDataList_Title(int iType)
	{
		switch(iType)
		{
		case 0 : // normal
			return m_InfoColony_Normal_Title;
		case 1 : // special
			return m_InfoColony_Special_Title;
		case 2 : // elite
			return m_InfoColony_Elite_Title;
		case 3 : // master
			return m_InfoColony_Master_Title;
		case 4 : // raid
			return m_InfoColony_Raid_Title;
		case 5:
			return m_InfoColony_Normal2_Title;
		case 6:
			return m_InfoColony_Normal3_Title;
		case 7 : // extra
			return m_InfoColony_Extra_Title;
		case 8 : // league
			return m_InfoColony_League_Title;
		case 9 : // tutorial
			return m_InfoColony_Tutorial_Title;
		case 1000 : // TimeAttack
			return m_InfoColony_TimeAtk_Title;
		}
		
		Info.MessageBox("Info_Colony_Manager", "GetColonyDataList returned NULL - iType - " + iType);
		return m_InfoColony_Normal;
	}
	
	/// <summary>
	/// Uses the same category numbers; the list returned is the stored one, so a caller's changes
	/// to it alter this manager's data.
	/// </summary>
	public List<_TColony> GetColonyDataList_Data(int iType)
	{
		switch(iType)
		{
		case 0 : // normal
			return m_InfoColony_Normal;
		case 1 : // special
			return m_InfoColony_Special;
		case 2 : // elite
			return m_InfoColony_Elite;
		case 3 : // master
			return m_InfoColony_Master;
		case 4 : // raid
			return m_InfoColony_Raid;
		case 5:
			return m_InfoColony_Normal2;
		case 6:
			return m_InfoColony_Normal3;
		case 7 : // extra
			return m_InfoColony_Extra;
		case 8 : // league
			return m_InfoColony_League;
		case 9 : // tutorial
			return m_InfoColony_Tutorial;
		case 1000 : // TimeAttack
			return m_InfoColony_TimeAtk;
		}
		
		Info.MessageBox("Info_Colony_Manager", "GetColonyDataList returned NULL - iType - " + iType);
		return m_InfoColony_Normal;
	}
	
	/// <summary>
	/// Returns -1 when the colony has no bonus row.
	/// </summary>
	public int GetNormalColonyBonusType(int iColonyIndex)
	{
		if(m_pMapNormalColonyBonus.ContainsKey(iColonyIndex))
		{
			return m_pMapNormalColonyBonus[iColonyIndex].m_iBonusType;
		}
		return -1;
	}
	
	/// <summary>
	/// m_iDayOfWeek packs two day codes in its tens and ones digits, and m_iTimeTable packs the
	/// matching time slots, so 13 with 12 means day code 1 uses slot 1 and day code 3 uses slot 2;
	/// Info.GetDayOfWeek turns each code into a DayOfWeek. Returns TimeSpan.Zero when there is no
	/// bonus row.
	/// </summary>
	public TimeSpan GetNormalColonyBonusTimeLeft(int iColonyIndex)
	{
		if(!m_pMapNormalColonyBonus.ContainsKey(iColonyIndex))
		{
			return TimeSpan.Zero;
		}
		
		int[] tDayOfWeek = new int[2];
		tDayOfWeek[0] = (m_pMapNormalColonyBonus[iColonyIndex].m_iDayOfWeek / 10);
		tDayOfWeek[1] = (m_pMapNormalColonyBonus[iColonyIndex].m_iDayOfWeek % 10);
		
		int[] iTimeTable = new int[2];
		iTimeTable[0] = (m_pMapNormalColonyBonus[iColonyIndex].m_iTimeTable / 10);
		iTimeTable[1] = (m_pMapNormalColonyBonus[iColonyIndex].m_iTimeTable % 10);
		
		DateTime NowTime = RUtil.GetTimeNow();
		DayOfWeek Today = NowTime.DayOfWeek;
		// On Saturday or Sunday, a first day code above (int)DayOfWeek.Friday, which is 5, gives
		// the time left until RUtil.GetThisWeekSundayMidnight().
		if(Today == DayOfWeek.Saturday || Today == DayOfWeek.Sunday )
		{
			if(tDayOfWeek[0] > (int)DayOfWeek.Friday)
			{
				TimeSpan tsLeftTime = RUtil.GetThisWeekSundayMidnight() - NowTime;
				return tsLeftTime;
			}
		}
		
		// When both codes map to today, the first code and its slot are used.
		if(Info.GetDayOfWeek(tDayOfWeek[0]) == Today)
		{
			return GetTimeLeft(iTimeTable[0]);
		}
		else if(Info.GetDayOfWeek(tDayOfWeek[1]) == Today)
		{
			return GetTimeLeft(iTimeTable[1]);
		}
		
		// new TimeSpan(-1) is minus one tick, returned when today matches neither day code.
		return new TimeSpan(-1);
	}
	
	/// <summary>
	/// Slot 1 covers 08:00 to 16:00 today and slot 2 covers 15:00 to 23:00; the time to the slot's
	/// end is returned only while Now is strictly inside it. Example at 10:30 with slot 1: t1 is
	/// -2:30 and t2 is +5:30, so 5:30 is returned. Any other slot value leaves both bounds at Now,
	/// so both spans are zero and -1 tick is returned.
	/// </summary>
	TimeSpan GetTimeLeft(int iTimeTable)
	{
		DateTime Now = RUtil.GetTimeNow();
		DateTime temp1 = Now;
		DateTime temp2 = Now;
		
		if(iTimeTable == 1) // 첫 타임
		{
			temp1 = new DateTime(Now.Year, Now.Month, Now.Day, 8, 0, 0);
			temp2 = new DateTime(Now.Year, Now.Month, Now.Day, 16, 0, 0);
		}
		else if(iTimeTable == 2) // 두 번째 타임
		{
			temp1 = new DateTime(Now.Year, Now.Month, Now.Day, 15, 0, 0);
			temp2 = new DateTime(Now.Year, Now.Month, Now.Day, 23, 0, 0);
		}
		
		TimeSpan t1 = temp1 - Now;
		TimeSpan t2 = temp2 - Now;
		// At exactly the start time t1 is zero, so the window is treated as not yet open.
		if(t1.Ticks < 0 && t2.Ticks > 0)// temp1은 지났고 temp2는 아직 안 지났을 때
		{
			return t2;
		}
		
		return new TimeSpan(-1);		
	}

	//운영자 이벤트.... 월요일 23:59:59까지!!!

	public TimeSpan GetOperationColonyBonusTimeLeft(int iColonyIndex)
	{
		// iColonyIndex is not read: every colony gets the time left until 23:59:59 on Monday and
		// zero on any other day.
		DateTime NowTime = RUtil.GetTimeNow();
		DayOfWeek Today = NowTime.DayOfWeek;
		
		if(Today == DayOfWeek.Monday)
		{
			DateTime Close = new DateTime(NowTime.Year, NowTime.Month, NowTime.Day, 23, 59, 59);
		
			return Close - NowTime;
		}
		
		return new TimeSpan(0);
	}
	
	/// <summary>
	/// Uses the first entry with this index whose IsAvailable returns true; returns zero when no
	/// such entry exists.
	/// </summary>
	public TimeSpan GetSpecialColonyTimeLeft(int iColonyIndex)
	{
		DateTime Now = RUtil.GetTimeNow();
		foreach(_TSpecialColony tData in m_pListSpecialColonyAvailable)
		{
			if(tData.m_iColonyIndex == iColonyIndex && tData.IsAvailable())
			{
				return tData.m_pDateTime_End - Now;
			}
		}
		return TimeSpan.Zero;
	}

	/// <summary>
	/// Also resets m_bIsGetFirst, so the next GetAvailableSpecialColonyList adds today's
	/// day-of-week colony again.
	/// </summary>
	public void ClearAvailableSpecialColonyList()
	{
		m_bIsGetFirst = false;
		m_pListSpecialColonyAvailable.Clear();
	}
	
	/// <summary>
	/// The flag makes the day-of-week entry get appended once per clear; without it each call would
	/// add another copy.
	/// </summary>
	public List<_TSpecialColony> GetAvailableSpecialColonyList()
	{
		if(!m_bIsGetFirst)
		{
			m_bIsGetFirst = true;
			SetDayOfWeekColony();
			SetEventColony();
		}
		
		return m_pListSpecialColonyAvailable;
	}
	
	/// <summary>
	/// Replaced with a new list on every filtered call, so a list handed out earlier does not
	/// change on a later call.
	/// </summary>
	List<_TSpecialColonyEvent> mTempEventList = null;

	/// <summary>
	/// Returns the stored list itself, unfiltered, including events whose IsAvailable is false.
	/// </summary>
	public List<_TSpecialColonyEvent> GetAvailableSpecialColonyEventList()
	{
		return m_pListSpecialColonyEvent;
	}
	
	public List<_TSpecialColonyEvent> GetAvailableSpecialColonyEventList( int colonyIndex )
	{
		mTempEventList = new List<_TSpecialColonyEvent>();
		
		for( int i = 0 ; i < m_pListSpecialColonyEvent.Count ; i++)
		{
			if(m_pListSpecialColonyEvent[i].m_iColonyIndex != colonyIndex
			|| m_pListSpecialColonyEvent[i].IsAvailable() == false)
			{
				continue;
			}

			mTempEventList.Add( m_pListSpecialColonyEvent[i] );
		}
		return mTempEventList;
	}
	
	// 해당 코스팅에 보너스 효과가 있는지 검사하는 함수.
	public bool GetIsColonyHasEvent(int iColonyIndex, out _TSpecialColonyEvent tSpEvent)
	{
		// Matches on index only and returns the first such event even if it is not available; on a
		// miss tSpEvent holds _TSpecialColonyEvent.empty.
		tSpEvent = _TSpecialColonyEvent.empty;
		foreach(_TSpecialColonyEvent tEvent in m_pListSpecialColonyEvent)
		{
			if(iColonyIndex == tEvent.m_iColonyIndex)
			{
				tSpEvent = tEvent;
				return true;
			}
		}
		
		return false;
	}
	
	#region SET SPECIAL SETTING
	//------------------------------------------------------------------------------------------
	//예 : [2013.02.03 20:41] yyyy년 mm월 dd일 hh:mm부터 콜로니 xxxx 오픈

	//1) 길드공성					- 길드 순위전 오픈되는 콜로니 순서에 집중. 완료.
	public void AddGuerrillaColony(_TGuerrillaColony tGuerrillaColony)
	{
		// Entries are only appended here; SetGuerrillaColony turns each one into a special colony
		// entry with its open time.
		m_pListGuerrillaColony.Add(tGuerrillaColony);
	}
	
	//2) 특정 시간에 오픈				- 15일 20:00 부터~ 16일 23:59:59까지 이벤트 특정 콜로니 오픈되는 이벤트 (번호로 순서 확인)
	public void AddSpecialColony(_TSpecialColony tSpecialColony)
	{
		// Initialize runs first so its one-time clear of the special lists cannot remove this
		// entry later.
		Initialize();
		m_pListSpecialColonyAvailable.Add(tSpecialColony);
	}
	
	//3) 기간이 있는 이벤트의 콜로니 오픈
	public void AddSpecialColonyEvent(_TSpecialColonyEvent tSpecialColonyEvent)
	{
		// Same ordering as AddSpecialColony, for the event list.
		Initialize();
		m_pListSpecialColonyEvent.Add(tSpecialColonyEvent);
	}
	
	public Dictionary<int, _TExtraColony> GetExtraColonyList()
	{
		// The map itself is returned, not a copy.
		return m_pMapExtraColony;
	}
	
	//-----------------------------------------
	void TestSpecial()
	{
		// Replaces the guerrilla and special lists with fixed sample entries through the usual add
		// paths.
		m_pListGuerrillaColony.Clear();
		m_pListSpecialColonyAvailable.Clear();
		
		_TGuerrillaColony	tGuerrillaColony = new _TGuerrillaColony();
		tGuerrillaColony.SetData(1370, 2, 1);
		AddGuerrillaColony(tGuerrillaColony);
		tGuerrillaColony.SetData(1370, 2, 2);
		AddGuerrillaColony(tGuerrillaColony);
		tGuerrillaColony.SetData(1370, 2, 3);
		AddGuerrillaColony(tGuerrillaColony);
		
		_TSpecialColony tData = new _TSpecialColony();
		tData.SetData(1130, new DateTime(2013, 8, 12, 0, 0, 0), new DateTime(2013, 8, 12, 23, 59, 59), -1, 0);
		m_pListSpecialColonyAvailable.Add(tData);
	}
	
	void SetEventColony()
	{
	}
	
	void SetGuerrillaColony()
	{
		//콜로니오픈시간 / 콜로니 순서
		foreach(_TGuerrillaColony tData in m_pListGuerrillaColony)
		{
			// Each guerrilla entry becomes a special colony with bonus type -1, the value
			// SetDayOfWeekColony also uses.
			_TSpecialColony tSpecialColony = new _TSpecialColony();
			// GetOpenTime writes the start and end times straight into the new entry's fields.
			tData.GetOpenTime(out tSpecialColony.m_pDateTime_Start, out tSpecialColony.m_pDateTime_End);
			tSpecialColony.m_iColonyIndex = tData.GetGuerrillaColonyIndex();
			tSpecialColony.m_iBonusType = -1;

			m_pListSpecialColonyAvailable.Add(tSpecialColony);
		}
	}
	
	/// <summary>
	/// Adds today's rotating special colony: 1250 on Tuesday, 1260 on Wednesday, 1270 on Thursday,
	/// 1280 on Friday, and 1290 on Saturday and Sunday. The entry opens at 00:00 today and closes
	/// at 23:59:59.
	/// </summary>
	void SetDayOfWeekColony()
	{
		_TSpecialColony tData = new _TSpecialColony();
		
		DateTime NowTime = RUtil.GetTimeNow();
		DayOfWeek DoW = NowTime.DayOfWeek;
		
		int iColonyIndex = 0;
		int iDayPlus = 0;
		
		switch(DoW)
		{
		case DayOfWeek.Tuesday:
			iColonyIndex = 1250;
			break;
		case DayOfWeek.Wednesday:
			iColonyIndex = 1260;
			break;
		case DayOfWeek.Thursday:
			iColonyIndex = 1270;
			break;
		case DayOfWeek.Friday:
			iColonyIndex = 1280;
			break;
		case DayOfWeek.Saturday:
			iColonyIndex = 1290;
			// On Saturday the end moves one day later, so the entry runs until Sunday 23:59:59.
			iDayPlus = 1;
			break;
		case DayOfWeek.Sunday:
			iColonyIndex = 1290;
			break;
		default:
			break;
		}
		
		// Index 0 is left only on Monday, which adds no entry.
		if(iColonyIndex == 0)
			return;
		
		tData.m_iColonyIndex = iColonyIndex;
		tData.m_pDateTime_Start = new DateTime(NowTime.Year, NowTime.Month, NowTime.Day, 0, 0, 0);
		tData.m_pDateTime_End = new DateTime(NowTime.Year, NowTime.Month, NowTime.Day, 23, 59, 59);
		tData.m_pDateTime_End = tData.m_pDateTime_End.AddDays(iDayPlus);
		tData.m_iBonusType = -1;
		
		m_pListSpecialColonyAvailable.Add(tData);
	}
	#endregion
	
	public static void SetLastColonyGetTime(long lTick)
	{
		// PlayerPrefs stores no long values, so the tick count is kept as a decimal string.
		PlayerPrefs.SetString("LastColonyGetTime", lTick.ToString());
	}
	public static long GetLastColonyGetTime()
	{
		// A missing key is created as "0", so the parse below succeeds and returns 0.
		if(!PlayerPrefs.HasKey("LastColonyGetTime"))
		{
			PlayerPrefs.SetString("LastColonyGetTime", "0");
		}
		
		long lValue = 0;
		if(Int64.TryParse(PlayerPrefs.GetString("LastColonyGetTime"), out lValue))
		{
			return lValue;
		}
		
		return 0;
	}
	
	public static bool CompareLastColonyGetTime(long lServerTick)
	{
		long lLastTick = 0;
		// This does not create the key; an absent key reads as an empty string, fails to parse and
		// gives false.
		if(!Int64.TryParse(PlayerPrefs.GetString("LastColonyGetTime"), out lLastTick))
		{
			return (false);
		}
		
		// SaveSpecialColonyListData stores the same stamp it writes into Event_1, so true means
		// the last save used this server stamp.
		if(lLastTick != lServerTick)
		{
			return (false);
		}
		
		return (true);
	}

	
	public static void SetLastEventGetTime(long lTick)
	{
		// Stored as a string like the colony stamp, under a separate key.
		PlayerPrefs.SetString("LastEventGetTime", lTick.ToString());
	}
	public static long GetLastEventGetTime()
	{
		if(!PlayerPrefs.HasKey("LastEventGetTime"))
		{
			PlayerPrefs.SetString("LastEventGetTime", "0");
		}
		
		long lValue = 0;
		if(Int64.TryParse(PlayerPrefs.GetString("LastEventGetTime"), out lValue))
		{
			return lValue;
		}
		
		return 0;
	}
	
	public static bool CompareLastEventGetTime(long lServerTick)
	{
		long lLastTick = 0;
		// Same checks as CompareLastColonyGetTime, against the event stamp.
		if(!Int64.TryParse(PlayerPrefs.GetString("LastEventGetTime"), out lLastTick))
		{
			return (false);
		}
		
		if(lLastTick != lServerTick)
		{
			return (false);
		}
		
		return (true);
	}
	
	//파일 write //_TColony var
	public void SaveSpecialColonyListData()
	{
		// Initialize runs first because its first run would empty the list.
		Initialize();
		
		// Event_1 holds the stamp line, then one tab-separated line per entry: index, bonus type,
		// start ticks, end ticks and user sort. LoadSpecialColonyListData reads the fields back in
		// this order.
		string pPath = Application.persistentDataPath + "/Event_1";
		StringBuilder tString = new StringBuilder();
		tString.AppendLine(String.Format("{0}", m_lSpecialColonyAvailableLastInput));
		foreach(_TSpecialColony tColony in m_pListSpecialColonyAvailable)
		{
			tString.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}", tColony.m_iColonyIndex, tColony.m_iBonusType, tColony.m_pDateTime_Start.Ticks, tColony.m_pDateTime_End.Ticks, tColony.m_iUserSort );
			tString.AppendLine();
		}
		// File.CreateText overwrites any existing file at this path.
		StreamWriter pFile = File.CreateText(pPath);
		pFile.Write(tString.ToString());
		pFile.Close();
		
		// The PlayerPrefs stamp changes only after the file is written and closed, so an exception
		// while writing leaves the old stamp.
		SetLastColonyGetTime(m_lSpecialColonyAvailableLastInput);
	}
	
	//파일 write //_TColony var
	public void SaveSpecialColonyEventListData()
	{
		Initialize();
		
		string pPath = Application.persistentDataPath + "/Event_2";
		StringBuilder tString = new StringBuilder();
		tString.AppendLine(String.Format("{0}", m_lSpecialColonyEventLastInput));
		foreach(_TSpecialColonyEvent tColony in m_pListSpecialColonyEvent)
		{
			// Same layout as Event_1, with the bonus percent as the last field.
			tString.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}", tColony.m_iColonyIndex, tColony.m_iBonusType, tColony.m_pDateTime_Start.Ticks, tColony.m_pDateTime_End.Ticks, tColony.m_iBonusPer );
			tString.AppendLine();
		}
		StreamWriter pFile = File.CreateText(pPath);
		pFile.Write(tString.ToString());
		pFile.Close();
		
		SetLastEventGetTime(m_lSpecialColonyEventLastInput);
	}
	
	//파일 read //_TColony var
	public void LoadSpecialColonyListData()
	{
		// Initialize runs first so that its first run cannot empty the list after the load.
		Initialize();
		
		// Empties the list and resets m_bIsGetFirst, so the day-of-week entry is added again on
		// the next GetAvailableSpecialColonyList.
		ClearAvailableSpecialColonyList();
		
		string pPath = Application.persistentDataPath + "/Event_1";
		if(File.Exists(pPath))
		{
			// Reuses a TextParser on this component's gameObject, adding one only when none
			// exists.
			TextParser pParser = gameObject.GetComponent<TextParser>();
			if(pParser == null)
			    pParser = gameObject.AddComponent<TextParser>();
			    
			// Any read or parse failure is swallowed, leaving in the list the entries added before
			// it.
			try
			{
				using (StreamReader pStreamReader = new StreamReader(pPath))
				{
					pParser.SetString(pStreamReader.ReadToEnd());
					// The stamp line is skipped here; CompareLastColonyGetTime checks the stamp
					// through PlayerPrefs.
					pParser.JumpLine(); // 시간
					// Reads one record ahead so EOF is checked before each add; the fields must
					// match the order SaveSpecialColonyListData writes.
					_TSpecialColony tData = new _TSpecialColony();
					tData.m_iColonyIndex	= pParser.ReadBlockInt();
					tData.m_iBonusType		= pParser.ReadBlockInt();
					tData.m_pDateTime_Start	= new DateTime(pParser.ReadBlockLong());
					tData.m_pDateTime_End	= new DateTime(pParser.ReadBlockLong());
					tData.m_iUserSort		= pParser.ReadBlockInt();
					
					while(!pParser.EOF)
					{
						m_pListSpecialColonyAvailable.Add(tData);
						tData.m_iColonyIndex	= pParser.ReadBlockInt();
						tData.m_iBonusType		= pParser.ReadBlockInt();
						tData.m_pDateTime_Start	= new DateTime(pParser.ReadBlockLong());
						tData.m_pDateTime_End	= new DateTime(pParser.ReadBlockLong());
						tData.m_iUserSort		= pParser.ReadBlockInt();
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}
	
	//파일 read //_TColony var
	public void LoadSpecialColonyEventListData()
	{
		Initialize();

		// Only the event list is cleared; m_bIsGetFirst stays as it is.
		m_pListSpecialColonyEvent.Clear();
		
		string pPath = Application.persistentDataPath + "/Event_2";
		if(File.Exists(pPath))
		{
			TextParser pParser = gameObject.GetComponent<TextParser>();
			if(pParser == null)
			    pParser = gameObject.AddComponent<TextParser>();
			try
			{
				using (StreamReader pStreamReader = new StreamReader(pPath))
				{
					pParser.SetString(pStreamReader.ReadToEnd());
					pParser.JumpLine(); // 시간
					// Reads ahead in the Event_2 field order, with the bonus percent last.
					_TSpecialColonyEvent tData = new _TSpecialColonyEvent();
					tData.m_iColonyIndex	= pParser.ReadBlockInt();
					tData.m_iBonusType		= pParser.ReadBlockInt();
					tData.m_pDateTime_Start	= new DateTime(pParser.ReadBlockLong());
					tData.m_pDateTime_End	= new DateTime(pParser.ReadBlockLong());
					tData.m_iBonusPer		= pParser.ReadBlockInt();
					
					while(!pParser.EOF)
					{
						m_pListSpecialColonyEvent.Add(tData);
						tData.m_iColonyIndex	= pParser.ReadBlockInt();
						tData.m_iBonusType		= pParser.ReadBlockInt();
						tData.m_pDateTime_Start	= new DateTime(pParser.ReadBlockLong());
						tData.m_pDateTime_End	= new DateTime(pParser.ReadBlockLong());
						tData.m_iBonusPer		= pParser.ReadBlockInt();
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}
	
	/// <summary>
	/// Chooses the time-attack stage: entries below 1000000 are skipped, and among the available
	/// ones the last in list order wins. Returns 1000010 when none is available.
	/// </summary>
	public int GetAvailableTimeAttackDungeon()
	{
		int dungeonIndex = 1000010; // 디폴트 난이도
		
		foreach(_TSpecialColony tData in m_pListSpecialColonyAvailable)
		{
			if( tData.m_iColonyIndex < 1000000 )
				continue;
			
			
			if(tData.IsAvailable() == true)
			{
				dungeonIndex = tData.m_iColonyIndex;
			}
		}

		return dungeonIndex;
	}
	
	/// <summary>
	/// A miss returns a new empty list, so adding to it leaves the map unchanged.
	/// </summary>
	public List<_TColonyCondition> GetColonyCondition(int iColonyIndex)
	{
		if(m_pMapColonyCondition.ContainsKey(iColonyIndex))
		{
			return m_pMapColonyCondition[iColonyIndex];
		}
		return new List<_TColonyCondition>();
	}
	
	/// <summary>
	/// Puts game string 1000 + the first value into {0} of strBaseString, then appends ", " and
	/// game string 1000 + each further value. Example: values [2, 5] give the base text with string
	/// 1002 in it, then ", " and string 1005. The array needs at least one element, because element
	/// 0 is read without a check.
	/// </summary>
	string	GetMergeStringTypeAndColor(string strBaseString, int[] iTypeOrColor)
	{
		//수정할 때는 den_chanllenge.csv의 타입,색상 설명을 수정해주세요.
		strBaseString = string.Format(strBaseString, StringManager.GetGameString(1000 + iTypeOrColor[0]));
		for(int i = 1 ; i < iTypeOrColor.Length ; ++i)
		{
			strBaseString = string.Format("{0}, {1}", strBaseString, StringManager.GetGameString(1000 + iTypeOrColor[i]));
		}
		
		return strBaseString;
	}
	
	/// <summary>
	/// Converts each bubble with Info.GetBubbleToInt, in order, for GetMergeStringTypeAndColor.
	/// </summary>
	int[]	GetBubbleArrayToIntArray(EBubble[] eBubble)
	{
		int[] iIntArr = new int[eBubble.Length];
		for(int i = 0 ; i < eBubble.Length ; ++i)
		{
			iIntArr[i] = Info.GetBubbleToInt(eBubble[i]);
		}
		return iIntArr;
	}

	/// <summary>
	/// Builds the count text for {0}: equal bounds give the bare number, a zero min uses game
	/// string 1300 with the max, a zero max uses string 1301 with the min, and otherwise both are
	/// joined with ", ". Example: min 3 and max 7 give string 1301 with 3, then string 1300 with 7.
	/// Both zero give "0", since equality is tested first.
	/// </summary>
	string	GetMergeStringMinAndMax(string strBaseString, int iMin, int iMax)
	{
		string strMinMax = string.Empty;
		if(iMin == iMax)
		{
			strMinMax = iMin.ToString();
		}
		else if(iMin == 0)
		{
			strMinMax = string.Format(StringManager.GetGameString(1300), iMax);
		}
		else if(iMax == 0)
		{
			strMinMax = string.Format(StringManager.GetGameString(1301), iMin);
		}
		else
		{
			string strMin = string.Format(StringManager.GetGameString(1301), iMin);
			string strMax = string.Format(StringManager.GetGameString(1300), iMax);
			strMinMax = string.Format("{0}, {1}", strMin, strMax);
		}
		
		strBaseString = string.Format(strBaseString, strMinMax);
		return strBaseString;
	}
	
	/// <summary>
	/// Turns one clear condition into display text by its type; the value slots mean different
	/// things for each type, and an unknown type returns an empty string.
	/// </summary>
	public string	GetColonyConditionText(_TColonyCondition tData)
	{
		string	strResult = string.Empty;
		string	strUseCondition = string.Empty;
		string	strCondition = string.Empty;
		switch(tData.m_iConditionType)
		{
		case 1:
			//버블 한 개 제거 : 
			strCondition = StringManager.GetGameString(1302);
			EBubble[] eBubbleArrTemp;
			// Slot 0 holds a packed bubble group that RUtil.GetIntToBubbleGroup expands; the
			// bubble names then fill the text.
			RUtil.GetIntToBubbleGroup(tData.m_iConditionValue[0], out eBubbleArrTemp);
			int[] iIntArrTemp = GetBubbleArrayToIntArray(eBubbleArrTemp);
			strResult = GetMergeStringTypeAndColor(strCondition, iIntArrTemp);
			break;
		case 2:
			if(tData.m_iConditionValue[1] == 1) // 한 번 버블을 놓을 때 x개 이상을 터뜨릴 때
			{
				strUseCondition = StringManager.GetGameString(1303);
			}
			else // 총 xx개의 버블을 한 번의 샷으로 없애기!
			{
				// The literal {0} passes through the next Format, so GetMergeStringTypeAndColor
				// can fill it with type and color names afterwards.
				strUseCondition = " : {0}";
			}
			
			if(tData.m_iConditionValue[0] == 1) // 영역으로
			{
				strCondition = string.Format(StringManager.GetGameString(1304), strUseCondition);
			}
			else // 연속으로
			{
				strCondition = string.Format(StringManager.GetGameString(1305), strUseCondition);
			}
			
			// For this type, slot 2 holds the packed bubble group.
			RUtil.GetIntToBubbleGroup(tData.m_iConditionValue[2], out eBubbleArrTemp);
			iIntArrTemp = GetBubbleArrayToIntArray(eBubbleArrTemp);
			strResult = GetMergeStringTypeAndColor(strCondition, iIntArrTemp);
			break;
		case 3:
			int iLength = 0;
			// Counts nonzero entries in slots 2 to 9, then copies that many slots starting at slot
			// 2, so the nonzero values must come first: slots 2 to 9 of [3, 7, 0, 0, 0, 0, 0, 0]
			// give [3, 7]. The value array needs at least ten slots.
			for(int i = 0 ; i < 8 ; ++i)
			{
				if(tData.m_iConditionValue[2 + i] != 0)
				{
					++iLength;
				}
			}
			
			iIntArrTemp = new int[iLength];
			
			for(int i = 0 ; i < iIntArrTemp.Length ; ++i)
			{
				iIntArrTemp[i] = tData.m_iConditionValue[2 + i];
			}
			
			if(tData.m_iConditionValue[1] == 1) // 한 번 버블을 놓을 때 x개 이상을 터뜨릴 때
			{
				strUseCondition = StringManager.GetGameString(1303);
			}
			else // 총 xx개의 버블을 한 번의 샷으로 없애기!
			{
				strUseCondition = " : {0}";
			}
			
			if(tData.m_iConditionValue[0] == 1) // 영역으로
			{
				strCondition = string.Format(StringManager.GetGameString(1306), strUseCondition);
			}
			else // 연속으로
			{
				strCondition = string.Format(StringManager.GetGameString(1307), strUseCondition);
			}
			
			strResult = GetMergeStringTypeAndColor(strCondition, iIntArrTemp);
			break;
		case 4:
		case 5:
		case 8:
		case 9:
			// Types 4, 5, 8 and 9 differ only in their template string, 1308 to 1311; slots 0 and
			// 1 are the min and max counts.
			if(tData.m_iConditionType == 4)
			{
				strCondition = StringManager.GetGameString(1308);
			}
			else if(tData.m_iConditionType == 5)
			{
				strCondition = StringManager.GetGameString(1309);
			}
			else if(tData.m_iConditionType == 8)
			{
				strCondition = StringManager.GetGameString(1310);
			}
			else if(tData.m_iConditionType == 9)
			{
				strCondition = StringManager.GetGameString(1311);
			}
			
			strResult = GetMergeStringMinAndMax(strCondition, tData.m_iConditionValue[0], tData.m_iConditionValue[1]);
			break;
		case 15:
		case 16:
			iLength = 0;
			// The length is the number of nonzero entries in slots 0 to 4, but the copied values
			// come from slot 5 onward, one per counted entry: slots 0 to 4 of [1, 1, 0, 0, 0] copy
			// slots 5 and 6.
			for(int i = 0 ; i < 5 ; ++i)
			{
				if(tData.m_iConditionValue[i] != 0)
				{
					++iLength;
				}
			}
			iIntArrTemp = new int[iLength];
			for(int i = 0 ; i < iIntArrTemp.Length ; ++i)
			{
				iIntArrTemp[i] = tData.m_iConditionValue[5 + i];
			}
			if(tData.m_iConditionType == 15)
			{
				strCondition = StringManager.GetGameString(1312);
			}
			else if(tData.m_iConditionType == 16)
			{
				strCondition = StringManager.GetGameString(1313);
			}
			
			strResult = GetMergeStringTypeAndColor(strCondition, iIntArrTemp);
			break;
		case 6:
			// The remaining types use fixed text with no values filled in.
			strResult = StringManager.GetGameString(1314);
			break;
		case 7:
			strResult = StringManager.GetGameString(1315);
			break;
		case 10:
			strResult = StringManager.GetGameString(1316);
			break;
		case 11:
			strResult = StringManager.GetGameString(1317);
			break;
		case 12:
			strResult = StringManager.GetGameString(1318);
			break;
		case 13:
			strResult = StringManager.GetGameString(1319);
			break;
		case 14:
			strResult = StringManager.GetGameString(1320);
			break;
		case 17:
			strResult = StringManager.GetGameString(1321);
			break;
		case 18:
			strResult = StringManager.GetGameString(1322);
			break;
		default:
			break;
		}
		return strResult;
	}

	/// <summary>
	/// Joins the text of each condition for a colony with line breaks between entries and none at
	/// the end; a colony with no conditions gives an empty string.
	/// </summary>
	public string	GetColonyConditionContext(int iColonyIndex)
	{
		StringBuilder sbResult = new StringBuilder();
		List<_TColonyCondition> tList = GetColonyCondition(iColonyIndex);
		bool bIsFirst = true;
		foreach(_TColonyCondition tData in tList)
		{
			if(!bIsFirst)
			{
				sbResult.AppendLine();
			}
			sbResult.Append(GetColonyConditionText(tData));
			bIsFirst = false;
		}
		return sbResult.ToString();
	}
	
	/// <summary>
	/// True if any stored condition for the colony has the given type.
	/// </summary>
	public bool	GetColonyConditionHasType(int iColonyIndex, int iType)
	{
		List<_TColonyCondition> tList = GetColonyCondition(iColonyIndex);
		foreach(_TColonyCondition tData in tList)
 		{
			if(tData.m_iConditionType == iType) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Categories 0, 5 and 6 (index / 1000) count as normal dungeons, so 5023 gives true and 1023
	/// false.
	/// </summary>
	public bool GetIsNormalDungeon(int iIndex)
	{
		int iResult = iIndex / 1000;
		
		if(iResult == 0 || iResult == 5 || iResult == 6)
		{
			return true;
		}
		
		return false;
	}
}
