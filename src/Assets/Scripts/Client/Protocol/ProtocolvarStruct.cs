/*
 * Game-table rows and client-side records for robots, friends, mail, colonies, operators, bullets,
 * lobby titles, level settings and gems, held as mutable structs. Table rows are filled by
 * GetFromTextParser, which reads TextParser blocks strictly in sequence, so the field order in
 * each parser method must match the column order of its table. An owned robot (_TInventoryRobot)
 * keeps only its index, EXP and packed bonus values, and rebuilds its stats each time by fetching
 * its _TInfoRobot row through Info.GetRobotManager(). _TInfoRobot also shares three static maxima
 * that every parse can raise. The colony and event structs compare stored DateTimes with
 * RUtil.GetTimeNow().
 */
using System;
using UnityEngine;

/// <summary>
/// Fortune gem entry: index, count and price, read in that order.
/// </summary>
public struct _TGemData
{
	public int		m_iIndex;				//포춘젬 인덱스
	public int		m_iCount;				//개수
	public int		m_iPrice;				//가격

	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex						= pParser.ReadBlockInt();
		m_iCount							= pParser.ReadBlockInt();
		m_iPrice							= pParser.ReadBlockInt();
	}
}

/// <summary>
/// Bullet definition; the static empty value is the sentinel that GetIsEmpty recognises.
/// </summary>
public struct _TGameBulletStruct
{
	public int		m_iIndex;		// 총알 인덱스
	public int		m_iType;			// 팩션타입
	public float		m_fGap;			// 총알간격
	public string		m_strSpriteName;	// 인벤에서 사용하는 몬스터 총알
	public string		m_strPrefebName;	// 인게임 총알

	/// <summary>
	/// Uses index -1 and type -1, the pair GetIsEmpty tests; fGap is -1 and both names are empty.
	/// </summary>
	public static _TGameBulletStruct empty = new _TGameBulletStruct( -1, string.Empty, string.Empty, -1, -1f );

	public _TGameBulletStruct( int iIndex, string strSpriteName, string strPrefebName, int iType, float fGap )
	{
		this.m_iIndex			= iIndex;
		this.m_iType			= iType;
		this.m_fGap				= fGap;

		this.m_strSpriteName	= strSpriteName;
		this.m_strPrefebName	= strPrefebName;
	}
	
	/// <summary>
	/// True only when both index and type are -1, so a row with index -1 but a real type counts as
	/// not empty.
	/// </summary>
	public bool GetIsEmpty()
	{
		if( this.m_iIndex == -1 && this.m_iType == -1 )
			return true;
		
		return false;
	}
}

/// <summary>
/// Reads one int block and then six string blocks, in field order.
/// </summary>
public struct _TSpriteRobot
{
	public int		m_iIndex;				// 로봇 인덱스
	public string	m_strIconAtlas;			// 아이콘 아틀라스
	public string	m_strIconName;			// 아이콘 스프라이트
	public string	m_strSpriteAtlas;		// 스프라이트 아틀라스
	public string	m_strSpriteName;		// 인벤스프라이트
	public string	m_strIngameAtlas;		// 인게임 아틀라스
	public string	m_strIngameName;		// 인게임 스프라이트

	public void GetFromTextParser(TextParser pParser) {
		m_iIndex					= pParser.ReadBlockInt();
		m_strIconAtlas				= pParser.ReadBlockString();
		m_strIconName				= pParser.ReadBlockString();
		m_strSpriteAtlas			= pParser.ReadBlockString();
		m_strSpriteName				= pParser.ReadBlockString();
		m_strIngameAtlas			= pParser.ReadBlockString();
		m_strIngameName				= pParser.ReadBlockString();
	}
}	

/// <summary>
/// One robot's static table row; each stat grows along a power curve from its base value at level 1
/// to its Max value at m_iMaxLevel.
/// </summary>
public struct _TInfoRobot
{
	public int		m_iIndex;
	public int		m_iOtherIndex;			// 3단계 파츠 뒤 부터
	public int		m_iRare;				// 로봇레어,스타개수
	public int		m_iAttackType;			// 로봇 공격타입(1:점사 2:지속)
	public int		m_iColor1;				// 로봇출신1
	public int		m_iColor2;				// 로봇출신2
	
	public int		m_iType1;				// 로봇 타입1
	public int		m_iType2;				// 로봇 타입2

	public int		m_iHP;					// 체력 인덱스
	public int		m_iHPMax;				// 체력 최대치
	/// <summary>
	/// Exponent of the HP curve; the parser stores the column divided by 100, so 150 becomes 1.5
	/// and 100 gives a straight line.
	/// </summary>
	public float		m_fHPPer;				// 체력 관계식

	public int		m_iAtk;					// 공격 인덱스
	public int		m_iAtkMax;				// 공격 최대치
	public float		m_fAtkPer;				// 공격 관계식

	public int		m_iHeal;				// 회복 인덱스
	public int		m_iHealMax;				// 회복 최대치
	public float		m_fHealPer;				// 회복 관계식

	public int		m_iDef;
	public int		m_iDefMax;
	public float		m_fDefPer;

	public int		m_iMaxLevel;			// 최대레벨
	
	public int		m_iCost;				// 배치용 마나
	public int		m_iSkill;				// 스킬 인덱스
	public int		m_iLeaderSkill;			// 리더 스킬 인덱스
	public int		m_iExpBase;				//SS등급을 레벨업할때 경험치 배율. 안들어 있는것은 1이다. //2,3,4,5,10 // 거의 사용안할듯
	public int		m_iExpType;
	public int		m_iPrice;				//살수있음 0

	public int		m_iUpgradeType;			//0이면 없음, 1은 유,무료, 2는 무료, 3은 유료 합성
	public int		m_iUpgradeBefore;
	/// <summary>
	/// Both arrays are null until GetFromTextParser allocates them: 5 upgrade items read from the
	/// table, and 8 upgrade-after slots that start at zero and are filled only by AddUpgradeAfter.
	/// </summary>
	public int[]	m_iUpgradeItem;
	public int[]	m_iUpgradeAfter;

	public Vector3	m_vShotPos;
	public EBubble	m_eColor;
	public EBubble	m_eColor2;	

