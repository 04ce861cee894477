// Stand-in for NGUI's UILabel: a text widget. It keeps its text, and its size follows the printed
// text the way a "resize freely" label does, measured with a plain font: half the font size for a
// narrow character, the full font size for a wide (CJK) one, one line per '\n'. NGUI's colour and
// style codes ([ff0000], [-], [b]...) take no room.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	static readonly Regex s_pCodes = new Regex(@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisu]|/?sub|/?sup)\]");

	public Font trueTypeFont;

	string mText = string.Empty;
	const int mFontSize = 16;
	Vector2 mPrinted = Vector2.zero;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = string.Empty;
			if (mText == value) return;
			mText = value;
			UpdatePrintedSize();
			MarkAsChanged();
		}
	}

	// NGUI 2's measure of the printed text in units of the font size: x = widest line, y = lines.
	public Vector2 relativeSize { get { return mPrinted / mFontSize; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UpdatePrintedSize();
	}

	void UpdatePrintedSize()
	{
		string[] strLines = s_pCodes.Replace(mText, string.Empty).Split('\n');
		float fWidest = 0f;
		foreach (string strLine in strLines)
		{
			float fWidth = 0f;
			foreach (char c in strLine) fWidth += (c >= 0x1100) ? mFontSize : mFontSize * 0.5f;
			fWidest = Mathf.Max(fWidest, fWidth);
		}
		mPrinted = new Vector2(fWidest, strLines.Length * mFontSize);
		SetSize(Mathf.CeilToInt(mPrinted.x), Mathf.CeilToInt(mPrinted.y));
	}
}
