/*
 * Holds build-wide settings as static fields, in three groups: the DEVELOP_INFO values,
 * development and log switches, and fixed build options exposed through one-line getters. The
 * store choice is kept as an int and cast back to StoreSelect to build the store name, the store
 * page address and the gem product ids. The paid-build flag switches the default store page and
 * the gem ids to their separate paid forms. Version strings are only stored and returned by
 * matching set and get pairs.
 */
using UnityEngine;

// 빌드 설정 : DevelopInfoManager.ReadDevelopInfo() 가 Text/DEVELOP_INFO 로 앞의 다섯 값을 채운다.
public static class DevelopInfo
{
	#region Enum
	// 스토어 선택 (DEVELOP_INFO 세번째 값)
	public enum StoreSelect
	{
		GOOGLE		= 0,
		ALLPLAY		= 1,	// 카카오 전용 : 유료 빌드 아님
		APPSTORE	= 2,	// 서버 버전은 version_ios / test_ios
		AMAZON		= 3,
		TSTORE		= 4,
		SAMSUNG		= 5,
	}

	// 언어 번호 (StringManager.m_iLocal) : 2번이 갈라벨 CDN 을 쓰는 지역
	public enum eLOCALIZED
	{
		KOREAN		= 2,
	}
	#endregion

	#region DEVELOP_INFO
	public static bool		m_bTestVersion		= false;
	public static string	Version				= string.Empty;
	/// <summary>
	/// Kept as an int so it can be compared with plain int constants, and every use casts it back
	/// to StoreSelect.
	/// </summary>
	public static int		m_iStoreSelect		= (int)StoreSelect.GOOGLE;
	public static bool		m_bKakao			= false;
	public static bool		m_bPayedBuild		= false;
	#endregion

	#region 개발 / 로그 (테스트 버전이 아니면 ReadDevelopInfo 가 끈다)
	public static bool		m_bDevVersion			= false;
	public static bool		m_bSuperMonster			= false;
	public static bool		m_bSuperDefenceMonster	= false;
	public static bool		m_bPacketLogShow		= true;
	public static bool		m_bSocketLogShow		= false;
	public static bool		m_bPatchLog				= false;
	public static bool		m_bTextAssetReadLog		= false;
	#endregion

	#region 빌드 설정
	public static bool		m_bUseGallavelCDN		= false;
	public static bool		m_bGallavelNotice		= true;
	public static bool		m_bBattleMenuOpenPopup	= true;
	public static int		m_iBattleMenuOpenRank	= 10;
	public static int		m_iCacheVer				= 1;
	/// <summary>
	/// 1024 × 1024 × 1024 = 1,073,741,824 bytes, evaluated as long because of the L suffixes.
	/// </summary>
	public static long		m_lCacheSize			= 1024L * 1024L * 1024L;
	public static int		m_iLastLanguageVer		= 1;

	static int				m_iNumLanguage			= 7;	// 00~04 : 타이틀 로고 LZ_mainilogo_00..04, 05 ES, 06 BR (카카오 빌드는 마지막 칸이 99)
	static int				m_iLastMonsterIndex		= 10;	// 도감 번호 1 ~ m_iLastMonsterIndex
	static bool				m_bCanSpeakVoice		= true;
	static bool				m_bAchievement			= true;
	static bool				m_bTechnicalColonyOpen	= true;
	static bool				m_bLegendColonyOpen		= true;
	static bool				m_bHeroColonyOpen		= true;
	#endregion

	#region 버전
	static string			m_strServerVersion		= string.Empty;
	static string			m_strTestVersion		= string.Empty;
	static string			m_strClientVersion		= "0.0.0.0";

	/// <summary>
	/// No checks are made, so an empty or null string is stored as given and returned as is by the
	/// matching getter.
	/// </summary>
	public static void SetServerVersion( string strVersion )	{ m_strServerVersion = strVersion; }
	public static void SetTestVersion( string strVersion )		{ m_strTestVersion = strVersion; }
	public static void SetClientVersion( string strVersion )	{ m_strClientVersion = strVersion; }

	public static string ServerVersion()	{ return m_strServerVersion; }
	public static string TestVersion()		{ return m_strTestVersion; }
	// 패치 데이터 버전 (서버 209)
	public static string ClientVersion()	{ return m_strClientVersion; }
	#endregion

	public static bool IsPacketLogShow()		{ return m_bPacketLogShow; }
	public static int GetNumLanguage()			{ return m_iNumLanguage; }
	public static int GetLastMonsterIndex()		{ return m_iLastMonsterIndex; }
	public static bool IsCanSpeakVoice()		{ return m_bCanSpeakVoice; }
	public static bool CheckAchievement()		{ return m_bAchievement; }
	public static bool IsTechnicalColonyOpen()	{ return m_bTechnicalColonyOpen; }
	public static bool IsLegendColonyOpen()		{ return m_bLegendColonyOpen; }
	public static bool IsHeroColonyOpen()		{ return m_bHeroColonyOpen; }

	public static string GetStoreString()
	{
		// A number outside 0–5 prints as digits, because Enum.ToString falls back to the numeric
		// value for undefined members.
		return ((StoreSelect)m_iStoreSelect).ToString();
	}

	// 스토어 페이지
	public static string GetProjectURL()
	{
		// Four stores have fixed addresses. GOOGLE, ALLPLAY and any undefined number fall through
		// to the default below.
		switch( (StoreSelect)m_iStoreSelect )
		{
		case StoreSelect.APPSTORE:	return "https://apps.store.example/app/robot-colony";
		case StoreSelect.AMAZON:	return "amzn://apps/android?p=com.example.robotcolony";
		case StoreSelect.TSTORE:	return "tstore://PRODUCT_VIEW/0000000000/0";
		case StoreSelect.SAMSUNG:	return "samsungapps://ProductDetail/com.example.robotcolony";
		}
		// Only this fall-through case looks at m_bPayedBuild; the four named stores ignore it.
		return m_bPayedBuild ? GetPayedProjectURL() : "market://details?id=com.example.robotcolony";
	}

	// 유료(FRONTIER) 빌드의 스토어 페이지
	public static string GetPayedProjectURL()
	{
		return "market://details?id=com.example.robotcolony.frontier";
	}

	// 젬 상품 (1 ~ 6 : 1/6/12/30/60/85 젬). 없는 번호는 빈 문자열
	public static string GetGemString( int iIndex )
	{
		// Rejects 0, negatives and anything above 6.
		if( iIndex < 1 || iIndex > 6 )
			return string.Empty;

		// {0:00} pads the index to two digits, so index 3 gives "gemstone_03", or
		// "gemstone_frontier_03" in a paid build.
		return string.Format( m_bPayedBuild ? "gemstone_frontier_{0:00}" : "gemstone_{0:00}", iIndex );
	}

	// done/dungeon 데이터 암호화 : RUtil.EncodingString 과 같은 XOR
	public static string EncodingString( string strBase )
	{
		// Pure pass-through; the whole transformation lives in RUtil.EncodingString.
		return RUtil.EncodingString( strBase );
	}
}