	/// <summary>
	/// Resets only index, other index, rarity and price; every other field keeps its value, but
	/// IsEmpty becomes true because the index is 0.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_iOtherIndex = 0;
		m_iRare = 0;
		m_iPrice = 0;
	}

	/// <summary>
	/// Shared by all rows and raised by every GetFromTextParser call; the shown code never lowers
	/// them, so after loading they hold the largest HPMax, AtkMax and HealMax seen.
	/// </summary>
	public static int		m_iBestHP = 0;
	public static int		m_iBestAtk;
	public static int		m_iBestRec;

	public bool IsEmpty()
	{
		if(m_iIndex == 0)
			return true;

		return false;
	}

	/// <summary>
	/// Clamps levels above the maximum, then returns base + (max - base) *
	/// ((level-1)/(maxLevel-1))^per, truncated to int. Example: HP 100, HPMax 1100, max level 11,
	/// per 2.0, level 6 gives (5/10)^2 = 0.25, so 100 + 1000*0.25 = 350. Levels below 1 are not
	/// clamped.
	/// </summary>
	public int GetLevelHP( int iLevel )
	{
		if( iLevel > m_iMaxLevel )
			iLevel = m_iMaxLevel;

		// Needed because fMaxLevel would be 0 and the division would produce NaN or infinity.
		if( m_iMaxLevel == 1 )
		{
			return m_iHP;
		}

		float fMaxLevel = ( m_iMaxLevel - 1f );
		return ( int )( m_iHP + ( m_iHPMax - m_iHP ) * Mathf.Pow( ( iLevel - 1f ) / fMaxLevel, m_fHPPer ) );
	}

	/// <summary>
	/// Same curve as GetLevelHP, using the heal base, max and exponent.
	/// </summary>
	public int GetLevelHeal( int iLevel )
	{
		if( iLevel > m_iMaxLevel )
			iLevel = m_iMaxLevel;

		if( m_iMaxLevel == 1 )
			return m_iHeal;

		float fMaxLevel = ( m_iMaxLevel - 1f );
		return ( int )( m_iHeal + ( m_iHealMax - m_iHeal ) * Mathf.Pow( ( iLevel - 1f ) / fMaxLevel, m_fHealPer ) );
	}

	/// <summary>
	/// Same curve as GetLevelHP, using the attack base, max and exponent.
	/// </summary>
	public int GetLevelAtk( int iLevel )
	{
		if( iLevel > m_iMaxLevel )
			iLevel = m_iMaxLevel;

		if (m_iMaxLevel == 1) {
			return m_iAtk;
		}

		float fMaxLevel = ( m_iMaxLevel - 1f );
		return ( int )( m_iAtk + ( m_iAtkMax - m_iAtk ) * Mathf.Pow( ( iLevel - 1f ) / fMaxLevel, m_fAtkPer ) );
	}

	/// <summary>
	/// The name string id is the robot index plus 1000000, so robot 25 reads string 1000025.
	/// </summary>
	public string GetRobotName()
	{ 
		return StringManager.GetGameString( m_iIndex + 1000000 ); 
	}

	/// <summary>
	/// Reads 29 int columns and then 5 upgrade items. The arrays are reallocated on every call, so
	/// any upgrade-after entries from an earlier parse into the same struct are lost. Defence is
	/// parsed, but no level getter here uses it.
	/// </summary>
	public void	GetFromTextParser(TextParser pParser)
	{
		m_iUpgradeAfter			= new int[ 8 ];
		m_iUpgradeItem			= new int[ 5 ];
		m_vShotPos				= Vector3.zero;

		m_iIndex				= pParser.ReadBlockInt();
		m_iOtherIndex			= pParser.ReadBlockInt();
		m_iRare					= pParser.ReadBlockInt();
		m_iAttackType			= pParser.ReadBlockInt();

		m_iColor1				= pParser.ReadBlockInt();
		m_iColor2				= pParser.ReadBlockInt();
		m_iType1				= pParser.ReadBlockInt();
		m_iType2				= pParser.ReadBlockInt();

		m_iHP					= pParser.ReadBlockInt();
		m_iHPMax				= pParser.ReadBlockInt();
		m_fHPPer				= pParser.ReadBlockInt() / 100.0f;

		m_iAtk					= pParser.ReadBlockInt();
		m_iAtkMax				= pParser.ReadBlockInt();
		m_fAtkPer				= pParser.ReadBlockInt() / 100.0f;

		m_iHeal					= pParser.ReadBlockInt();
		m_iHealMax				= pParser.ReadBlockInt();
		m_fHealPer				= pParser.ReadBlockInt() / 100.0f;

		m_iDef					= pParser.ReadBlockInt();
		m_iDefMax				= pParser.ReadBlockInt();
		m_fDefPer				= pParser.ReadBlockInt() / 100.0f;

		m_iMaxLevel				= pParser.ReadBlockInt();
		m_iCost					= pParser.ReadBlockInt();
		m_iSkill				= pParser.ReadBlockInt();
		m_iLeaderSkill			= pParser.ReadBlockInt();
		m_iExpBase				= pParser.ReadBlockInt();
		m_iExpType				= pParser.ReadBlockInt();
		m_iPrice				= pParser.ReadBlockInt();
		m_iUpgradeType			= pParser.ReadBlockInt();
		m_iUpgradeBefore		= pParser.ReadBlockInt();

		for( int i = 0; i < 5; ++i )
			m_iUpgradeItem[ i ]	= pParser.ReadBlockInt();

		// The bubble colours are derived only after both colour columns have been read.
		m_eColor = Info.GetIntToBubble( m_iColor1 );
		m_eColor2 = Info.GetIntToBubble( m_iColor2 );

		// Feeds the shared static maxima, so every row parsed, reloads included, can raise them.
		if (m_iHPMax > m_iBestHP) 
			m_iBestHP = m_iHPMax;

		if (m_iAtkMax > m_iBestAtk) 
			m_iBestAtk = m_iAtkMax;

		if (m_iHealMax > m_iBestRec) 
			m_iBestRec = m_iHealMax;
	}
	/// <summary>
	/// Does nothing if iIndex is already in slots 0-4; otherwise it writes to the first zero slot
	/// among them. If all five are taken, the value is dropped without notice. Passing 0 while any
	/// slot is free matches that free slot and returns. GetFromTextParser must have run first so
	/// the array exists.
	/// </summary>
	public void AddUpgradeAfter(int iIndex)
	{
		for( int i=0; i<5; ++i )
		{
			if( m_iUpgradeAfter[ i ] == iIndex )		
				return;			
		}

		for( int i=0; i<5; ++i )
		{
			if( m_iUpgradeAfter[ i ] == 0 )
			{
				m_iUpgradeAfter[ i ] = iIndex ;
				break;
			}
		}
	}
}

