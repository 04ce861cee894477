// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas. It keeps the atlas, the
// sprite's name, the fill and the draw type; MakePixelPerfect takes the sprite's size from the atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Filled = 3,
	}

	UIAtlas mAtlas;
	string mSpriteName = string.Empty;
	Type mType = Type.Simple;
	float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (value == null) value = string.Empty;
			if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); }
		}
	}

	public Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float f = Mathf.Clamp01(value);
			if (mFillAmount != f) { mFillAmount = f; MarkAsChanged(); }
		}
	}

	// Takes the sprite's own size, as NGUI does for simple and filled sprites and for sprites without a border.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData pData = (mAtlas != null && mSpriteName.Length > 0) ? mAtlas.GetSprite(mSpriteName) : null;
		if (pData == null || pData.width <= 0 || pData.height <= 0) return;
		if (mType == Type.Simple || mType == Type.Filled || !pData.hasBorder)
		{
			SetSize(pData.width, pData.height);
		}
	}
}
