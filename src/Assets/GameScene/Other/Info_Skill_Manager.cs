/*
 * Loads skill and leader-skill tables from text assets into integer-keyed dictionaries and answers
 * lookups from them. Initialize reads each table once from Resources through a temporary
 * TextParser. Every getter calls Initialize on first use, so callers need no setup step. Each
 * getter returns the record for the requested key or, when that key is absent, the record stored
 * under key 0, which Initialize adds to a map whenever its file lacks one. CheckPatchData then
 * reads same-named text assets from an asset bundle and overwrites or adds records by index. It
 * must run after Initialize, because a later Initialize would find those keys already present and
 * its plain Add would throw.
 */
using System.Collections.Generic;
using System;
using UnityEngine; 

/// <summary>
/// A MonoBehaviour, which lets Initialize and CheckPatchData call Destroy on their temporary loader
/// object. The class has no per-frame logic.
/// </summary>
public class Info_Skill_Manager : MonoBehaviour
{	

	/// <summary>
	/// Set to true only as the final step of a completed Initialize. While it is false, each getter
	/// runs Initialize before reading its map.
	/// </summary>
	private bool	m_bInitialize;
		
	/// <summary>
	/// One dictionary per table file, keyed by each record's m_iIndex. After Initialize, each of
	/// these maps holds a key 0 record that its getter falls back to.
	/// </summary>
	private 	Dictionary<int, _TSkill>					m_mapSkill	= new Dictionary<int, _TSkill>();
	private 	Dictionary<int, _TLeaderSkill>				m_mapLeaderSkill	= new Dictionary<int, _TLeaderSkill>();
	private 	Dictionary<int, _TLeaderSkill_BuffType>		m_mapLeaderSkillBuff	= new Dictionary<int, _TLeaderSkill_BuffType>();
	private 	Dictionary<int, _TLeaderSkill_HPBuffType>	m_mapLeaderSkillBuff_HP	= new Dictionary<int, _TLeaderSkill_HPBuffType>();
	private 	Dictionary<int, _TLeaderSkill_ComboBuff>	m_mapLeaderSkillBuff_Combo	= new Dictionary<int, _TLeaderSkill_ComboBuff>();
	private 	Dictionary<int, _TLeaderSkill_Onedraw>		m_mapLeaderSkillOnedraw	= new Dictionary<int, _TLeaderSkill_Onedraw>();
	private 	Dictionary<int, _TLeaderSkill_ZDPer>		m_mapLeaderSkillZDPer = new Dictionary<int, _TLeaderSkill_ZDPer>();
	private 	Dictionary<int, _TLeaderSkill_ZDUse>		m_mapLeaderSkillZDUse = new Dictionary<int, _TLeaderSkill_ZDUse>();
	private 	Dictionary<int, _TLeaderSkill_ZDAcquire>	m_mapLeaderSkillZDAcquire = new Dictionary<int, _TLeaderSkill_ZDAcquire>();
	private 	Dictionary<int, _TLeaderSkill_MultiColor>	m_mapLeaderSkillMultiColor = new Dictionary<int, _TLeaderSkill_MultiColor>();
	private 	Dictionary<int, _TLeaderSkill_CoreCombo>	m_mapLeaderSkillCoreCombo = new Dictionary<int, _TLeaderSkill_CoreCombo>();
	private 	Dictionary<int, _TLeaderSkill_Odd>	m_mapLeaderSkillOdd = new Dictionary<int, _TLeaderSkill_Odd>();
	private 	Dictionary<int, _TLeaderSkill_ColorCombo>	m_mapLeaderSkillColorCombo = new Dictionary<int, _TLeaderSkill_ColorCombo>();
	private 	Dictionary<int, _TLeaderSkill_ConCombo>	m_mapLeaderSkillConCombo = new Dictionary<int, _TLeaderSkill_ConCombo>();
	private 	Dictionary<int, _TLeaderSkill_ConColor>	m_mapLeaderSkillConColor = new Dictionary<int, _TLeaderSkill_ConColor>();
	/// <summary>
	/// Enemy skill records, filled from the EnemySkill file and read by GetMonsterSkill.
	/// </summary>
	private 	Dictionary<int, _TMonsterSkill>				m_mapMonsterSkill	= new Dictionary<int, _TMonsterSkill>();
	/// <summary>
	/// GetSetItemOption reduces its argument before looking it up, so keys in this map are matched
	/// against that reduced value rather than the raw index a caller passes.
	/// </summary>
	private 	Dictionary<int, _TSetItemOption>			m_mapSetItemOption	= new Dictionary<int, _TSetItemOption>();
	/// <summary>
	/// Filled from the Leader_Skill_Set2 file, while m_mapSetItemOption above is filled from
	/// Leader_Skill_Set.
	/// </summary>
	private 	Dictionary<int, _TSetLeaderSkill>			m_mapSetLeaderSkill	= new Dictionary<int, _TSetLeaderSkill>();
	
