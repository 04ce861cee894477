/*
 * Drives the lobby panel that shows the player's name, attribute icon, gems, gold, level,
 * experience and energy bars, portrait and achievement badge, all read from InfoMyChar. The first
 * public call that needs the widgets runs Initialize, which finds child widgets by name and starts
 * LoadResource; that coroutine polls the asset bundle manager until the atlases exist and then
 * raises the loaded flag. RefreshMyInfo lays out the name plate and fills the bars, and it can
 * restart the portrait coroutine. Holding either touch area opens a small info popup that grows,
 * follows the pointer horizontally, and shrinks away on release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_MyInfo : OnClick_Parent {
    /// <summary>
    /// Initialize sets this to z -1, and Show later sets its y to 0 or 220.
    /// </summary>
    Vector3 m_vPosTarget;
    /// <summary>
    /// Attribute icon's starting local position. RefreshMyInfo offsets the icon from this stored
    /// value, so repeated calls do not add up their shifts.
    /// </summary>
    Vector3 m_vAttributePos = Vector3.zero;

    UISprite m_Info_Attrib;
    UISprite m_Info_NameBack;
    UILabel m_Info_Name;
    UISprite m_Info_Exp;
    UISprite m_Info_Energy;
    UILabel m_Info_Gem;
    UILabel m_Info_Gold;
    UILabel m_Info_Level;
    UISprite m_Info_Char;
    UILabel m_Info_Exp_Time;
    UILabel m_Info_Exp_Left;
    Transform m_Info_Popup;
    UILabel m_Info_Popup_Level;
    UILabel m_Info_Popup_Exp;
    UILabel m_Info_Popup_ExpRemind;
    UISprite m_Info_Popup_BackGround;
    /// <summary>
    /// Starts as the popup's authored position, and its x seeds m_fMax. ShowMiniPopup rewrites x on
    /// every tick while a touch area is held.
    /// </summary>
    Vector3 m_vInfo_Popup_Pos;
    /// <summary>
    /// Name label's authored position, restored whenever the name is wider than 190.
    /// </summary>
    Vector3 m_vInfo_Name_Pos;

    Transform m_pTransform_AchieveCount_Base;	
    UILabel m_pLabel_AchieveCount;
    UISprite m_pSprite_AchieveCount;

    UISprite m_pChatting;
    /// <summary>
    /// Lobby_MyInfo_EnergyText sets this true while energy is below max and false otherwise.
    /// </summary>
    bool m_bIsStartTime = false;
    /// <summary>
    /// Horizontal limit for the popup: the magnitude of the popup's starting x, signed by which
    /// touch area is held.
    /// </summary>
    float m_fMax = 0.0f;

    UISprite m_Sprite_Back1;
    UISprite m_Sprite_Back2;

    UISprite m_pSprite_CharEffect;

    /// <summary>
    /// Set at the end of Initialize; every public entry point checks it, so the widget lookup runs
    /// only once.
    /// </summary>
    bool m_bInitialize = false;

    bool m_bOnetimeLoop = true;

    /// <summary>
    /// Raised only after both atlas groups are assigned. OnDestroy leaves the sprites alone while
    /// this is false.
    /// </summary>
    bool m_bResourceLoadComplete = false;
    public bool IsResourceLoad() { return m_bResourceLoadComplete; }

    /// <summary>
    /// Polls GetAtlas every 0.01 s until each atlas is available. The first atlas name depends on
    /// whether the "Langauge" preference (key spelled as stored) equals 2; the second name is the
    /// same in both cases.
    /// </summary>
    IEnumerator LoadResource() {
  		UIAtlas pAtlas;

        if(PlayerPrefs.GetInt("Langauge") == 2) {			
            while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_01_j", out pAtlas)) {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }			
		}
		else {
            while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_01", out pAtlas)) {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
		}

		// The first atlas is shared by the exp bar, energy bar, chat button and both backgrounds.
		m_Info_Exp.atlas = pAtlas;
		m_Info_Energy.atlas = pAtlas;
		m_pChatting.atlas = pAtlas;
		m_Sprite_Back1.atlas = pAtlas;
		m_Sprite_Back2.atlas = pAtlas;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_02", out pAtlas)) {		
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));				
		}
		
		m_Info_Attrib.atlas = pAtlas;			
		m_Info_NameBack.atlas = pAtlas;
		m_pSprite_AchieveCount.atlas = pAtlas;

		m_bResourceLoadComplete = true;
    }

	#region Function - Common

	/// <summary>
	/// Detaches atlases from the panel's sprites, including the portrait. It does nothing if it has
	/// already run or if loading never finished.
	/// </summary>
	void OnDestroy() {
		if( m_bDestroying || !m_bResourceLoadComplete)
    			return;

		m_bDestroying = true;

		m_Info_Exp.atlas = null;
		m_Info_Energy.atlas = null;
		m_pChatting.atlas = null;
		m_Sprite_Back1.atlas = null;
		m_Sprite_Back2.atlas = null;
		m_Info_NameBack.atlas = null;
		m_Info_Attrib.atlas = null;	
		m_Info_Char.atlas = null;
		m_pSprite_AchieveCount.atlas = null;

		m_bResourceLoadComplete = false;						
	}

	public bool GetIsTimeStart() {
		return m_bIsStartTime;
	}

	public void SetIsTimeStart(bool bIsTimeStart) {
		m_bIsStartTime = bIsTimeStart;
	}

	void Initialize() {
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);		

		m_vPosTarget = Vector3.zero;
		m_vPosTarget.z = -1.0f;

		// Children are found by exact name. If Transform.Find returns null, the GetComponent call
		// that follows throws.
		m_Info_Attrib = transform.Find("Img_Attribute").GetComponent<UISprite>();

		m_vAttributePos = m_Info_Attrib.transform.localPosition;

		m_Info_NameBack = transform.Find("Img_NameBack").GetComponent<UISprite>();
		m_Info_Name = transform.Find("Text_Nickname").GetComponent<UILabel>();

		m_vInfo_Name_Pos = m_Info_Name.transform.localPosition;

		m_Info_Exp = transform.Find("Bar_Exp").GetComponent<UISprite>();
		m_Info_Energy = transform.Find("Bar_Energy").GetComponent<UISprite>();				
		m_Info_Gem = transform.Find("Text_Gem").GetComponent<UILabel>();
		m_Info_Gold = transform.Find("Text_Gold").GetComponent<UILabel>();
		m_Info_Level = transform.Find("Text_Level").GetComponent<UILabel>();		

		m_Info_Char = transform.Find("Img_Char").GetComponent<UISprite>();		

		m_Info_Exp_Left = transform.Find("Text_Energy").GetComponent<UILabel>();
		m_Info_Exp_Time = transform.Find("Text_Energy_Time").GetComponent<UILabel>();

		m_Info_Popup = transform.Find("SmallInfoPopup");

		m_vInfo_Popup_Pos = m_Info_Popup.localPosition;

		m_Info_Popup_Level = m_Info_Popup.Find("Label_Level").GetComponent<UILabel>();
		m_Info_Popup_Exp = m_Info_Popup.Find("Label_Exp").GetComponent<UILabel>();
		m_Info_Popup_ExpRemind = m_Info_Popup.Find("Label_ExpRemind").GetComponent<UILabel>();
		m_Info_Popup_BackGround = m_Info_Popup.Find("BackGround").GetComponent<UISprite>();

		m_pChatting = transform.Find("Chatting_Open_Button").GetComponent<UISprite>();


		m_Sprite_Back1 = transform.Find("Img_BackGround1").GetComponent<UISprite>();
		m_Sprite_Back2 = transform.Find("Img_BackGround2").GetComponent<UISprite>();

		m_pSprite_CharEffect = transform.Find("Img_CharEffect").GetComponent<UISprite>();
		
		m_pTransform_AchieveCount_Base = transform.Find("AchieveCount_Base");
		m_pLabel_AchieveCount = m_pTransform_AchieveCount_Base.Find("Label_AchieveCount").GetComponent<UILabel>();
		m_pSprite_AchieveCount = m_pTransform_AchieveCount_Base.Find("Sprite_AchieveCount").GetComponent<UISprite>();

		m_fMax = m_vInfo_Popup_Pos.x;

		// m_bInitialize becomes true right after this, before the atlases arrive, so callers can
		// update text and fills while sprites still lack atlases.
		StartCoroutine (LoadResource ());

		m_bInitialize = true;
	}

    /// <summary>
    /// fDeltaTime keeps growing. Gems refresh on every frame whose whole-second count is even, e.g.
    /// at 2.4 s ((int)2 % 2 == 0) but not at 3.1 s.
    /// </summary>
    void Update() {
        fDeltaTime += Time.deltaTime;

        if((int)fDeltaTime % 2 == 0) {			
            RefreshGem();
        }
    }

    bool m_bDestroying = false;
    float fDeltaTime = 0.0f;
    /// <summary>
    /// The "#,#" format gives an empty string for zero, hence the explicit "0". For example,
    /// 1234567 becomes "1,234,567" with the current culture's group separator.
    /// </summary>
    void RefreshGem() {
        if(InfoMyChar.Info_iGem == 0) {
            m_Info_Gem.text = "0";
        }
        else {
            m_Info_Gem.text = string.Format("{0:#,#}", InfoMyChar.Info_iGem);
        }

        if(InfoMyChar.Info_iGold == 0) {
            m_Info_Gold.text = "0";
        }
        else {
            m_Info_Gold.text = string.Format("{0:#,#}", InfoMyChar.Info_iGold);
        }
    }

    /// <summary>
    /// The badge is shown only for positive counts; zero or negative hides it.
    /// </summary>
    public void SetAchieveCount( int iCount)
    {
        if( iCount > 0) {
			m_pLabel_AchieveCount.text = iCount.ToString();
			m_pTransform_AchieveCount_Base.gameObject.SetActive(true);
		}
		else {
			m_pTransform_AchieveCount_Base.gameObject.SetActive(false);
		}
    }

	/// <summary>
	/// iEx is how far the name's pixel width exceeds 190. A narrower name is left-pivoted at x -150
	/// with iEx 0. A wider one is right-pivoted at its stored position, the back plate widens to
	/// 270 + iEx, and the attribute icon moves iEx to the left. For example, width 250 gives iEx
	/// 60, a 330-wide plate and the icon 60 units further left.
	/// </summary>
	public void RefreshMyInfo(bool bCaptine = true) {
		if( !m_bInitialize)		Initialize();
	
		m_Info_Name.text = InfoMyChar.Info_Name;
		m_Info_Name.MakePixelPerfect();

		int iWidth = m_Info_Name.width;
		float iEx = iWidth - 190;

		if( iEx < 0)	{
			iEx = 0;
			m_Info_Name.pivot = UIWidget.Pivot.Left;

			Vector3 vPos = m_Info_Name.transform.localPosition;
			vPos.x = -150;
			m_Info_Name.transform.localPosition = vPos;
		}
		else {		
			m_Info_Name.pivot = UIWidget.Pivot.Right;
			m_Info_Name.transform.localPosition = m_vInfo_Name_Pos;
		}

		Vector3 vTest = m_Info_NameBack.transform.localScale;
		m_Info_NameBack.width = (int)(270 + iEx);

		Vector3 vTemp = m_vAttributePos;
		vTemp.x -= iEx;
		m_Info_Attrib.transform.localPosition = vTemp;

		// Only types 1, 5 and 9 change the icon; any other value keeps the previous sprite.
		switch(InfoMyChar.Info_Type) {
		case 1:
			m_Info_Attrib.spriteName = "icon_skill_01";
			break;
		case 5:
			m_Info_Attrib.spriteName = "icon_skill_03";
			break;
		case 9:
			m_Info_Attrib.spriteName = "icon_skill_02";
			break;
		}

		RefreshGem();

		m_Info_Exp_Left.text = string.Format("{0} / {1}", InfoMyChar.Info_iEnergy, InfoMyChar.Info_iMaxEnergy);

		// Experience ratio, capped at a full bar.
		float fPer = (float)InfoMyChar.GetEXP() / (float)InfoMyChar.GetRankUpEXP();
		if( fPer > 1.0f)	fPer = 1.0f;

		m_Info_Exp.fillAmount = fPer;

		// Energy is capped at max before dividing, e.g. 45 of 30 becomes 30/30 = 1.
		int iDiff = InfoMyChar.Info_iEnergy;
		if( iDiff > InfoMyChar.Info_iMaxEnergy)
			iDiff = InfoMyChar.Info_iMaxEnergy;
	
		fPer = (float)iDiff / (float)InfoMyChar.Info_iMaxEnergy;
		if( fPer > 1.0f)	fPer = 1.0f;

		m_Info_Energy.fillAmount = fPer;		
		m_Info_Level.text = InfoMyChar.Info_iLevel.ToString();		

		// Pass false to update the numbers without reloading the portrait atlas.
		if( bCaptine )	RefreshPortrait();		
	}

	bool m_bIsIconLoaded = false;
	public void RefreshPortrait() {
		if( !m_bInitialize)		Initialize();

		if(m_Info_Char != null) {
			StartCoroutine(_RefreshPortrait());
		}
	}

	/// <summary>
	/// Looks up the operator data for the selected captain and polls the "lobby_operator" bundle
	/// every 0.01 s for that operator's icon atlas. Once it is found, the portrait gets the atlas
	/// and sprite name and is resized to its native size.
	/// </summary>
	IEnumerator _RefreshPortrait() {
		m_bIsIconLoaded = true;

		_TOperator tOperator = Info_Operator_Manager.GetOperatorData( InfoMyChar.GetSelectCaptine());

		UIAtlas pAtlas;		
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_operator", tOperator.m_strAtlas_Icon, out pAtlas)) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

		m_Info_Char.atlas = pAtlas;
		m_Info_Char.spriteName = tOperator.m_strSprite_Icon;
		m_Info_Char.MakePixelPerfect();				
	}

	/// <summary>
	/// Shows InfoMyChar.Info_iGold using the same zero rule as RefreshGem.
	/// </summary>
	public void SetGold(int iValue) {
		if( !m_bInitialize)		Initialize();

		if(InfoMyChar.Info_iGold == 0) {
			m_Info_Gold.text = "0";
		}
		else {
			m_Info_Gold.text = string.Format("{0:#,#}", InfoMyChar.Info_iGold);
		}
	}

	/// <summary>
	/// Shows InfoMyChar.Info_iGem using the same zero rule as RefreshGem.
	/// </summary>
	public void SetGem(int iValue) {
		if( !m_bInitialize)		Initialize();

		if(InfoMyChar.Info_iGem == 0) {
			m_Info_Gem.text = "0";
		}
		else {
			m_Info_Gem.text = string.Format("{0:#,#}", InfoMyChar.Info_iGem);
		}
	}

	public void Show(bool bShow) {
        if (bShow) {
            m_vPosTarget.y = 0.0f;
        } 
        else {
            m_vPosTarget.y = 220.0f;
        }
    }


    /// <summary>
    /// Enables or disables clicks on the portrait and the chat button through their colliders.
    /// </summary>
    public void ActiveButton(bool bActive) {
		if( !m_bInitialize)		Initialize();

        m_Info_Char.collider.enabled = bActive;
		m_pChatting.collider.enabled = bActive;
    }


	/// <summary>
	/// Clears the effect flag before starting a new run, so the new coroutine's initial wait exits
	/// at once.
	/// </summary>
	public void AchieveEffect()	{
		m_bAchieveEffect = false;
		StartCoroutine( _AchieveEffect());
	}

	bool m_bAchieveEffect = false;
	/// <summary>
	/// Plays two fades on the character effect sprite: effect_hx01 from alpha 1 to 0 over 0.2, then
	/// effect_hx02 over 0.6. Each wait ends when the fade reports done or when the flag is cleared.
	/// At the end the sprite is left fully transparent.
	/// </summary>
	IEnumerator _AchieveEffect()	{
		while( m_bAchieveEffect)	{
			yield return new WaitForEndOfFrame();
		}
		
		m_bAchieveEffect = true;

		AnimationController pCont = new AnimationController();

		m_pSprite_CharEffect.spriteName = "effect_hx01";
		m_pSprite_CharEffect.MakePixelPerfect();

		StartCoroutine( RUtil._Animation_Alpha( pCont, m_pSprite_CharEffect, 0.2f, 1, 0, E_ANIMATION_STYLE.CIRCULAR_EASE_IN));

		while(!pCont.m_bDoneAnimation_Alpha && m_bAchieveEffect)	yield return new WaitForEndOfFrame();

		// Clears the controller's done state so the second fade can be awaited with the same
		// controller.
		pCont.Reset();

		m_pSprite_CharEffect.spriteName = "effect_hx02";
		m_pSprite_CharEffect.MakePixelPerfect();

		StartCoroutine( RUtil._Animation_Alpha( pCont, m_pSprite_CharEffect, 0.6f, 1, 0, E_ANIMATION_STYLE.CIRCULAR_EASE_IN));

		while(!pCont.m_bDoneAnimation_Alpha && m_bAchieveEffect)	yield return new WaitForEndOfFrame();

		pCont.Reset();

		m_pSprite_CharEffect.alpha = 0;
	}

    /// <summary>
    /// The chat button opens the chat window through the scene object named LobbyManager. The
    /// portrait plays a click sound and queues the achievement lobby.
    /// </summary>
    public override void OnChildClick(string ObjectName) {
		if( !m_bInitialize)		Initialize();
        
        if (ObjectName == "Chatting_Open_Button") {
            UI_LobbyManager uLM = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();
            uLM.ShowChattingWnd();           
        }

		if( ObjectName == "Img_Char") {		
            GameManager.Instance.m_pSoundManager.PlayButtonClick();            
			UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_Achievement);
		}
    }

    /// <summary>
    /// Both touch areas store the press state and start the popup on press; releasing ends the
    /// popup loops through m_bIsPressed. TouchArea1 makes m_fMax positive and TouchArea2 makes it
    /// negative, which sets the side the popup snaps to.
    /// </summary>
    public override void OnChildPress(string ObjectName, bool bPressed) {
		if( !m_bInitialize)		Initialize();

        if (ObjectName == "TouchArea1") {
            m_bIsPressed = bPressed;

            m_fMax = Mathf.Abs( m_fMax);
            m_fMax *= 1;

            if (m_bIsPressed) {
                StartCoroutine(ShowMiniPopup());
            }
        }
        else if (ObjectName == "TouchArea2") {
            m_bIsPressed = bPressed;

            m_fMax = Mathf.Abs(m_fMax);
            m_fMax *= -1;

            if (m_bIsPressed) {
                StartCoroutine(ShowMiniPopup());                
            }
        }
    }

    bool m_bIsPressed = false;
    /// <summary>
    /// Fills the labels from game strings 264-266; the remaining experience is the rank-up target
    /// minus current experience. Width starts at the exp label; if the level label is wider it is
    /// used and the remind label is not compared. For example, widths 100, 120 and 150 give 120, so
    /// the background is 144 (20% extra).
    /// </summary>
    IEnumerator ShowMiniPopup() {
        m_Info_Popup_Level.text = string.Format(StringManager.GetGameString(264), InfoMyChar.Info_iLevel);
        m_Info_Popup_Exp.text = string.Format(StringManager.GetGameString(265), InfoMyChar.GetTotalEXP());
        m_Info_Popup_ExpRemind.text = string.Format(StringManager.GetGameString(266), InfoMyChar.GetRankUpEXP() - InfoMyChar.GetEXP());

        m_Info_Popup_Level.MakePixelPerfect();
        m_Info_Popup_Exp.MakePixelPerfect();
        m_Info_Popup_ExpRemind.MakePixelPerfect();

        int iWidth = m_Info_Popup_Exp.width;

        if (iWidth < m_Info_Popup_Level.width)
            iWidth = m_Info_Popup_Level.width;
        else if (iWidth < m_Info_Popup_ExpRemind.width)
            iWidth = m_Info_Popup_ExpRemind.width;

        m_Info_Popup_BackGround.width = iWidth + (int)(iWidth * 0.2f);

        StartCoroutine(ZoomPopup());

        float fDir = 1.0f;
        // Each tick resets x to 0, so fDist is just the pointer x. A pointer within 300 of centre
        // puts the popup 300 to the opposite side, e.g. pointer at 100 puts it at -200. If that
        // passes abs(m_fMax), it snaps to the signed m_fMax. With the pointer 300 or more from
        // centre, the popup stays at 0.
        while (m_bIsPressed) {
            m_vInfo_Popup_Pos.x = 0.0f;            
            Vector3 vMouse = UI_LobbyManager.GetMousePositionToLocal();

            if (vMouse.x > 0) {
                fDir = -1.0f;
            }
            else {
                fDir = 1.0f;
            }

            float fDist = vMouse.x - m_vInfo_Popup_Pos.x;
            if( Mathf.Abs( fDist) < 300)	{
                m_vInfo_Popup_Pos.x = vMouse.x + (300f * fDir);
                if( Mathf.Abs(m_vInfo_Popup_Pos.x) > Mathf.Abs(m_fMax))
                    m_vInfo_Popup_Pos.x = m_fMax;                
            }

            m_Info_Popup.localPosition = m_vInfo_Popup_Pos;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        StartCoroutine(ZoomPopDown());
    }

    /// <summary>
    /// Activates the popup and grows its uniform scale from 0.01 by 0.1 each tick (0.01, 0.11 …
    /// 0.91, then capped at 1) until release.
    /// </summary>
    IEnumerator ZoomPopup() {
        m_Info_Popup.gameObject.SetActive(true);

        float fZoom = 0.01f;
        float fZoomValue = 0.1f;

        while (m_bIsPressed) {
            Vector3 vTempScale = Vector3.one;

            m_Info_Popup.localScale = vTempScale * fZoom;

            fZoom += fZoomValue;

            if (fZoom > 1.0f) {
                fZoom = 1.0f;
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    /// <summary>
    /// Shrinks from the current scale by multiplying it by a factor that starts at the current x
    /// scale and drops by a tenth of that each tick, stopping below 0.1. A new press stops the
    /// shrink, and the popup is then kept active.
    /// </summary>
    IEnumerator ZoomPopDown() {
        float fZoom = m_Info_Popup.localScale.x;
        float fZoomPer = m_Info_Popup.localScale.x;
        float fZoomValue = 0.1f;

        Vector3 vTempScale = m_Info_Popup.localScale;

        bool bIsRun = true;
        while (bIsRun && !m_bIsPressed) {            
            m_Info_Popup.localScale = vTempScale * fZoom;

            fZoom -= fZoomValue * fZoomPer;

            if (fZoom < 0.1f) {
                bIsRun = false;
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        bIsRun = false;

        if (!m_bIsPressed) {
            m_Info_Popup.gameObject.SetActive(false);
        }
    }

	#endregion	
}
