/*
 * Drives a horizontal lobby menu strip of seven buttons, each a child whose name starts with its
 * digit 1 to 7. Initialize looks up the labels, backgrounds, count badges, selection sprite and
 * arrows once, and most public entry points call it first. A press starts a drag coroutine that
 * slides the strip between x -120 and 0 and flags a drag, so the click that ends a drag is
 * ignored. A click parses the digit and forwards it to the lobby manager as a single or double
 * click. Separate setters show or hide the count badges, and SpriteRefresh waits for an atlas
 * before assigning it to the sprites.
 */
using UnityEngine;
using System.Collections;

public class MainButton : OnClick_Parent {
	public int ButtonID = 999;

	/// <summary>
	/// Set for 0.05 seconds after each click by DoubleClickDelay; a click that arrives while it is
	/// set is forwarded as a double click.
	/// </summary>
	public bool bDoubleClickDelay;
	/// <summary>
	/// Set by OnPressCheck once a drag strays more than 5 units from where it began. Only the next
	/// press clears it, so until then every click is ignored.
	/// </summary>
	bool m_bMoving;
	bool m_bPressed;
	Vector3 m_vPressPos;
	/// <summary>
	/// When false, clicks and presses are ignored and the buttons are drawn gray; see
	/// SetMainButtonActive.
	/// </summary>
	bool m_bMainButtonActive = true;

	public UISprite m_pArrow_R, m_pArrow_L;

	UILabel[] m_pMenuText = new UILabel[7];
	UISprite[] m_pMenuSprite = new UISprite[7];

	/// <summary>
	/// Local positions for the selection sprite, indexed by button ID minus one.
	/// </summary>
	Vector3[] m_vSelectPos = new Vector3[7];

	UI_LobbyManager m_pLobbyManager;

	bool m_bIsInit;
	bool m_bResourceLoad;

	public bool IsResourceLoad()
	{
		return m_bResourceLoad;
	}

	#region Event
	UISprite m_pSelect;
	UILabel m_pFriendCountText;
	UISprite m_pFriendCountSprite;

	UILabel m_pHelperCountText;
	UISprite m_pHelperCountSprite;

	UILabel m_pUnitCountText;
	UISprite m_pUnitCountSprite;

	UILabel m_pAchivementCountText;
	UISprite m_pAchivementCountSprite;

	UILabel m_pGemStoneEventText;
	UISprite m_pGemStoneEventSprite;
	#endregion

	bool m_bStartTimmer;

	bool m_bAutoBlink;

	bool m_bAutoMove;		///자연스럽게 옆으로 움직이기
	int m_iAutoMoveTime;	///별로 사용 안함...
	/// <summary>
	/// Keeps AutoBlinkArrow2's arrows shown and CheckAutoMoveTime counting; Update sets it true
	/// once and AutoMove clears it.
	/// </summary>
	bool m_bIsStartTimmer;

	/// <summary>
	/// Opens the 0.05 second double-click window; OnChildClick starts it after every click, double
	/// or not.
	/// </summary>
	IEnumerator DoubleClickDelay(){
		bDoubleClickDelay = true;
		yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		bDoubleClickDelay = false;
	}

	/// <summary>
	/// Grays or whitens all seven backgrounds and hides or shows the selection sprite; the stored
	/// flag also gates OnChildClick and OnChildPress.
	/// </summary>
	public void SetMainButtonActive(bool bIsActive)
	{
		Initialize();
		m_bMainButtonActive = bIsActive;
		for (int i = 0; i < 7; i++)
		{
			if (m_bMainButtonActive)
			{
				m_pMenuSprite[i].color = Color.white;
				m_pSelect.alpha = 1.0f;
			}
			else
			{
				m_pMenuSprite[i].color = Color.gray;
				m_pSelect.alpha = 0.0f;
			}
		}
	}

