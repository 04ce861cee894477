// Stand-in for the publisher's SDK (Gallavel): its web pages (customer service, events, friend
// invitation) open through Application.OpenURL, which only logs the address; the login it is told
// is kept here for them; its boosting check and its news banner would ask the
// publisher's server, which is outside, so there is no boosting bar and no news to show.
using UnityEngine;

public class GallavelManager : MonoBehaviour
{
	const string PAGE_URL = "http://mobileweb.publisher.example/";

	public static string m_strUID = string.Empty;

	public static void OnLogin(string strUID, string strNickName)
	{
		m_strUID = strUID;
		Debug.Log("Gallavel login: " + strUID + " " + strNickName);
	}

	public static void SetNickName(string strNickName)
	{
	}

	public static void CheckBoosting(string strUID)
	{
		Debug.Log("Gallavel boosting check for " + strUID + ": no boosting bar.");
	}

	public void OpenCSPage()
	{
		Application.OpenURL(PAGE_URL + "cs/cs.aspx?goto=zeta&uid=" + WWW.EscapeURL(m_strUID));
	}

	public void OpenEvent()
	{
		Application.OpenURL(PAGE_URL + "event/event.aspx?goto=zeta&uid=" + WWW.EscapeURL(m_strUID));
	}

	public void OpenFriendJoin()
	{
		Application.OpenURL(PAGE_URL + "friend/join.aspx?goto=zeta&uid=" + WWW.EscapeURL(m_strUID));
	}
}

// The news banner, root script of the scene "GallavelBanner": the lobby waits until its object is
// gone. With no news to show it closes at once.
public class GallavelPopupNews : MonoBehaviour
{
	public void StartBanner(Font pFont)
	{
		Debug.Log("Gallavel news banner: no news.");
		Destroy(gameObject);
	}
}