/// <summary>
/// A robot the player owns. Its stats come from its table row's level curve plus bonus points
/// packed into the m_iPlus fields.
/// </summary>
public struct _TInventoryRobot
{
	public long		m_lServerIndex;			// 서버전용 UID
	public int		m_iSlotIndex;			// 몬스터가 몇번 슬롯에 있는지 저장용
	public int		m_iRobotIndex;			// 몬스터 인덱스
	public int		m_iLevel;				// 현재 레벨
	public int		m_iEXP;					// 경험치

	public int		m_iSkillLevel;			// 스킬 살 수 있음.
	public int		m_iLeaderSkillLevel;	// 리더 스킬 살 수 있음.
	public int		m_iLevelTable;			// 경험치 테이블 레벨

	public bool		m_bIsFavorite;			// 즐겨찾기한 로봇인가?

	public int		m_iMaxLevel;			// 몇레벨까지 레벨업 했나
	/// <summary>
	/// Each m_iPlus value packs two numbers: value / 1000 is the parts bonus and value % 1000 is
	/// the plus-point count, so 250012 means 250 from parts and 12 points.
	/// </summary>
	public int		m_iPlusHP;				// 추가된 HP는 단위는 무조건 만 단위 -1의 의미는 HP는 그대로라는 의미
	public int		m_iPlusAtk;				// 추가된 공격력
	public int		m_iPlusHeal;			// 추가된 회복

	/// <summary>
	/// Copies every field, including the server index.
	/// </summary>
	public _TInventoryRobot(_TInventoryRobot tInvenRobot) {
		m_iSlotIndex					= tInvenRobot.m_iSlotIndex;
		m_iRobotIndex					= tInvenRobot.m_iRobotIndex;
		m_iEXP							= tInvenRobot.m_iEXP;

		m_iSkillLevel					= tInvenRobot.m_iSkillLevel;
		m_iLeaderSkillLevel				= tInvenRobot.m_iLeaderSkillLevel;
		m_iLevelTable					= tInvenRobot.m_iLevelTable;
		m_iLevel						= tInvenRobot.m_iLevel;
		m_bIsFavorite					= tInvenRobot.m_bIsFavorite;

		m_iMaxLevel						= tInvenRobot.m_iMaxLevel;
		m_iPlusHP						= tInvenRobot.m_iPlusHP;
		m_iPlusAtk						= tInvenRobot.m_iPlusAtk;
		m_iPlusHeal						= tInvenRobot.m_iPlusHeal;
		m_lServerIndex					= tInvenRobot.m_lServerIndex;
	}

	/// <summary>
	/// bEmpty is not read. The slot is always -1, so IsEmpty is true whatever robot index is
	/// passed.
	/// </summary>
	public _TInventoryRobot(bool bEmpty, int iRobotIndex = -1) {
		m_iSlotIndex					= -1;
		m_iRobotIndex					= iRobotIndex;
		m_iEXP							= 0;

		m_iSkillLevel					= 0;
		m_iLeaderSkillLevel				= 0;
		m_iLevelTable					= 0;
		m_iLevel						= 1;
		m_bIsFavorite					= false;
	
		m_iMaxLevel						= 1;
		m_iPlusHP						= 0;
		m_iPlusAtk						= 0;
		m_iPlusHeal						= 0;
		m_lServerIndex					= 0;
	}

	/// <summary>
	/// Empty when the robot index is -1 or 0, or when there is no slot.
	/// </summary>
	public bool IsEmpty() {
		if (m_iRobotIndex == -1 || m_iSlotIndex == -1 || m_iRobotIndex == 0)
			return true;
		return false;
	}

	// 로봇북용 팔렛를 만들기 위해서 추가
	public void SetForRobotBook()
	{
		// With both indices at 99999, IsEmpty returns false, so the placeholder is treated as a
		// real robot.
		m_iRobotIndex = 99999;
		m_iSlotIndex = 99999;
		m_iRobotIndex = 99999;
	}

	/// <summary>
	/// The robot index must be assigned before GetRobotInfo is called, and m_iMaxLevel must be
	/// copied before RefreshLevel clamps against it. A level table of 0 makes RefreshLevel load it
	/// from the robot row.
	/// </summary>
	public void Set( int iSlotIndex, int iRobotIndex, int iEXP, int iLevelTable, int iSkillLevel, int iLeaderSkillLevel, int iPlusHP, int iPlusAtk, int iPlusHeal, bool bIsFavorite = false )
	{
		m_iSlotIndex = iSlotIndex;

		m_iRobotIndex = iRobotIndex;
		m_iEXP = iEXP;
		m_iSkillLevel = iSkillLevel;
		m_iLeaderSkillLevel = iLeaderSkillLevel;

		m_iLevelTable = iLevelTable;
		m_bIsFavorite = bIsFavorite;
	
		m_iPlusHP = iPlusHP;
		m_iPlusAtk = iPlusAtk;
		m_iPlusHeal = iPlusHeal;

		m_iMaxLevel = GetRobotInfo().m_iMaxLevel;
		// The server UID is set from the slot index here, not from a separate value.
		m_lServerIndex = m_iSlotIndex;

		RefreshLevel();
	}
	
	// 로봇이 MaxLevel인지? (파츠만 붙이는거 막기위해)
	public bool IsMaxLevel()
	{
		// Compares against the table row's max level rather than the m_iMaxLevel field.
		if (Info.GetRobotManager().GetRobot(m_iRobotIndex).m_iMaxLevel <= m_iLevel)
			return true;

		return false;
	}

	/// <summary>
	/// At max level this returns game string 211103 in place of the number.
	/// </summary>
	public string GetLevelToString(){
		if( IsMaxLevel() )
			return StringManager.GetGameString( 211103 );
		else
			return m_iLevel.ToString();
	}

	/// <summary>
	/// Builds a bracketed hex colour tag followed by game string 249 formatted with the level text.
	/// For a level-7 robot that is not at max, the result is "[FFFFFF]" plus that string with "7".
	/// </summary>
	public string GetLevelText( string strMaxLvColor = "[FFA500]" ) {
		string strLevelText = "[FFFFFF]" ;		// default white

		if( IsMaxLevel() ){
			strLevelText = strMaxLvColor;
		}

		return strLevelText + string.Format( StringManager.GetGameString( 249 ), GetLevelToString() );
	}

	/// <summary>
	/// Overwrites both the EXP table and the max level from the robot row's m_iExpType and
	/// m_iMaxLevel.
	/// </summary>
	public void RefreshLevelTable()
	{
		_TInfoRobot infoRobot = Info.GetRobotManager().GetRobot(m_iRobotIndex);
		m_iLevelTable = infoRobot.m_iExpType;
		m_iMaxLevel	= infoRobot.m_iMaxLevel;
	}

