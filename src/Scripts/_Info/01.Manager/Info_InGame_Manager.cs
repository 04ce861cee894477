/*
 * Loads dungeon monster groups and dungeon monster info from Resources text assets into
 * index-keyed dictionaries, and registers a fixed table of projectile definitions in code.
 * CheckPatchData later overwrites entries with rows from same-named assets in the text asset
 * bundle. Each getter runs Initialize on first use if it has not completed, and falls back to the
 * index 0 entry or an empty struct when an index is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Info_InGame_Manager : MonoBehaviour 
{
	/// <summary>
	/// 게임 안의 데이터
	/// </summary>
	private bool m_bInitialize = false;

	/// <summary>
	/// Key 0 holds a cleared placeholder that the getters return for unknown indexes.
	/// </summary>
	private Dictionary< int, _TDungeon_MonsterGroup > m_mapDungeon_MonsterGroup = new Dictionary < int, _TDungeon_MonsterGroup > ();
	private Dictionary< int, _TInfo_Dungeon_Monster > m_mapInfo_Dungeon_Monster = new Dictionary < int, _TInfo_Dungeon_Monster > ();

	private Dictionary< int, _TGameBulletStruct > m_mapBulletStruct = new Dictionary< int, _TGameBulletStruct >();
		
	/// <summary>
	/// 초기화
	/// </summary>
	public void Initialize()
	{
		// 몬스터 그룹 관련 데이터 적용
		m_mapDungeon_MonsterGroup.Clear();
		
		// Both tables skip two header lines; each row is an index followed by the fields that
		// GetFromTextParser reads.
		TextAsset txasset = Resources.Load ( "Text/Dungeon_MonsterGroup", typeof(TextAsset) ) as TextAsset;				
		GameObject TempObj = new GameObject ("TempObj");
		
		TextParser pTextParser = TempObj.AddComponent("TextParser") as TextParser;		
		pTextParser.SetString( txasset.text );
		
		// 두줄 넘어감
		pTextParser.JumpLine();
		pTextParser.JumpLine();
				
		// 추가한 데이터 복사를 위하여
		_TDungeon_MonsterGroup pTemp = new _TDungeon_MonsterGroup();
		pTemp.Clear();
		// Inserted before parsing, so a file row with index 0 never replaces the placeholder.
		m_mapDungeon_MonsterGroup.Add(0, pTemp);
		
		int iIndex = 0;
		while( !pTextParser.EOF )
		{
			// 인덱스
			iIndex = pTextParser.ReadBlockInt();
			
			// 기초 정보 불러오기
			pTemp.GetFromTextParser( pTextParser );
			
			// The first occurrence wins: a repeated index later in the file is parsed but not
			// stored.
			if( !m_mapDungeon_MonsterGroup.ContainsKey( iIndex ) )
			{
				m_mapDungeon_MonsterGroup.Add( iIndex, pTemp );
			}
		}

		// 몬스터에 대한 정보
		txasset = Resources.Load ( "Text/Info_DungeonMonster", typeof(TextAsset) ) as TextAsset;
		pTextParser.Clear();
		pTextParser.SetString( txasset.text );
		// 두줄 넘어감
		pTextParser.JumpLine();
		pTextParser.JumpLine();

		// 추가한 데이터 복사를 위하여
		_TInfo_Dungeon_Monster pTemp1 = new _TInfo_Dungeon_Monster();
		pTemp1.Clear();
		m_mapInfo_Dungeon_Monster.Add(0, pTemp1);
		int index = 0;

		while( !pTextParser.EOF )
		{
			index = pTextParser.ReadBlockInt();			
			pTemp1.GetFromTextParser( pTextParser );
			// Unlike the group table, this Add is unchecked, so a repeated index or a row with
			// index 0 throws.
			m_mapInfo_Dungeon_Monster.Add( index, pTemp1 );
		}
			 		
		Destroy ( TempObj );

		///인게임 내 투사체 셋팅
		//기본셋팅
		AddBulletData( new _TGameBulletStruct(0, string.Empty, "Prefeb_Bullet", 1, 0.07f));

		AddBulletData( new _TGameBulletStruct(1, string.Empty, "Prefeb_Bazuka", 0, 0.07f));
		AddBulletData( new _TGameBulletStruct(2, string.Empty, "Prefeb_Bullet_Plazma", 0, 0.35f));
		AddBulletData( new _TGameBulletStruct(3, string.Empty, "Prefeb_Bullet_Lightning", 0, 0.07f));
		AddBulletData( new _TGameBulletStruct(4, string.Empty, "Prefeb_Beam", 2, 0.35f));

		//인게임 내 투사체 셋팅~

		//의미/이름/클래스명/레벨/로딩이펙트

		//PlazmaCannon
		AddBulletData( new _TGameBulletStruct(10000, "Hermes_Plazma", "Prefeb_Bullet_Plazma", 100, 0.2f));
		AddBulletData( new _TGameBulletStruct(10001, "Bazuka", "Prefeb_Ship_Missle", 101, 0.2f));

		//Missile Launcher
		AddBulletData( new _TGameBulletStruct(10002, "Hermes_Missile", "Prefeb_Ship_Missle", 102, 0.2f));
		AddBulletData( new _TGameBulletStruct(10003, "Bazuka", "Prefeb_Ship_Missle", 103, 0.2f));

		//StingerBeamGun
		AddBulletData( new _TGameBulletStruct(10004, "Seres_Laser", "Prefeb_Laser", 104, -1f));
		AddBulletData( new _TGameBulletStruct(10005, "Bazuka", "Prefeb_Ship_Missle", 105, 0.2f));

		//RailGun
		AddBulletData( new _TGameBulletStruct(10006, "Ares_Bullet", "Prefeb_Bullet", 106, 0.03f));
		AddBulletData( new _TGameBulletStruct(10007, "Bazuka", "Prefeb_Ship_Missle", 107, 0.2f));

		//LaserCannon
		AddBulletData( new _TGameBulletStruct(10008, "Ares_Laser", "Prefeb_Laser", 108, 0.2f));
		AddBulletData( new _TGameBulletStruct(10009, "Bazuka", "Prefeb_Ship_Missle", 109, 0.2f));

		//ElectronResoannceGun
		AddBulletData( new _TGameBulletStruct(10010, "Bazuka", "Prefeb_Ship_Missle", 110, 0.2f));
		AddBulletData( new _TGameBulletStruct(10011, "Bazuka", "Prefeb_Ship_Missle", 111, 0.2f));

		//Irony - Laser
		AddBulletData( new _TGameBulletStruct(10012, "Hades_Laser", "Prefeb_Laser", 112, 0.2f));
		AddBulletData( new _TGameBulletStruct(10013, "Bazuka", "Prefeb_Ship_Missle", 113, 0.2f));

		//X-hemeras Manual Laser System
		AddBulletData( new _TGameBulletStruct(10014, "Bazuka", "Prefeb_Ship_Missle", 114, 0.2f));

		//SA-14A
		AddBulletData( new _TGameBulletStruct(10015, "Neptune_Missile", "Prefeb_Ship_Missle", 115, 0.2f));
		AddBulletData( new _TGameBulletStruct(10016, "Bazuka", "Prefeb_Ship_Missle", 116, 0.2f));

		//Laser Impact Reduction Module
		AddBulletData( new _TGameBulletStruct(10017, "Bazuka", "Prefeb_Ship_Missle", 117, 0.2f));

		//Ion-Blaster
		AddBulletData( new _TGameBulletStruct(10018, "DarkMinerva_Laser", "Prefeb_Laser", 118, 0.2f));
		AddBulletData( new _TGameBulletStruct(10019, "Bazuka", "Prefeb_Ship_Missle", 119, 0.2f));	

		//VulcanCannons
		AddBulletData( new _TGameBulletStruct(10020, "Bazuka", "Prefeb_Ship_Missle", 120, 0.2f));


		AddBulletData( new _TGameBulletStruct(100013, "Gravity_Effect", "Prefeb_Bullet_Blackhole", 100013, 0.2f));
		
		// Set only after every table is loaded; the getters test it to decide whether to run
		// Initialize.
		m_bInitialize = true;
	}

	/// <summary>
	/// 패치하는 데이터 검색하여 해당 내용으로 바꿈
	/// </summary>
	public void CheckPatchData()
	{
		// This instance only supplies its type to the bundle lookup; obj is overwritten through
		// the out parameter.
		TextAsset txasset = new TextAsset();		
		Object obj = new Object();
		
		GameObject TempObj = new GameObject ("TempObj");		
		TextParser pTextParser = TempObj.AddComponent("TextParser") as TextParser;		

		// 몬스터 그룹 관련 데이터 적용		
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Dungeon_MonsterGroup", txasset.GetType(), out obj ) )
		{
			txasset = obj as TextAsset;
			pTextParser.SetString( txasset.text );
			
			// 두줄 넘어감
			pTextParser.JumpLine();
			pTextParser.JumpLine();
			
			// 추가한 데이터 복사를 위하여
			_TDungeon_MonsterGroup pTemp = new _TDungeon_MonsterGroup();
			
			int iIndex = 0;
			while( !pTextParser.EOF )
			{
				// 인덱스
				iIndex = pTextParser.ReadBlockInt();
				
				// 기초 정보 불러오기
				pTemp.GetFromTextParser( pTextParser );
				
				// Remove followed by Add replaces an existing entry; indexes absent from the patch
				// keep their loaded data.
				if( m_mapDungeon_MonsterGroup.ContainsKey( iIndex ) )
				{
					m_mapDungeon_MonsterGroup.Remove( iIndex );
				}
				
				m_mapDungeon_MonsterGroup.Add( iIndex, pTemp );
			}
			
		}

		// 몬스터에 대한 정보
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Info_DungeonMonster", txasset.GetType(), out obj ) )
		{
			txasset = obj as TextAsset;			
			pTextParser.SetString( txasset.text );
			
			// 두줄 넘어감
			pTextParser.JumpLine();
			pTextParser.JumpLine();
			
			// 추가한 데이터 복사를 위하여
			_TInfo_Dungeon_Monster pTemp = new _TInfo_Dungeon_Monster();
			int index = 0;
			
			while( !pTextParser.EOF )
			{
				index = pTextParser.ReadBlockInt();			
				pTemp.GetFromTextParser( pTextParser );
				// The same replace rule as the group table, so a patch row can also override the
				// key 0 placeholder.
				if( m_mapInfo_Dungeon_Monster.ContainsKey( index ) )
				{
					m_mapInfo_Dungeon_Monster.Remove( index );
				}
				
				m_mapInfo_Dungeon_Monster.Add( index, pTemp );
			}
		}

		Destroy( TempObj );
	}

	/// <summary>
	/// 총알 정보 등록
	/// </summary>
	/// <param name="tStruct">T struct.</param>
	private void AddBulletData( _TGameBulletStruct tStruct)
	{
		m_mapBulletStruct.Add( tStruct.m_iIndex, tStruct );
	}

	/// <summary>
	/// Gets the bullet.
	/// </summary>
	/// <returns>The bullet.</returns>
	/// <param name="iIndex">I index.</param>
	public _TGameBulletStruct GetBullet(int iIndex)
	{
		// Loads the tables on first use if Initialize has not completed.
		if(false == m_bInitialize)
		{
			Initialize();
		}

		if(true == m_mapBulletStruct.ContainsKey(iIndex))
		{
			return m_mapBulletStruct[iIndex];
		}
		else
		{
			// Unknown indexes get _TGameBulletStruct.empty instead of an exception.
			return _TGameBulletStruct.empty;
		}
	}
	
	/// <summary>
	/// 몬스터 그룹 정보 가져오기
	/// </summary>
	/// <returns>몬스터 그룹</returns>
	/// <param name="iGroupIndex">몬스터 그룹 인덱스</param>
	public _TDungeon_MonsterGroup GetDungeon_MonsterGroup(int iGroupIndex)
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}
	
		if( m_mapDungeon_MonsterGroup.ContainsKey( iGroupIndex ) )
		{
			return m_mapDungeon_MonsterGroup[ iGroupIndex ];
		}
		else
		{
			// A missing group is logged and replaced by the placeholder stored under key 0.
			Debug.Log("Err");

			return m_mapDungeon_MonsterGroup[ 0 ];
		}
	}

	/// <summary>
	/// 몬스터 정보 가져오기
	/// </summary>
	/// <returns>몬스터 정보</returns>
	/// <param name="iMonsterIndex">몬스터 인덱스</param>
	public _TInfo_Dungeon_Monster GetDungeon_MonsterInfo(int iMonsterIndex)
	{
		if(false == m_bInitialize)
		{
			Initialize();
		}

		if( m_mapInfo_Dungeon_Monster.ContainsKey( iMonsterIndex ) )
		{
			return m_mapInfo_Dungeon_Monster[ iMonsterIndex ];
		}
		else
		{
			// Falls back to the key 0 placeholder without logging.
			return m_mapInfo_Dungeon_Monster[ 0 ];
		}
	}
}
