/*
 * A short eject flash for the ship missile. It waits for a parent and for the InGame_Effect01
 * atlas from the ingame_images bundle. For 0.3 seconds it slides left at 300 units per second and
 * widens along a log curve. In the second half it fades and squashes vertically by a sine, then
 * destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_Effect_Eject_Ship_Missile : MonoBehaviour
{
	private UISprite pSprite;

	public InGame_Effect_Eject_Ship_Missile()
	{
	}

	private void Awake()
	{
		base.StartCoroutine(this.AnimationUpdate());
	}

	private IEnumerator AnimationUpdate()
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
		// The animation only runs when the sprite has not already been set up.
		if (this.pSprite == null)
		{
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(base.transform.parent, out pIngame_Manager);
			this.pSprite = base.transform.Find("Sprite").GetComponent<UISprite>();
			this.pSprite.atlas = pAtlas;
			this.pSprite.alpha = 1f;
			base.transform.localScale = Vector3.one * 0.1f;
			float fDt = 0f;
			float fCount = 1024f;
			float fEndTime = 0.3f;
			while (fDt < fEndTime)
			{
				float fDCount = fCount * (fDt / fEndTime);
				// log2(1024 * t / 0.3) runs from 0 to 10, so the scale fLog / 10 * 2.5 reaches
				// 2.5. Halfway, log2(512) = 9 gives 2.25.
				float fLog = (fDCount > 0f ? Mathf.Log(fDCount, 2f) : 0f);
				Vector3 vTemp = base.transform.localPosition;
				vTemp.x -= 300f * Time.deltaTime;
				base.transform.localPosition = vTemp;
				if (fDt < fEndTime * 0.5f)
				{
					this.pSprite.alpha = 1f;
					base.transform.localScale = Vector3.one * fLog / 10f * 2.5f;
				}
				else
				{
					// sin(pi * t / 0.3) falls from 1 at the halfway point to 0 at the end; it
					// drives both alpha and the y scale.
					this.pSprite.alpha = 1f * Mathf.Sin(3.14159274f * fDt / fEndTime);
					Vector3 vTempScale = base.transform.localScale;
					vTempScale.x = fLog / 10f * 2.5f;
					vTempScale.y = 1f * Mathf.Sin(3.14159274f * fDt / fEndTime);
					base.transform.localScale = vTempScale;
				}
				yield return new WaitForEndOfFrame();
				fDt += Time.deltaTime;
			}
			this.pSprite.alpha = 0f;
			base.transform.localScale = Vector3.one;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
