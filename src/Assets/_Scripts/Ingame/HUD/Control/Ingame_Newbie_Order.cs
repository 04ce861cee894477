/*
 * Runs a newbie hint: an arrow that moves repeatedly and a pulsing button, shown until the hint is
 * stopped. Stopping opens a popup, and a later click on Sprite_Button scales the popup shut and
 * destroys the whole object. Initialize finds the child UI by fixed names, sets localized popup
 * text and starts an atlas load that raises m_bInit only when it is done; the play coroutine waits
 * on that flag. Stopping clears m_bPlay, both animation loops then raise their stop flags, and
 * _DestroyObject waits for both before hiding the arrow and the button.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Newbie_Order : OnClick_Parent
{
	bool						m_bInit;
	bool						m_bPlay;
	bool						m_bArrowStop;
	bool						m_bButtonStop;

	Transform					m_pTransform_Base;
	Transform					m_pTransform_Arrow_Base;
	Transform					m_pTransform_Button_Base;
	Transform					m_pTransform_Popup_Base;

	UISprite					m_pSprite_Arrow;
	UISprite					m_pSprite_Button;

	UIPanel						m_pPanel;
	UILabel						m_pLabel_Title;
	UILabel						m_pLabel_Context;
	bool						m_bCantClick;

	void Initialize()
	{
		// m_bInit is set only when _LoadResource finishes, so a second call before the atlas is
		// ready repeats this setup and starts another load.
		if (m_bInit)
			return;

		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

		m_pTransform_Base			= this.transform.Find("Base");
		m_pTransform_Arrow_Base		= m_pTransform_Base.Find("Arrow_Base");
		m_pTransform_Button_Base	= m_pTransform_Base.Find("Button_Base");

		m_pSprite_Arrow				= m_pTransform_Arrow_Base.Find("Sprite_Arrow").GetComponent<UISprite>();
		m_pSprite_Button			= m_pTransform_Button_Base.Find("Sprite_Button").GetComponent<UISprite>();

		m_pPanel					= m_pTransform_Base.Find("Panel").GetComponent<UIPanel>();
		m_pTransform_Popup_Base		= m_pPanel.transform.Find("Popup_Base");
		m_pLabel_Title				= m_pTransform_Popup_Base.Find("Label_Title").GetComponent<UILabel>();
		m_pLabel_Context			= m_pTransform_Popup_Base.Find("Label_Context").GetComponent<UILabel>();

		m_pLabel_Title.text			= StringManager.GetGameString((int)SGS.order_popup_1);
		m_pLabel_Context.text		= StringManager.GetGameString((int)SGS.order_popup_2);
		
		StartCoroutine(_LoadResource());

	}
	IEnumerator _LoadResource()
	{
		UIAtlas pAtlas = null;

		// Polls the asset-bundle manager every frame until the atlas is available. Only then is
		// the component marked ready.
		while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images",	"InGame_Image01", out pAtlas))
		{
			yield return new WaitForEndOfFrame();
		}
		m_pSprite_Button.atlas = pAtlas;

		m_bInit = true;
	}
	public void PlayNewbieOrderButton()
	{
		Initialize();
		StartCoroutine(_PlayNewbieOrderButton());
	}
	public void StopNewbieOrderButton()
	{
		// Clearing m_bPlay ends both animation loops at their next check. The popup opens at once,
		// while the hiding waits for both loops to finish.
		m_bPlay = false;
		StartCoroutine(_DestroyObject());
		StartCoroutine(_OpenPopup(true));
	}
	IEnumerator _DestroyObject()
	{
		// Waits until both loops have exited, so neither is still writing to the arrow or button
		// when they are deactivated.
		while (!(m_bArrowStop && m_bButtonStop))
		{
			yield return new WaitForEndOfFrame();
		}
		m_pTransform_Arrow_Base.gameObject.SetActive(false);
		m_pTransform_Button_Base.gameObject.SetActive(false);
	}
	IEnumerator _PlayNewbieOrderButton()
	{
		// PlayNewbieOrderButton can run before the atlas load ends, so playback holds here until
		// it does.
		while (!m_bInit)
		{
			yield return new WaitForEndOfFrame();
		}

		m_bPlay = true;
		StartCoroutine(_ArrowMove());
		StartCoroutine(_ButtonAnimation());
	}
	IEnumerator _ArrowMove()
	{
		AnimationController pCont = new AnimationController();
		while(m_bPlay)
		{
			// Each pass starts a 0.5 s eased move of the arrow from the origin to (-40, 40). It
			// then yields frames until the controller reports position progress of 1 or playback
			// stops.
			StartCoroutine(RUtil._Animation_Position(pCont, m_pSprite_Arrow.transform, 0.5f,
													new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-40.0f, 40.0f, 0.0f), E_ANIMATION_STYLE.CIRCULAR_EASE_OUT));
			while (pCont.m_fProgress_Pos < 1.0f && m_bPlay)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		m_bArrowStop = true;
	}
	IEnumerator _ButtonAnimation()
	{
		AnimationController pCont = new AnimationController();
		while (m_bPlay)
		{
			// Scale and alpha share one controller, and only the scale progress decides when the
			// next pulse starts.
			StartCoroutine(RUtil._Animation_Scale(pCont, m_pSprite_Button.transform, 1.0f, 1.0f, 1.1f, E_ANIMATION_STYLE.NORMAL));
			StartCoroutine(RUtil._Animation_Alpha(pCont, m_pSprite_Button, 1.0f, 0.0f, 0.3f, E_ANIMATION_STYLE.SIN));
			while (pCont.m_fProgress_Scale < 1.0f && m_bPlay)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		m_bButtonStop = true;
	}
	IEnumerator _OpenPopup(bool bOpen)
	{
		float fScaleTo = 0.0f;
		// Opening starts the popup from zero scale and activates its panel. Closing leaves
		// fScaleTo at 0 and shrinks the popup from its current scale.
		if(bOpen)
		{
			m_pTransform_Popup_Base.localScale = Vector3.zero;
			m_pPanel.transform.gameObject.SetActive(true);
			fScaleTo = 1.0f;
		}

		AnimationController pCont = new AnimationController();
		yield return StartCoroutine(RUtil._Animation_Scale(pCont, m_pTransform_Popup_Base, 0.3f, m_pTransform_Popup_Base.localScale.x, fScaleTo, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT));

		// Only the closing run removes the object, after the shrink animation completes.
		if(!bOpen)
			DestroyImmediate(this.gameObject);
	}
	public override void OnChildClick(string ObjectName)
	{
		// Blocks repeated clicks so the closing popup and the destroy run only once.
		if (m_bCantClick)
			return;

		if(ObjectName == "Sprite_Button")
		{
			m_bCantClick = true;
			StartCoroutine(_OpenPopup(false));
		}
	}
}
