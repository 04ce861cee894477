/*
 * Loops a flip-book on this object's own UISprite while m_bShow is true, 0.1 seconds per frame. It
 * wraps back to frame 1 after the last frame found in the atlas. Show(false) ends the loop and
 * hides the sprite.
 */
using System.Collections;
using UnityEngine;

public class InGame_Effect_AnimationLoop : MonoBehaviour
{
	private UISprite pSprite;

	/// <summary>
	/// Applied on every loop step and by SetColor, so SetAlpha must come first for SetColor to use
	/// it.
	/// </summary>
	private float alpha = 1f;

	private bool m_bShow = true;

	public InGame_Effect_AnimationLoop()
	{
	}

	public void SetAlpha(float fAlpha)
	{
		this.alpha = fAlpha;
	}

	public void SetColor(Color color)
	{
		if (this.pSprite == null)
		{
			this.pSprite = base.GetComponent<UISprite>();
		}
		this.pSprite.color = color;
		this.pSprite.alpha = this.alpha;
	}

	public void Show(bool bShow)
	{
		this.m_bShow = bShow;
		// Only starts the loop on an active object. Show(false) still starts one, which shows a
		// single frame and then hides the sprite.
		if (base.gameObject.activeSelf)
		{
			base.StartCoroutine(this.AnimationUpdate());
		}
	}

	private IEnumerator AnimationUpdate()
	{
		if (this.pSprite == null)
		{
			this.pSprite = base.GetComponent<UISprite>();
		}
		string strSpriteName = this.pSprite.spriteName.Substring(0, this.pSprite.spriteName.Length - 1);
		int i = 0;
		do
		{
			// Waits until an atlas is assigned before any name lookup.
			while (this.pSprite.atlas == null)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			this.pSprite.alpha = this.alpha;
			i++;
			if (this.pSprite.atlas.GetSprite(strSpriteName + i.ToString()) == null)
			{
				// If even frame 1 is missing, the loop exits at once and the sprite is hidden.
				if (i == 1)
				{
					break;
				}
				i = 0;
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			else
			{
				this.pSprite.spriteName = strSpriteName + i.ToString();
				this.pSprite.MakePixelPerfect();
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
		}
		while (this.m_bShow);
		this.pSprite.alpha = 0f;
	}
}
