/*
 * Drives one bubble on a grid six columns wide. It covers selection and combo-group state, enhance
 * marking, placement by grid index, and coroutine animations for strong-drop gathering,
 * destruction fade, dropping, scaling and color swaps. Each animation guards itself with a flag
 * (m_bDestroyAnimation, m_bChanging, m_bPlayDropAnimate, m_bCanMoveAnimate, m_bIsStrongDropMove),
 * so overlapping calls are ignored, made to wait or cut short. The enhance label is found lazily
 * by the child name Label_Enhance and starts hidden.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

public class BackBallScript : BallScript
{
	public BackBallScript()
	{
	}

	public bool IsDestroying()
	{
		return this.m_bDestroyAnimation;
	}

	public void Reset()
	{
		// Restores a reused bubble: full alpha, strong sprite hidden, enhance off and selection
		// cleared.
		base.Initialize();
		if (this.m_pEnhance == null)
		{
			this.m_pEnhance = base.transform.Find("Label_Enhance").GetComponent<UILabel>();
			this.m_pEnhance.gameObject.SetActive(false);
		}
		this.m_bDestory = false;
		this.m_pSprite.alpha = 1f;
		this.m_pSpriteStrong.gameObject.SetActive(false);
		this.m_pEnhance.alpha = 1f;
		this.SetIsEnhance(false);
		this.SetEnhance(false);
		this.SetSelect(0, 0);
		this.bSelected = false;
	}

	/// <summary>
	/// The combo group is taken only when unassigned (-1), and the return value reports that.
	/// Example: SetSelect(2, 7) on a fresh bubble stores 7 and returns true, SetSelect(3, 9) keeps
	/// 7 and returns false, and SetSelect(0) resets to -1 and ends a strong-drop move. The image is
	/// refreshed only when bSelected actually changes.
	/// </summary>
	public bool SetSelect(int iSelect, int iIndex = 0)
	{
		bool result = false;
		this.m_iSelect = iSelect;
		if (this.m_iComboGroupIndex == -1)
		{
			this.m_iComboGroupIndex = iIndex;
			result = true;
		}
		if (this.m_iSelect == 0)
		{
			this.m_iComboGroupIndex = -1;
			this.m_bIsStrongDropMove = false;
			if (this.bSelected)
			{
				this.bSelected = false;
				this.SetImage(this.m_eBubbleImage);
			}
		}
		else if (!this.bSelected)
		{
			this.bSelected = true;
			this.SetImage(this.m_eBubbleImage);
		}
		return result;
	}

	public int GetSelect()
	{
		return this.m_iSelect;
	}

	public void SetCreate()
	{
		if (this.m_pEnhance == null)
		{
			this.m_pEnhance = base.transform.Find("Label_Enhance").GetComponent<UILabel>();
			this.m_pEnhance.gameObject.SetActive(false);
		}
		this.m_pSprite.alpha = 1f;
		this.m_pEnhance.alpha = 1f;
		this.m_pSpriteStrong.gameObject.SetActive(false);
	}

	public void SetEnhance(bool bIsEnhance)
	{
		base.Initialize();
		if (this.m_pEnhance == null)
		{
			this.m_pEnhance = base.transform.Find("Label_Enhance").GetComponent<UILabel>();
			this.m_pEnhance.gameObject.SetActive(false);
		}
		// The _E suffix is appended at most once. It is skipped if the bubble is already enhanced
		// or if the sprite name contains _E anywhere.
		if (!this.m_bIsEnhanced && bIsEnhance && !this.m_pSprite.spriteName.Contains("_E"))
		{
			this.m_pSprite.spriteName += "_E";
		}
		this.SetIsEnhance(bIsEnhance);
	}

	private void SetPos(int x, int y)
	{
		base.transform.localPosition = Ingame_BubbleManager.GetIndexPos(x, y);
	}

	public void SetPos(int iIndex)
	{
		this.m_iIndex = iIndex;
		// Row-major index: 14 maps to column 2, row 2.
		int x = iIndex % 6;
		int y = iIndex / 6;
		this.SetPos(x, y);
	}

	public void StrongDropMove(int iMoveToIndex)
	{
		this.m_bIsStrongDropMove = true;
		this.m_bStropStrongDropBlink = true;
		int x = iMoveToIndex % 6;
		int y = iMoveToIndex / 6;
		base.StartCoroutine(this._StrongDropMove(Ingame_BubbleManager.GetIndexPos(x, y)));
	}

	/// <summary>
	/// Over 0.12 s with quintic ease-in, the bubble slides to the target while both sprites fade.
	/// Clearing m_bIsStrongDropMove midway, as SetSelect(0) does, ends the loop; the bubble still
	/// snaps to the target but is not marked destroyed or cleared.
	/// </summary>
	private IEnumerator _StrongDropMove(UnityEngine.Vector3 vMoveTo)
	{
		UnityEngine.Vector3 vMoveFrom = base.transform.localPosition;
		UnityEngine.Vector3 vDirection = vMoveTo - vMoveFrom;
		float fDt = 0f;
		float fEt = 0.12f;
		this.m_pSpriteStrong.alpha = 1f;
		GameManager.Instance.m_pSoundManager.Play("Effect_Core_Gather");
		while (fDt < fEt && this.m_bIsStrongDropMove)
		{
			float fPer = this.QuinticEaseIn(fDt, fEt, 0f, 1f);
			base.transform.localPosition = vMoveFrom + vDirection * fPer;
			this.m_pSprite.alpha = 1f - fPer;
			this.m_pSpriteStrong.alpha = 1f - fPer;
			yield return new WaitForEndOfFrame();
			fDt += UnityEngine.Time.deltaTime;
		}
		base.transform.localPosition = vMoveTo;
		this.m_pSpriteStrong.alpha = 0f;
		this.m_bStropStrongDropBlink = false;
		this.m_pSpriteStrong.gameObject.SetActive(false);
		if (this.m_bIsStrongDropMove)
		{
			this.m_pSprite.alpha = 0f;
			this.m_pEnhance.alpha = 0f;
			this.m_bDestroyAnimation = false;
			this.m_bDestory = true;
			this.SetImage(EBubble.eBubble_None);
		}
		this.m_bIsStrongDropMove = false;
		yield break;
	}

	public void SetDestroy()
	{
		if (this.m_bDestroyAnimation)
		{
			return;
		}
		this.m_bDestroyAnimation = true;
		this.m_bStropStrongDropBlink = true;
		base.StartCoroutine(this.DestroyAnimation());
	}

	private IEnumerator DestroyAnimation()
	{
		// Waits for any strong-drop move to end before fading, so the two animations never drive
		// alpha at the same time.
		while (this.m_bIsStrongDropMove)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		float fAlpha = 1f;
		this.m_pSpriteStrong.alpha = fAlpha;
		GameManager.Instance.m_pSoundManager.Play("Effect_Core_Clear");
		// Alpha falls by 0.1 every 0.03 s, about ten steps, then everything is forced to 0 so no
		// float remainder is left visible.
		while (fAlpha > 0f)
		{
			this.m_pSprite.alpha = fAlpha;
			this.m_pSpriteStrong.alpha = fAlpha;
			this.m_pEnhance.alpha = fAlpha;
			fAlpha -= 0.1f;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		this.m_pSprite.alpha = 0f;
		this.m_pSpriteStrong.alpha = 0f;
		this.m_bStropStrongDropBlink = false;
		this.m_pSpriteStrong.gameObject.SetActive(false);
		this.m_pEnhance.alpha = 0f;
		this.m_bDestory = true;
		this.SetImage(EBubble.eBubble_None);
		// Cleared last, so IsDestroying stays true for the whole fade and for the wait before it.
		this.m_bDestroyAnimation = false;
		yield break;
	}

	/// <summary>
	/// Waits for any earlier move to release m_bCanMoveAnimate, giving up if m_vLastMove no longer
	/// equals the target. Each 0.02 s step places the bubble at vFrom + 20% of the distance × fPer,
	/// with fPer growing by m_fSpeed. Example, 0 to 100 on x with speed 1.5: positions 0, 30, 60
	/// and 90 are applied; 120 passes the target, is not applied, and the bubble snaps to 100.
	/// </summary>
	private IEnumerator AnimateMove(UnityEngine.Vector3 vToPos)
	{
		while (!this.m_bCanMoveAnimate)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			if (this.m_vLastMove != vToPos)
			{
				break;
			}
		}
		if (this.m_bCanMoveAnimate)
		{
			this.m_bCanMoveAnimate = false;
			UnityEngine.Vector3 vFrom = base.gameObject.transform.localPosition;
			UnityEngine.Vector3 vAdd = (vToPos - vFrom) * 0.2f;
			float fPer = 0f;
			bool bRoop = true;
			this.m_bStopAnimation = false;
			while (bRoop)
			{
				UnityEngine.Vector3 vPos = vFrom + vAdd * fPer;
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.02f));
				fPer += this.m_fSpeed;
				if (this.m_vLastMove != vToPos)
				{
					break;
				}
				if (vAdd.x == 0f)
				{
					bRoop = false;
				}
				else if (vAdd.x > 0f && vPos.x >= vToPos.x)
				{
					bRoop = false;
				}
				else if (vAdd.x < 0f && vPos.x <= vToPos.x)
				{
					bRoop = false;
				}
				// Reaching x is not enough; the loop ends only once y has also been reached or has
				// no motion.
				if (!bRoop)
				{
					if (vAdd.y == 0f)
					{
						break;
					}
					if (vAdd.y > 0f && vPos.y >= vToPos.y)
					{
						break;
					}
					if (vAdd.y < 0f && vPos.y <= vToPos.y)
					{
						break;
					}
					bRoop = true;
				}
				base.gameObject.transform.localPosition = vPos;
			}
			if (this.m_vLastMove == vToPos)
			{
				base.gameObject.transform.localPosition = vToPos;
			}
			this.m_bCanMoveAnimate = true;
		}
		yield break;
	}

	public void SetAlpha(float fAlpha)
	{
		this.m_pSprite.alpha = fAlpha;
		this.m_pEnhance.alpha = fAlpha;
	}

	public void SetIndex(int iIndex)
	{
		this.m_iIndex = iIndex;
	}

	public void DropBubble(UnityEngine.Vector3 vToPos, bool bMoveUp)
	{
		if (bMoveUp)
		{
			// Moving up starts the bubble 400 units above its target, so it falls into place.
			base.transform.localPosition = vToPos + BackBallScript.vAdd;
		}
		base.StartCoroutine(this.DropAnimate(vToPos));
	}

	/// <summary>
	/// A newer call overwrites m_vDropPos. A running drop reads it every step and retargets, while
	/// a waiting call abandons itself when its target is replaced.
	/// </summary>
	private IEnumerator DropAnimate(UnityEngine.Vector3 vToPos)
	{
		this.m_vDropPos = vToPos;
		while (this.m_bPlayDropAnimate)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.02f));
			if (this.m_vDropPos != vToPos)
			{
				break;
			}
		}
		float fRate = 40f;
		if (!this.m_bPlayDropAnimate)
		{
			this.m_bPlayDropAnimate = true;
			UnityEngine.Vector3 vPos = base.gameObject.transform.localPosition;
			while (this.m_bPlayDropAnimate)
			{
				// Falls 40 units every 0.015 s and snaps once it would pass below the target; a
				// target above the start snaps on the first step.
				vPos.y -= fRate;
				if (vPos.y < this.m_vDropPos.y)
				{
					base.gameObject.transform.localPosition = this.m_vDropPos;
					break;
				}
				base.gameObject.transform.localPosition = vPos;
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.015f));
			}
			this.m_bPlayDropAnimate = false;
		}
		yield break;
	}

	public void ScaleAnimation(bool bScaleUp)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		this.m_bBeforeScaleUp = bScaleUp;
		if (bScaleUp)
		{
			num4 = this.m_fScaleMax;
		}
		else
		{
			num4 = this.m_fScaleMin;
		}
		num3 = base.transform.localScale.x;
		// Duration scales with the remaining share of the 1–1.3 range. Example: from scale 1.15
		// toward 1.3 the share is 0.15 / 0.3 = 0.5, and 0.5 × 0.05 s gives 0.025 s.
		num = Mathf.Abs(num3 - num4) / (this.m_fScaleMax - this.m_fScaleMin);
		num2 = this.m_fETime * num;
		base.StartCoroutine(this._ScaleAnimation(num3, num4, num2));
	}

	private IEnumerator _ScaleAnimation(float fFromValue, float fToValue, float fETime)
	{
		float fDt = 0f;
		float fGap = fToValue - fFromValue;
		bool bBeforeScaleUp = this.m_bBeforeScaleUp;
		bool bIsFail = false;
		while (fDt < fETime)
		{
			base.transform.localScale = UnityEngine.Vector3.one * (fFromValue + fGap * fDt / fETime);
			yield return new WaitForEndOfFrame();
			fDt += UnityEngine.Time.deltaTime;
			// A later call in the opposite direction flips m_bBeforeScaleUp and stops this run
			// without snapping to its end value.
			if (bBeforeScaleUp != this.m_bBeforeScaleUp)
			{
				bIsFail = true;
				break;
			}
		}
		if (!bIsFail)
		{
			base.transform.localScale = UnityEngine.Vector3.one * fToValue;
		}
		yield break;
	}

	public void ChangeColor(EBubble eTargetColor, bool bFast = false)
	{
		// Ignored while a color change is running, so the newer color is dropped.
		if (!this.m_bChanging)
		{
			base.StartCoroutine(this._ChangeColor(eTargetColor, bFast));
		}
	}

	public void ChangeDark()
	{
		this.m_pSprite.color = UnityEngine.Color.black;
	}

	public void ChangeWhite()
	{
		this.m_pSprite.color = UnityEngine.Color.white;
	}

	private IEnumerator _ChangeColor(EBubble eTargetColor, bool bFast = false)
	{
		this.m_bChanging = true;
		float fStep = 0.1f;
		float fDelay = 0.02f;
		if (bFast)
		{
			fStep = 0.15f;
			fDelay = 0.01f;
		}
		// Fades out from 1 down by the step, swaps the image, then fades back in from 0.1. The
		// normal pace is 0.1 per 0.02 s, and bFast uses 0.15 per 0.01 s.
		for (float i = 1f; i >= 0f; i -= fStep)
		{
			this.m_pSprite.alpha = i;
			yield return base.StartCoroutine(RUtil._WaitForSecound(fDelay));
		}
		this.SetImage(eTargetColor);
		for (float i = 0.1f; i < 1f; i += fStep)
		{
			this.m_pSprite.alpha = i;
			yield return base.StartCoroutine(RUtil._WaitForSecound(fDelay));
		}
		this.m_pSprite.alpha = 1f;
		this.m_bChanging = false;
		yield break;
	}

	public int m_iSelect;

	public int m_iSelect2;

	/// <summary>
	/// -1 means not in a combo group; SetSelect fills it only from that state.
	/// </summary>
	public int m_iComboGroupIndex = -1;

	public int m_iIndex;

	public bool m_bStopAnimation;

	public bool m_bDestory;

	public bool m_bPlayDropAnimate;

	/// <summary>
	/// Added to the progress factor on each AnimateMove step; the factor multiplies 20% of the
	/// distance.
	/// </summary>
	public float m_fSpeed = 1.5f;

	public bool m_bCanMoveAnimate = true;

	private bool m_bDestroyAnimation;

	private UnityEngine.Vector3 m_vLastMove = UnityEngine.Vector3.one;

	private float m_fScaleMax = 1.3f;

	private float m_fScaleMin = 1f;

	private float m_fETime = 0.05f;

	private UILabel m_pEnhance;

	public bool m_bIsStrongDropMove;

	private UnityEngine.Vector3 m_vDropPos;

	private bool m_bBeforeScaleUp;

	public bool m_bChanging;

	/// <summary>
	/// Offset used by DropBubble when bMoveUp is set.
	/// </summary>
	private static UnityEngine.Vector3 vAdd = new UnityEngine.Vector3(0f, 400f, 0f);
}
