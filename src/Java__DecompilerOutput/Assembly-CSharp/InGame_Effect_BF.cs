/*
 * Fills the battlefield with random explosions. On the first show it builds a pool of ten
 * FrameAnimation objects under the child Base, each paired with a BF_Controller holding its play
 * flag and next start time. While shown, a per-frame coroutine starts each idle animation at a
 * random position once its start time passes. When a playing one reports it is no longer showing,
 * it is rearmed with a 0 to 0.5 second delay. HideBattleField only clears the flag, and the loop
 * exits at its next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGame_Effect_BF : MonoBehaviour
{
	private Transform m_pTransform_Base;

	private GameObject m_pGameObject_Effect;

	private Dictionary<FrameAnimation, InGame_Effect_BF.BF_Controller> m_mapAnimation = new Dictionary<FrameAnimation, InGame_Effect_BF.BF_Controller>();

	private bool m_bIsInit;

	private bool m_bIsShow;

	public InGame_Effect_BF()
	{
	}

	private void Initialize()
	{
		// The pool is built once; later calls return here.
		if (this.m_bIsInit)
		{
			return;
		}
		this.m_bIsInit = true;
		this.m_pTransform_Base = base.transform.Find("Base");
		this.m_pGameObject_Effect = Resources.Load("Prefeb/Public/FrameAnimation") as GameObject;
		for (int i = 0; i < 10; i++)
		{
			GameObject gameObject = Instantiate(this.m_pGameObject_Effect) as GameObject;
			gameObject.transform.parent = this.m_pTransform_Base;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			FrameAnimation component = gameObject.GetComponent<FrameAnimation>();
			InGame_Effect_BF.BF_Controller bFController = new InGame_Effect_BF.BF_Controller();
			this.m_mapAnimation.Add(component, bFController);
		}
	}

	public void HideBattleField()
	{
		this.m_bIsShow = false;
	}

	public void ShowBattleField()
	{
		this.Initialize();
		this.m_bIsShow = true;
		foreach (KeyValuePair<FrameAnimation, InGame_Effect_BF.BF_Controller> mAnimation in this.m_mapAnimation)
		{
			mAnimation.Value.m_bIsPlay = false;
			// Random.Range(0, 6) gives 0 to 5, so starts are staggered by 0 to 0.5 seconds.
			mAnimation.Value.m_fStartTime = Time.time + UnityEngine.Random.Range(0, 6) * 0.1f;
		}
		base.StartCoroutine(this._UpdateBattleField());
	}

	private IEnumerator _UpdateBattleField()
	{
		while (this.m_bIsShow)
		{
			foreach (KeyValuePair<FrameAnimation, InGame_Effect_BF.BF_Controller> pData in this.m_mapAnimation)
			{
				if (pData.Value.m_bIsPlay)
				{
					if (!pData.Key.GetIsShow())
					{
						pData.Value.m_bIsPlay = false;
						pData.Value.m_fStartTime = Time.time + UnityEngine.Random.Range(0, 6) * 0.1f;
					}
				}
				else if (pData.Value.m_fStartTime <= Time.time)
				{
					pData.Value.m_bIsPlay = true;
					// x is -450 to 269 and y is -260 to 259; z -15 places it in front.
					pData.Key.transform.localPosition = new Vector3(UnityEngine.Random.Range(-450, 270), UnityEngine.Random.Range(-260, 260), -15f);
					string strFormat = "effect_explosion_a0{0}";
					// iNum is 2, 3 or 4, giving effect_explosion_a02 to a04.
					int iNum = UnityEngine.Random.Range(2, 5);
					string strSpriteName = string.Format(strFormat, iNum);
					// Play time is 0.3 to 0.7 seconds.
					float fPlayTime = 0.3f + UnityEngine.Random.Range(0, 5) * 0.1f;
					pData.Key.PlayAnimation_SingleFrame("ingame_images", "InGame_Effect01", strSpriteName, 0.5f, fPlayTime, true, true);
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Per-animation state. m_bIsPlay is whether it is running, and m_fStartTime is the Time.time
	/// after which an idle one may start.
	/// </summary>
	public class BF_Controller
	{
		public bool m_bIsPlay;

		public float m_fStartTime;

		public BF_Controller()
		{
		}
	}
}
