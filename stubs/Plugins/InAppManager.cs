// Stand-in for the device and store bridge (the Android side of the game): clipboard, phone number,
// exit dialog, KakaoTalk, the direct-tap ad banner, and the in-app store. The native side answers the
// game as Android's UnitySendMessage does: on a later frame, by name, to the "GameManager" object.
// The store answers "not paid" (GameManager.StartBuyFail). Only a test may set m_bTestStorePays, to
// have the store answer "paid" with a plain receipt (GameManager.StartBuyCheck).
using System.Collections.Generic;
using UnityEngine;

public class InAppManager : MonoBehaviour
{
	const string GAME_OBJECT = "GameManager";

	public static string m_strGCMRegistID = string.Empty;	// no push service here: no registration id
	public static string m_strClipBoard = string.Empty;
	public static bool m_bTestStorePays = false;

	public bool m_bWaittingMessage = false;

	List<string[]> m_listMessage = new List<string[]>();

	void Update()
	{
		if (m_listMessage.Count == 0) return;
		List<string[]> listNow = new List<string[]>(m_listMessage);
		m_listMessage.Clear();
		foreach (string[] strMessage in listNow) Deliver(strMessage);
	}

	void UnitySendMessage(params string[] strMessage)
	{
		m_listMessage.Add(strMessage);
	}

	// { method, arguments... }: one argument goes by SendMessage; more are handed to the method's own
	// parameters, as the game's side of the bridge splits the native message.
	void Deliver(string[] strMessage)
	{
		GameObject pObject = GameObject.Find(GAME_OBJECT);
		if (pObject == null)
		{
			Debug.LogWarning("UnitySendMessage: no object " + GAME_OBJECT + " for " + strMessage[0]);
			return;
		}
		if (strMessage.Length <= 2)
		{
			if (strMessage.Length == 1) pObject.SendMessage(strMessage[0]);
			else pObject.SendMessage(strMessage[0], strMessage[1]);
			return;
		}
		object[] pArgs = new object[strMessage.Length - 1];
		System.Array.Copy(strMessage, 1, pArgs, 0, pArgs.Length);
		foreach (MonoBehaviour pScript in pObject.GetComponents<MonoBehaviour>())
		{
			System.Reflection.MethodInfo pMethod = pScript.GetType().GetMethod(strMessage[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (pMethod != null && pMethod.GetParameters().Length == pArgs.Length) pMethod.Invoke(pScript, pArgs);
		}
	}

	public void CopyToClipBoard(string strText)
	{
		m_strClipBoard = strText;
	}

	// This device has no phone number.
	public void GetPhoneNumber()
	{
		UnitySendMessage("GetTelephoneNumber", string.Empty);
	}

	// The player has already said yes to quitting in the game's own dialog.
	public bool OpenExitDialog()
	{
		Debug.Log("Exit dialog: quit.");
		Application.Quit();
		return true;
	}

	public void OpenKakaoTalk()
	{
		Debug.Log("Open KakaoTalk.");
	}

	public void ShowDirectTap(bool bShow)
	{
	}

	// The store's product list is asked for; the answer clears m_bWaittingMessage.
	public bool SetReadyForMarket()
	{
		StartCoroutine(_MarketReady());
		return true;
	}

	System.Collections.IEnumerator _MarketReady()
	{
		yield return null;
		m_bWaittingMessage = false;
	}

	public void SendGemStoneBuy(string strItem)
	{
		Debug.Log("Store purchase: " + strItem);
		if (!m_bTestStorePays)
		{
			UnitySendMessage("StartBuyFail");
			return;
		}
		string strOrder = System.Guid.NewGuid().ToString("N");
		string strReceipt = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0}}", strOrder, strItem, System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		UnitySendMessage("StartBuyCheck", strItem, strReceipt, string.Empty);
	}
}