	/// <summary>
	/// Loads the table only when it is still 0, converts the total EXP into a level with
	/// Info.GetEXPToLevel, then caps the result at m_iMaxLevel.
	/// </summary>
	public void RefreshLevel()
	{
		if (m_iLevelTable == 0)
			RefreshLevelTable();

		m_iLevel = Info.GetEXPToLevel(m_iEXP, m_iLevelTable);
		
		if (m_iMaxLevel < m_iLevel)
			m_iLevel = m_iMaxLevel;
	}

	#region 추가포인트 가져오기

	// 숫자만 원할때는 bToAddValue 를 false로 (그러나 기본을 false로 놓겠음. 혹시 파츠까지 계산하는게 있을지 몰라서)
	public int	GetPlusHP( bool bToAddValue = false )	
	{
		// Keeps the low three digits. The scaled form multiplies by 10 for HP, 5 for attack and 3
		// for heal, so 250012 gives 12 points, or 120 HP when scaled.
		int iPlusHP = m_iPlusHP % 1000;
		return ( bToAddValue )? iPlusHP * 10: iPlusHP;
	}

	public int GetPlusAtk( bool bToAddValue = false )
	{
		int iPlusAtk = m_iPlusAtk % 1000;
		return ( bToAddValue )? iPlusAtk * 5 : iPlusAtk;
	}

	public int GetPlusHeal( bool bToAddValue = false )
	{
		int iPlusHeal = m_iPlusHeal % 1000;
		return ( bToAddValue )? iPlusHeal * 3 : iPlusHeal;
	}
	
	/// <summary>
	/// Adds the raw point counts without the per-stat multipliers.
	/// </summary>
	public int GetAllPlus()
	{
		return GetPlusHP() + GetPlusAtk() + GetPlusHeal();
	}
	#endregion

	#region 파츠 추가포인트 가져오기

	/// <summary>
	/// Integer division drops the plus-point digits, so 250012 gives 250.
	/// </summary>
	public int		GetPartsHP()		
	{ 
		return ( m_iPlusHP / 1000 ); 
	}
	public int		GetPartsAtk()		
	{ 
		return ( m_iPlusAtk / 1000 ); 
	}
	
	public int		GetPartsHeal()		
	{ 
		return ( m_iPlusHeal / 1000 ); 
	}
	
	public int		GetAllParts()		
	{ 
		return ( GetPartsHP() + GetPartsAtk() + GetPartsHeal() ); 
	}

	/// <summary>
	/// Returns the index of the first threshold that is at least the parts value, so 300 gives 2
	/// (above 250, within 350). Zero or negative values give 0. Values above 900 also give 6, the
	/// same as the last tier.
	/// </summary>
	public int GetPartsRarityAtk()
	{
		int plusAtkTmp = GetPartsAtk();

		int[] arrAtkPartsRare;
		arrAtkPartsRare = new int[]{ 150, 250, 350, 450, 600, 750, 900 };

		for( int i = 0; i < arrAtkPartsRare.Length; i++ )
		{
			if( plusAtkTmp <= arrAtkPartsRare[i] )
				return i;
		}

		return 6;
	}

	/// <summary>
	/// Same tier lookup as the attack version with HP thresholds; 1000 gives 4.
	/// </summary>
	public int GetPartsRarityHP()
	{
		int plusHPTmp = GetPartsHP();

		int[] arrHPPartsRare;
		arrHPPartsRare = new int[]{ 300, 500, 700, 900, 1200, 1500, 1800 };

		for( int i = 0; i < arrHPPartsRare.Length; i++ )
		{
			if( plusHPTmp <= arrHPPartsRare[i] )
				return i;
		}

		return 6;
	}

	/// <summary>
	/// Same tier lookup with heal thresholds; 100 gives 1.
	/// </summary>
	public int GetPartsRarityHeal()
	{
		int plusHealTmp = GetPartsHeal();

		int[] arrHealPartsRare;
		arrHealPartsRare = new int[]{ 90, 150, 210, 270, 360, 450, 540 };

		for( int i = 0; i < arrHealPartsRare.Length; i++ )
		{
			if( plusHealTmp <= arrHealPartsRare[i] )
				return i;
		}

		return 6;
	}
	#endregion


	#region 전체 추가포인트 (로봇, 파츠 전부 포함해서 가져옴)

	/// <summary>
	/// Scaled plus points plus raw parts; for m_iPlusAtk 250012 that is 12*5 + 250 = 310.
	/// </summary>
	public int GetTotalAddAtk()
	{
		return GetPlusAtk( true ) + GetPartsAtk();
	}

	public int GetTotalAddHP()
	{
		return GetPlusHP( true ) + GetPartsHP();
	}

	public int GetTotalAddHeal()
	{
		return GetPlusHeal( true ) + GetPartsHeal();
	}
	#endregion


	/// <summary>
	/// Uses the table curve at the current level; with bAddAll it adds the same amount
	/// GetTotalAddAtk returns.
	/// </summary>
	public int GetLevelAtk( bool bAddAll = false )
	{
		int iAtk = GetRobotInfo().GetLevelAtk( m_iLevel );
		if( bAddAll )	
			iAtk += GetPlusAtk( true ) + GetPartsAtk();

		return iAtk;
	}

	public int GetLevelHP( bool bAddAll = false ) 
	{
		int iHP = GetRobotInfo().GetLevelHP( m_iLevel );
		if( bAddAll ) 
			iHP += GetPlusHP( true ) + GetPartsHP();

		return iHP;
	}

	public int GetLevelHeal( bool bAddAll = false )
	{
		int iHeal = GetRobotInfo().GetLevelHeal( m_iLevel );
		if( bAddAll ) 
			iHeal += GetPlusHeal( true ) + GetPartsHeal();

		return iHeal;
	}

	/// <summary>
	/// Looks up the row by robot index on every call, so each stat getter does a fresh manager
	/// lookup.
	/// </summary>
	public _TInfoRobot GetRobotInfo()
	{
		return Info.GetRobotManager().GetRobot(m_iRobotIndex);
	}

	/// <summary>
	/// Resolves the skill through the row's skill id; the next line does the same for the leader
	/// skill id.
	/// </summary>
	public _TSkill	GetRoboSkill()		{ return Info.GetSkillManager().GetSkill( GetRobotInfo().m_iSkill ); }
	public _TLeaderSkill	GetRoboLeaderSkill()	{ return Info.GetSkillManager().GetLeaderSkill( GetRobotInfo().m_iLeaderSkill ); }