	void Initialize()
	{
		// Runs once; every later call returns here, so callers may invoke it freely.
		if(m_bIsInit) return;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		// Each transform.Find path must exist under this object, or GetComponent is called on null
		// and throws.
		m_pMenuText[0] = transform.Find("1Dungeon/Label").GetComponent<UILabel>();
		m_pMenuSprite[0] = transform.Find("1Dungeon/Background").GetComponent<UISprite>();
		m_pMenuText[1] = transform.Find("2Monster/Label").GetComponent<UILabel>();
		m_pMenuSprite[1] = transform.Find("2Monster/Background").GetComponent<UISprite>();
		m_pMenuText[2] = transform.Find("3Shop/Label").GetComponent<UILabel>();
		m_pMenuSprite[2] = transform.Find("3Shop/Background").GetComponent<UISprite>();
		m_pMenuText[3] = transform.Find("4Egg/Label").GetComponent<UILabel>();
		m_pMenuSprite[3] = transform.Find("4Egg/Background").GetComponent<UISprite>();
		m_pMenuText[4] = transform.Find("5Friend/Label").GetComponent<UILabel>();
		m_pMenuSprite[4] = transform.Find("5Friend/Background").GetComponent<UISprite>();
		m_pMenuText[5] = transform.Find("6Etc/Label").GetComponent<UILabel>();
		m_pMenuSprite[5] = transform.Find("6Etc/Background").GetComponent<UISprite>();
		m_pMenuText[6] = transform.Find("7Battle/Label").GetComponent<UILabel>();
		m_pMenuSprite[6] = transform.Find("7Battle/Background").GetComponent<UISprite>();

		m_pFriendCountText = transform.Find("5Friend/Count").GetComponent<UILabel>();
		m_pFriendCountSprite = transform.Find("5Friend/Count_Sprite").GetComponent<UISprite>();

		m_pHelperCountText = transform.Find("4Egg/Count").GetComponent<UILabel>();
		m_pHelperCountSprite = transform.Find("4Egg/Count_Sprite").GetComponent<UISprite>();

		m_pUnitCountText = transform.Find("2Monster/Count").GetComponent<UILabel>();
		m_pUnitCountSprite = transform.Find("2Monster/Count_Sprite").GetComponent<UISprite>();

		m_pAchivementCountText = transform.Find("6Etc/Count").GetComponent<UILabel>();
		m_pAchivementCountSprite = transform.Find("6Etc/Count_Sprite").GetComponent<UISprite>();

		m_pGemStoneEventText = transform.Find("3Shop/Count").GetComponent<UILabel>();
		m_pGemStoneEventSprite = transform.Find("3Shop/Count_Sprite").GetComponent<UISprite>();
		
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

		for (int i=0; i<7; i++){
			// String IDs step by 100000 per button, so index 0 reads 100001 and index 6 reads
			// 700001. Selection x steps by 120 from -300, so index 0 sits at -300 and index 6 at
			// 420.
			m_pMenuText[i].text = StringManager.GetGameString(100001 + (i*100000));
			m_vSelectPos[i] = new Vector3(-300 + 120*i, 0, -2);
		}
		SetBattleButton();

		// Swaps the last two slots after the loop, so ID 6 selects x 420 and ID 7 selects x 300.
		Vector3 vSwitchTemp = m_vSelectPos[5];
		m_vSelectPos[5] = m_vSelectPos[6];
		m_vSelectPos[6] = vSwitchTemp;

		m_pSelect = transform.Find("Sprite_Select").GetComponent<UISprite>();
		m_pArrow_R = transform.Find("Arrow_R").GetComponent<UISprite>();
		m_pArrow_L = transform.Find("Arrow_L").GetComponent<UISprite>();

		m_pArrow_R.gameObject.SetActive(false);
		m_pArrow_L.gameObject.SetActive(false);

		m_bIsInit = true;
	}

	public void SpriteRefresh()
	{
		if(!m_bIsInit)Initialize();

		StartCoroutine(_SpriteRefresh());
	}

	/// <summary>
	/// Polls the asset bundle manager every 0.01 seconds until the lobby atlas is available. It
	/// then points every menu, selection, arrow and badge sprite at that atlas and marks resources
	/// loaded for IsResourceLoad.
	/// </summary>
	IEnumerator _SpriteRefresh(){

		UIAtlas pAtlas;
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_02", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		for (int i=0; i<7; i++){
			m_pMenuSprite[i].atlas = pAtlas;
		}

		m_pSelect.atlas = pAtlas;

		m_pArrow_R.atlas = pAtlas;
		m_pArrow_L.atlas = pAtlas;

		m_pFriendCountSprite.atlas = pAtlas;
		m_pHelperCountSprite.atlas = pAtlas;
		m_pUnitCountSprite.atlas = pAtlas;
		m_pAchivementCountSprite.atlas = pAtlas;
		m_pGemStoneEventSprite.atlas = pAtlas;

