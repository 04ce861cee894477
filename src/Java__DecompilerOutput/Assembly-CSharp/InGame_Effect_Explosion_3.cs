/*
 * A missile-hit explosion. It waits for a parent and for the InGame_Effect01 atlas. It picks one
 * of five sprite variants at a random size, plays the hit sound once, and grows along a log curve
 * for 2 seconds while fading in the second half. It then decrements the screen manager's bomb
 * count and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_Effect_Explosion_3 : MonoBehaviour
{
	private UISprite pSprite;

	public InGame_Effect_Explosion_3()
	{
	}

	private void Awake()
	{
		base.StartCoroutine(this.AnimationUpdate());
	}

	private IEnumerator AnimationUpdate()
	{
		if (this.pSprite == null)
		{
			while (base.transform.parent == null)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			UIAtlas pAtlas = null;
			while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "InGame_Effect01", out pAtlas))
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(base.transform.parent, out pIngame_Manager);
			this.pSprite = base.transform.Find("Sprite").GetComponent<UISprite>();
			this.pSprite.atlas = pAtlas;
			// Replaces the last character with 1 to 5 (integer Random.Range, upper bound
			// exclusive).
			this.pSprite.spriteName = this.pSprite.spriteName.Substring(0, this.pSprite.spriteName.Length - 1) + UnityEngine.Random.Range(1, 6).ToString();
			this.pSprite.MakePixelPerfect();
			this.pSprite.alpha = 0f;
			// Scales the child sprite, while the loop scales this root; the two multiply.
			this.pSprite.transform.localScale *= UnityEngine.Random.Range(0.6f, 1f);
			float fDt = 0f;
			float fCount = 1024f;
			bool bIsPlaySound = false;
			while (fDt < 2f)
			{
				// log2(512 * t) / 10 reaches 1.0 at t = 2; at t = 1 it is 0.9.
				float fDCount = fCount * (fDt * 0.5f);
				float fLog = (fDCount > 0f ? Mathf.Log(fDCount, 2f) : 0f);
				if (!bIsPlaySound)
				{
					bIsPlaySound = true;
					GameManager.Instance.m_pSoundManager.Play("Effect_Bship_Mhit");
				}
				base.transform.localScale = Vector3.one * fLog / 10f;
				if (fDt < 1f)
				{
					this.pSprite.alpha = 0.8f;
				}
				else
				{
					// sin(pi * t / 2) goes from 1 at t = 1 to 0 at t = 2, so alpha falls from 0.8
					// to 0.
					this.pSprite.alpha = 0.8f * Mathf.Sin(3.14159274f * fDt * 0.5f);
				}
				yield return new WaitForEndOfFrame();
				fDt += Time.deltaTime;
			}
			base.transform.localScale = Vector3.one;
			this.pSprite.alpha = 0f;
			// The bomb count drops only after the full two-second animation.
			Ingame_ScreenManager.SubBombCount();
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