	/// <summary>
	/// The set-item option is keyed by the row's leader skill id.
	/// </summary>
	public _TSetItemOption GetSetItemOption() { return Info.GetSkillManager().GetSetItemOption( GetRobotInfo().m_iLeaderSkill ); }

	public void SetIsFavorite( bool bIsFavorite ){ 
		m_bIsFavorite	= bIsFavorite; 
	}

	// 다음 레벨업까지 남은 exp
	public int GetRemindEXP()
	{
		// Total EXP needed for the next level minus the current total; at 120 EXP with the next
		// level at 200, this returns 80.
		int next_exp = Info.GetLevelToEXP(m_iLevel + 1, m_iLevelTable);
		return next_exp - m_iEXP;
	}

	/// <summary>
	/// Width of the current level band: the EXP threshold of the next level minus that of this
	/// level.
	/// </summary>
	public int GetLevelUpRequireEXP()
	{
		int thisLv_exp = Info.GetLevelToEXP(m_iLevel, m_iLevelTable);
		int nextLv_exp = Info.GetLevelToEXP(m_iLevel + 1, m_iLevelTable);

		return nextLv_exp - thisLv_exp;
	}


	/// <summary>
	/// Slot and robot index become -1, so IsEmpty is true, and level becomes 0; m_iMaxLevel and the
	/// server index are left unchanged.
	/// </summary>
	public void Clear()
	{
		m_iSlotIndex			= -1;
		m_iRobotIndex			= -1;
		m_iEXP					= 0;

		m_iSkillLevel			= 0;
		m_iLeaderSkillLevel		= 0;
		m_iLevelTable			= 0;
		m_iLevel					= 0;

		m_bIsFavorite			= false;

		m_iPlusHP				= 0;
		m_iPlusAtk				= 0;
		m_iPlusHeal				= 0;
	}
}

/// <summary>
/// Per-account-level limits, read as five ints in field order.
/// </summary>
public struct _TLevelSetting
{
	public int		m_iLevel;						// 레벨
	public int		m_iCost;						// 레벨별 최대 cost
	public int		m_iEnergy;						// 레벨별 최대 에너지
	public int		m_iMaxFriend;					// 레벨별 FPFL에 등록가능한 친구 수
	public int		m_iTotalExp;					// 해당레벨까지 총 경험치

	/// <summary>
	/// Cost, energy and friend limit default to 20, while level and total EXP reset to 0.
	/// </summary>
	public void Clear()
	{
		m_iLevel			= 0;
		m_iCost				= 20;
		m_iEnergy			= 20;
		m_iMaxFriend		= 20;
		m_iTotalExp			= 0;
	}

	public void GetFromTextParser(TextParser pParser)
	{
		m_iLevel		= pParser.ReadBlockInt();
		m_iCost			= pParser.ReadBlockInt();
		m_iEnergy		= pParser.ReadBlockInt();
		m_iMaxFriend	= pParser.ReadBlockInt();
		m_iTotalExp		= pParser.ReadBlockInt();
	}
}

/// <summary>
/// Friend entry with that friend's representative robot; empty is marked by a friend index of 0.
/// </summary>
public struct _TFriendList
{
	public long				m_lFriendIndex;		// 친구 인덱스
	public string			m_strFriendName;	// 친구 이름
	public DateTime			m_TimePlay;			// 최근 로그인 시간
	public DateTime			m_TimeAdd;			// 최근 친구추가된 시간
	public DateTime			m_TimeUsed;			// 최근 이 대상 로봇이 사용됨
	public bool				m_bIsFavorite;		// 즐겨찾기 되었는가?
	public int				m_iStarRobot;		// 대기중인 게스트로봇의 스타개수 (디자인 변경으로 사용하지는 않음, 2012.09.07)
	public int				m_iLevel;			// 친구 Level
	public bool				m_bIsFriend;		// 친구인가? true:친구, false:의뢰받은유저(서버사용용도)
	public int				m_iLeagueTier;		// 친구의 리그 랭크 (내에 피피앤피를 보고 있을 경우만 사용)
	public string			m_strHashedID;		// 카카오톡 ID를 해쉬변환한 string
	public _TInventoryRobot m_tRobot;			// 친구의 대표로봇


	/// <summary>
	/// Struct assignment copies m_tRobot by value, so changes to the copy do not reach the source.
	/// </summary>
	public _TFriendList(_TFriendList tFriend) 
	{
		m_lFriendIndex			= tFriend.m_lFriendIndex;
		m_strFriendName			= tFriend.m_strFriendName;
		m_TimePlay				= tFriend.m_TimePlay;
		m_TimeAdd				= tFriend.m_TimeAdd;
		m_TimeUsed				= tFriend.m_TimeUsed;
		m_bIsFavorite			= tFriend.m_bIsFavorite;
		m_iStarRobot 			= tFriend.m_iStarRobot;
		m_iLevel				= tFriend.m_iLevel;
		m_bIsFriend 			= tFriend.m_bIsFriend;
		m_iLeagueTier			= tFriend.m_iLeagueTier;
		m_tRobot				= tFriend.m_tRobot;
		m_strHashedID			= tFriend.m_strHashedID;		
	}

	/// <summary>
	/// bEmpty is not read. The friend index is 0, so IsEmpty is true, and the embedded robot is
	/// built empty.
	/// </summary>
	public _TFriendList(bool bEmpty) {
		m_iStarRobot			= 1;
		m_strFriendName			= string.Empty;
		m_TimePlay				= new DateTime();
		m_TimeAdd				= new DateTime();
		m_TimeUsed				= new DateTime();
		m_bIsFavorite			= false;
		m_iLevel				= 0;
		m_bIsFriend				= true;
		m_tRobot				= new _TInventoryRobot(true);
		m_lFriendIndex			= 0;
		m_iLeagueTier			= 0;
		m_strHashedID			= string.Empty;
	}

	/// <summary>
	/// Clears the embedded robot in place. The three timestamps and the star count keep their
	/// values.
	/// </summary>
	public void Clear() {
		m_strFriendName			= string.Empty;
		m_bIsFavorite			= false;
		m_iLevel				= 0;
		m_bIsFriend				= true;
		m_tRobot.Clear();
		m_lFriendIndex			= 0;
		m_iLeagueTier			= 0;
		m_strHashedID			= string.Empty;
	}

	/// <summary>
	/// Only the friend index decides emptiness; name and robot are not checked.
	/// </summary>
	public bool IsEmpty() {
		if(m_lFriendIndex == 0)
			return true;
		return false;
	}