		m_bResourceLoad = true;
	}

	/// <summary>
	/// Drops the atlas references from the menu backgrounds, selection, arrows and friend badge.
	/// </summary>
	void OnDestroy(){
		for (int i=0; i<7; i++){
			m_pMenuSprite[i].atlas = null;
		}
		
		m_pSelect.atlas = null;
		
		m_pArrow_R.atlas = null;
		m_pArrow_L.atlas = null;
		
		m_pFriendCountSprite.atlas = null;
	}


	void Update () {
		// Nothing resets m_bAutoBlink, so this fires on the first frame only and starts one arrow
		// blink that lasts while m_bIsStartTimmer stays true.
		if(!m_bAutoBlink){
			m_bIsStartTimmer = true;
			m_bAutoBlink = true;
			StartCoroutine(AutoBlinkArrow2());
		}
	}

	public void SetChildSelect(int ButtonID)
	{
		// Only IDs 1 to 7 move the selection; 0, 8 or the default 999 are ignored. For example, ID
		// 7 reads slot 6, which after the swap in Initialize is x 300.
		if(ButtonID < 8 && ButtonID > 0){
			m_pSelect.transform.localPosition = m_vSelectPos[ButtonID-1];
		}
	}

	public override void OnChildClick(string ObjectName){
		if(!m_bMainButtonActive) return ;
		if(!m_bIsInit)Initialize();

		m_iAutoMoveTime = 0;
		m_bAutoMove = false;

		if(m_pLobbyManager == null )return;
		if(m_bMoving)return;

		// This branch chooses only the feedback: the error sound and battle message when the
		// player's level is below the battle open rank, the normal click sound otherwise.
		if(ObjectName == "7Battle" && InfoMyChar.Info_iLevel < DevelopInfo.m_iBattleMenuOpenRank)
		{
			GameManager.Instance.m_pSoundManager.PlayButtonError();
			GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(10);
		}
		else
		{
			GameManager.Instance.m_pSoundManager.Play("Menu_Click");
		}

		// The first character of the child name is the button ID, so "3Shop" gives 3. A name that
		// doesn't start with a digit makes int.Parse throw.
		string Number = ObjectName.Substring(0,1);

		ButtonID = int.Parse(Number);
		// Within the double-click window the lobby gets a double click and the selection stays
		// put. Otherwise the selection moves to the button's slot and a single click is sent.
		if(bDoubleClickDelay){
			m_pLobbyManager.OnButtonDBLClick(ButtonID);
		}
		else{
			m_pSelect.transform.localPosition = m_vSelectPos[ButtonID-1];
			m_pLobbyManager.OnButtonClick(ButtonID);
		}
		StartCoroutine(DoubleClickDelay());
	}

	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		if(!m_bMainButtonActive) return ;

		if(!m_bIsInit)Initialize();
		
		m_iAutoMoveTime = 0;
		m_bAutoMove = false;

		// A release clears m_bPressed, which ends the OnPressCheck loop. The stored pointer
		// position is the reference for the drag deltas.
		m_bPressed = bPressed;
		m_vPressPos = UI_LobbyManager.GetMousePositionToLocal();

		if(bPressed)
		{
			m_bMoving = false;
			StartCoroutine(OnPressCheck());
		}
	}

	/// <summary>
	/// Follows the pointer every 0.01 seconds, adding its horizontal change to the strip's x and
	/// clamping the result to -120..0. Example: starting at -60, a pointer move of +80 gives 20,
	/// which is clamped to 0; that is more than 5 from -60, so m_bMoving is set.
	/// </summary>
	IEnumerator OnPressCheck(){
		Vector3 vPos = transform.localPosition;

		float fBasePos = vPos.x;

		while(m_bPressed){
			Vector3 vMousePos = UI_LobbyManager.GetMousePositionToLocal();
			vPos.x = vPos.x + vMousePos.x - m_vPressPos.x;
			m_vPressPos = vMousePos;

			if(vPos.x < -120)vPos.x = -120;
			if(vPos.x > 0)vPos.x = 0;

			transform.localPosition = vPos;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

			if(fBasePos + 5 < vPos.x || fBasePos - 5 > vPos.x){
				m_bMoving = true;
			}
		}
	}

	/// <summary>
	/// Slides the strip 0.5 units per 0.01 second tick toward the farther end: from x -60 or more
	/// it heads to -120, otherwise to 0, so from -30 it takes about 180 ticks. Whether it stops by
	/// passing the end or by m_bAutoMove going false, x is snapped to the target. Clearing
	/// m_bIsStartTimmer then ends the arrow blink.
	/// </summary>
	IEnumerator AutoMove()
	{
		if(!m_bIsInit)Initialize();
		
		m_pArrow_R.gameObject.SetActive(true);
		m_pArrow_L.gameObject.SetActive(true);

		float fDir = 0.5f;
		float fMax = 0;
		if(transform.localPosition.x >= -60){
			fDir = -0.5f;
			fMax = -120;
		}
		
		Vector3 vTemp;

		bool bIsGetMax = false;
		while(m_bAutoMove && !bIsGetMax){
			vTemp = transform.localPosition;
			vTemp.x += fDir;
			transform.localPosition = vTemp;

			if(fDir < 0){
				bIsGetMax = transform.localPosition.x < fMax ? true : false;
			}
			else{
				bIsGetMax = transform.localPosition.x > fMax ? true : false;
			}

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		vTemp = transform.localPosition;
		vTemp.x = fMax;
		transform.localPosition = vTemp;

		m_bAutoMove = false;
		m_bIsStartTimmer = false;

		m_pArrow_R.gameObject.SetActive(false);
		m_pArrow_L.gameObject.SetActive(false);

		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
	}	

	/// <summary>
	/// Counts 0.1 second ticks into m_iAutoMoveTime while m_bIsStartTimmer holds; clicks and
	/// presses reset the count to zero.
	/// </summary>
	IEnumerator CheckAutoMoveTime(){
		if(!m_bIsInit)Initialize();

		while(m_bIsStartTimmer)
		{
			m_iAutoMoveTime++;
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		}
		
		m_bIsStartTimmer = false;
	}
	
	/// <summary>
	/// Shows the arrows for at most 50 ticks of 0.1 seconds, about five seconds, or until
	/// m_bIsStartTimmer clears.
	/// </summary>
	IEnumerator AutoBlinkArrow(){
		if(!m_bIsInit)Initialize();

		m_pArrow_R.gameObject.SetActive(true);
		m_pArrow_L.gameObject.SetActive(true);
		
		int iTime = 0;

		while(iTime < 50 && m_bIsStartTimmer)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			iTime++;
		}
		
		m_pArrow_R.gameObject.SetActive(false);
		m_pArrow_L.gameObject.SetActive(false);
	}


	/// <summary>
	/// Shows both arrows and hides them once m_bIsStartTimmer is seen false, checking every 0.1
	/// seconds.
	/// </summary>
	IEnumerator AutoBlinkArrow2(){
		if(!m_bIsInit)Initialize();
		
		m_bAutoBlink = true;

		m_pArrow_R.gameObject.SetActive(true);
		m_pArrow_L.gameObject.SetActive(true);
		

		while(m_bIsStartTimmer)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		}
		
		m_pArrow_R.gameObject.SetActive(false);
		m_pArrow_L.gameObject.SetActive(false);
	}



	/// <summary>
	/// The four count setters share one rule: a positive count is written and its badge shown,
	/// while zero or below only hides the badge and leaves the old text.
	/// </summary>
	public void SetFriendNewCount(int iCount)
	{
		if(!m_bIsInit) Initialize();
		if(iCount > 0)
		{
			m_pFriendCountText.text = iCount.ToString();
			m_pFriendCountSprite.alpha = 1.0f;
			m_pFriendCountText.alpha = 1.0f;
		}
		else
		{
			m_pFriendCountSprite.alpha = 0;
			m_pFriendCountText.alpha = 0;
		}
	}

	public void HelperCount(int iCount)
	{
		if(!m_bIsInit) Initialize();
		if(iCount > 0)
		{
			m_pHelperCountText.text = iCount.ToString();
			m_pHelperCountSprite.alpha = 1.0f;
			m_pHelperCountText.alpha = 1.0f;
		}
		else
		{
			m_pHelperCountSprite.alpha = 0;
			m_pHelperCountText.alpha = 0;
		}
	}

	public void SetNewUnitCount(int iCount)
	{
		if(!m_bIsInit) Initialize();
		if(iCount > 0)
		{
			m_pUnitCountText.text = iCount.ToString();
			m_pUnitCountSprite.alpha = 1.0f;
			m_pUnitCountText.alpha = 1.0f;
		}
		else
		{
			m_pUnitCountSprite.alpha = 0;
			m_pUnitCountText.alpha = 0;
		}
	}

	public void SetNewAchivementCount(int iCount)
	{
		if(!m_bIsInit) Initialize();
		if(iCount > 0)
		{
			m_pAchivementCountText.text = iCount.ToString();
			m_pAchivementCountSprite.alpha = 1.0f;
			m_pAchivementCountText.alpha = 1.0f;
		}
		else
		{
			m_pAchivementCountSprite.alpha = 0;
			m_pAchivementCountText.alpha = 0;
		}

		// Also passes the same count, zero included, to the lobby's info panel.
		if(m_pLobbyManager != null)m_pLobbyManager.m_pLobby_MyInfo.SetAchieveCount(iCount);
	}


	public void SetGemStoneEvent()
	{
		if(!m_bIsInit) Initialize();

		float fAlpha = 0.0f;
		// The badge shows if at least one gem stone event reports available; an empty list or no
		// available event hides it. Its text is not touched here.
		if(Info.GetEventManager().m_listGemStoneEventList.Count != 0)
		{
			foreach(_TGemStoneEvent GemStoneEvent in Info.GetEventManager().m_listGemStoneEventList)
			{
				if(GemStoneEvent.IsAvailable())
				{
					fAlpha = 1.0f;
					break;
				}
			}
		}
		
		m_pGemStoneEventText.alpha = fAlpha;
		m_pGemStoneEventSprite.alpha = fAlpha;
	}

	/// <summary>
	/// Called from Initialize; it touches only the battle background, which has already been found
	/// by then.
	/// </summary>
	public void SetBattleButton()
	{
		m_pMenuSprite[6].color = Color.white;
	}
}