	/// <summary>
	/// Empties the maps listed below. It does not touch m_bInitialize, so a later Initialize call
	/// still returns at its first check.
	/// </summary>
	public void Clear()
	{
		m_mapSkill.Clear();
		m_mapLeaderSkill.Clear();
		m_mapLeaderSkillBuff.Clear();
		m_mapMonsterSkill.Clear();
		m_mapLeaderSkillOnedraw.Clear();
		m_mapLeaderSkillZDPer.Clear();
		m_mapLeaderSkillZDUse.Clear();
		m_mapLeaderSkillZDAcquire.Clear();
		m_mapLeaderSkillMultiColor.Clear();
		m_mapSetItemOption.Clear();
		m_mapSetLeaderSkill.Clear();
		m_mapLeaderSkillOdd.Clear();
		m_mapLeaderSkillCoreCombo.Clear();
		m_mapLeaderSkillColorCombo.Clear();
		m_mapLeaderSkillConCombo.Clear();
		m_mapLeaderSkillConColor.Clear();
		
	}
	/// <summary>
	/// Loads the tables on the first call, then returns the Leader_Skill record for iIndex. An
	/// unknown index returns the key 0 record instead of null, as long as Initialize completed.
	/// </summary>
	public _TLeaderSkill GetLeaderSkill(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkill.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkill[iIndex];
		}
		// Key 0 is present because Initialize adds a default record when the file has none.
		return	m_mapLeaderSkill[0];
	}		
		
	public _TSetItemOption GetSetItemOption(int iIndex)
	{
		// Keeps only the digits in the ten-thousands and hundred-thousands places before the
		// lookup. For example, 12345678 % 1000000 = 345678, and 345678 / 10000 = 34 by integer
		// division. Negative input keeps its sign under C# %, so -12345678 gives key -34.
		iIndex = iIndex % 1000000 / 10000;
		if(!m_bInitialize)
		{
			Initialize();
		}
		// The check runs against the reduced key, so 1230045 and 5230045 both look up key 23.
		if( m_mapSetItemOption.ContainsKey(iIndex) )
		{
			return m_mapSetItemOption[iIndex];
		}
		return	m_mapSetItemOption[0];
	}	
	
		
	/// <summary>
	/// Same lazy-load and key 0 fallback pattern, over the Leader_Skill_Set2 table.
	/// </summary>
	public _TSetLeaderSkill GetSetLeaderSkill(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapSetLeaderSkill.ContainsKey(iIndex) )
		{
			return m_mapSetLeaderSkill[iIndex];
		}
		return	m_mapSetLeaderSkill[0];
		
	}
		
	/// <summary>
	/// Same lazy-load and key 0 fallback pattern, over the Leader_Skill_Buff table.
	/// </summary>
	public _TLeaderSkill_BuffType GetLeaderSkillBuff(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillBuff.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillBuff[iIndex];
		}
		return m_mapLeaderSkillBuff[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_HPRateBuff, with the same key 0 fallback.
	/// </summary>
	public _TLeaderSkill_HPBuffType GetLeaderSkillBuffHP(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillBuff_HP.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillBuff_HP[iIndex];
		}
		return m_mapLeaderSkillBuff_HP[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_ComboBuff, with the same key 0 fallback.
	/// </summary>
	public _TLeaderSkill_ComboBuff GetLeaderSkillBuffCombo(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillBuff_Combo.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillBuff_Combo[iIndex];
		}
		return m_mapLeaderSkillBuff_Combo[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_Onedraw.
	/// </summary>
	public _TLeaderSkill_Onedraw GetLeaderSkillOnedraw(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillOnedraw.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillOnedraw[iIndex];
		}
		return m_mapLeaderSkillOnedraw[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_ZDPer.
	/// </summary>
	public _TLeaderSkill_ZDPer GetLeaderSkillZDPer(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillZDPer.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillZDPer[iIndex];
		}
		return m_mapLeaderSkillZDPer[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_ZDUse. CheckPatchData can later replace its records
	/// by index.
	/// </summary>
	public _TLeaderSkill_ZDUse GetLeaderSkillZDUse(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillZDUse.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillZDUse[iIndex];
		}
		return m_mapLeaderSkillZDUse[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_ZDAcquire.
	/// </summary>
	public _TLeaderSkill_ZDAcquire GetLeaderSkillZDAcquire(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillZDAcquire.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillZDAcquire[iIndex];
		}
		return m_mapLeaderSkillZDAcquire[0];
	}
	
	/// <summary>
	/// The MultiColor map is filled from the file named Leader_Skill_Color; no file carries the
	/// MultiColor name.
	/// </summary>
	public _TLeaderSkill_MultiColor GetLeaderSkillMultiColor(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillMultiColor.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillMultiColor[iIndex];
		}
		return m_mapLeaderSkillMultiColor[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_Odd.
	/// </summary>
	public _TLeaderSkill_Odd GetLeaderSkillOdd(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillOdd.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillOdd[iIndex];
		}
		return m_mapLeaderSkillOdd[0];
	}
		
	/// <summary>
	/// Reads the map filled from Leader_Skill_Corecombo, spelled with a lowercase c in the asset
	/// path.
	/// </summary>
	public _TLeaderSkill_CoreCombo GetLeaderSkillCoreCombo(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillCoreCombo.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillCoreCombo[iIndex];
		}
		return m_mapLeaderSkillCoreCombo[0];
	}
	
	/// <summary>
	/// Reads the map filled from Leader_Skill_ColorCombo.
	/// </summary>
	public _TLeaderSkill_ColorCombo GetLeaderSkillColorCombo(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillColorCombo.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillColorCombo[iIndex];
		}
		return m_mapLeaderSkillColorCombo[0];
	}
		
	/// <summary>
	/// Reads the map filled from Leader_Skill_ConCombo.
	/// </summary>
	public _TLeaderSkill_ConCombo GetLeaderSkillConCombo(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillConCombo.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillConCombo[iIndex];
		}
		return m_mapLeaderSkillConCombo[0];
	}
		
	/// <summary>
	/// Reads the map filled from Leader_Skill_ConColor.
	/// </summary>
	public _TLeaderSkill_ConColor GetLeaderSkillConColor(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapLeaderSkillConColor.ContainsKey(iIndex) )
		{
			return m_mapLeaderSkillConColor[iIndex];
		}
		return m_mapLeaderSkillConColor[0];
	}
	
	/// <summary>
	/// Returns a Normal_Skill record, adjusting it on the way out for one band of indices.
	/// </summary>
	public _TSkill GetSkill(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapSkill.ContainsKey(iIndex) )
		{
			_TSkill data = m_mapSkill[iIndex];
			// Integer division selects indices 10000 through 19999; for example, 15003 / 10000 =
			// 1. Only those records have m_iBaseTurn passed through Info.GetOperatorReduceUseZD
			// before they are returned. Index 9999 gives 0 and index 20000 gives 2, so both skip
			// the adjustment.
			if(data.m_iIndex / 10000 == 1)
			{
				data.m_iBaseTurn = Info.GetOperatorReduceUseZD(data.m_iBaseTurn);
			}
			return data;
		}
		// The key 0 fallback is returned without the base-turn adjustment, since its branch never
		// reaches it.
		return m_mapSkill[0];
	}
	
	

		
	/// <summary>
	/// Same lazy-load and key 0 fallback pattern, over the EnemySkill table.
	/// </summary>
	public _TMonsterSkill GetMonsterSkill(int iIndex)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		if( m_mapMonsterSkill.ContainsKey(iIndex) )
		{
			return m_mapMonsterSkill[iIndex];
		}
		return m_mapMonsterSkill[0];
	}
	
	/// <summary>
	/// Loads every table in a fixed sequence with one shared parser, each block following the same
	/// read-ahead loop and key 0 guarantee. It returns at once if a previous call completed.
	/// </summary>
	public void Initialize()
	{
		if(m_bInitialize)
			return;
		
		// Logs only when a load actually happens, gated by DevelopInfo.m_bTextAssetReadLog.
		// Debug.LogError is used here as a trace message.
		if(DevelopInfo.m_bTextAssetReadLog)
			Debug.LogError("Info_Skill_Manager Read Text");
		
		// TextParser is added as a component, so it needs a host GameObject. This temporary one is
		// destroyed at the end of the method, and the same parser is re-pointed at each file
		// through SetString.
		GameObject	infoLoadObj = new GameObject("TempObj");
		TextParser	parser		= infoLoadObj.AddComponent("TextParser") as TextParser;
		
		{
			// Resources.Load returns null for a missing asset. The as-cast then yields null, so
			// reading .text throws NullReferenceException and stops the load with m_bInitialize
			// still false.
			TextAsset rawData = Resources.Load("Text/Leader_Skill", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			// Skips the first two lines of the file, so the first record read starts at the third
			// line. Every table block below does the same, and CheckPatchData expects the same
			// layout.
			parser.JumpLine();
			parser.JumpLine();
			
			_TLeaderSkill leaderSkillData;
			leaderSkillData = new _TLeaderSkill();
			
			// Reads one record before the loop. Each pass adds the record just read and then reads
			// the next, so adding stops as soon as a read leaves the parser at EOF.
			leaderSkillData.GetFromTextParser(parser);
			while(!parser.EOF)
			{
				// Dictionary.Add throws ArgumentException on a repeated key, so each m_iIndex may
				// appear only once per file.
				m_mapLeaderSkill.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			// Guarantees the key 0 default that GetLeaderSkill falls back to. The record is added
			// under whatever m_iIndex holds after Clear, so Clear must leave that field at 0 for
			// the fallback lookup to find it.
			if(m_mapLeaderSkill.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkill.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
			//		iLeaderSkillNum_Will, //Leader_Skill_Set.txt = 0;
		{
			// Fills m_mapSetItemOption. Its keys are later compared against the reduced value
			// computed in GetSetItemOption.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Set", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
		
			_TSetItemOption setItemOptionData;
			parser.JumpLine();
			parser.JumpLine();
			
			setItemOptionData = new _TSetItemOption();
			setItemOptionData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapSetItemOption.Add( setItemOptionData.m_iIndex	, setItemOptionData);
				setItemOptionData.GetFromTextParser(parser);
			}
			if(m_mapSetItemOption.ContainsKey(0)==false)
			{
				// Unlike the other blocks, this one does not call Clear. The last parsed record
				// keeps its other values and is only re-keyed to 0 before being added as the
				// default.
				setItemOptionData.m_iIndex = 0;
				m_mapSetItemOption.Add( setItemOptionData.m_iIndex	, setItemOptionData);
			}
		}
		
			//		m_eDataKind_NakKeang,//Leader_Skill_Set2.txt
		{
			// Fills m_mapSetLeaderSkill from Leader_Skill_Set2 with the same skip-two-lines,
			// read-ahead and key 0 steps.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Set2", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			parser.JumpLine();
			parser.JumpLine();
			
			_TSetLeaderSkill	setLeaderSkillData;
			setLeaderSkillData = new _TSetLeaderSkill();
			
			setLeaderSkillData.GetFromTextParser(parser);
			while(!parser.EOF)
			{
				m_mapSetLeaderSkill.Add( setLeaderSkillData.m_iIndex	, setLeaderSkillData);
				setLeaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapSetLeaderSkill.ContainsKey(0)==false)
			{
				setLeaderSkillData.Clear();
				m_mapSetLeaderSkill.Add( setLeaderSkillData.m_iIndex	, setLeaderSkillData);
			}
		}
		
		
		
			//		eLeaderSkillFlag_Field,	//LeaderSkill_Buff.txt	//90501
		{
			// Fills m_mapLeaderSkillBuff. A repeated index in this file throws from Add just as in
			// the first block.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Buff", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_BuffType	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();
			
			leaderSkillData = new _TLeaderSkill_BuffType();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillBuff.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillBuff.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillBuff.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		
		{
			// Fills m_mapLeaderSkillBuff_HP, the map read by GetLeaderSkillBuffHP.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_HPRateBuff", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_HPBuffType	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();
			
			leaderSkillData = new _TLeaderSkill_HPBuffType();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillBuff_HP.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillBuff_HP.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillBuff_HP.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		{
			// Fills m_mapLeaderSkillBuff_Combo, the map read by GetLeaderSkillBuffCombo.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ComboBuff", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ComboBuff	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();
			
			leaderSkillData = new _TLeaderSkill_ComboBuff();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillBuff_Combo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillBuff_Combo.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillBuff_Combo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}

		{
			// Fills m_mapLeaderSkillOnedraw.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Onedraw", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_Onedraw	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();
			
			leaderSkillData = new _TLeaderSkill_Onedraw();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillOnedraw.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillOnedraw.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillOnedraw.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		//		eLeaderSkillFlag_ZDPer,	//Leader_Skill_ZDPer.txt //평타확률
		{
			// Fills m_mapLeaderSkillZDPer.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ZDPer", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ZDPer	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ZDPer();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillZDPer.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillZDPer.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillZDPer.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		//		eLeaderSkillFlag_ZDUse,	//Leader_Skill_ZDUse.txt //평타쓸때 할로윈
		{
			// Fills m_mapLeaderSkillZDUse.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ZDUse", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ZDUse	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ZDUse();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillZDUse.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillZDUse.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillZDUse.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		//		eLeaderSkillFlag_ZDAcquire,	//Leader_Skill_ZDAcquire.txt //평타시 습득
		{
			// Fills m_mapLeaderSkillZDAcquire.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ZDAcquire", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ZDAcquire	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ZDAcquire();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillZDAcquire.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillZDAcquire.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillZDAcquire.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		// skill color
		{
			// The asset name is Leader_Skill_Color, but the records are parsed as
			// _TLeaderSkill_MultiColor into m_mapLeaderSkillMultiColor.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Color", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_MultiColor	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_MultiColor();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillMultiColor.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillMultiColor.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillMultiColor.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
		
		//		eLeaderSkillFlag_Odd,	//Leader_Skill_Odd.txt
		{
			// Fills m_mapLeaderSkillOdd.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Odd", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_Odd	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_Odd();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillOdd.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillOdd.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillOdd.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
//		eLeaderSkillFlag_CoreCombo,	//Leader_Skill_Corecombo.txt
		{
			// Fills m_mapLeaderSkillCoreCombo. The path must match the asset's lowercase spelling,
			// Corecombo.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_Corecombo", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_CoreCombo	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_CoreCombo();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillCoreCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillCoreCombo.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillCoreCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
//		eLeaderSkillFlag_ColorCombo,	//Leader_Skill_ColorCombo.txt
		{
			// Fills m_mapLeaderSkillColorCombo.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ColorCombo", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ColorCombo	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ColorCombo();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillColorCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillColorCombo.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillColorCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
//		eLeaderSkillFlag_ConCombo,	//Leader_Skill_ConCombo.txt
		{
			// Fills m_mapLeaderSkillConCombo.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ConCombo", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ConCombo	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ConCombo();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillConCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillConCombo.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillConCombo.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		
//		eLeaderSkillFlag_ConColor,	//Leader_Skill_ConColor.txt
		{
			// Fills m_mapLeaderSkillConColor.
			TextAsset rawData = Resources.Load("Text/Leader_Skill_ConColor", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			_TLeaderSkill_ConColor	leaderSkillData;
			parser.JumpLine();
			parser.JumpLine();

			leaderSkillData = new _TLeaderSkill_ConColor();
			leaderSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapLeaderSkillConColor.Add( leaderSkillData.m_iIndex	, leaderSkillData);
				leaderSkillData.GetFromTextParser(parser);
			}
			if(m_mapLeaderSkillConColor.ContainsKey(0)==false)
			{
				leaderSkillData.Clear();
				m_mapLeaderSkillConColor.Add( leaderSkillData.m_iIndex	, leaderSkillData);
			}
		}
		

			//		eLeaderSkillType_Normal	//Normal_Skill.txt	//90499
		{
			// Records here are stored as parsed. GetSkill applies its 10000 to 19999 base-turn
			// adjustment at lookup time rather than at load time.
			TextAsset rawData = Resources.Load("Text/Normal_Skill", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			parser.JumpLine();
			parser.JumpLine();

			_TSkill skillData;
			skillData = new _TSkill();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapSkill.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
			if(m_mapSkill.ContainsKey(0)==false)
			{
				skillData.Clear();
				m_mapSkill.Add( skillData.m_iIndex	, skillData);
			}
		}

		
		
			//		iNum_EnemyAttack,	//EnemySkill.txt	//200001
		{
			// Fills m_mapMonsterSkill, the last table loaded before the flag is set.
			TextAsset rawData = Resources.Load("Text/EnemySkill", typeof(TextAsset)) as TextAsset;
			parser.SetString(rawData.text);
			
			parser.JumpLine();
			parser.JumpLine();

			_TMonsterSkill monsterSkillData;
			monsterSkillData = new _TMonsterSkill();
			monsterSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				m_mapMonsterSkill.Add( monsterSkillData.m_iIndex	, monsterSkillData);
				monsterSkillData.GetFromTextParser(parser);
			}
			if(m_mapMonsterSkill.ContainsKey(0)==false)
			{
				monsterSkillData.Clear();
				m_mapMonsterSkill.Add( monsterSkillData.m_iIndex	, monsterSkillData);
			}
		}
		// Unity defers destruction of the GameObject until after the current frame's update. The
		// parser is not touched after this point.
		Destroy(infoLoadObj);
		
		// Set last, so a load that throws partway through leaves the flag false, and the next
		// getter call runs Initialize again.
		m_bInitialize = true;		
	}
	
	
	
	
	/// <summary>
	/// Overlays records from the text bundle onto the maps Initialize built. For each table asset
	/// the bundle provides, every parsed record replaces the entry with the same index or is added
	/// as a new one. Tables with no asset in the bundle keep their current contents. This method
	/// does not call Initialize or change m_bInitialize.
	/// </summary>
	public void CheckPatchData()
	{

		// Only the type of this TextAsset is used, to tell GetAssetByType which asset type to
		// fetch. The out parameter overwrites t_object before it is read.
		TextAsset t_TextAsset = new TextAsset();
		UnityEngine.Object t_object = new UnityEngine.Object();
		
		// Same temporary host pattern as Initialize: one parser is reused for every bundle asset,
		// and its host is destroyed at the end.
		GameObject	infoLoadObj = new GameObject("TempObj");
		TextParser	parser		= infoLoadObj.AddComponent("TextParser") as TextParser;
		

		// GetAssetByType reports success through its bool result and hands the asset back in
		// t_object. The asset names match the Resources file names used in Initialize.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill", t_TextAsset.GetType(), out t_object))
		{
			// If the bundle object is not a TextAsset, the as-cast yields null and reading .text
			// throws.
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();
			_TLeaderSkill skillData;
			skillData = new _TLeaderSkill();
			// Same read-ahead loop as Initialize: a record is applied only while the parser has
			// not reached EOF after reading it.
			skillData.GetFromTextParser(parser);
			while(!parser.EOF)
			{
				// Remove followed by Add acts as an upsert. A patch record whose index is already
				// loaded replaces the old one instead of throwing, as Add alone would.
				if( m_mapLeaderSkill.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkill.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkill.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// The bundle asset Leader_Skill_Set patches m_mapSetItemOption, matching the Resources
		// file that filled it.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Set", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();
			
			_TSetItemOption skillData = new _TSetItemOption();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapSetItemOption.ContainsKey(skillData.m_iIndex) )
				{
					m_mapSetItemOption.Remove(skillData.m_iIndex);
				}
				m_mapSetItemOption.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// The bundle asset Leader_Skill_Set2 patches m_mapSetLeaderSkill.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Set2", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TSetLeaderSkill skillData;
			skillData = new _TSetLeaderSkill();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapSetLeaderSkill.ContainsKey(skillData.m_iIndex) )
				{
					m_mapSetLeaderSkill.Remove(skillData.m_iIndex);
				}
				m_mapSetLeaderSkill.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillBuff. A patch record with index 0 would replace the fallback
		// default as well.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Buff", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_BuffType skillData;
			skillData = new _TLeaderSkill_BuffType();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillBuff.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillBuff.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillBuff.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillBuff_HP from Leader_Skill_HPRateBuff.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_HPRateBuff", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_HPBuffType	skillData;
			skillData = new _TLeaderSkill_HPBuffType();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillBuff_HP.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillBuff_HP.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillBuff_HP.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillBuff_Combo from Leader_Skill_ComboBuff.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ComboBuff", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ComboBuff	skillData;
			skillData = new _TLeaderSkill_ComboBuff();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillBuff_Combo.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillBuff_Combo.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillBuff_Combo.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillOnedraw.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Onedraw", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_Onedraw	skillData;
			skillData = new _TLeaderSkill_Onedraw();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillOnedraw.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillOnedraw.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillOnedraw.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillZDPer.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ZDPer", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ZDPer	skillData;
			skillData = new _TLeaderSkill_ZDPer();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillZDPer.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillZDPer.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillZDPer.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ZDUse", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ZDUse	skillData;
			skillData = new _TLeaderSkill_ZDUse();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillZDUse.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillZDUse.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillZDUse.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillZDAcquire.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ZDAcquire", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ZDAcquire	skillData;
			skillData = new _TLeaderSkill_ZDAcquire();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillZDAcquire.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillZDAcquire.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillZDAcquire.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// The bundle asset Leader_Skill_Color patches the MultiColor map, using the same name as
		// in Initialize.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Color", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_MultiColor	skillData;
			skillData = new _TLeaderSkill_MultiColor();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillMultiColor.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillMultiColor.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillMultiColor.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ZDUse", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ZDUse	skillData;
			skillData = new _TLeaderSkill_ZDUse();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillZDUse.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillZDUse.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillZDUse.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillOdd.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Odd", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_Odd	skillData;
			skillData = new _TLeaderSkill_Odd();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillOdd.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillOdd.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillOdd.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillCoreCombo. The asset name keeps the lowercase Corecombo
		// spelling.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_Corecombo", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_CoreCombo	skillData;
			skillData = new _TLeaderSkill_CoreCombo();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillCoreCombo.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillCoreCombo.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillCoreCombo.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillColorCombo.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ColorCombo", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ColorCombo	skillData;
			skillData = new _TLeaderSkill_ColorCombo();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillColorCombo.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillColorCombo.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillColorCombo.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillConCombo.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ConCombo", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ConCombo	skillData;
			skillData = new _TLeaderSkill_ConCombo();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillConCombo.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillConCombo.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillConCombo.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapLeaderSkillConColor.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Leader_Skill_ConColor", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TLeaderSkill_ConColor	skillData;
			skillData = new _TLeaderSkill_ConColor();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapLeaderSkillConColor.ContainsKey(skillData.m_iIndex) )
				{
					m_mapLeaderSkillConColor.Remove(skillData.m_iIndex);
				}
				m_mapLeaderSkillConColor.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patched skill records are stored as parsed. GetSkill still applies its 10000 to 19999
		// base-turn adjustment when they are looked up.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Normal_Skill", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TSkill skillData;
			skillData = new _TSkill();
			skillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapSkill.ContainsKey(skillData.m_iIndex) )
				{
					m_mapSkill.Remove(skillData.m_iIndex);
				}
				m_mapSkill.Add( skillData.m_iIndex	, skillData);
				skillData.GetFromTextParser(parser);
			}
		}

		// Patches m_mapMonsterSkill from the EnemySkill bundle asset.
		if (GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "EnemySkill", t_TextAsset.GetType(), out t_object))
		{
			t_TextAsset = t_object as TextAsset;
			
			parser.SetString(t_TextAsset.text);
			parser.JumpLine();
			parser.JumpLine();

			_TMonsterSkill monsterSkillData;
			monsterSkillData = new _TMonsterSkill();
			monsterSkillData.GetFromTextParser(parser);
			
			while(!parser.EOF)
			{
				if( m_mapMonsterSkill.ContainsKey(monsterSkillData.m_iIndex) )
				{
					m_mapMonsterSkill.Remove(monsterSkillData.m_iIndex);
				}
				m_mapMonsterSkill.Add( monsterSkillData.m_iIndex	, monsterSkillData);
				monsterSkillData.GetFromTextParser(parser);
			}
		}
		
		// Removes the temporary parser host once every bundle asset has been processed.
		Destroy(infoLoadObj);
	}
	
	

}