	/// <summary>
	/// The int index widens to long. Both double timestamps are truncated to long before
	/// RUtil.GetDateTime converts them. The add time, star count and friend flag are not set. The
	/// robot is copied through the copy constructor.
	/// </summary>
	public void Set(int iFriendIndex, string strFriendName, string strID, int iLevel, double dTime, double dUsedTS, _TInventoryRobot tInvenRobot, int iLeagueTier = 0, bool bIsFavorite = false ) {
		m_lFriendIndex			= iFriendIndex;
		m_strFriendName			= strFriendName;
		m_strHashedID			= strID;
		RUtil.GetDateTime( (long)dTime, out m_TimePlay );
		RUtil.GetDateTime( (long)dUsedTS, out m_TimeUsed );
		m_bIsFavorite			= bIsFavorite;
		m_iLevel				= iLevel;
		m_iLeagueTier			= iLeagueTier;
		m_tRobot				= new _TInventoryRobot(tInvenRobot);
		
	}
	/// <summary>
	/// Replaces only the hashed ID string.
	/// </summary>
	public void SetKakaoID(string strHashedID)
	{
		m_strHashedID			= strHashedID;
	}

	public void SetIsFavorite( bool bIsFavorite ){ 
		m_bIsFavorite	= bIsFavorite; 
	}
}

/// <summary>
/// Lobby title row; GetTitleText uses m_strTitle when it is set and otherwise falls back to the
/// string table.
/// </summary>
public struct _TLobbyTitle
{
	public int			m_iIndex;
	public ELobbyType	m_eLobbyType;
	public ETitleType	m_eTitleType;
	public int			m_iSubButtonIndex;
	public string		m_strTitle;

	public bool IsEmpty()
	{
		// eLobbyType_Size works as the "no lobby" sentinel.
		return ( m_eLobbyType == ELobbyType.eLobbyType_Size );
	}

	/// <summary>
	/// Clears any custom title so the string table is used. The lobby type is derived from the
	/// index column, and then the title type and sub-button index are read.
	/// </summary>
	public void GetFromTextParser(TextParser pParser)
	{
		m_strTitle			= string.Empty;
		m_iIndex			= pParser.ReadBlockInt();
		m_eLobbyType		= Info_Title_Manager.GetIntToLobbyType( m_iIndex );
		m_eTitleType		= Info_Title_Manager.GetIntToTitleType( pParser.ReadBlockInt() );
		m_iSubButtonIndex	= pParser.ReadBlockInt();
	}

	/// <summary>
	/// String ids are offsets from the index; index 3 reads 1610003, and the next two methods read
	/// 1620003 and 1630003.
	/// </summary>
	public string GetTitleText()	{ return ( m_strTitle != string.Empty )? m_strTitle: StringManager.GetGameString( 1610000 + m_iIndex ); }
	public string GetSubButtonText(){ return StringManager.GetGameString( 1620000 + m_iIndex ); }
	public string GetNotice()		{ return StringManager.GetGameString( 1630000 + m_iIndex ); }
}

/// <summary>
/// Guerrilla colony schedule; SetData does not set m_iGuerrillaColor, so it stays 0 unless assigned
/// directly.
/// </summary>
public struct _TGuerrillaColony
{
	public int			m_iColonyIndex;
	public int			m_iGuerrillaStartGroup;

	public int			m_iGuerrillaTime;
	public int			m_iGuerrillaColor;


	public void SetData( int iColonyIndex, int iGuerrillaStartGroup, int iGuerrillaTime)
	{
		m_iColonyIndex				= iColonyIndex;
		m_iGuerrillaStartGroup		= iGuerrillaStartGroup;
		m_iGuerrillaTime			= iGuerrillaTime;
	}

	/// <summary>
	/// Red, blue and yellow map to their guerrilla colony group; any other colour value returns
	/// m_iColonyIndex.
	/// </summary>
	public int GetGuerrillaColonyIndex()
	{
		int iGuerrillaColonyIndex = 0;
		switch(m_iGuerrillaColor)
		{
		case (int)EBubble.eBubble_Red:
			iGuerrillaColonyIndex = (int)ERobotColonyGroup.eRobotColonyGroup_RedGuerrilla1;
			break;
		case (int)EBubble.eBubble_Blue:
			iGuerrillaColonyIndex = (int)ERobotColonyGroup.eRobotColonyGroup_BlueGuerrilla1;
			break;
		case (int)EBubble.eBubble_Yellow:
			iGuerrillaColonyIndex = (int)ERobotColonyGroup.eRobotColonyGroup_YellowGuerrilla1;
			break;
		default:
			iGuerrillaColonyIndex = m_iColonyIndex;
			break;
		}
		return iGuerrillaColonyIndex;
	}

	// 오늘 m_iGuerrillaTime 시부터 한 시간
	public void GetOpenTime(out DateTime pDateTime_Start, out DateTime pDateTime_End)
	{
		// Midnight today plus the stored hour, so 20 gives 20:00 to 21:00. Values of 24 or more
		// fall on a later day.
		pDateTime_Start	= RUtil.GetTimeNow().Date.AddHours(m_iGuerrillaTime);
		pDateTime_End	= pDateTime_Start.AddHours(1);
	}

}


/// <summary>
/// Special colony with a bonus window; m_iUserSort keeps whatever value it already had, because
/// SetData does not assign it.
/// </summary>
public struct _TSpecialColony
{
	public int			m_iColonyIndex;

	public DateTime		m_pDateTime_Start;
	public DateTime		m_pDateTime_End;
	public int			m_iBonusType;

	//index 순위대 일때만 의미가 있음
	public int			m_iUserSort;
	
	public void Log()
	{
		
	}

	public void SetData( int iColonyIndex, DateTime pDateTime_Start, DateTime pDateTime_End, int iBonusType, int iUserSort = 0)
	{
		m_iColonyIndex			= iColonyIndex;
		m_pDateTime_Start		= pDateTime_Start;
		m_pDateTime_End			= pDateTime_End;
		m_iBonusType			= iBonusType;
	}

	/// <summary>
	/// True when now is between start and end, both ends included.
	/// </summary>
	public bool IsAvailable()
	{
		DateTime pTimeNow		= RUtil.GetTimeNow();

		TimeSpan pSpendTick_Start	= m_pDateTime_Start - pTimeNow;
		TimeSpan pSpendTick_End 	= m_pDateTime_End - pTimeNow;

		if( pSpendTick_Start.Ticks <= 0 && pSpendTick_End.Ticks >= 0 )
			return true;

		return false;

	}
}

public struct _TSpecialColonyEvent
{
	public int			m_iColonyIndex;

