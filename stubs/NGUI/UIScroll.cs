// Stand-ins for NGUI's scrolling and anchoring components. The scripts only look UIScrollView and
// UIAnchor up; of UIScrollBar they set the value, the scrolled fraction from 0 to 1.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}

public class UIScrollBar : MonoBehaviour
{
	float mValue = 0f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIAnchor : MonoBehaviour
{
}
