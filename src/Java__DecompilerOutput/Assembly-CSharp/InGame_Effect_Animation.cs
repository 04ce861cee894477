/*
 * Plays a one-shot flip-book once the object has a parent. It takes the sprite name minus its last
 * character as a base and shows base1, base2 and so on from the preloaded InGame_Effect02 atlas,
 * 0.06 seconds each. It stops at the first missing frame or after frame 19, then destroys the
 * object.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_Effect_Animation : MonoBehaviour
{
	private UISprite pSprite;

	public InGame_Effect_Animation()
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
			Ingame_Manager pIngame_Manager = null;
			RUtil.GetIngameManager(base.transform.parent, out pIngame_Manager);
			this.pSprite = base.transform.Find("Sprite").GetComponent<UISprite>();
			this.pSprite.atlas = pIngame_Manager.GetPreLoadAtlas("InGame_Effect02");
			// E.g. a starting name of boom1 gives the base boom.
			string strSpriteName = this.pSprite.spriteName.Substring(0, this.pSprite.spriteName.Length - 1);
			for (int i = 1; i < 20; i++)
			{
				if (this.pSprite.atlas.GetSprite(strSpriteName + i.ToString()) == null)
				{
					break;
				}
				this.pSprite.spriteName = strSpriteName + i.ToString();
				this.pSprite.MakePixelPerfect();
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.06f));
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