	public DateTime		m_pDateTime_Start;
	public DateTime		m_pDateTime_End;
	public int			m_iBonusType;

	public int			m_iBonusPer;
	
	/// <summary>
	/// Both default DateTimes are DateTime.MinValue, so IsAvailable is false for this value.
	/// </summary>
	public static _TSpecialColonyEvent	empty = new _TSpecialColonyEvent();

	/// <summary>
	/// The bonus percentage defaults to 100.
	/// </summary>
	public void SetData( int iColonyIndex, DateTime pDateTime_Start, DateTime pDateTime_End, int iBonusType, int iBonusPer = 100)
	{
		m_iColonyIndex			= iColonyIndex;
		m_pDateTime_Start		= pDateTime_Start;
		m_pDateTime_End			= pDateTime_End;
		m_iBonusType			= iBonusType;
		m_iBonusPer				= iBonusPer;
	}

	public bool IsAvailable()
	{
		DateTime pTimeNow		= RUtil.GetTimeNow();

		TimeSpan pSpendTick_Start	= m_pDateTime_Start - pTimeNow;
		TimeSpan pSpendTick_End 	= m_pDateTime_End - pTimeNow;

		// Same inclusive window test as _TSpecialColony.IsAvailable.
		if( pSpendTick_Start.Ticks <= 0 && pSpendTick_End.Ticks >= 0 )
			return true;

		return false;
	}

	
	/// <summary>
	/// Goes negative once the end time has passed.
	/// </summary>
	public TimeSpan	GetTimeLeft()
	{
		DateTime pTimeNow			= RUtil.GetTimeNow();

		TimeSpan pSpendTick_End 	= m_pDateTime_End - pTimeNow;
		
		return pSpendTick_End;
	}
}

public struct _TExtraColony
{
	public int			m_iColonyIndex;			//콜로니 index
	public int			m_iColonyType;			//콜로니 타입 1~7(꼭 타입별 유저 index순이 아니여도 됨)

	public bool			m_bIsTop;				//상단 or 하단 이벤트

	public int			m_iExtraType;			//이벤트 보너스 타입
	public int			m_iExtraCon;			//추가 조건
	public int			m_iExtraCon_Val;		//추가 조건 값

	public bool			m_bLoop;				//이벤트에 포함되는 스테이지 도는 조건
	
	/// <summary>
	/// Reads seven int columns. The third column equal to 1 marks a bottom event and any other
	/// value a top one; the last column equal to 0 clears m_bLoop, and any other value keeps it
	/// true.
	/// </summary>
	public void GetFromTextParser(TextParser pParser)
	{
		int iIsTop = 0;
		int iIsLoop = 1;

		m_bIsTop		= true;
		m_bLoop			= true;
		
		m_iColonyIndex		= pParser.ReadBlockInt();
		m_iColonyType		= pParser.ReadBlockInt();
		
		//상단 하단 이벤트 체크 (기본 상단 이벤트)
		iIsTop				= pParser.ReadBlockInt();
		if( iIsTop== 1)		
			m_bIsTop		= false;

		m_iExtraType		= pParser.ReadBlockInt();
		m_iExtraCon			= pParser.ReadBlockInt();
		m_iExtraCon_Val		= pParser.ReadBlockInt();
		
		//index 순위대 일때만 의미가 있음
		iIsLoop		= pParser.ReadBlockInt();
		if( iIsLoop == 0)		//0 제외(순위가 상위 index 값을 포함 x), 1 포함
			m_bLoop			= false;
	}
}

/// <summary>
/// Colony row with up to ten encoded stage ids; unused slots hold -1.
/// </summary>
public struct _TColony
{
	public int		m_iColonyIndex;		// 식민지색인
	public string	m_strBossAtlas;		// 해당 콜로니의 보스 atlas (image 리스트[0])
	public int		m_iColonyColor;		// 색상((음?)콜로니 전체에 적용, stage clear 데이터는 색상정보를 포함하지 않는다)
	public string	m_strBackgroundAtlas;	// 해당 콜로니의 background atlas
	public string	m_strBackgroundSprite;	// 해당 콜로니의 background spritename
	public int		m_iIgnoreCore;		// 해당 콜로니의 출입가능 조건
	public int		m_iPlusPer;			// 추가보너스 배수
	public int		m_iEnergy;			// 일일에너지 감소마다 필요한 에너지 (AP로 대체되어 사용되지 않음)
	public int		m_iEnterEnergy;		// 콜로니에 입장하기 위해 필요한 에너지 (AP로 대체되어 사용되지 않음)

	public int[]	m_iStage;			// 스테이지[10] 스테이지가 10개 미만이면 -1로 끝남(파라메터 수정됨)
	public int		m_iStageCount;		// 총 스테이지 수

	
	/// <summary>
	/// Reads nine header columns, then at most ten stage pairs. A first value of -1 ends the list
	/// and skips the rest of the line. With ten full pairs, SkipRest is never called.
	/// </summary>
	public void GetFromTextParser(TextParser pParser)
	{
		m_iStage				= new int[ 10 ];

		m_iColonyIndex			= pParser.ReadBlockInt();
		m_strBossAtlas			= pParser.ReadBlockString();
		m_iColonyColor			= pParser.ReadBlockInt();
		m_strBackgroundAtlas	= pParser.ReadBlockString();
		m_strBackgroundSprite	= pParser.ReadBlockString();

		m_iIgnoreCore			= pParser.ReadBlockInt();
		m_iPlusPer				= pParser.ReadBlockInt();
		m_iEnergy				= pParser.ReadBlockInt();
		m_iEnterEnergy			= pParser.ReadBlockInt();

		// stage 초기화
		for( int i = 0; i < 10; ++i )
			m_iStage[ i ] = -1;

		m_iStageCount = 0;

		// stage parsing
		for( int i = 0; i < 10; ++i )
		{
			int value_a = pParser.ReadBlockInt();

			// 뒤에는 -1로 채워지므로
			if( value_a == -1 )
			{
				pParser.SkipRest();
				break;
			}
			
			m_iStageCount++;

			{
				int value_b = pParser.ReadBlockInt();
				// 식민지색인 * 10,000,000 + 스테이지
				int iColonyStageIndex = value_a + value_b * 10000000; 
				m_iStage[ i ] = iColonyStageIndex;
			}
		}
	}
	
	/// <summary>
	/// Name string id is 1500000 plus the colony index.
	/// </summary>
	public string GetColonyName()
	{
		return StringManager.GetGameString( 1500000 + m_iColonyIndex );
	}

