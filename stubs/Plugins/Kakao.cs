// Stand-in for the Kakao SDK (sign-in service and friend list): KakaoNativeExtension, the native
// calls; KakaoResponseHandler, the object the native side answers through; KakaoLocalUser and
// KakaoFriends, what it fills in. Nothing goes outside: the local user is made here on the first
// login and kept with the login tokens in PlayerPrefs, as the SDK keeps its own cache, and the
// user's friends are a small list held here. Each call answers on a later frame, through the
// callbacks it was given, as the native side does with UnitySendMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call stores its callbacks on a shared handler, made on first use and kept across scene
/// loads, and posts a closure that the handler's Update runs on a later frame. Being signed in
/// means only that an access token is saved in PlayerPrefs. Init must be answered before Login, or
/// Login reports "-500". When Init was given a tokens callback, Login saves no tokens itself, so
/// they reach the cache only if that callback calls updateTokenCache.
/// </summary>
public class KakaoResponseHandler : MonoBehaviour
{
	public delegate void Complete();
	public delegate void Error(string status, string message);
	public delegate void Tokens(string accessToken, string refreshToken);
	public delegate void Authorized(bool authorized);

	static KakaoResponseHandler s_pInstance;

	public static KakaoResponseHandler Instance
	{
		get
		{
			if (s_pInstance == null)
			{
				GameObject pObject = new GameObject("KakaoResponseHandler");
				DontDestroyOnLoad(pObject);
				s_pInstance = pObject.AddComponent<KakaoResponseHandler>();
			}
			return s_pInstance;
		}
	}

	public Complete initComplete;
	public Tokens tokens;
	public Authorized authorized;
	public Complete loginComplete;
	public Error loginError;
	public Complete logoutComplete;
	public Error logoutError;
	public Complete unregisterComplete;
	public Error unregisterError;
	public Complete localUserComplete;
	public Error localUserError;
	public Complete friendsComplete;
	public Error friendsError;
	public Complete sendMessageComplete;
	public Error sendMessageError;
	public Complete sendImageMessageComplete;
	public Error sendImageMessageError;
	public Complete sendInviteImageMessageComplete;
	public Error sendInviteImageMessageError;
	public Complete sendInviteGameMessageComplete;
	public Error sendInviteGameMessageError;
	public Complete sendGameMessageComplete;
	public Error sendGameMessageError;
	public Complete acceptGameMessageComplete;
	public Error acceptGameMessageError;

	List<Action> m_listAnswer = new List<Action>();

	// The native side's answer, run on the next frame.
	internal void Post(Action pAnswer)
	{
		m_listAnswer.Add(pAnswer);
	}

	void Update()
	{
		if (m_listAnswer.Count == 0) return;
		List<Action> listNow = new List<Action>(m_listAnswer);
		m_listAnswer.Clear();
		foreach (Action pAnswer in listNow) pAnswer();
	}
}

public class KakaoLocalUser
{
	public static readonly KakaoLocalUser Instance = new KakaoLocalUser();

	public string userId = string.Empty;
	public string nickName = string.Empty;
	public string profileImageUrl = string.Empty;
	public bool messageBlocked = false;
}

public class KakaoFriends
{
	public class Friend
	{
		public string userid = string.Empty;
		public string nickname = string.Empty;
		public string profileImageUrl = string.Empty;
		public bool messageBlocked = false;
		public bool supportedDevice = true;
	}

	public static readonly KakaoFriends Instance = new KakaoFriends();

	// Friends who play the game, and the others.
	public List<Friend> appFriends = new List<Friend>();
	public List<Friend> friends = new List<Friend>();
}

public class KakaoNativeExtension
{
	const string PREF_USER_ID = "KakaoUserId";
	const string PREF_ACCESS_TOKEN = "KakaoAccessToken";
	const string PREF_REFRESH_TOKEN = "KakaoRefreshToken";

	public static readonly KakaoNativeExtension Instance = new KakaoNativeExtension();

	bool m_bInit = false;

