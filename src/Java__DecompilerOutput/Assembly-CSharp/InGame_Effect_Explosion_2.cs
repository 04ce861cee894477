/*
 * An explosion sprite with two playback styles. Awake hides the sprite. AnimationSprite and
 * AnimationSprite2 find the in-game manager lazily and set the atlas and sprite. They store half
 * the requested scale and the speed, then start a coroutine that destroys the object when it ends.
 * The first style steps alpha and scale every 0.03 seconds. The second hands alpha and scale to
 * RUtil helpers that share one AnimationController.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGame_Effect_Explosion_2 : MonoBehaviour
{
	/// <summary>
	/// Set on first use from the parent chain, so the object must already be parented when
	/// AnimationSprite or AnimationSprite2 is called.
	/// </summary>
	private Ingame_Manager pIngame_Manager;

	private UISprite m_pSprtie;

	private float m_fSpeed = 0.2f;

	private float m_fScale = 0.25f;

	private bool m_bIsInit;

	public InGame_Effect_Explosion_2()
	{
	}

	private void Initialize()
	{
		if (this.m_bIsInit)
		{
			return;
		}
		RUtil.GetIngameManager(base.transform.parent, out this.pIngame_Manager);
		this.m_bIsInit = true;
	}

	private void Awake()
	{
		this.m_pSprtie = base.transform.Find("Sprite").GetComponent<UISprite>();
		this.m_pSprtie.alpha = 0f;
	}

	public void AnimationSprite(string strAtlas, string strEffectName, float fScale = 1f, float fSpeed = 0.2f)
	{
		this.Initialize();
		this.m_pSprtie.atlas = this.pIngame_Manager.GetPreLoadAtlas(strAtlas);
		this.m_pSprtie.spriteName = strEffectName;
		this.m_pSprtie.MakePixelPerfect();
		this.m_fScale = fScale * 0.5f;
		this.m_fSpeed = fSpeed;
		base.StartCoroutine(this.AnimateExplosion());
	}

	public void AnimationSprite2(string strAtlas, string strEffectName, float fScale = 1f, float fSpeed = 0.2f)
	{
		this.Initialize();
		this.m_pSprtie.atlas = this.pIngame_Manager.GetPreLoadAtlas(strAtlas);
		this.m_pSprtie.spriteName = strEffectName;
		this.m_pSprtie.MakePixelPerfect();
		this.m_fScale = fScale * 0.5f;
		this.m_fSpeed = fSpeed;
		base.StartCoroutine(this.AnimateExplosion2());
	}

	private IEnumerator AnimateExplosion()
	{
		// With fScale 1 (m_fScale 0.5) and speed 0.2, five steps raise alpha to about 1 and scale
		// to about 1.0. The fade-out uses (2 - fPer) * 2 * m_fScale, so the scale keeps growing
		// toward about 2 as alpha falls.
		float fPer = 0.01f;
		while (fPer < 1f)
		{
			fPer += this.m_fSpeed;
			this.m_pSprtie.alpha = fPer;
			base.transform.localScale = Vector3.one * (this.m_fScale * fPer + this.m_fScale);
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		while (fPer > 0f)
		{
			fPer -= this.m_fSpeed;
			this.m_pSprtie.alpha = fPer;
			base.transform.localScale = Vector3.one * ((2f - fPer) * 2f * this.m_fScale);
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		this.m_pSprtie.alpha = 0f;
		yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator AnimateExplosion2()
	{
		AnimationController pController = new AnimationController();
		// The alpha animation runs alongside. Only the scale animation is awaited before the
		// object is destroyed.
		base.StartCoroutine(RUtil._Animation_Alpha(pController, this.m_pSprtie, this.m_fSpeed, 1f, 0f, E_ANIMATION_STYLE.CIRCULAR_EASE_IN));
		yield return base.StartCoroutine(RUtil._Animation_Scale(pController, base.transform, this.m_fSpeed, 0f, 2f, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT));
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