	public string GetColonyGroupTitle()
	{
		// Uses the name of the colony the manager returns as this colony's group title.
		return Info.GetColonyManager().GetColonyData_Title(m_iColonyIndex).GetColonyName();
	}

}

public struct _DailyBonus
{
	public int m_iDay;
	public int m_iBonusItem;
	public int m_iQuality;
	/// <summary>
	/// Plain setter for day, item and quality.
	/// </summary>
	public void SetData( int iDay, int iBonusItem, int iQuality )		{ m_iDay = iDay; m_iBonusItem = iBonusItem; m_iQuality = iQuality; }
}

/// <summary>
/// Mail entry; the sender is kept as a friend record that carries the attached robot.
/// </summary>
public struct _TMail
{
	public string	m_strUniqueID;		// 인덱스
	public int		m_iType;			// 편지타입
	public string	m_strContext;		// 편지내용
	public DateTime	m_TimeAdd;			// 편지받은시간
	public _TFriendList	m_pFriend;			// 편지를 쓴 사람의 로봇
	public bool		m_bHasItem;			// 이 편지에 첨부된 아이템이 있는지

	/// <summary>
	/// Resets the fields except m_TimeAdd. The friend becomes an empty record, so the type is -1
	/// and there is no item.
	/// </summary>
	public void Clear() {
		m_strUniqueID			= string.Empty;
		m_iType					= -1;
		m_strContext			= string.Empty;
		m_pFriend				= new _TFriendList( true );
		m_bHasItem				= false;
	}

	/// <summary>
	/// The sender is rebuilt from scratch. The robot keeps its level, EXP and skills but gets zero
	/// bonus points. The friend index and both timestamps become 0, so m_pFriend.IsEmpty() is true.
	/// The robot's Set calls GetRobotInfo, so robot data must be loaded first.
	/// </summary>
	public void Set( int iType, string strContext, _TInventoryRobot pMonster, _TFriendList pFriend, DateTime TimeAdd, bool bHasItem = false )
	{
		m_strUniqueID			= string.Empty;
		m_iType					= iType;
		m_strContext			= strContext;
		m_TimeAdd				= TimeAdd;
		m_bHasItem				= bHasItem;

		m_pFriend = new _TFriendList();
		m_pFriend.m_tRobot.Set(
			pMonster.m_iSlotIndex,
			pMonster.m_iRobotIndex,
			pMonster.m_iEXP,
			pMonster.m_iLevelTable,
			pMonster.m_iSkillLevel,
			pMonster.m_iLeaderSkillLevel,
			0, 0, 0,
			pMonster.m_bIsFavorite );

		m_pFriend.m_tRobot.RefreshLevel();

		// The robot is passed by value and copied back through the copy constructor, so the level
		// computed above is kept.
		m_pFriend.Set(
			0,
			pFriend.m_strFriendName,
			string.Empty, 
			pFriend.m_iLevel,
			0,
			0, m_pFriend.m_tRobot, pFriend.m_iLeagueTier, pFriend.m_bIsFavorite );
	}

	public void Log( int iIndex )
	{
		// Writes a single line to the Unity console, showing the sender's robot index.
		Debug.Log( iIndex + " - m_strUniqueID : " + m_strUniqueID + " // " + m_iType + " // " + m_TimeAdd + " // " + m_strContext +" // " + m_pFriend.m_tRobot.m_iRobotIndex );
	}
}

/// <summary>
/// Operator row with two skill ids and four atlas and sprite pairs.
/// </summary>
public struct _TOperator
{
	public int		m_iIndex;
	public int		m_iRank;
	public int		m_iAge;
	public int		m_iEmblem;
	public int		m_iPrice;
	
	public int[]	m_iSkill;

	public string	m_strAtlas_Info;
	public string	m_strSprite_Info;

	public string	m_strAtlas_Cutin;
	public string	m_strSprite_Cutin;

	public string	m_strAtlas_Icon;
	public string	m_strSprite_Icon;

	public string	m_strAtlas_Select;
	public string	m_strSprite_Select;

	/// <summary>
	/// Its m_iSkill is null, so the skill getters would throw on this value.
	/// </summary>
	public static _TOperator	empty = new _TOperator();

	/// <summary>
	/// Reads five ints, two skill ids and eight strings, in that order.
	/// </summary>
	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex = pParser.ReadBlockInt();
		m_iRank = pParser.ReadBlockInt();
		m_iAge = pParser.ReadBlockInt();
		m_iEmblem = pParser.ReadBlockInt();
		m_iPrice = pParser.ReadBlockInt();

		m_iSkill = new int[ 2 ];

		for( int i = 0; i < 2; i++ )
		{
			m_iSkill[ i ] = pParser.ReadBlockInt();
		}

		m_strAtlas_Info			= pParser.ReadBlockString();
		m_strSprite_Info		= pParser.ReadBlockString();

		m_strAtlas_Cutin		= pParser.ReadBlockString();
		m_strSprite_Cutin		= pParser.ReadBlockString();

		m_strAtlas_Icon			= pParser.ReadBlockString();
		m_strSprite_Icon		= pParser.ReadBlockString();

		m_strAtlas_Select		= pParser.ReadBlockString();
		m_strSprite_Select		= pParser.ReadBlockString();
	}

	/// <summary>
	/// String ids are the index plus fixed offsets; index 4 gives 1710004, 1720004 and 1730004.
	/// </summary>
	public string GetName()			{ return StringManager.GetGameString( m_iIndex + 1710000 ); }
	public string GetSkillName()	{ return StringManager.GetGameString( m_iIndex + 1720000 ); }
	public string GetBelong()		{ return StringManager.GetGameString( m_iIndex + 1730000 ); }

	/// <summary>
	/// Returns the first of the two skills whose type matches, in stored order; if neither matches
	/// it returns _TOperatorSkill.empty.
	/// </summary>
	public _TOperatorSkill GetSkillByType( int iType )
	{
		for( int i = 0; i < 2; i++ )
		{
			_TOperatorSkill pStruct = Info_Operator_Manager.GetOperatorSkillData( m_iSkill[ i ] );
			if( iType == pStruct.m_iType ){ 
				return pStruct;

			}
		}

		return _TOperatorSkill.empty;
	}

	/// <summary>
	/// Returns a new two-element array of both skill records, in stored order.
	/// </summary>
	public _TOperatorSkill[] GetSkill()
	{
		_TOperatorSkill[] pStructs = new _TOperatorSkill[ 2 ];

		for( int i = 0; i < 2; i++ )
		{
			pStructs[ i ] = Info_Operator_Manager.GetOperatorSkillData( m_iSkill[ i ] );
		}

		return pStructs;
	}
}
