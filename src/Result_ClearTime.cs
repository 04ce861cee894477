/*
 * Shows the dungeon clear time as minutes, seconds and hundredths. Each call to StartAnimation
 * slides the base in, counts the timer up over one second, pulses it, and then snaps to the final
 * state. A key press sets m_bIsClicked, which ends each phase early. Lobby_Result polls
 * GetIsAnimated until EndAnimation clears the flag.
 */
using UnityEngine;
using System.Collections;

public class Result_ClearTime : Result_AnimationClass 
{
	Transform m_pTransform_Base;
	Transform m_pTransform_Timmer_Base;
	UILabel m_pLabel_Title;
	UILabel[] m_pLabel_Timmer = new UILabel[3];

	bool m_bIsAnimate;
	bool m_bInit;
	bool m_bIsClicked;
	bool m_bIsMoveIn;
	bool m_bIsJump;
	bool m_bIsContTimmer;

	System.TimeSpan m_pTimeSpanClearTime;

	void Initialize()
	{
		if(m_bInit)
			return;
		m_bInit = true;

		m_pTransform_Base = transform.Find ("Base");
		m_pTransform_Timmer_Base = m_pTransform_Base.Find ("Timmer_Base");
		m_pLabel_Title = m_pTransform_Base.Find ("Label_Title").GetComponent<UILabel>();
		m_pLabel_Title.text = StringManager.GetGameString(924);

		for(int i = 0; i < 3; ++i)
		{
			m_pLabel_Timmer[i] = m_pTransform_Timmer_Base.Find (string.Format("Label_Timmer_{0}", i)).GetComponent<UILabel>();
			m_pLabel_Timmer[i].text = "00";
		}
	}

	public bool GetIsAnimated()
	{
		return m_bIsAnimate;
	}

	public void StartAnimation(System.TimeSpan pTimeSpanClearTime)
	{
		Initialize();

		m_bIsAnimate = true;
		m_pTimeSpanClearTime = pTimeSpanClearTime;
		StartCoroutine(_StartAnimation());
		StartCoroutine(_CheckClick());
	}

	/// <summary>
	/// TimeSpan parts are components, so hours are dropped. For example, 1:23.456 shows "01", "23"
	/// and "45", since 456 / 10 = 45.
	/// </summary>
	void SetTimmer(System.TimeSpan pTimeSpan)
	{
		m_pLabel_Timmer[0].text = string.Format("{0:00}", pTimeSpan.Minutes);
		m_pLabel_Timmer[1].text = string.Format("{0:00}", pTimeSpan.Seconds);
		m_pLabel_Timmer[2].text = string.Format("{0:00}", pTimeSpan.Milliseconds / 10);
	}

	void EndAnimation()
	{
		Initialize();

		Vector3 vPos = m_pTransform_Base.localPosition;
		vPos.x = 0;
		m_pTransform_Base.localPosition = vPos;
		SetTimmer(m_pTimeSpanClearTime);
		GameManager.Instance.m_pSoundManager.Stop("Effect_Reward_ExpUp");

		m_bIsAnimate = false;
	}

	/// <summary>
	/// Each phase coroutine sets its flag before its first yield, so each wait loop sees the flag
	/// as true on its first check.
	/// </summary>
	IEnumerator _StartAnimation()
	{
		StartCoroutine(_MoveIn(m_pTransform_Base));

		while(m_bIsMoveIn)
		{
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(_CountTimmer());
		while(m_bIsContTimmer)
		{
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(_JumpAnimation());
		while(m_bIsJump)
		{
			yield return new WaitForEndOfFrame();
		}

		EndAnimation();
	}

	IEnumerator _MoveIn(Transform pTransform)
	{
		m_bIsMoveIn = true;
				
		AnimationController pCont = new AnimationController();
		Vector3 vMoveTo = pTransform.localPosition;
		vMoveTo.x = 0;
		StartCoroutine(RUtil._Animation_Position(pCont, pTransform, 0.3f, pTransform.localPosition, vMoveTo, E_ANIMATION_STYLE.NORMAL, false));
		while(pCont.m_fProgress_Pos < 1f && m_bIsClicked == false)
		{
			yield return new WaitForEndOfFrame();
		}
		pCont.StopAll();
		m_bIsMoveIn = false;
	}

	IEnumerator _JumpAnimation()
	{
		m_bIsJump = true;

		AnimationController pCont = new AnimationController();
		// Scales the timer from 1 toward 1.2 with the SIN style over 0.1 seconds, and the scale is
		// reset to one afterwards, even when a click stops it early.
		StartCoroutine(RUtil._Animation_Scale(pCont, m_pTransform_Timmer_Base, 0.1f, 1f, 1.2f, E_ANIMATION_STYLE.SIN));

		while(pCont.m_fProgress_Scale < 1f && m_bIsClicked == false)
		{
			yield return new WaitForEndOfFrame();
		}
		pCont.StopAll();
		m_pTransform_Timmer_Base.localScale = Vector3.one;

		m_bIsJump = false;
	}

	IEnumerator _CountTimmer()
	{		
		m_bIsContTimmer = true;
		float fDt = 0;
		float fSt = Time.time;
		float fEt = 1.0f;


		GameManager.Instance.m_pSoundManager.Play("Effect_Reward_ExpUp");

		// Shows the clear time scaled by the elapsed fraction of one second. For an 80-second
		// clear, 0.5 seconds in shows 40 seconds.
		while(fDt < fEt && m_bIsClicked == false)
		{
			float fPer = fDt/fEt;
			System.TimeSpan pTimeSpan = new System.TimeSpan((long)(m_pTimeSpanClearTime.Ticks * fPer));
			SetTimmer (pTimeSpan);
			yield return new WaitForEndOfFrame();			
			fDt = Time.time - fSt;
		}
		// Writes the exact final value, because the loop stops before the fraction reaches 1 or
		// early on a click.
		SetTimmer(m_pTimeSpanClearTime);
		m_bIsContTimmer = false;
	}

	/// <summary>
	/// Checks Input.anyKeyDown once per frame until a key is pressed or the animation ends.
	/// </summary>
	IEnumerator _CheckClick()
	{
		while(m_bIsClicked == false && m_bIsAnimate == true)
		{
			if(Input.anyKeyDown)
			{
				m_bIsClicked = true;
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
}
