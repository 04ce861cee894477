/*
 * Plays an in-game cut-in: a background bar opens, an operator portrait and a localized text image
 * slide in along x, hold, slide out, and the bar closes. Show initializes on first use and starts
 * OperatorShow. OperatorShow loads both atlases by polling the asset-bundle manager, then
 * sequences the steps through the m_bIsBackgroundOpen flag and timed waits set by the public
 * fields. Time.timeScale is forced to 1 for the sequence and restored at the end, and
 * IsOperatorShow reports true until then. Setting bShoow triggers Show on the next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Operator : MonoBehaviour
{
	/// <summary>
	/// Local x where the portrait and the text stop after sliding in from m_fHidePos. Both leave
	/// toward -m_fHidePos, which is 500 by default.
	/// </summary>
	public	float m_fOperator_MoveTo	= 150.0f;
	public	float m_fText_MoveTo		= -80.0f;

	public float m_fHidePos				= -500.0f;
	public	float m_fOperatorMoveInTime = 0.2f;
	public	float m_fOperatorMoveOutTime= 0.2f;
	public	float m_fTextMoveInTime		= 0.4f;
	public	float m_fTextMoveOutTime	= 0.1f;
	/// <summary>
	/// Hold time counted from the start of the text slide-in until the portrait starts sliding out.
	/// </summary>
	public	float m_fShowTime			= 0.8f;

	/// <summary>
	/// Delay between the start of the portrait move and the start of the text move. With 0 the wait
	/// loop is skipped and both start in the same frame.
	/// </summary>
	public float m_fTextMoveInWaitTime = 0.0f;
	public float m_fTextMoveOutWaitTime =0.0f;
	/// <summary>
	/// Delay after the text starts sliding out before the background closes.
	/// </summary>
	public float m_fBackgroundWaitTime = 0.0f;

	UISprite	m_pOperator;
	UISprite	m_pSpeak;

	UISprite	m_pBackground;
	Transform	m_pTransformBackground;

	bool	m_bOperatorAnimation;
	bool	m_bInitialize;

	public bool bShoow;

	bool	m_bIsBackgroundOpen;

	Ingame_Manager	pIngame_Manager;
	void Initialize()
	{
		transform.localPosition			= new Vector3(0.0f, 0.0f, -10.0f);

		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

		m_pOperator						= transform.Find("Operator_Base/Operator").GetComponent<UISprite>();
		m_pSpeak						= transform.Find("Operator_Base/Text").GetComponent<UISprite>();

		m_pTransformBackground			= transform.Find("Operator_Base/Background_Base");
		m_pBackground					= m_pTransformBackground.Find("Sprite_Background").GetComponent<UISprite>();

		// The background atlas comes from the ingame manager's preloaded set. The bar starts
		// inactive until BackgroundOpen turns it on.
		RUtil.GetIngameManager(transform.parent, out pIngame_Manager);
		m_pBackground.atlas				= pIngame_Manager.GetPreLoadAtlas("InGame_Image01");
		m_pTransformBackground.gameObject.SetActive(false);

		m_bInitialize					= true;
	}
	void Update()
	{
		// bShoow works as a one-shot trigger and is cleared before Show, so each set fires once.
		if(bShoow)
		{
			bShoow = false;
			Show();
		}
	}

	public bool IsOperatorShow()
	{
		return m_bOperatorAnimation;
	}
	/// <summary>
	/// Only makes sure initialization has run; it changes no visibility.
	/// </summary>
	public void Hide()
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
	}
	public void SetOperatorSpeak()
	{
	}
	public void Show()
	{
		if(!m_bInitialize)
		{
			Initialize();
		}

		// The flag is set before the coroutine starts, so IsOperatorShow is already true while the
		// atlases are loading.
		m_bOperatorAnimation = true;
		StartCoroutine(OperatorShow());
	}
	IEnumerator OperatorShow()
	{
		// Time.deltaTime is scaled by timeScale, so forcing 1 keeps the waits below advancing even
		// when the game is slowed or paused. The saved value is put back at the end.
		float fTimeScale = Time.timeScale;
		Time.timeScale = 1.0f;

		// 1. Text Image Atlas..
		UIAtlas pAtlas		= null;
		while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images",	"Operator_Text",	out pAtlas))
		{
			yield return	StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		string strTextImage	= "Fimage_Turn";
		// Reads the "Langauge" PlayerPrefs key as spelled. Only Japanese switches to the alternate
		// text sprite.
		if (PlayerPrefs.GetInt("Langauge") == (int)eLANGUAGE.JAPANESE)
			strTextImage = "Fimagej_Turn";

		m_pSpeak.atlas		= pAtlas;
		m_pSpeak.spriteName	= strTextImage;
		m_pSpeak.MakePixelPerfect();

		// 2. Operator Atlas..
		string	strAtlasName = Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).m_strAtlas_Cutin;

		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_operator",	strAtlasName,	out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pOperator.atlas		= pAtlas;
		m_pOperator.spriteName	= Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).m_strSprite_Cutin;
		m_pOperator.MakePixelPerfect();

		// 1. Background Open...
		float fDt		= 0.0f;
		StartCoroutine(BackgroundOpen());
		// BackgroundOpen sets the flag once 70% of its second phase has passed, so the portrait
		// starts moving before the bar is fully open.
		while (!m_bIsBackgroundOpen)
		{
			yield return new WaitForEndOfFrame();
		}

		// 2. Operator Move...
		StartCoroutine(MoveAnimation(2, m_pOperator.transform, m_fHidePos, m_fOperator_MoveTo, m_fOperatorMoveInTime));
		GameManager.Instance.m_pSoundManager.Play("Effect_Bship_Cap");

		// 3. Text Move...
		fDt		= 0.0f;
		while (fDt < m_fTextMoveInWaitTime)
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		StartCoroutine(MoveAnimation(2, m_pSpeak.transform, m_fHidePos, m_fText_MoveTo, m_fTextMoveInTime));

		// 4. Show Time...
		fDt		= 0.0f;
		while (fDt < m_fShowTime)
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		// 5. Operator Move...
		StartCoroutine(MoveAnimation(1, m_pOperator.transform, m_fOperator_MoveTo, -m_fHidePos, m_fOperatorMoveOutTime));

		// 6. Text Move...
		fDt		= 0.0f;
		// This wait reuses m_fTextMoveOutTime, so the text starts leaving after a delay equal to
		// its own slide-out duration.
		while (fDt < m_fTextMoveOutTime)
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		StartCoroutine(MoveAnimation(1, m_pSpeak.transform, m_fText_MoveTo, -m_fHidePos, m_fTextMoveOutTime));

		fDt		= 0.0f;
		while (fDt < m_fBackgroundWaitTime)
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		// 7. Background Close...
		StartCoroutine(BackgroundClose());
		// Holds until BackgroundClose clears the flag after deactivating the bar. Only then are
		// the time scale and the show flag restored.
		while (m_bIsBackgroundOpen)
		{
			yield return new WaitForEndOfFrame();
		}

		Time.timeScale = fTimeScale;

		m_bOperatorAnimation = false;
	}
	/// <summary>
	/// Moves only local x from fMoveFrom to fMoveTo over fEt seconds, re-reading y and z each
	/// frame. For example, ease-out with fEt 0.2 at fDt 0.1 gives 0.96875, so x moves from -500 to
	/// about 129.7 on the way to 150. The loop stops before fPer reaches 1, so x is snapped to
	/// fMoveTo afterwards.
	/// </summary>
	IEnumerator MoveAnimation(int iType, Transform pTransform, float fMoveFrom, float fMoveTo, float fEt)
	{
		float	fPer	= 0.0f;
		float	fDt		= 0.0f;

		Vector3	vPos	= Vector3.zero;

		while (fDt < fEt)
		{
			vPos		= pTransform.localPosition;
			if (iType == 1)
			{
				fPer	= QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
			}
			else
			{
				fPer	= QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);
			}

			vPos.x		= fMoveFrom + (fMoveTo - fMoveFrom) * fPer;
			pTransform.localPosition = vPos;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vPos			= pTransform.localPosition;
		vPos.x			= fMoveTo;
		pTransform.localPosition = vPos;
	}
	/// <summary>
	/// Opens in two phases from scale (0.01, 0.05). First x eases to 1 over 0.15 s, then y grows to
	/// 1 over 0.3 s, and each phase ends snapped to its exact target.
	/// </summary>
	IEnumerator BackgroundOpen()
	{
		m_pTransformBackground.gameObject.SetActive(true);

		// 1. Scale to 1..
		float	fDt		= 0.0f;
		float	fEt		= 0.15f;
		float	fPer	= 0.0f;

		Vector3 vScale	= Vector3.zero;
		m_pTransformBackground.localScale	= new Vector3(0.01f, 0.05f, 1.0f);
		while (fDt < fEt)
		{
			vScale		= m_pTransformBackground.localScale;
			fPer		= QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

			vScale.x	= fPer;
			m_pTransformBackground.localScale = vScale;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vScale			= m_pTransformBackground.localScale;
		vScale.x		= 1.0f;
		m_pTransformBackground.localScale = vScale;

		// 2. Scale to Y..
		fDt				= 0.0f;
		fEt				= 0.3f;

		while (fDt < fEt)
		{
			vScale		= m_pTransformBackground.localScale;
			
			// The offset keeps y in the range 0.05 to 1, so the bar never collapses below its
			// opening thickness.
			fPer		= 0.05f + QuinticEaseOut(fDt, fEt, 0.0f, 0.95f);
			vScale.y	= fPer;
			m_pTransformBackground.localScale = vScale;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;

			// Signals the sequence early, once fDt passes 0.21 s of the 0.3 s phase. The final
			// assignment below keeps the flag set even if a single long frame skips this check.
			if (fDt / fEt > 0.7f)
			{
				m_bIsBackgroundOpen = true;
			}
		}
		vScale			= m_pTransformBackground.localScale;
		vScale.y		= 1.0f;
		m_pTransformBackground.localScale = vScale;
		m_bIsBackgroundOpen	= true;
	}
	/// <summary>
	/// Reverses BackgroundOpen: y shrinks from 1 to 0.05 over 0.2 s with ease-in, then x shrinks to
	/// 0.01 over 0.5 s with ease-out. The bar is then deactivated and the flag cleared.
	/// </summary>
	IEnumerator BackgroundClose()
	{
		m_pTransformBackground.gameObject.SetActive(true);

		// 1. Scale to 1..
		float	fDt		= 0.0f;
		float	fEt		= 0.2f;
		float	fPer	= 0.0f;

		Vector3 vScale	= Vector3.zero;
		while (fDt < fEt)
		{
			vScale		= m_pTransformBackground.localScale;

			// At fDt 0 this gives 0.05 + 0.95 = 1, and near fEt it approaches 0.05.
			fPer		= 0.05f + (0.95f - QuinticEaseIn(fDt, fEt, 0.0f, 0.95f));
			vScale.y	= fPer;
			m_pTransformBackground.localScale = vScale;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vScale			= m_pTransformBackground.localScale;
		vScale.y		= 0.05f;
		m_pTransformBackground.localScale = vScale;

		// 2. Scale to Y..
		fDt				= 0.0f;
		fEt				= 0.5f;
		while (fDt < fEt)
		{
			vScale		= m_pTransformBackground.localScale;
			fPer		= 1.0f - QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

			vScale.x	= fPer;
			m_pTransformBackground.localScale = vScale;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		vScale			= m_pTransformBackground.localScale;
		vScale.x		= 0.01f;
		m_pTransformBackground.localScale = vScale;

		m_pTransformBackground.gameObject.SetActive(false);
		m_bIsBackgroundOpen	= false;
	}
	/// <summary>
	/// Fades both sprites by 0.05 every 0.05 s, about 20 steps, then forces alpha to 0 and moves
	/// the whole object to x -475.
	/// </summary>
	IEnumerator OperatorHide()
	{
		float fPer			= 1.0f;
		while (fPer > 0.0f)
		{
			m_pSpeak.alpha	= fPer;
			m_pOperator.alpha	= fPer;

			fPer -= 0.05f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		}
		transform.localPosition = new Vector3(-475.0f, 0, 0);
		m_pSpeak.alpha		= 0.0f;
		m_pOperator.alpha	= 0.0f;
	}

	/// <summary>
	/// Returns StartValue + EndValue * t^5 with t = fNowTime / fEndTime, so EndValue is the change
	/// rather than the final value. At t = 0.5 the result is 0.03125 * EndValue. fEndTime must be
	/// nonzero.
	/// </summary>
	public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		float	fPer	= 0.0f;

		fNowTime		= fNowTime / fEndTime;
		fPer			= EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
		return fPer;
	}
	/// <summary>
	/// Returns StartValue + EndValue * ((t - 1)^5 + 1). This is StartValue at t = 0 and StartValue
	/// + EndValue at t = 1; at t = 0.5 the factor is already 0.96875.
	/// </summary>
	public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		float	fPer	= 0.0f;

		fNowTime		= fNowTime / fEndTime;
		fNowTime		= fNowTime - 1;
		fPer			= EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1.0f) + StartValue;

		return fPer;
	}
}
