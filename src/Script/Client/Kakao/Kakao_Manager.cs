/*
 * Wraps a native Kakao SDK extension in one MonoBehaviour and keeps client-side records about
 * friends. Every KakaoTalk_* request method first calls InitializeInfo, which resets the error
 * fields and raises m_bIsKakao_APIProcessing. It then registers its completion and error callbacks
 * with KakaoResponseHandler and also passes them to the KakaoNativeExtension call. The matching
 * callback later lowers the flag, and every error callback goes through KakaoTalk_Error. Callers
 * start a request, yield on _WaitKakaoWorkDone until the flag drops, and then read the login
 * state, the user fields or GetErrorMessage. Dictionaries keyed by hashed friend ID track sent
 * presents, invites, friend requests and profile textures, and presents follow a resend rule whose
 * day rolls over four hours after local midnight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Kakao_Manager : MonoBehaviour
{
	public static int			m_iGiftPerDay = 20;

	public int					m_iKakaoInviteCount = 0;

	/// <summary>
	/// True from InitializeInfo until a success or error callback of the request in flight. There
	/// is only one flag, so a second request started before the first finishes shares it, and
	/// whichever callback arrives first ends the wait.
	/// </summary>
	public bool					m_bIsKakao_APIProcessing = false;
	/// <summary>
	/// Set by the authorize, token, login, logout and unregister callbacks. Login and logout errors
	/// leave it unchanged.
	/// </summary>
	public bool					m_bIsKakao_Loggedin = false;
	/// <summary>
	/// m_bKakaoMessageBlocked is copied from the local user data. In this class m_bIsMessageBlocked
	/// is only written when unregistering, where it is cleared.
	/// </summary>
	public bool					m_bKakaoMessageBlocked = false;
	public bool					m_bIsMessageBlocked = false;

	public Texture				m_pTextureNoProfileImage = null;

	/// <summary>
	/// The status is kept as text and parsed by GetErrorMessage. InitializeInfo resets it to "0" so
	/// that a fresh request reads as code 0.
	/// </summary>
	public string				m_strKakao_ErrorStatus = string.Empty;
	public string				m_strKakao_ErrorMessage = string.Empty;

	public string				m_strKakao_UserID = string.Empty;
	public string				m_strKakao_HashedUserID = string.Empty;
	public string				m_strKakao_UserNick = string.Empty;
	public string				m_strKakao_UserProfileImageURL = string.Empty;

	private bool									m_bInit = false;


	/// <summary>
	/// The present map keeps the whole record because its send time drives the resend rule. The
	/// invite and friend-request maps store a dummy 0, since only key presence is ever tested.
	/// </summary>
	Dictionary<string, _TKakaoPresent> m_mapKakaoPresent = new Dictionary<string, _TKakaoPresent>();
	Dictionary<string, int> m_mapKakaoInvite = new Dictionary<string, int>();
	Dictionary<string, int> m_mapKakaoFriendReq = new Dictionary<string, int>();

	/// <summary>
	/// Textures are cached per hashed ID. The first non-null texture for an ID stays until
	/// ClearProfileImageList.
	/// </summary>
	Dictionary<string, Texture> m_mapKakaoFriendProfileImage = new Dictionary<string, Texture>();

	/// <summary>
	/// Runs once per instance; later calls return at the guard. Resources.Load gives null when the
	/// asset is missing and the as-cast gives null for a non-Texture, so the fallback image may be
	/// null.
	/// </summary>
	public void Initialize()
	{
		if( m_bInit == true )
		{
			return;
		}
		m_bInit = true;

		m_pTextureNoProfileImage = Resources.Load( "kakao_noprofile" ) as Texture;
	}

	public static string m_strKakaoID_forEditor = "10000000000000001";


	/// <summary>
	/// Counts recorded presents for which GetIsPresentSendableDay returns false, that is, those
	/// sent on the current shifted day or stamped later than the shifted now. Example: at 03:00 the
	/// shifted day is the previous date, so presents sent anywhere on that previous date are
	/// counted.
	/// </summary>
	public int GetPresentSendCountToday()
	{
		int iCnt = 0;

		DateTime NowTodayDateTime = RUtil.GetTimeNow() - new System.TimeSpan( 4, 0, 0 );

		foreach( _TKakaoPresent tKakaoPresent in m_mapKakaoPresent.Values )
		{
			if( GetIsPresentSendableDay( tKakaoPresent.m_pDateTimeSendTime ) == false )
			{
				iCnt++;
			}
		}

		return iCnt;
	}

	/// <summary>
	/// A present can be sent again only if its send time is earlier than now minus four hours and
	/// falls on a different calendar date from that shifted time, so the present day rolls over at
	/// 04:00 local time. Only "now" is shifted; the send time is compared as stored. Example: at
	/// 03:00 the shifted time is 23:00 of the previous date. A present sent at 10:00 on that date
	/// returns false, one sent at 23:30 two dates back returns true, and one sent at 01:00 today
	/// fails the tick check and returns false.
	/// </summary>
	bool GetIsPresentSendableDay( DateTime pDateTime )
	{
		DateTime NowTodayDateTime = RUtil.GetTimeNow() - new System.TimeSpan( 4, 0, 0 );

		GameManager.Instance.AddLog( String.Format( "Local DateTime : {0}-{1:00}-{2:00} {3:00}:{4:00}, Send DateTime : {5}-{6:00}-{7:00} {8:00}:{9:00}", NowTodayDateTime.Year, NowTodayDateTime.Month, NowTodayDateTime.Day, NowTodayDateTime.Hour, NowTodayDateTime.Minute, pDateTime.Year, pDateTime.Month, pDateTime.Day, pDateTime.Hour, pDateTime.Minute ) );

		if( NowTodayDateTime.Ticks > pDateTime.Ticks )
		{
			if( NowTodayDateTime.Date != pDateTime.Date )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// An ID with no recorded present is always sendable; otherwise its stored send time decides.
	/// </summary>
	public bool IsPresentSendable( string strHashedID )
	{
		if( m_mapKakaoPresent.ContainsKey( strHashedID ) == true )
		{
			return GetIsPresentSendableDay( m_mapKakaoPresent[ strHashedID ].m_pDateTimeSendTime );
		}

		return true;
	}

	public bool IsInvitable( string strHashedID )
	{
		return !m_mapKakaoInvite.ContainsKey( strHashedID );
	}

	public bool IsFriendRequestable( string strHashedID )
	{
		return !m_mapKakaoFriendReq.ContainsKey( strHashedID );
	}

	/// <summary>
	/// Replaces any earlier record for the same ID, so the newest send time governs the next
	/// IsPresentSendable check. It always returns true.
	/// </summary>
	public bool AddSendPresentID( _TKakaoPresent tKakaoPresent )
	{
		if( m_mapKakaoPresent.ContainsKey( tKakaoPresent.m_strHashedID ) )
		{
			m_mapKakaoPresent.Remove( tKakaoPresent.m_strHashedID );
		}

		m_mapKakaoPresent.Add( tKakaoPresent.m_strHashedID, tKakaoPresent );

		return true;
	}

	/// <summary>
	/// Returns false and leaves the map unchanged when the ID is already present, so callers can
	/// use the result to detect duplicates. AddSendFriendRequestID follows the same rule.
	/// </summary>
	public bool AddSendInviteID( string strHashedID )
	{
		if( m_mapKakaoInvite.ContainsKey( strHashedID ) == true )
		{
			return false;
		}

		m_mapKakaoInvite.Add( strHashedID, 0 );

		return true;
	}

	public bool AddSendFriendRequestID( string strHashedID )
	{
		if( m_mapKakaoFriendReq.ContainsKey( strHashedID ) == true )
		{
			return false;
		}

		m_mapKakaoFriendReq.Add( strHashedID, 0 );

		return true;
	}

	/// <summary>
	/// Emptying the map makes every friend sendable again and makes GetPresentSendCountToday return
	/// 0.
	/// </summary>
	public void ClearPresent()
	{
		m_mapKakaoPresent.Clear();
	}

	/// <summary>
	/// Makes every ID invitable again; friend-request records are kept.
	/// </summary>
	public void ClearInvite()
	{
		m_mapKakaoInvite.Clear();
	}

	/// <summary>
	/// Searches InfoMyChar.Info_FriendList linearly and returns the first entry whose hashed ID
	/// matches. With no match it returns an object built with _TFriendList(true) instead of null,
	/// and GetIsGameFriendByKakaoID tests that result through IsEmpty.
	/// </summary>
	public _TFriendList GetGameFriendByKakaoID( string strHashedID )
	{
		foreach( _TFriendList tFriendlist in InfoMyChar.Info_FriendList )
		{
			if( tFriendlist.m_strHashedID == strHashedID )
			{
				return tFriendlist;
			}
		}

		return new _TFriendList( true );
	}

	public bool GetIsGameFriendByKakaoID( string strHashedID )
	{
		if( !GetGameFriendByKakaoID( strHashedID ).IsEmpty() )
		{
			return true;
		}
		return false;
	}

	public void ClearProfileImageList()
	{
		m_mapKakaoFriendProfileImage.Clear();
	}

	public bool GetHasProfileImage( string strHashedID )
	{
		return m_mapKakaoFriendProfileImage.ContainsKey( strHashedID );
	}

	/// <summary>
	/// Returns null for an ID with no cached texture. GetHasProfileImage answers the same question
	/// without fetching the texture.
	/// </summary>
	public Texture GetProfileImage( string strHashedID )
	{
		if( m_mapKakaoFriendProfileImage.ContainsKey( strHashedID ) )
		{
			return m_mapKakaoFriendProfileImage[ strHashedID ];
		}
		return null;
	}

	/// <summary>
	/// Null textures are ignored and an existing entry is never overwritten, so loading an image
	/// again for the same ID has no effect until the cache is cleared.
	/// </summary>
	public void AddProfileImage( string strHashedID, Texture pTexture )
	{
		if( !m_mapKakaoFriendProfileImage.ContainsKey( strHashedID ) && pTexture != null )
		{
			m_mapKakaoFriendProfileImage.Add( strHashedID, pTexture );
		}
	}

	/// <summary>
	/// Shared by every error callback. It stores the status and message for GetErrorMessage, logs
	/// them, and lowers the processing flag so that _WaitKakaoWorkDone can finish.
	/// </summary>
	void KakaoTalk_Error( string status, string message )
	{
		m_strKakao_ErrorStatus			= status;
		m_strKakao_ErrorMessage			= message;

		GameManager.Instance.AddLog( String.Format( "Status : {0}, ErrorMessage : {1}", m_strKakao_ErrorStatus, m_strKakao_ErrorMessage ) );

		m_bIsKakao_APIProcessing = false;
	}

	/// <summary>
	/// Coroutine that yields once per frame until the processing flag drops. It logs a counter each
	/// time more than one second has passed since the last tick, and logs the total at the end.
	/// Start the request before yielding on this, because only the request methods raise the flag;
	/// with no request in flight it logs zero seconds and ends at once.
	/// </summary>
	public IEnumerator _WaitKakaoWorkDone()
	{
		float							fDt = 0.0f;
		float							fEt = 1.0f;
		float							fSt = Time.time;
		float							fTotal = Time.time;
		int								iTotalSecond = 0;

		while( m_bIsKakao_APIProcessing == true )
		{
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fSt;

			if( fDt > fEt )
			{
				fDt = 0.0f;
				fSt = Time.time;
				iTotalSecond++;

				GameManager.Instance.AddLog( String.Format( "Running Kakao API - {0} Sec", iTotalSecond ) );
			}
		}
		GameManager.Instance.AddLog( String.Format( "Kakao API Done - {0} Sec", Time.time - fTotal ) );
	}

	/// <summary>
	/// Parses the stored status into iErrorState and maps known codes to localized text. A status
	/// that is not numeric parses to 0. Code 0, or any code not listed, returns an empty string
	/// while iErrorState keeps the parsed value, so callers must check both. Example: status "-13"
	/// gives iErrorState -13 and the call-limit text.
	/// </summary>
	public string GetErrorMessage( out int iErrorState )
	{
		iErrorState = 0;

		int.TryParse( m_strKakao_ErrorStatus, out iErrorState );

		switch( iErrorState )
		{
			case 8:
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INTERNAL_NETWORK_DISCONNECTED_1 );
				}
			// Code 10 is treated as no error: iErrorState is forced back to 0 and the message is
			// empty.
			case 10:
				{
					iErrorState = 0;
					return string.Empty;
				}
			case -9798: // Internal network disconnected reason 2
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INTERNAL_NETWORK_DISCONNECTED_2 );
				}
			case -1000: // Android: Login is not opened (Kakao KeyHash is not invalid)
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.ANDROID_LOGIN_NOT_OPENED );
				}
			case -500: // Third-party application session closed
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.THIRD_PARTY_APP_SESSION_CLOSED );
				}
			case -451: // Deleted character data or unsupported API call
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.DELETED_CHARACTER );
				}
			case -400: // Third-party application is not registered in SDK
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.THIRD_PARTY_APP_NOT_REGISTERED_SDK );
				}
			case -200: // Requested function is not supported in current API version
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NOT_SUPPORT_API );
				}
			case -100: // Invalid parameter was passed
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INVALID_PARAMETER );
				}
            case -32: // Player xml info fetch fail
                {
                    return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NOT_FOUND_XML );
                }
            case -31: // Player xml invalid
                {
                    return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INVALID_XML );
                }
			case -17: // Requested resource is not registered in HELLO dashboard.
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NOT_EXIST_RESOURCE );
				}
			case -16: // Nickname Not Found for chat
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NICKNAME_NOT_FOUND_FOR_CHAT );
				}
			// This code shares its message with -17.
			case -14: // parsing error occurred in response handling
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NOT_EXIST_RESOURCE );
				}
			case -13: // exceeds call limit
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.EXCEEDS_CALL_LIMIT );
				}
			case -12: // Receiver is not a friend
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.NOT_FRIEND );
				}
			case -11: // Receiver is not valid user
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INVALID_USER );
				}
			case -10: // Unknown error
				{
					return StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.UNKNOWN );
				}
		}
		return string.Empty;
	}
	#region Login Login Fail Authorize

	// Authorize
	public void KakaoTalk_Authorize()
	{
		// Authorization takes two steps. Init reports either onInitComplete, which then requests
		// authorization and ends in onAuthorized, or onTokens. Either final callback sets the
		// login flag and ends the wait.
		GameManager.Instance.AddLog( "KakaoTalk_Authorize()" );

		// InitializeInfo must run before the native call so the flag is already raised when a
		// callback lowers it. If the order were reversed, a completion arriving during the call
		// would be overwritten and the wait would never end. Every request method keeps this
		// order.
		InitializeInfo();

		KakaoResponseHandler.Instance.initComplete = onInitComplete;
		KakaoResponseHandler.Instance.tokens = onTokens;

		KakaoNativeExtension.Instance.Init( onInitComplete, onTokens );
	}

	void onAuthorized( bool _authorized )
	{
		GameManager.Instance.AddLog( "onAuthorized" );

		if( _authorized )
		{
			m_bIsKakao_Loggedin = true;
		}
		else
		{
			m_bIsKakao_Loggedin = false;
		}

		m_bIsKakao_APIProcessing = false;
	}

	void onInitComplete()
	{
		GameManager.Instance.AddLog( "onInitComplete" );

		// Authorization is requested only after init completes, and onAuthorized is registered on
		// the handler before the request is made.
		KakaoResponseHandler.Instance.authorized = onAuthorized;
		KakaoNativeExtension.Instance.Authorized( onAuthorized );
	}

	void onTokens( string accessToken, string refreshToken )
	{
		GameManager.Instance.AddLog( "onTokens" );

		// The token cache is updated first and then validated, so the login state reflects a valid
		// cache rather than the mere arrival of tokens.
		KakaoNativeExtension.Instance.updateTokenCache( accessToken, refreshToken );

		if( KakaoNativeExtension.Instance.hasValidTokenCache() )
		{
			m_bIsKakao_Loggedin = true;
		}
		else
		{
			m_bIsKakao_Loggedin = false;
		}

		m_bIsKakao_APIProcessing = false;
	}



	// Login
	public void KakaoTalk_Login()
	{
		GameManager.Instance.AddLog( "KakaoTalk_Login()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.loginComplete = onLoginComplete;
		KakaoResponseHandler.Instance.loginError = onLoginError;

		KakaoNativeExtension.Instance.Login( onLoginComplete, onLoginError );
	}

	void onLoginComplete()
	{
		GameManager.Instance.AddLog( "onLoginComplete" );
		m_bIsKakao_Loggedin = true;

		m_bIsKakao_APIProcessing = false;
	}

	/// <summary>
	/// A login failure only records the error; m_bIsKakao_Loggedin keeps its previous value.
	/// </summary>
	void onLoginError( string status, string message )
	{
		GameManager.Instance.AddLog( "onLoginError" );
		KakaoTalk_Error( status, message );
	}

	/// <summary>
	/// Marks a request as in flight and sets the status to "0", which GetErrorMessage reads as no
	/// error.
	/// </summary>
	void InitializeInfo()
	{
		m_bIsKakao_APIProcessing		  = true;
		m_strKakao_ErrorStatus				= "0";
		m_strKakao_ErrorMessage				= string.Empty;
	}

	// Logout
	public void KakaoTalk_Logout()
	{
		GameManager.Instance.AddLog( "KakaoTalk_Logout()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.logoutComplete = onLogoutComplete;
		KakaoResponseHandler.Instance.logoutError = onLogoutError;

		KakaoNativeExtension.Instance.Logout( onLogoutComplete, onLogoutError );
	}

	/// <summary>
	/// A successful logout clears the login flag. onLogoutError leaves the flag as it was.
	/// </summary>
	void onLogoutComplete()
	{
		GameManager.Instance.AddLog( "onLogoutComplete" );

		m_bIsKakao_Loggedin = false;

		m_bIsKakao_APIProcessing = false;
	}

	void onLogoutError( string status, string message )
	{
		GameManager.Instance.AddLog( "onLogoutError" );
		KakaoTalk_Error( status, message );
	}
	#endregion

	#region Local User

	// Unregister
	public void KakaoTalk_Unregister()
	{
		GameManager.Instance.AddLog( "KakaoTalk_Unregister()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.unregisterComplete = onUnregisterComplete;
		KakaoResponseHandler.Instance.unregisterError = onUnregisterError;

		KakaoNativeExtension.Instance.Unregister( onUnregisterComplete, onUnregisterError );
	}

	/// <summary>
	/// Besides logging out, this clears the identity fields, the error fields and both block flags,
	/// so later reads see no local user until KakaoTalk_LocalUser succeeds again.
	/// </summary>
	void onUnregisterComplete()
	{
		GameManager.Instance.AddLog( "onUnregisterComplete" );
		m_bIsKakao_Loggedin = false;

		m_strKakao_ErrorStatus			= string.Empty;
		m_strKakao_ErrorMessage			= string.Empty;

		m_strKakao_UserID				= string.Empty;
		m_strKakao_HashedUserID			= string.Empty;
		m_strKakao_UserNick				= string.Empty;
		m_strKakao_UserProfileImageURL	= string.Empty;
		m_bIsMessageBlocked				= false;
		m_bKakaoMessageBlocked			= false;

		m_bIsKakao_APIProcessing = false;
	}

	void onUnregisterError( string status, string message )
	{
		GameManager.Instance.AddLog( "onUnregisterError" );
		KakaoTalk_Error( status, message );
	}

	// Local User Info
	public void KakaoTalk_LocalUser()
	{
		GameManager.Instance.AddLog( "KakaoTalk_LocalUser()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.localUserComplete = onLocalUserComplete;
		KakaoResponseHandler.Instance.localUserError = onLocalUserError;

		KakaoNativeExtension.Instance.LocalUser( onLocalUserComplete, onLocalUserError );
	}

	/// <summary>
	/// Copies the profile from the KakaoLocalUser singleton and derives the hashed ID with
	/// RUtil.MD5HashCrypt of the raw user ID. m_bIsMessageBlocked is not touched here.
	/// </summary>
	void onLocalUserComplete()
	{
		GameManager.Instance.AddLog( "onLocalUserComplete" );
		m_strKakao_UserID				= KakaoLocalUser.Instance.userId;
		m_strKakao_HashedUserID			= RUtil.MD5HashCrypt( m_strKakao_UserID );
		m_strKakao_UserNick				= KakaoLocalUser.Instance.nickName;
		m_strKakao_UserProfileImageURL	= KakaoLocalUser.Instance.profileImageUrl;
		m_bKakaoMessageBlocked			= KakaoLocalUser.Instance.messageBlocked;

		GameManager.Instance.AddLog( String.Format( "{0}, {1}, {2}, {3}, {4}", m_strKakao_UserID, m_strKakao_HashedUserID, m_strKakao_UserNick, m_strKakao_UserProfileImageURL, m_bKakaoMessageBlocked ) );

		m_bIsKakao_APIProcessing = false;
	}

	void onLocalUserError( string status, string message )
	{
		GameManager.Instance.AddLog( "onLocalUserError" );
		KakaoTalk_Error( status, message );
	}
	#endregion

	#region Friends
	// Friends
	public void KakaoTalk_Friends()
	{
		GameManager.Instance.AddLog( "KakaoTalk_Friends()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.friendsComplete = onFriendsComplete;
		KakaoResponseHandler.Instance.friendsError = onFriendsError;

		KakaoNativeExtension.Instance.Friends( onFriendsComplete, onFriendsError );
	}

	/// <summary>
	/// This only ends the wait; no friend data is copied into this class.
	/// </summary>
	void onFriendsComplete()
	{
		GameManager.Instance.AddLog( "onFriendsComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onFriendsError( string status, string message )
	{
		GameManager.Instance.AddLog( "onFriendsError" );
		KakaoTalk_Error( status, message );
	}
	#endregion

	#region Messages

	// Send message
	public void KakaoTalk_SendMessage( string strMessage, string strReceiverID )
	{
		GameManager.Instance.AddLog( String.Format( "KakaoTalk_SendMessage( {0}, {1} )", strMessage, strReceiverID ) );

		InitializeInfo();

		KakaoResponseHandler.Instance.sendMessageComplete = onSendMessageComplete;
		KakaoResponseHandler.Instance.sendMessageError = onSendMessageError;

		// The fixed "send_gift=1" string is passed as the third argument of every text message.
		KakaoNativeExtension.Instance.SendMessage( strMessage, strReceiverID, "send_gift=1", onSendMessageComplete, onSendMessageError );
	}

	void onSendMessageComplete()
	{
		GameManager.Instance.AddLog( "onSendMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onSendMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onSendMessageError" );
		KakaoTalk_Error( status, message );
	}

	// Send image message
	public void KakaoTalk_SendImageMessage( string strReceiverID, string strTempleteID, Dictionary<string, string> mapMetaInfo )
	{
		GameManager.Instance.AddLog( "KakaoTalk_SendImageMessage()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.sendImageMessageComplete = onSendImageMessageComplete;
		KakaoResponseHandler.Instance.sendImageMessageError = onSendImageMessageError;

		// mapMetaInfo is handed to the extension as given; KakaoTalk_SendGift builds it with a
		// single "kakao_gift" entry.
		KakaoNativeExtension.Instance.SendImageMessage( strTempleteID, strReceiverID, string.Empty, string.Empty, mapMetaInfo, onSendMessageComplete, onSendImageMessageError );
	}

	void onSendImageMessageComplete()
	{
		GameManager.Instance.AddLog( "onSendImageMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onSendImageMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onSendImageMessageError" );
		KakaoTalk_Error( status, message );
	}

	/// <summary>
	/// Takes the template ID and the gift label from the localized string table and reuses
	/// KakaoTalk_SendImageMessage. Flag and error handling are therefore the same as for any image
	/// message.
	/// </summary>
	public void KakaoTalk_SendGift( string strReceiverID )
	{
		GameManager.Instance.AddLog( "KakaoTalk_SendGift()" );

		Dictionary<string, string> mapMetaInfo = new Dictionary<string, string>();
		mapMetaInfo.Add( "kakao_gift", StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.GIFT ) );
		KakaoTalk_SendImageMessage( strReceiverID, StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.GIFT_MESSAGE ), mapMetaInfo );
	}

	public void KakaoTalk_SendInviteImageMessage( string strReceiverID )
	{
		GameManager.Instance.AddLog( String.Format( "KakaoTalk_SendInviteImageMessage()", strReceiverID ) );

		// Works like an image message, but uses the localized invitation text and a single
		// "kakao_invitation" metadata entry.
		InitializeInfo();

		Dictionary<string, string> mapMetaInfo = new Dictionary<string, string>();
		mapMetaInfo.Add( "kakao_invitation", StringManager.GetGameString( (int)E_ADD_KAKAO_MESSAGE_STRING.INVITATION ) );


		KakaoResponseHandler.Instance.sendInviteImageMessageComplete = onSendInviteImageMessageComplete;
		KakaoResponseHandler.Instance.sendInviteImageMessageError = onSendInviteImageMessageError;
		KakaoNativeExtension.Instance.SendInviteImageMessage( 
			StringManager.GetGameString( (int) E_ADD_KAKAO_MESSAGE_STRING.INVITATION_MESSAGE ), 
			strReceiverID, 
			string.Empty,
			mapMetaInfo,
			onSendInviteImageMessageComplete, onSendInviteImageMessageError );


	}

	void onSendInviteImageMessageComplete()
	{
		GameManager.Instance.AddLog( "onSendInviteImageMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onSendInviteImageMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onSendInviteImageMessageError" );
		KakaoTalk_Error( status, message );
	}
	#endregion

	// Invite Game
	public void KakaoTalk_SendInviteGameMessage()
	{
		GameManager.Instance.AddLog( "KakaoTalk_SendInviteGameMessage()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.sendInviteGameMessageComplete = onSendInviteGameMessageComplete;
		KakaoResponseHandler.Instance.sendInviteGameMessageError = onSendInviteGameMessageError;


		// All three string arguments are sent empty.
		KakaoNativeExtension.Instance.sendInviteGameMessage( string.Empty, string.Empty, string.Empty, onSendInviteGameMessageComplete, onSendInviteGameMessageError );
	}

	void onSendInviteGameMessageComplete()
	{
		GameManager.Instance.AddLog( "onSendInviteGameMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onSendInviteGameMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onSendInviteGameMessageError" );
		KakaoTalk_Error( status, message );
	}

	// Send message
	public void KakaoTalk_SendGameMessage()
	{
		GameManager.Instance.AddLog( "KakaoTalk_SendGameMessage()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.sendGameMessageComplete = onSendGameMessageComplete;
		KakaoResponseHandler.Instance.sendGameMessageError = onSendGameMessageError;

		// Every text argument is empty, the number is 0, and the payload is a one-byte array
		// holding zero.
		KakaoNativeExtension.Instance.sendGameMessage( string.Empty, string.Empty, string.Empty, 0, string.Empty, new byte[ 1 ], onSendGameMessageComplete, onSendGameMessageError );
	}

	void onSendGameMessageComplete()
	{
		GameManager.Instance.AddLog( "onSendGameMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onSendGameMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onSendGameMessageError" );
		KakaoTalk_Error( status, message );
	}

	// Accept game message
	public void KakaoTalk_AcceptGameMessage()
	{
		GameManager.Instance.AddLog( "KakaoTalk_AcceptGameMessage()" );

		InitializeInfo();

		KakaoResponseHandler.Instance.acceptGameMessageComplete = onAcceptGameMessageComplete;
		KakaoResponseHandler.Instance.acceptGameMessageError = onAcceptGameMessageError;

		KakaoNativeExtension.Instance.acceptGameMessage( string.Empty, onAcceptGameMessageComplete, onAcceptGameMessageError );
	}

	void onAcceptGameMessageComplete()
	{
		GameManager.Instance.AddLog( "onAcceptGameMessageComplete" );

		m_bIsKakao_APIProcessing = false;
	}

	void onAcceptGameMessageError( string status, string message )
	{
		GameManager.Instance.AddLog( "onAcceptGameMessageError" );
		KakaoTalk_Error( status, message );
	}
}