	// The local user's Kakao friends: who they are and whether they play the game.
	public List<KakaoFriends.Friend> m_listFriend = new List<KakaoFriends.Friend>();
	public List<bool> m_listFriendIsAppUser = new List<bool>();

	KakaoNativeExtension()
	{
		AddFriend("20000000000000001", "Kakao Friend 1", true);
		AddFriend("20000000000000002", "Kakao Friend 2", true);
		AddFriend("20000000000000003", "Kakao Friend 3", false);
		AddFriend("20000000000000004", "Kakao Friend 4", false);
	}

	public void AddFriend(string strUserId, string strNickName, bool bAppUser)
	{
		KakaoFriends.Friend pFriend = new KakaoFriends.Friend();
		pFriend.userid = strUserId;
		pFriend.nickname = strNickName;
		m_listFriend.Add(pFriend);
		m_listFriendIsAppUser.Add(bAppUser);
	}

	static KakaoResponseHandler Handler { get { return KakaoResponseHandler.Instance; } }

	public void Init(KakaoResponseHandler.Complete initComplete, KakaoResponseHandler.Tokens tokens)
	{
		Handler.initComplete = initComplete;
		Handler.tokens = tokens;
		Handler.Post(() => { m_bInit = true; if (Handler.initComplete != null) Handler.initComplete(); });
	}

	public void Authorized(KakaoResponseHandler.Authorized authorized)
	{
		Handler.authorized = authorized;
		Handler.Post(() => { if (Handler.authorized != null) Handler.authorized(m_bInit && hasValidTokenCache()); });
	}

	public void updateTokenCache(string accessToken, string refreshToken)
	{
		PlayerPrefs.SetString(PREF_ACCESS_TOKEN, accessToken);
		PlayerPrefs.SetString(PREF_REFRESH_TOKEN, refreshToken);
		PlayerPrefs.Save();
	}

	public bool hasValidTokenCache()
	{
		return PlayerPrefs.GetString(PREF_ACCESS_TOKEN, string.Empty).Length > 0;
	}

	// Signs the local user in: the first login makes the user's id.
	public void Login(KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.loginComplete = complete;
		Handler.loginError = error;
		Handler.Post(() =>
		{
			if (!m_bInit) { Handler.loginError("-500", "Kakao is not initialized."); return; }
			if (PlayerPrefs.GetString(PREF_USER_ID, string.Empty).Length == 0)
			{
				System.Random pRandom = new System.Random();
				PlayerPrefs.SetString(PREF_USER_ID, "1" + pRandom.Next(0, 100000000).ToString("00000000") + pRandom.Next(0, 100000000).ToString("00000000"));
			}
			string strAccess = Guid.NewGuid().ToString("N");
			string strRefresh = Guid.NewGuid().ToString("N");
			Debug.Log("Kakao login: " + PlayerPrefs.GetString(PREF_USER_ID));
			if (Handler.tokens != null) Handler.tokens(strAccess, strRefresh);
			else updateTokenCache(strAccess, strRefresh);
			Handler.loginComplete();
		});
	}

	public void Logout(KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.logoutComplete = complete;
		Handler.logoutError = error;
		Handler.Post(() =>
		{
			if (!hasValidTokenCache()) { Handler.logoutError("-500", "Not logged in."); return; }
			ClearTokens();
			Handler.logoutComplete();
		});
	}

	// Unlinks the user from the app: the next login makes a new user.
	public void Unregister(KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.unregisterComplete = complete;
		Handler.unregisterError = error;
		Handler.Post(() =>
		{
			if (!hasValidTokenCache()) { Handler.unregisterError("-500", "Not logged in."); return; }
			ClearTokens();
			PlayerPrefs.DeleteKey(PREF_USER_ID);
			PlayerPrefs.Save();
			KakaoLocalUser.Instance.userId = string.Empty;
			KakaoLocalUser.Instance.nickName = string.Empty;
			Handler.unregisterComplete();
		});
	}

