/*
 * Draws one portrait in the operator row and forwards its input to Operator_Select, which sits
 * three parents above it. Initialize caches four child sprites once and starts LoadResource. That
 * coroutine polls the asset bundle manager until two atlases can be fetched, then assigns them.
 * Clicks and presses are re-sent up the hierarchy as messages, with this portrait's operator
 * index.
 */
using UnityEngine;
using System.Collections;

public class Operator_Portrait : MonoBehaviour 
{
	/// <summary>
	/// Set by Set and sent with every forwarded click, press or release.
	/// </summary>
	public int		m_iIndex;
	private UISprite	m_pSprite_Gem;
	private UISprite	m_pSprite_Operator;
	private UISprite 	m_pSprite_Operator_Back;
	private UISprite	m_pSprite_Operator_Selected;
	
	private bool m_bIsInit;
	
	/// <summary>
	/// Set only after both atlases are assigned; OnDestroy clears the atlases only when this is
	/// true.
	/// </summary>
	private bool m_bResourceLoadComplete;
    private bool m_bDestroying;

    /// <summary>
    /// Retries every 0.01 seconds with no timeout; the portrait atlas goes to three sprites first,
    /// then the lobby atlas goes to the gem.
    /// </summary>
    IEnumerator LoadResource()
    {
        UIAtlas pAtlas;
        while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_operator", "Operator_Portrait", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        this.m_pSprite_Operator.atlas = pAtlas;
        this.m_pSprite_Operator_Back.atlas = pAtlas;
        this.m_pSprite_Operator_Selected.atlas = pAtlas;

        while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        this.m_pSprite_Gem.atlas = pAtlas;

        this.m_bResourceLoadComplete = true;

        yield break;
    }

    void OnDestroy()
    {
        // Does nothing if loading never finished or clearing already ran.
        if(this.m_bDestroying || !this.m_bResourceLoadComplete)
            return;
        this.m_bDestroying = true;
        m_pSprite_Gem.atlas = null;
        m_pSprite_Operator.atlas = null;
        m_pSprite_Operator_Back.atlas = null;
        m_pSprite_Operator_Selected.atlas = null;
        this.m_bResourceLoadComplete = false;
    }

    private void Initialize()
	{
		// Makes repeated Set calls cheap and keeps LoadResource from being started more than once.
		if(true == m_bIsInit)
		{
			return;
		}
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_pSprite_Gem					= transform.Find("Sprite_Gem").GetComponent<UISprite>();
		
		m_pSprite_Operator				= transform.Find("Sprite_Operator").GetComponent<UISprite>();
		
		m_pSprite_Operator_Back			= transform.Find("Sprite_Operator_Back").GetComponent<UISprite>();
		
		m_pSprite_Operator_Selected		= transform.Find("Sprite_Operator_Selected").GetComponent<UISprite>();

		StartCoroutine(LoadResource());
		
		m_bIsInit = true;
	}
	
	public void Set(int iIndex)
	{
		Initialize();
		
		m_iIndex						= iIndex;
		
		_TOperator tOperator = Info_Operator_Manager.GetOperatorData(m_iIndex);
		
		// The sprite name is set at once; LoadResource later puts its own atlas on this sprite,
		// replacing any atlas assigned before.
		m_pSprite_Operator.spriteName = tOperator.m_strSprite_Select;
	}
	
	void OnClick()
	{
		// In Operator_Select's hierarchy the third parent is the Operator_Select object, which
		// receives these messages.
		if(null != transform.parent.parent.parent)
		{
			transform.parent.parent.parent.SendMessage("OnClick", m_iIndex);
		}
	}
	
	void OnPress(bool isPressed) 
	{ 
		if(null == transform.parent.parent.parent)
		{
			return;
		}
		
		if(true == isPressed)
		{
			transform.parent.parent.parent.SendMessage("OnPress", m_iIndex);
		}
		else
		{
			transform.parent.parent.parent.SendMessage("OnRelease", m_iIndex);
		}
	}
}
