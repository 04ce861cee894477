// Stand-in for NGUI's TweenAlpha: fades the widget (or panel) on its object from 'from' to 'to'
// over 'duration' seconds of real time, once, looping or back and forth; a single run then stops.
using UnityEngine;

/// <summary>
/// Unlike NGUI's tweens, this has no delay, curve or onFinished.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	public Style style = Style.Once;

	float mFactor = 0f;
	float mDirection = 1f;

	void Update()
	{
		float fDelta = (duration > 0f) ? RealTime.deltaTime / duration : 1f;
		mFactor += fDelta * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}

		float fValue = Mathf.Lerp(from, to, Mathf.Clamp01(mFactor));
		UIWidget[] pWidgets = GetComponents<UIWidget>();
		if (pWidgets.Length > 0) pWidgets[0].alpha = fValue;
		UIPanel[] pPanels = GetComponents<UIPanel>();
		if (pPanels.Length > 0) pPanels[0].alpha = fValue;

		if (style == Style.Once && mFactor >= 1f) enabled = false;
	}
}
