/*
 * A floating damage label that counts from its current value up to a target while it scales up and
 * drifts. It then fades and destroys its parent object. SetNumber can be called again during the
 * animation: it updates the target and step, and the running count picks up the new target without
 * restarting. MoveRandomPos starts HideNumber after its 60 steps, so the total lifetime is set by
 * the drift, not by the count.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_Effect_DamageNumber : MonoBehaviour
{
	private UILabel m_pLabel;

	public bool m_bAnimate;

	private int m_iNumber;

	/// <summary>
	/// -1 means nothing has been counted yet.
	/// </summary>
	private int m_iNowData = -1;

	private int m_iAddNum = 1;

	public InGame_Effect_DamageNumber()
	{
	}

	public void ResetNumber()
	{
		this.m_pLabel.text = string.Empty;
		this.m_iNowData = -1;
		this.m_pLabel.alpha = 1f;
	}

	public void SetNumber(EBubble eDamageColor, int iNumber, bool bGrow = false)
	{
		if (this.m_pLabel == null)
		{
			this.m_pLabel = base.GetComponent<UILabel>();
		}
		this.m_pLabel.color = Info.GetBubbleColor(eDamageColor);
		if (eDamageColor == EBubble.EMPTY)
		{
			this.m_pLabel.depth = 12;
		}
		else
		{
			this.m_pLabel.depth = 13;
		}
		this.m_iNumber = iNumber;
		// The step is one 39th of the remaining gap, at least 1, and raised by one when it is a
		// multiple of 10. From -1 to 1000 the step is 25. From -1 to 389 it is 10, raised to 11.
		int num = (this.m_iNumber - this.m_iNowData) / 39;
		if (num <= 0)
		{
			num = 1;
		}
		if (num % 10 == 0)
		{
			num++;
		}
		this.m_iAddNum = num;
		if (!this.m_bAnimate)
		{
			base.StartCoroutine(this.AnimateNumber(bGrow));
		}
	}

	private IEnumerator AnimateNumber(bool bGrow)
	{
		this.m_bAnimate = true;
		base.StartCoroutine(this.MoveRandomPos(bGrow));
		base.StartCoroutine(this.AnimateScale(bGrow));
		if (this.m_pLabel != null)
		{
			while (this.m_iNowData != this.m_iNumber)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				// A step that overshoots is followed by a clamp to m_iNumber on the next tick. A
				// value above the target also snaps straight to it.
				if (this.m_iNowData < this.m_iNumber)
				{
					this.m_iNowData = this.m_iNowData + this.m_iAddNum;
				}
				else
				{
					this.m_iNowData = this.m_iNumber;
				}
				// Shown with thousands separators.
				this.m_pLabel.text = string.Format("{0:#,0}", this.m_iNowData);
			}
		}
		this.m_bAnimate = false;
	}

	private IEnumerator AnimateScale(bool bGrow)
	{
		// Scale rises from 0.1 to 1.0 over 30 steps. With bGrow it then adds ten 0.045 steps to
		// 1.45, otherwise it snaps to exactly 1.
		float fScale = 0.1f;
		for (int i = 0; i < 30; i++)
		{
			fScale += 0.03f;
			base.transform.localScale = Vector3.one * fScale;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.02f));
		}
		if (bGrow)
		{
			for (int i = 0; i < 10; i++)
			{
				fScale += 0.045f;
				base.transform.localScale = Vector3.one * fScale;
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
		}
		else
		{
			base.transform.localScale = Vector3.one;
		}
	}

	private IEnumerator HideNumber()
	{
		yield return base.StartCoroutine(RUtil._WaitForSecound(0.2f));
		float fAlpha = 1f;
		while (fAlpha > 0f)
		{
			this.m_pLabel.alpha = fAlpha;
			fAlpha -= 0.1f;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.02f));
		}
		this.m_pLabel.alpha = 0f;
		this.ResetNumber();
		// Destroys the parent, so the label must sit under the object meant to disappear.
		UnityEngine.Object.Destroy(base.transform.parent.gameObject);
	}

	private IEnumerator MoveRandomPos(bool bGrow)
	{
		Vector3 vPos = new Vector3(0f, 0f, 0f);
		// The per-step drift is -3 to 3 in x and 1 to 3 upward.
		Vector3 vMove = new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(1f, 3f), 0f);
		for (int i = 0; i < 60; i++)
		{
			vPos += vMove;
			base.transform.localPosition = vPos;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			// After step 30 the drift decays, by 0.9 per step with bGrow and by 0.7 otherwise.
			// Only the bGrow steps after 30 wait once; all others wait twice.
			if (i > 30)
			{
				if (bGrow)
				{
					vMove *= 0.9f;
				}
				else
				{
					vMove *= 0.7f;
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
			else
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
		}
		base.StartCoroutine(this.HideNumber());
	}
}
