/*
 * Holds the league and time attack reward tables and runs the lobby battle menu requests to the
 * server. Initialize fills one league dictionary and three time attack dictionaries from text
 * resources, keyed by each row's m_iIndex, and CheckPatchData overwrites rows with ones from the
 * text bundle. Each table gets an all-zero row 0 unless its file already supplies one, and the
 * lookup methods return that row when nothing matches. The coroutines send a packet, poll the
 * network manager until m_bOK is set, and store the result in m_iErrorCode. For rankings they also
 * record the fetch time that the one-hour refresh checks read. Time attack methods take iType 1 to
 * 3 and index their arrays with iType-1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 리그 보상 구조체.
public struct _TLeagueReward
{
	public int		m_iIndex;		// Tier.
	public int		m_iRankFrom;	// 순위가 iRankFrom 이상일 경우.
	public int		m_iRankTo;		// 순위가 iRankTo 이하일 경우.
	
	public int[]	m_iReward_Type;	// 보상품 Type.
	public int[]	m_iReward_Val;	// 보상품 양.

	// TextParser로 파싱한 데이터를 읽음.
	public void GetFromTextParser( TextParser pParser ) {
		m_iReward_Type = new int[5];
		m_iReward_Val = new int[5];
		
		m_iIndex = pParser.ReadBlockInt();
		m_iRankFrom = pParser.ReadBlockInt();
		m_iRankTo = pParser.ReadBlockInt();
		
		for( int i = 0; i < 5; ++i ) {
			m_iReward_Type[i] = pParser.ReadBlockInt();
			m_iReward_Val[i] = pParser.ReadBlockInt();
		}
	}
	
	/// <summary>
	/// Counts the slots whose type is above zero. For example, types {3, 5, 0, 0, 0} give 2.
	/// </summary>
	public int GetRewardCount() {
		int iCount = 0;
		for( int i = 0; i < 5; ++i ) {
			if( m_iReward_Type[i] > 0 )
				iCount++;
		}
		
		return iCount;
	}

	/// <summary>
	/// Builds the fallback row: index 0, rank range 0 to 0 and no rewards.
	/// </summary>
	public void Clear() {
		m_iReward_Type = new int[5];
		m_iReward_Val = new int[5];
		
		m_iIndex = 0;
		m_iRankFrom = 0;
		m_iRankTo = 0;
		
		for( int i = 0; i < 5; ++i ) {
			m_iReward_Type[i] = 0;
			m_iReward_Val[i] = 0;
		}
	}
}

public class BattleMenuManager : MonoBehaviour {

	/// <summary>
	/// Stays Fail until a coroutine runs. Each coroutine resets it to None, then sets either the
	/// server's code or Fail.
	/// </summary>
	public int		m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_Fail;
	
	private bool	m_bInit = false;
	
	// 리그 보상 리스트.
	private Dictionary< int, _TLeagueReward > m_mapLeagueReward = new Dictionary< int, _TLeagueReward >();
	// 타임어택 보상 리스트.
	private Dictionary< int, _TLeagueReward >[] m_mapTimeAttackReward = new Dictionary< int, _TLeagueReward >[3];
	
	/// <summary>
	/// Tick counts of the last successful ranking fetch. Zero means never fetched, and DateTime(0)
	/// lies so far back that the first check always asks for a refresh.
	/// </summary>
	private long	m_lRankGetTime_League;
	private long[]	m_lRankGetTime_TimeAttack = new long[3];
	
	private Lobby_BattleMessage			m_pLobby_BattleMessage = null;
	private UI_LobbyManager				m_pLobbyManager = null;
	
	private void Initialize() {
		// Runs only once. CheckPatchData calls it first so that the dictionaries exist before
		// patch rows are merged into them.
		if( m_bInit )
			return;
		
		m_bInit = true;

		GameObject pObj = new GameObject("TempObj");
		TextParser pParser = pObj.AddComponent( "TextParser" ) as TextParser;
		
		// 리그 보상 정보.
		TextAsset pAsset = Resources.Load( "Text/League_Rewards", typeof(TextAsset) ) as TextAsset;
		pParser.SetString( pAsset.text );
		pParser.JumpLine();
		
		_TLeagueReward tReward = new _TLeagueReward();
		tReward.GetFromTextParser( pParser );
		
		while( !pParser.EOF ) {
			// Add throws on a repeated key, so each row in the resource file needs a distinct
			// index.
			m_mapLeagueReward.Add( tReward.m_iIndex, tReward );
			tReward.GetFromTextParser( pParser );
		}
		// Makes sure key 0 exists, because the reward lookups fall back to it.
		if( !m_mapLeagueReward.ContainsKey(0) ) {
			tReward.Clear();
			m_mapLeagueReward.Add( tReward.m_iIndex, tReward );
		}
		
		for( int i = 0; i < 3; ++i ) {
			// 타임어택 보상 정보.
			m_mapTimeAttackReward[i] = new Dictionary<int, _TLeagueReward>();
		
			pAsset = Resources.Load( string.Format("Text/TimeAttack_Rewards_{0}", i), typeof(TextAsset) ) as TextAsset;
			pParser.SetString( pAsset.text );
			pParser.JumpLine();
			
			tReward = new _TLeagueReward();
			tReward.GetFromTextParser( pParser );
			
			while( !pParser.EOF ) {
				m_mapTimeAttackReward[i].Add( tReward.m_iIndex, tReward );
				tReward.GetFromTextParser( pParser );
			}
			if( !m_mapTimeAttackReward[i].ContainsKey(0) ) {
				tReward.Clear();
				m_mapTimeAttackReward[i].Add( tReward.m_iIndex, tReward );
			}
		}
		
		Destroy( pObj );
	}
	
	public void CheckPatchData() {
		Initialize();
		
		// Only its type is used, as the asset type to request from the bundle.
		TextAsset	pAsset = new TextAsset();
		Object		pRetObject = new Object();
		
		GameObject pObj = new GameObject("TempObj");
		TextParser pParser = pObj.AddComponent( "TextParser" ) as TextParser;
		
		// 리그 보상 정보.
		if( GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), "League_Rewards", pAsset.GetType(), out pRetObject) )
		{
			pAsset = pRetObject as TextAsset;
			pParser.SetString( pAsset.text );
			pParser.JumpLine();
			
			_TLeagueReward tReward = new _TLeagueReward();
			tReward.GetFromTextParser( pParser );
			
			while( !pParser.EOF ) {
				if( m_mapLeagueReward.ContainsKey( tReward.m_iIndex) )
					m_mapLeagueReward.Remove( tReward.m_iIndex );
				m_mapLeagueReward.Add( tReward.m_iIndex, tReward );
				tReward.GetFromTextParser( pParser );
			}
		}
		
		for( int i = 0; i < 3; ++i ) {
			if( GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), string.Format("TimeAttack_Rewards_{0}", i), pAsset.GetType(), out pRetObject) )
			{
				pAsset = pRetObject as TextAsset;
				pParser.SetString( pAsset.text );
				pParser.JumpLine();
				
				_TLeagueReward tReward = new _TLeagueReward();
				tReward.GetFromTextParser( pParser );
				
				while( !pParser.EOF ) {
					if( m_mapTimeAttackReward[i].ContainsKey( tReward.m_iIndex) )
						m_mapTimeAttackReward[i].Remove( tReward.m_iIndex );
					m_mapTimeAttackReward[i].Add( tReward.m_iIndex, tReward );
					tReward.GetFromTextParser( pParser );
				}
			}
		}
		
		Destroy( pObj );
	}
	
	// 배틀 메뉴 팝업 오픈.
	public void OpenBattleMessage(int iType = 0) {
		// SetLobbyManager must be called first; until then no popup opens.
		if( m_pLobbyManager == null )
			return;
		
		// Lobby_BattleMessage 초기화.
		if( m_pLobby_BattleMessage == null ) {
			GameObject pAsset = Resources.Load("Prefeb/Lobby/Battle_Message") as GameObject;
			GameObject pObj = null;
			
			pObj = Instantiate(pAsset) as GameObject;
			pObj.transform.parent = m_pLobbyManager.GetLobbyBase();
			pObj.transform.localScale = Vector3.one;
			pObj.transform.localPosition = Vector3.zero;
			
			m_pLobby_BattleMessage = pObj.GetComponent<Lobby_BattleMessage>();
		}
		
		m_pLobby_BattleMessage.OpenBattleMessage( iType );
	}
	
	// 로비 메니저 등록.
	public void SetLobbyManager( UI_LobbyManager pLobbyManager ) { m_pLobbyManager = pLobbyManager; }
	
	// 리그 탭승급을 체크하기 위한 탭 데이터 저장.
	public void SetLeagueTier( int iTier ) {
		PlayerPrefs.SetInt( "LeagueTier", iTier );
	}
	
	// 리그 탭승급 데이터 받아오기.
	public int GetLeagueTier() {
		// Returns 0 when no tier has ever been stored.
		if( PlayerPrefs.HasKey( "LeagueTier" ) )
			return PlayerPrefs.GetInt( "LeagueTier" );
		else
			return 0;
	}
	
	// 배틀 메뉴를 오픈한적 있는지 저장하기 위한 함수.
	public void SetBattleMenuOpen() {
		// Records the flag only once the level reaches the open rank.
		if( InfoMyChar.Info_iLevel >= DevelopInfo.m_iBattleMenuOpenRank )
			PlayerPrefs.SetInt( "BattleMenuOpen", 1 );
	}
	
	// 배틀 메뉴를 오픈해 본 적이 있는지 체크.
	public bool GetIsBattleMenuOpen() {
		// Only the presence of the key counts, not its value.
		return PlayerPrefs.HasKey("BattleMenuOpen");
	}
	
	// 배틀 메뉴에 처음 진입했을 때 설명 팝업 체크.
	public void CheckBattleMenu() {
		// Shows the introduction at most once. The flag is stored before the popup opens, so later
		// calls skip this block.
		if( InfoMyChar.Info_iLevel >= DevelopInfo.m_iBattleMenuOpenRank && !GetIsBattleMenuOpen() ) {
			SetBattleMenuOpen();
			
			// 팝업 보여줌.
			if( DevelopInfo.m_bBattleMenuOpenPopup )
				OpenBattleMessage(2);
		}
	}
	
	// 리그 승급/강등 체크.
	public void CheckLeagueTierChange() {
		// Compares the current tier with the one stored by SetLeagueTier: a higher tier opens
		// message 3 and a lower one opens message 4. The stored tier is not updated here.
		if( InfoMyChar.Info_iLeagueTier != GetLeagueTier() ) {
			bool bIsGroupUp = InfoMyChar.Info_iLeagueTier > GetLeagueTier() ? true : false;
			if( bIsGroupUp )
				OpenBattleMessage(3);
			else
				OpenBattleMessage(4);
		}
	}
	
	// 해당 배틀 메뉴 이용 가능한지 체크.
	public bool GetIsLeagueAvailable() {
		// Returns false only on Mondays from 17:00 to 17:59 by RUtil.GetTimeNow. For example,
		// Monday 17:30 gives false and Monday 18:00 gives true.
		System.DayOfWeek tLeagueDay = System.DayOfWeek.Monday;
		int iStartHour = 17;
		int iEndHour = 18;
		
		System.DateTime tNow = RUtil.GetTimeNow();
		if( tNow.DayOfWeek.Equals( tLeagueDay ) && tNow.Hour >= iStartHour && tNow.Hour < iEndHour ) {
			return false;
		}
		
		return true;
	}
	
	public bool GetIsTimeAttackAvailable() {
		// Same rule as the league check, but on Tuesdays.
		System.DayOfWeek tLeagueDay = System.DayOfWeek.Tuesday;
		int iStartHour = 17;
		int iEndHour = 18;
		
		System.DateTime tNow = RUtil.GetTimeNow();
		if( tNow.DayOfWeek.Equals( tLeagueDay ) && tNow.Hour >= iStartHour && tNow.Hour < iEndHour ) {
			return false;
		}
		
		return true;
	}
	
	// 리그 랭킹 다시 가져와야 하는지 체크.
	public bool CheckLeagueRankingGetTime() {
		// True when more than one hour has passed since the last fetch. If the fetch was at 14:00,
		// a check at 15:00:01 gives true and one at exactly 15:00 gives false.
		System.TimeSpan tTimeMargin = new System.TimeSpan(1, 0, 0);
		
		long lGetTime = m_lRankGetTime_League;
		System.DateTime tGetTime = new System.DateTime( lGetTime );
		
		System.DateTime tNowTime = RUtil.GetTimeNow();
		
		System.TimeSpan tTimeBetween = tNowTime - tGetTime;
		if( tTimeBetween > tTimeMargin ) {
			return true;
		}
		
		return false;
	}
	
	public bool CheckTimeAttackRankingGetTime(int iType) {
		System.TimeSpan tTimeMargin = new System.TimeSpan(1, 0, 0);
		
		// iType is 1 to 3. _GetRanking stored the fetch time in the same iType-1 slot.
		long lGetTime = m_lRankGetTime_TimeAttack[iType-1];
		System.DateTime tGetTime = new System.DateTime( lGetTime );
		
		System.DateTime tNowTime = RUtil.GetTimeNow();
		
		System.TimeSpan tTimeBetween = tNowTime - tGetTime;
		if( tTimeBetween > tTimeMargin ) {
			return true;
		}
		
		return false;
	}
	
	// 해당 플레이어 리그 보상 가져오기.
	public _TLeagueReward GetMyLeagueReward() {
		// Returns the first row met, other than row 0, whose m_iRankTo is 0 or whose range holds
		// the previous league ranking. For example, a row from 11 to 50 matches ranking 30. Row 0
		// is returned when nothing matches.
		foreach(_TLeagueReward tReward in m_mapLeagueReward.Values) {
			if( tReward.m_iIndex == 0 ) {
				continue;
			}
			
			// iRankTo == 0 일 경우 최상위 Tier.
			if( tReward.m_iRankTo == 0 ) {
				return tReward;
			}
			
			if( tReward.m_iRankFrom <= InfoMyChar.Info_iBeforeLeagueRanking && tReward.m_iRankTo >= InfoMyChar.Info_iBeforeLeagueRanking ) {
				return tReward;
			}
		}
		
		return m_mapLeagueReward[0];
	}
	
	public _TLeagueReward GetMyTimeAttackReward(int iType) {
		// Same search over the table for iType, using the previous time attack ranking for that
		// type.
		foreach(_TLeagueReward tReward in m_mapTimeAttackReward[iType-1].Values) {
			if( tReward.m_iIndex == 0 ) {
				continue;
			}
			
			// iRankTo == 0 일 경우 최상위 Tier.
			if( tReward.m_iRankTo == 0 ) {
				return tReward;
			}
			
			if( tReward.m_iRankFrom <= InfoMyChar.Info_iBeforeTimeAttackRanking[iType-1] && tReward.m_iRankTo >= InfoMyChar.Info_iBeforeTimeAttackRanking[iType-1] ) {
				return tReward;
			}
		}
		
		return m_mapTimeAttackReward[iType-1][0];
	}
	
	// 인덱스로 해당 리그 보상 데이터 가져오기.
	public _TLeagueReward GetLeagueReward(int iIndex) {
		// An unknown index falls back to row 0 instead of throwing.
		if( m_mapLeagueReward.ContainsKey( iIndex ) )
			return m_mapLeagueReward[iIndex];
		
		return m_mapLeagueReward[0];
	}
	
	public _TLeagueReward GetTimeAttackReward(int iType, int iIndex) {
		if( m_mapTimeAttackReward[iType-1].ContainsKey( iIndex ) )
			return m_mapTimeAttackReward[iType-1][iIndex];
		
		return m_mapTimeAttackReward[iType-1][0];
	}

	public int GetLeagueRewardCount() {
		return m_mapLeagueReward.Count;
	}
	
	public int GetTimeAttackRewardCount(int iType) {
		return m_mapTimeAttackReward[iType-1].Count;
	}

	public void Recv_LeagueReward() {
		StartCoroutine( _Recv_LeagueReward() );
	}
	
	public void Recv_TimeAttackReward(int iType) {
		// iType 1 to 3 requests one time attack reward. Recv_LeagueReward uses the default of -1,
		// which is the league case.
		StartCoroutine( _Recv_LeagueReward( iType ) );
	}

	/// <summary>
	/// Sends the league info request for any iType other than 1 to 3, or the time attack info
	/// request for that type. Lobby buttons stay disabled and a loading circle shows until the
	/// reply arrives.
	/// </summary>
	public IEnumerator _GetMyInfo(int iType = -1)
	{
		m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_None;
		
		m_pLobbyManager.SetLobbyButtonActive( false );
		GameManager.Instance.ShowLoadingCicle(0, 0, 0);

		switch( iType ) {
		// 리그.
		default:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_My_League_Info() );
			break;
		// 타임어택.
		case 1:
		case 2:
		case 3:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_GetMyTimeAttackInfo( iType ) );
			break;
		}

		// Polls every 0.01 seconds until the network manager sets m_bOK.
		while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		
		// A received reply gives the server's error code; a failed receive counts as Fail.
		if( PacketParser.m_bRecvSuccess ) {
			m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
		}
		else {
			m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_Fail;
		}

		// 통신 실패.
		if( m_iErrorCode != (int)PacketParser._eMessageError.eMessageError_None ) {
			Debug.LogError("*** Server return error message : " + m_iErrorCode );
		}

		GameManager.Instance.HideLoadingCicle();
		m_pLobbyManager.SetLobbyButtonActive( true );
	}

	public IEnumerator _GetRanking(int iType = -1)
	{
		m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_None;
		GameManager.Instance.ShowLoadingCicle(0, 0, 0);

		switch( iType ) {
		// 리그.
		default:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_League_Ranking() );
			break;
		// 타임어택.
		case 1:
		case 2:
		case 3:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_GetTimeAttackRanking( iType ) );
			break;
		}
		
		while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		
		if( PacketParser.m_bRecvSuccess ) {
			m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
		}
		else {
			m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_Fail;
		}
		
		// 통신 실패.
		if( m_iErrorCode != (int)PacketParser._eMessageError.eMessageError_None ) {
			Debug.LogError("*** Server return error message : " + m_iErrorCode );
		}
		else {
			// On success the list is sorted ascending by m_iRanking, so rank 1 comes first, and
			// the fetch time is stamped for the one-hour check.
			switch( iType ) {
			// 리그.
			default:
				InfoMyChar.Info_LeagueRankingList.Sort( (_TLeagueRanker p1, _TLeagueRanker p2) => {
					return p1.m_iRanking.CompareTo(p2.m_iRanking);
				});
				m_lRankGetTime_League = RUtil.GetTimeNow().Ticks;
				break;
			// 타임어택.
			case 1:
			case 2:
			case 3:
				InfoMyChar.Info_TimeAttackRankingList[iType-1].Sort( (_TTimeAttackRanker p1, _TTimeAttackRanker p2) => {
					return p1.m_iRanking.CompareTo(p2.m_iRanking);
				});
				m_lRankGetTime_TimeAttack[iType-1] = RUtil.GetTimeNow().Ticks;
				break;
			}
		}
		
		GameManager.Instance.HideLoadingCicle();
	}

	private IEnumerator _Recv_LeagueReward(int iType = -1)
	{
		m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_None;
		// A time attack result opens message 170 plus iType; for example, iType 2 opens 172.
		int iMessageType = 170;
		GameManager.Instance.ShowLoadingCicle(0, 0, 0);

		switch( iType ) {
		// 리그.
		default:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_League_Reward() );
			break;
		// 타임어택.
		case 1:
		case 2:
		case 3:
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Get_TimeAttack_Reward( iType ) );
			break;
		}

		while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		
		if( PacketParser.m_bRecvSuccess ) {
			m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
		}
		else {
			m_iErrorCode = (int)PacketParser._eMessageError.eMessageError_Fail;
		}

		// 통신 실패.
		if( m_iErrorCode != (int)PacketParser._eMessageError.eMessageError_None ) {
			// Any failure opens message 8 and leaves the reward flags unchanged.
			OpenBattleMessage(8);
			Debug.LogError("*** Server return error message : " + m_iErrorCode );
		}
		// 보상을 모두 받음.
		else if( iType < 0 ) {
			OpenBattleMessage(7);
			InfoMyChar.Info_bLeagueReward = false;
		}
		// 리그만 또는 타임어택만 보상을 받음.
		else {
			// Clears the reward flag only for the time attack type that was requested.
			OpenBattleMessage(iMessageType+iType);
			InfoMyChar.Info_bTimeAttackReward[iType-1] = false;
		}

		GameManager.Instance.HideLoadingCicle();
	}
}
