// Stand-in for NGUI's UIAtlas and UISpriteData. The atlases' art is not in the project: an atlas
// here is a blank placeholder, whose sprite list holds an entry (of no size) for each name asked.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name = string.Empty;
	public int width = 0;
	public int height = 0;
	public int borderLeft = 0;
	public int borderRight = 0;
	public int borderTop = 0;
	public int borderBottom = 0;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }

	public void SetBorder(int left, int bottom, int right, int top)
	{
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}
}

public class UIAtlas : MonoBehaviour
{
	List<UISpriteData> mSprites = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData pData in mSprites)
		{
			if (pData.name == name) return pData;
		}
		UISpriteData pBlank = new UISpriteData();
		pBlank.name = name;
		mSprites.Add(pBlank);
		return pBlank;
	}
}
