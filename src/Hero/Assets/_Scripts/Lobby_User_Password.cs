/*
 * Shows the player's stored pass code across three sliding panels: an intro panel, a code panel
 * and a bottom panel. OpenBox parks all three at x = 720, loads the code from PlayerPrefs and
 * slides the intro and bottom panels in. The first button swaps the intro panel for the code panel
 * and records that the code is now shown. CloseBox reads that record to choose which upper panel
 * to slide out along with the bottom one. Every slide takes 0.1 s and ends by snapping to its
 * exact end position.
 */
using System.Collections;
using UnityEngine;

public class Lobby_User_Password : OnClick_Parent
{
	private UIPanel m_pPanel_Password;

	private Transform m_pTransform_Upper_Context_1;

	private Transform m_pTransform_Upper_Context_2;

	private Transform m_pTransform_Bottom_Context;

	private UILabel m_pLabel_Code;

	/// <summary>
	/// Set only at the end of the swap slide, and cleared by OpenBox. It decides which upper panel
	/// CloseBox moves out.
	/// </summary>
	private bool m_bIsShowCode;

	private bool m_bIsInit;

	/// <summary>
	/// Looks up the panels and the code label once; m_bIsInit is set at the end, so later calls
	/// return at once.
	/// </summary>
	private void Initialize()
	{
		if (this.m_bIsInit)
		{
			return;
		}
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		this.m_pPanel_Password = base.transform.Find("Panel_Password").GetComponent<UIPanel>();
		this.m_pTransform_Upper_Context_1 = this.m_pPanel_Password.transform.Find("Upper_Context_1");
		this.m_pTransform_Upper_Context_2 = this.m_pPanel_Password.transform.Find("Upper_Context_2");
		this.m_pTransform_Bottom_Context = this.m_pPanel_Password.transform.Find("Bottom_Context");
		this.m_pLabel_Code = this.m_pTransform_Upper_Context_2.Find("Box/Code/Label_Code").GetComponent<UILabel>();
		this.m_bIsInit = true;
	}

	public void OpenBox()
	{
		this.Initialize();
		this.m_bIsShowCode = false;
		this.m_pTransform_Upper_Context_1.localPosition = new Vector3(720f, 0f, 0f);
		this.m_pTransform_Upper_Context_2.localPosition = new Vector3(720f, 0f, 0f);
		this.m_pTransform_Bottom_Context.localPosition = new Vector3(720f, 0f, 0f);
		this.m_pLabel_Code.text = PlayerPrefs.GetString("Player_PrivateKey");
		base.StartCoroutine(this._OpenBox());
	}

	/// <summary>
	/// x goes from 720 down to 0 as elapsed time reaches 0.1 s; after 0.05 s it is 720 × (1 − 0.5)
	/// = 360. Time is added after each frame, so the last position inside the loop can stop short
	/// of 0, and the lines after the loop snap it there.
	/// </summary>
	private IEnumerator _OpenBox()
	{
		float fDt = 0f;
		float fEt = 0.1f;
		Vector3 vTemp = Vector3.zero;
		while (fDt < fEt)
		{
			vTemp.x = 720f * (1f - fDt / fEt);
			this.m_pTransform_Upper_Context_1.localPosition = vTemp;
			this.m_pTransform_Bottom_Context.localPosition = vTemp;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vTemp.x = 0f;
		this.m_pTransform_Upper_Context_1.localPosition = vTemp;
		this.m_pTransform_Bottom_Context.localPosition = vTemp;
		yield break;
	}

	private void ChangeBox()
	{
		this.Initialize();
		base.StartCoroutine(this._ChangeBox());
	}

	/// <summary>
	/// Two slides in sequence: the intro panel moves out to 720, then the code panel comes in from
	/// 720 to 0. Only after both does the code count as shown.
	/// </summary>
	private IEnumerator _ChangeBox()
	{
		float fDt = 0f;
		float fEt = 0.1f;
		Vector3 vTemp = Vector3.zero;
		while (fDt < fEt)
		{
			vTemp.x = 720f * (fDt / fEt);
			this.m_pTransform_Upper_Context_1.localPosition = vTemp;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vTemp.x = 720f;
		this.m_pTransform_Upper_Context_1.localPosition = vTemp;
		fDt = 0f;
		fEt = 0.1f;
		vTemp = Vector3.zero;
		while (fDt < fEt)
		{
			vTemp.x = 720f * (1f - fDt / fEt);
			this.m_pTransform_Upper_Context_2.localPosition = vTemp;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vTemp.x = 0f;
		this.m_pTransform_Upper_Context_2.localPosition = vTemp;
		this.m_bIsShowCode = true;
		yield break;
	}

	public void CloseBox()
	{
		this.Initialize();
		if (this.m_bIsShowCode)
		{
			base.StartCoroutine(this._CloseBox(this.m_pTransform_Upper_Context_2));
		}
		else
		{
			base.StartCoroutine(this._CloseBox(this.m_pTransform_Upper_Context_1));
		}
	}

	/// <summary>
	/// Moves the given upper panel and the bottom panel together from 0 out to 720.
	/// </summary>
	private IEnumerator _CloseBox(Transform pTransform)
	{
		float fDt = 0f;
		float fEt = 0.1f;
		Vector3 vTemp = Vector3.zero;
		while (fDt < fEt)
		{
			vTemp.x = 720f * (fDt / fEt);
			pTransform.localPosition = vTemp;
			this.m_pTransform_Bottom_Context.localPosition = vTemp;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vTemp.x = 720f;
		pTransform.localPosition = vTemp;
		this.m_pTransform_Bottom_Context.localPosition = vTemp;
		yield break;
	}

	public override void OnChildClick(string ObjectName)
	{
		if (ObjectName == "Sprite_Button1")
		{
			this.ChangeBox();
		}
		else if (ObjectName == "Sprite_Button2")
		{
			// Copies the code that OpenBox loaded into the label.
			GameManager.Instance.CopyPassCodeToClipboard(this.m_pLabel_Code.text);
		}
		else if (ObjectName == "Sprite_Inquiry")
		{
			// When m_iLocal equals 2, the inquiry goes through the manager's CS page. Otherwise it
			// opens the address held in game string 9209.
			if (StringManager.m_iLocal != 2)
			{
				Application.OpenURL(StringManager.GetGameString(9209, -1));
			}
			else
			{
				GameManager.Instance.m_pGallavelManager.OpenCSPage();
			}
		}
	}
}
