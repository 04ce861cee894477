// Stand-in for NGUI's UIWidget: the base of the drawn widgets (labels, sprites, textures).
// It keeps what the scripts set (color, depth, size, pivot) and gives it back; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	// The middle row of NGUI's 3 x 3 pivots (0 top-left .. 8 bottom-right; see pivotOffset).
	public enum Pivot
	{
		Left = 3,
		Center,
		Right,
	}

	public bool autoResizeBoxCollider = false;

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	/// <summary>
	/// This only stores the colour, while NGUI also invalidates the widget, and its children when
	/// alpha changes.
	/// </summary>
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	/// <summary>
	/// This only stores the depth, while in NGUI a change also moves the widget in its panel's draw
	/// order.
	/// </summary>
	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetSize(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetSize(mWidth, value); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	// Like NGUI, changing the pivot keeps the widget where it is on screen by moving its transform.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 vBefore = pivotOffset;
			mPivot = value;
			Vector2 vAfter = pivotOffset;
			Vector3 vScale = transform.localScale;
			Vector3 vPos = transform.localPosition;
			vPos.x += (vAfter.x - vBefore.x) * mWidth * vScale.x;
			vPos.y += (vAfter.y - vBefore.y) * mHeight * vScale.y;
			transform.localPosition = vPos;
		}
	}

	// Where the pivot sits inside the rectangle: (0,0) bottom-left, (1,1) top-right.
	protected Vector2 pivotOffset
	{
		get
		{
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	// Nothing is drawn, so there is nothing to redraw.
	public void MarkAsChanged()
	{
	}

	// Snaps the transform to whole pixels with unit scale, as NGUI does.
	public virtual void MakePixelPerfect()
	{
		Vector3 vPos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(vPos.x), Mathf.Round(vPos.y), Mathf.Round(vPos.z));
		Vector3 vScale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(vScale.x), Mathf.Sign(vScale.y), 1f);
	}

	// A widget must sit on the layer of the panel that draws it.
	public void CheckLayer()
	{
		UIPanel pPanel = FindInParents<UIPanel>(transform);
		if (pPanel != null && pPanel.gameObject.layer != gameObject.layer)
		{
			Debug.LogWarning("You can't place widgets on a layer different than the UIPanel that manages them.");
			gameObject.layer = pPanel.gameObject.layer;
		}
	}

	protected void SetSize(int iWidth, int iHeight)
	{
		iWidth = Mathf.Max(iWidth, 2);
		iHeight = Mathf.Max(iHeight, 2);
		if (iWidth == mWidth && iHeight == mHeight) return;
		mWidth = iWidth;
		mHeight = iHeight;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	void ResizeCollider()
	{
		BoxCollider[] pBoxes = GetComponents<BoxCollider>();
		if (pBoxes.Length == 0) return;
		Vector2 vOffset = pivotOffset;
		pBoxes[0].center = new Vector3((0.5f - vOffset.x) * mWidth, (0.5f - vOffset.y) * mHeight, pBoxes[0].center.z);
		pBoxes[0].size = new Vector3(mWidth, mHeight, pBoxes[0].size.z);
	}

	// Looks up a component without adding one (GetComponent on a scene object would add it).
	internal static T FindInParents<T>(Transform pTransform) where T : Component
	{
		for (Transform t = pTransform; t != null; t = t.parent)
		{
			T[] pFound = t.GetComponents<T>();
			if (pFound.Length > 0) return pFound[0];
		}
		return null;
	}
}
