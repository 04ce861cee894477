/*
 * Shows a dropped gold pile or capsule. It fades in from a bright flash and waits until the screen
 * manager reports that all units are dead. Then it hands the drop to the HUD, fades out and
 * destroys itself. Initialize runs lazily on the first SetGold or SetItem call. Gold drops also
 * run an endless flip-book that continues until the object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_DropItem : MonoBehaviour
{
	private UISprite m_pSprite;

	private UISprite m_pSpritePlus;

	private UISprite m_pSprite_Bright;

	private bool m_bInitialize;

	private Ingame_Manager m_pIngameManager;

	public InGame_DropItem()
	{
	}

	/// <summary>
	/// Needs children named Sprite, Sprite_Plus and Sprite_Bright, and a parent from which RUtil
	/// can find the in-game manager.
	/// </summary>
	public void Initialize()
	{
		this.m_pSprite = base.transform.Find("Sprite").GetComponent<UISprite>();
		this.m_pSpritePlus = base.transform.Find("Sprite_Plus").GetComponent<UISprite>();
		this.m_pSprite_Bright = base.transform.Find("Sprite_Bright").GetComponent<UISprite>();
		RUtil.GetIngameManager(base.transform.parent, out this.m_pIngameManager);
		this.m_pSprite_Bright.atlas = this.m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
		this.m_bInitialize = true;
	}

	public void SetGold(int iGoldCount, bool bAdd)
	{
		if (!this.m_bInitialize)
		{
			this.Initialize();
		}
		this.m_pSprite.spriteName = "Icon_Gold2";
		base.StartCoroutine(this.AnimateSprite(0, bAdd, iGoldCount));
		base.StartCoroutine(this._FrameAnimate());
		GameManager.Instance.m_pSoundManager.Play("Effect_Moneybox_Drop");
	}

	/// <summary>
	/// Ping-pongs over three frames (0,1,2,1,0,...), holding each for about 0.5 / 3 = 0.167
	/// seconds. It never exits on its own.
	/// </summary>
	private IEnumerator _FrameAnimate()
	{
		float fDt = 0f;
		float fEndTime = 0.5f;
		int iNumFrame = 3;
		int iFrameCount = 0;
		string[] strSprite = new string[] { "Icon_Gold2", "Icon_Gold2_2", "Icon_Gold2_3" };
		bool bInverse = false;
		while (true)
		{
			this.m_pSprite.spriteName = strSprite[iFrameCount];
			this.m_pSprite.MakePixelPerfect();
			while (fDt < fEndTime / iNumFrame)
			{
				yield return new WaitForEndOfFrame();
				fDt += Time.deltaTime;
			}
			fDt = 0f;
			if (!bInverse)
			{
				iFrameCount++;
			}
			else
			{
				iFrameCount--;
			}
			if (iFrameCount == 0)
			{
				bInverse = false;
			}
			if (iFrameCount == 1)
			{
				// Each time frame 1 is reached, in either direction, the sprite turns 180 degrees
				// about Y, so alternate passes show it mirrored.
				this.m_pSprite.transform.Rotate(new Vector3(0f, 180f, 0f));
			}
			else if (iFrameCount == 2)
			{
				bInverse = true;
			}
		}
	}

	public void SetItem(int iItemNumber, bool bAdd)
	{
		if (!this.m_bInitialize)
		{
			this.Initialize();
		}
		// The capsule sprite follows robot rarity: 1 to egg01, 2 to egg02, 3 to egg03, 4 to egg04,
		// any other value to egg05.
		int num = Info.GetRobotManager().GetRobot(iItemNumber).m_iRare;
		if (num != 1)
		{
			if (num == 2)
			{
				this.m_pSprite.spriteName = "egg02";
			}
			else if (num == 3)
			{
				this.m_pSprite.spriteName = "egg03";
			}
			else if (num != 4)
			{
				this.m_pSprite.spriteName = "egg05";
			}
			else
			{
				this.m_pSprite.spriteName = "egg04";
			}
		}
		else
		{
			this.m_pSprite.spriteName = "egg01";
		}
		// Item drops pass the item number with zero gold. Gold drops pass item 0 with the gold
		// count.
		base.StartCoroutine(this.AnimateSprite(iItemNumber, bAdd, 0));
		GameManager.Instance.m_pSoundManager.Play("Effect_Capsule_Drop");
	}

	private IEnumerator AnimateSprite(int iItemNumber, bool bAdd, int iGoldCount)
	{
		float fAlpha = 1f;
		// About ten steps 0.03 seconds apart. The flash fades out while the icon, and the plus
		// sign when bAdd, fade in. Exact end values are set after the loop.
		while (fAlpha > 0f)
		{
			this.m_pSprite_Bright.alpha = fAlpha;
			this.m_pSprite.alpha = 1f - fAlpha;
			if (bAdd)
			{
				this.m_pSpritePlus.alpha = 1f - fAlpha;
			}
			fAlpha -= 0.1f;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		this.m_pSprite_Bright.alpha = 0f;
		this.m_pSprite.alpha = 1f;
		if (bAdd)
		{
			this.m_pSpritePlus.alpha = 1f;
		}
		// Polled every frame. The HUD only receives the drop 0.5 seconds after every unit is
		// reported dead.
		while (!this.m_pIngameManager.m_pScreenManager.CheckAllDie())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return base.StartCoroutine(RUtil._WaitForSecound(0.5f));
		this.m_pIngameManager.m_pHUDManager.AddItem(iItemNumber, bAdd, iGoldCount);
		fAlpha = 1f;
		// Fades the icon out in the same ten steps before destroying the object.
		while (fAlpha > 0f)
		{
			fAlpha -= 0.1f;
			this.m_pSprite.alpha = fAlpha;
			if (bAdd)
			{
				this.m_pSpritePlus.alpha = fAlpha;
			}
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		this.m_pSprite.alpha = 0f;
		if (bAdd)
		{
			this.m_pSpritePlus.alpha = 0f;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