	public void LocalUser(KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.localUserComplete = complete;
		Handler.localUserError = error;
		Handler.Post(() =>
		{
			if (!hasValidTokenCache()) { Handler.localUserError("-500", "Not logged in."); return; }
			string strUserId = PlayerPrefs.GetString(PREF_USER_ID);
			KakaoLocalUser.Instance.userId = strUserId;
			KakaoLocalUser.Instance.nickName = "Kakao " + strUserId.Substring(strUserId.Length - 4);
			KakaoLocalUser.Instance.profileImageUrl = string.Empty;
			KakaoLocalUser.Instance.messageBlocked = false;
			Handler.localUserComplete();
		});
	}

	public void Friends(KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.friendsComplete = complete;
		Handler.friendsError = error;
		Handler.Post(() =>
		{
			if (!hasValidTokenCache()) { Handler.friendsError("-500", "Not logged in."); return; }
			KakaoFriends.Instance.appFriends.Clear();
			KakaoFriends.Instance.friends.Clear();
			for (int i = 0; i < m_listFriend.Count; i++)
			{
				(m_listFriendIsAppUser[i] ? KakaoFriends.Instance.appFriends : KakaoFriends.Instance.friends).Add(m_listFriend[i]);
			}
			Handler.friendsComplete();
		});
	}

	public void SendMessage(string message, string receiverId, string executeUrl, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.sendMessageComplete = complete;
		Handler.sendMessageError = error;
		Handler.Post(() => Deliver("message", message, receiverId, Handler.sendMessageComplete, Handler.sendMessageError));
	}

	public void SendImageMessage(string templateId, string receiverId, string imageUrl, string executeUrl, Dictionary<string, string> metaInfo, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.sendImageMessageComplete = complete;
		Handler.sendImageMessageError = error;
		Handler.Post(() => Deliver("image message", templateId, receiverId, Handler.sendImageMessageComplete, Handler.sendImageMessageError));
	}

	public void SendInviteImageMessage(string templateId, string receiverId, string imageUrl, Dictionary<string, string> metaInfo, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.sendInviteImageMessageComplete = complete;
		Handler.sendInviteImageMessageError = error;
		Handler.Post(() => Deliver("invitation", templateId, receiverId, Handler.sendInviteImageMessageComplete, Handler.sendInviteImageMessageError));
	}

	public void sendInviteGameMessage(string receiverId, string message, string executeUrl, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.sendInviteGameMessageComplete = complete;
		Handler.sendInviteGameMessageError = error;
		Handler.Post(() => Deliver("game invitation", message, receiverId, Handler.sendInviteGameMessageComplete, Handler.sendInviteGameMessageError));
	}

	public void sendGameMessage(string receiverId, string message, string gameMessage, int heart, string executeUrl, byte[] data, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.sendGameMessageComplete = complete;
		Handler.sendGameMessageError = error;
		Handler.Post(() => Deliver("game message", message, receiverId, Handler.sendGameMessageComplete, Handler.sendGameMessageError));
	}

	public void acceptGameMessage(string messageId, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		Handler.acceptGameMessageComplete = complete;
		Handler.acceptGameMessageError = error;
		Handler.Post(() =>
		{
			if (!hasValidTokenCache()) { Handler.acceptGameMessageError("-500", "Not logged in."); return; }
			Handler.acceptGameMessageComplete();
		});
	}

	// A message goes to one of the user's friends; with no receiver named it goes to no one in particular.
	void Deliver(string strKind, string strText, string strReceiverId, KakaoResponseHandler.Complete complete, KakaoResponseHandler.Error error)
	{
		if (!hasValidTokenCache()) { error("-500", "Not logged in."); return; }
		if (!string.IsNullOrEmpty(strReceiverId) && m_listFriend.Find(f => f.userid == strReceiverId) == null)
		{
			error("-12", "Receiver is not a friend.");
			return;
		}
		Debug.Log(string.Format("Kakao {0} to '{1}': {2}", strKind, strReceiverId, strText));
		complete();
	}

	void ClearTokens()
	{
		PlayerPrefs.DeleteKey(PREF_ACCESS_TOKEN);
		PlayerPrefs.DeleteKey(PREF_REFRESH_TOKEN);
		PlayerPrefs.Save();
	}
}
