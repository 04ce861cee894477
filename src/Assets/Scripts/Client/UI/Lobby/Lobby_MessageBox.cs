/*
 * Shows a modal lobby message box and turns its button clicks into follow-up lobby actions.
 * CreateMessageBox initializes once, by finding child objects by path and a UI_LobbyManager
 * further up the hierarchy. It then fills the title and text, picks the notice or ordinary layout,
 * arranges the OK and Cancel buttons by type, and starts a 0.2 s scale-up and an Escape-key poll.
 * Clicks arrive in OnChildClick, which records m_bOK, starts the 0.2 s scale-down that hides the
 * box, and runs an action chosen by the value given to CreateMessageBox. Lobby buttons are
 * disabled while the box is open and re-enabled when it closes.
 */
using System.Collections;
using UnityEngine;

public class Lobby_MessageBox : OnClick_Parent {
    /// <summary>
    /// These are static, so every instance writes to the labels found by the most recent
    /// Initialize.
    /// </summary>
    private static UILabel m_pText;
    private static UILabel m_pTitle;

    /// <summary>
    /// Each CreateMessageBox resets this to true and a Cancel click sets it false, so after closing
    /// it tells whether the box was dismissed with Cancel.
    /// </summary>
    public static bool m_bOK = true;
    private int m_iType;
    /// <summary>
    /// OnChildClick's switch reads this to choose the follow-up action. The value 99999 skips every
    /// action, including the notice handling in the default branch.
    /// </summary>
    private int m_iValue;
    private Transform m_pBase;
    private Transform m_pBtn_OK;
    private Transform m_pBtn_Cancel;
    private UISprite m_pBackGround;
    private UIPanel m_pPanel_Contents;
    private UIScrollView m_pUIDraggablePanel;
    private UIGrid m_pGrid;
    private Transform m_pScrollBar;
    /// <summary>
    /// The layout methods set this, and OnChildClick's default branch runs the login bonus checks
    /// only when it is true.
    /// </summary>
    private bool m_bIsNotice;
    private BoxCollider m_pBoxCollider;
    /// <summary>
    /// True from the start of the opening animation until a close or Escape, and KeyUpdate keeps
    /// polling only while it holds.
    /// </summary>
    public static bool m_bShow;

    /// <summary>
    /// Lets Initialize run once, from whichever of CreateMessageBox or OnChildClick is called
    /// first.
    /// </summary>
    private bool m_bInitialize;
    private UI_LobbyManager m_pLobbyManager;

    /// <summary>
    /// Caches child objects found by fixed paths under this transform. A missing path that is
    /// followed by GetComponent throws, because Find returns null. This must run before ChangeText
    /// or either layout method, since they use these fields.
    /// </summary>
    private void Initialize() {
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pBase = transform.Find("Base");
        m_pText = transform.Find("Base/Panel_Contents/Grid/Text").GetComponent<UILabel>();
        m_pBoxCollider = transform.Find("Base/Panel_Contents/Grid/Text").GetComponent<BoxCollider>();
        m_pTitle = transform.Find("Base/Title").GetComponent<UILabel>();
        m_pBtn_OK = transform.Find("Base/Btn_OK");
        m_pBtn_Cancel = transform.Find("Base/Btn_Cancel");
        m_pBackGround = transform.Find("Base/Sprite_BackGround").GetComponent<UISprite>();
        m_pPanel_Contents = transform.Find("Base/Panel_Contents").GetComponent<UIPanel>();
        m_pScrollBar = transform.Find("Base/ScrollBar");

        m_pGrid = transform.Find("Base/Panel_Contents/Grid").GetComponent<UIGrid>();
        m_pUIDraggablePanel = m_pPanel_Contents.transform.GetComponent<UIScrollView>();

        // The loop moves up before it checks, so the search starts at the grandparent and skips
        // the direct parent. It stops at the root, and m_pLobbyManager stays null if no ancestor
        // has the component.
        var pTemp = transform.parent;

        while (m_pLobbyManager == null) {
            pTemp = pTemp.parent;
            if (pTemp == null)
                break;
            m_pLobbyManager = pTemp.GetComponent<UI_LobbyManager>();
        }

        m_bInitialize = true;
    }

    /// <summary>
    /// Polls the Escape key every 0.01 s while m_bShow is set. When the tutorial process is -1, it
    /// waits for the key to be released and then acts like a Cancel click. For any other value it
    /// waits 1 s and ignores the key.
    /// </summary>
    private IEnumerator KeyUpdate() {
        while ( m_bShow ) {
            if ( Input.GetKey( KeyCode.Escape ) ) {
                if ( InfoMyChar.m_iTutorialProcess == -1 ) {
                    // Acts on release, so holding Escape down does nothing until the key goes up.
                    while ( !( Input.GetKeyUp( KeyCode.Escape ) ) ) {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }

                    GameManager.Instance.m_pSoundManager.PlayButtonBack();
                    m_pLobbyManager.SetLobbyButtonActive(true);
                    OnChildClick("Btn_Cancel");
                    // Cleared at once so that this loop ends now, and _CloseMessageBox clears it
                    // again 0.2 s later.
                    m_bShow = false;
                    break;
                } else {
                    yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
                }
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    /// <summary>
    /// Notice layout: a 600-high background, the OK button lower at y -230, a larger content clip
    /// region, and a full-height scroll bar reset to value 0.
    /// </summary>
    public void SetForNotice() {
        m_bIsNotice = true;
        m_pBtn_OK.localPosition = new Vector3(0, -230, -10);
        m_pBackGround.transform.localPosition = new Vector3(0, 0, -5);
        m_pBackGround.width = 620;
        m_pBackGround.height = 600;
        m_pBackGround.transform.localScale = Vector3.one;
        m_pScrollBar.localPosition = new Vector3(265, 174, 0);
        m_pScrollBar.localScale = new Vector3(1, 1, 1);
        m_pScrollBar.GetComponent<UIScrollBar>().value = 0;

        m_pPanel_Contents.transform.localPosition = new Vector3(0, 8.5f, -12);
        m_pPanel_Contents.transform.localScale = new Vector3(1, 1, 1);
        m_pPanel_Contents.clipRange = new Vector4(105, -10, 700, 350);
        m_pGrid.transform.localPosition = new Vector3(-245, 165, 0);
        m_pGrid.transform.localScale = new Vector3(1, 1, 1);

        m_pTitle.transform.localPosition = new Vector3(0, 230, -30);
        m_pText.transform.localPosition = new Vector3(0, 0, -30);
    }

    /// <summary>
    /// Ordinary layout: a 400-high background, OK at y -130, a smaller clip region, and the scroll
    /// bar squashed to 0.65 of its height. Unlike SetForNotice, it also resets the title and text
    /// scales.
    /// </summary>
    public void SetForOdinary() {
        m_bIsNotice = false;
        m_pBtn_OK.localPosition = new Vector3(0, -130, -10);
        m_pBackGround.transform.localPosition = new Vector3(0, 0, -5);
        m_pBackGround.width = 620;
        m_pBackGround.height = 400;
        m_pBackGround.transform.localScale = new Vector3(1, 1, 1);
        m_pScrollBar.localPosition = new Vector3(265, 140, 0);
        m_pScrollBar.localScale = new Vector3(1, 0.65f, 1);
        m_pScrollBar.GetComponent<UIScrollBar>().value = 0;

        m_pPanel_Contents.transform.localPosition = new Vector3(0, -70, -12);
        m_pPanel_Contents.transform.localScale = new Vector3(1, 1, 1);
        m_pPanel_Contents.clipRange = new Vector4(105, 90, 700, 220);
        m_pGrid.transform.localPosition = new Vector3(-245, 200, 0);
        m_pGrid.transform.localScale = new Vector3(1, 1, 1);
        m_pTitle.transform.localPosition = new Vector3(0, 150, -30);
        m_pTitle.transform.localScale = new Vector3(1, 1, 1);
        m_pText.transform.localPosition = new Vector3(0, 0, -30);
        m_pText.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Replaces the text and resizes the text's BoxCollider to cover it. The width comes from the
    /// background and the height from the label, and center y is minus half the height, so the box
    /// reaches down from y 0. A 120-high label gives center y -60 and size y 120.
    /// </summary>
    public void ChangeText(string strText) {
        m_pText.text = strText;

        Vector3 vCenter = m_pBoxCollider.center;
        vCenter.x = 245.0f;
        vCenter.y = m_pText.localSize.y * -0.5f;

        Vector3 vSize = m_pBoxCollider.size;
        vSize.x = m_pBackGround.localSize.x;
        vSize.y = m_pText.localSize.y;

        m_pBoxCollider.center = vCenter;
        m_pBoxCollider.size = vSize;
    }

    /// <summary>
    /// Activates the object first because Unity cannot start a coroutine on an inactive object;
    /// _CloseMessageBox hides it again at the end.
    /// </summary>
    public void CloseMessageBox() {
        gameObject.SetActive(true);

        StartCoroutine(_CloseMessageBox());
    }

    /// <summary>
    /// Grows m_pBase linearly from 0 to full scale over 0.2 s of real time, for example scale 0.25
    /// at 0.05 s. It then snaps to exactly 1, because the last step lands short.
    /// </summary>
    private IEnumerator _OpenMessageBox() {
        m_pLobbyManager.SetLobbyButtonActive(false);
        m_bShow = true;

        float fTS = RealTime.time;
        while ((RealTime.time - fTS) < 0.2f) {
            m_pBase.transform.localScale = Vector3.one * (((RealTime.time - fTS) / 0.2f));
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pBase.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Mirrors _OpenMessageBox, for example scale 0.25 at 0.15 s. Afterwards it clears m_bShow,
    /// deactivates the lobby manager's m_pLobbyMessageBox object and re-enables the lobby buttons.
    /// </summary>
    private IEnumerator _CloseMessageBox() {
        float fTS = RealTime.time;
        while ((RealTime.time - fTS) < 0.2f) {
            m_pBase.transform.localScale = Vector3.one * (1.0f - ((RealTime.time - fTS) / 0.2f));
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bShow = false;
        m_pLobbyManager.m_pLobbyMessageBox.gameObject.SetActive(false);
        m_pLobbyManager.SetLobbyButtonActive(true);
    }

    #region "MessageBoxType" 0 : 아무버튼도 없음, 1 : 확인버튼, 2 : 취소버튼, 3 : 확인,취소버튼, 4 : 일반 확인버튼, 5 : 확인,취소 일반 버튼
    /// <summary>
    /// Types 6 to 8 also exist: 6 lays out like 1 and 4, while 7 and 8 lay out like 3. The text and
    /// collider steps repeat ChangeText. The layout call comes before the switch because the
    /// layouts set the OK button's y and the switch changes only x, so the layout's y is kept.
    /// </summary>
    public void CreateMessageBox(string strTitle, string strText, int iType = 1, int iValue = 0, bool bIsNotice = false) {
        if ( m_bInitialize ) {
        } else {
            Initialize();
        }

        gameObject.SetActive(true);

        StartCoroutine(_OpenMessageBox());

        
        m_iValue = iValue;
        m_bOK = true;
        m_pLobbyManager.SetLobbyButtonActive(false);
        StartCoroutine(KeyUpdate());

        m_pText.text = strText;

        Vector3 vCenter = m_pBoxCollider.center;
        vCenter.x = 245.0f;
        vCenter.y = m_pText.localSize.y * -0.5f;

        Vector3 vSize = m_pBoxCollider.size;
        vSize.x = m_pBackGround.localSize.x;
        vSize.y = m_pText.localSize.y;

        m_pBoxCollider.center = vCenter;
        m_pBoxCollider.size = vSize;

        m_pTitle.text = strTitle;

        if ( bIsNotice ) {
            SetForNotice();
        } else {
            SetForOdinary();
        }

        float fTextHeight = m_pText.relativeSize.y;

        int iYpos = ( int ) ( fTextHeight * 23.0f );

        m_iType = iType;

        // Default labels are restored on every call, so type 5's replacement OK label does not
        // carry over to later boxes.
        m_pBtn_OK.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString(50003);
        m_pBtn_Cancel.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString(50004);
        // A type with no case, such as a negative one, leaves both buttons as the previous box had
        // them.
        switch ( m_iType ) {
            case 0:
                m_pBtn_OK.gameObject.SetActive(false);
                m_pBtn_Cancel.gameObject.SetActive(false);
                break;
            case 1:
                Vector3 vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = 0;
                m_pBtn_OK.localPosition = vBtn_OK;
                m_pBtn_OK.gameObject.SetActive(true);

                // A single centered button uses btn_blank03, and the side-by-side pairs use
                // btn_blank01.
                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank03";

                m_pBtn_Cancel.gameObject.SetActive(false);
                break;
            case 2:
                Vector3 vBtn_Cancel = m_pBtn_Cancel.transform.localPosition;
                vBtn_Cancel.x = 0;
                m_pBtn_Cancel.transform.localPosition = vBtn_Cancel;
                m_pBtn_OK.gameObject.SetActive(false);
                m_pBtn_Cancel.gameObject.SetActive(true);

                m_pBtn_Cancel.Find("Btn_Cancel").GetComponent<UISprite>().spriteName = "btn_blank03";
                break;
            case 3:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = -130;
                m_pBtn_OK.localPosition = vBtn_OK;

                vBtn_Cancel = m_pBtn_Cancel.transform.localPosition;
                vBtn_Cancel.x = 130;
                m_pBtn_Cancel.transform.localPosition = vBtn_Cancel;

                m_pBtn_OK.gameObject.SetActive(true);
                m_pBtn_Cancel.gameObject.SetActive(true);

                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank01";
                m_pBtn_Cancel.Find("Btn_Cancel").GetComponent<UISprite>().spriteName = "btn_blank01";
                break;
            case 4:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = 0;
                m_pBtn_OK.localPosition = vBtn_OK;
                m_pBtn_OK.gameObject.SetActive(true);

                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank03";

                m_pBtn_Cancel.gameObject.SetActive(false);
                break;
            case 5:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = -130;
                m_pBtn_OK.localPosition = vBtn_OK;

                vBtn_Cancel = m_pBtn_Cancel.transform.localPosition;
                vBtn_Cancel.x = 130;
                m_pBtn_Cancel.transform.localPosition = vBtn_Cancel;

                m_pBtn_OK.gameObject.SetActive(true);
                m_pBtn_Cancel.gameObject.SetActive(true);
                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank01";
                m_pBtn_Cancel.Find("Btn_Cancel").GetComponent<UISprite>().spriteName = "btn_blank01";

                // Type 5 swaps the OK label for string 810, or for 811 when
                // InfoMyChar.IsDataTranse() returns true.
                if ( !( InfoMyChar.IsDataTranse( ) ) ) {
                    m_pBtn_OK.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString( 810 );
                } else {
                    m_pBtn_OK.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString( 811 );
                }

                break;
            case 6:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = 0;
                m_pBtn_OK.localPosition = vBtn_OK;
                m_pBtn_OK.gameObject.SetActive(true);

                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank03";

                m_pBtn_Cancel.gameObject.SetActive(false);
                break;
            case 7:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = -130;
                m_pBtn_OK.localPosition = vBtn_OK;

                vBtn_Cancel = m_pBtn_Cancel.transform.localPosition;
                vBtn_Cancel.x = 130;
                m_pBtn_Cancel.transform.localPosition = vBtn_Cancel;

                m_pBtn_OK.gameObject.SetActive(true);
                m_pBtn_Cancel.gameObject.SetActive(true);

                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank01";
                m_pBtn_Cancel.Find("Btn_Cancel").GetComponent<UISprite>().spriteName = "btn_blank01";
                break;
            case 8:
                vBtn_OK = m_pBtn_OK.localPosition;
                vBtn_OK.x = -130;
                m_pBtn_OK.localPosition = vBtn_OK;

                vBtn_Cancel = m_pBtn_Cancel.transform.localPosition;
                vBtn_Cancel.x = 130;
                m_pBtn_Cancel.transform.localPosition = vBtn_Cancel;

                m_pBtn_OK.gameObject.SetActive(true);
                m_pBtn_Cancel.gameObject.SetActive(true);
                m_pBtn_OK.Find("Btn_OK").GetComponent<UISprite>().spriteName = "btn_blank01";
                m_pBtn_Cancel.Find("Btn_Cancel").GetComponent<UISprite>().spriteName = "btn_blank01";
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Receives button clicks, plus Escape from KeyUpdate as Btn_Cancel, and may run before
    /// CreateMessageBox, hence the guard. Each click starts the close first, so the follow-up runs
    /// while the 0.2 s closing animation plays.
    /// </summary>
    public override void OnChildClick(string ObjectName) {
        if ( m_bInitialize ) {
        } else {
            Initialize();
        }

        // Any name other than Btn_Cancel leaves m_bOK at the true value set by CreateMessageBox.
        if ( ObjectName == "Btn_Cancel" ) {
            m_bOK = false;
        }

        CloseMessageBox();

        // Cases 5 and 6 act only on OK. Cases 7, 8 and 9 act on both buttons, and Cancel in 7 and
        // 8 shows the gacha box again.
        switch ( m_iValue ) {
            case 5:
                if ( ObjectName == "Btn_OK" ) {
                    m_pLobbyManager.Delete_IDQuestion();
                }
                break;
            case 6:
                if ( ObjectName == "Btn_OK" ) {
                    m_pLobbyManager.Delete_ID();
                }
                break;
            case 9:
                if ( ObjectName == "Btn_OK" ) {
                    m_pLobbyManager.Send_MoveEvent();
                } else if ( ObjectName == "Btn_Cancel" ) {
                    UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_ETC);
                }
                break;
            case 7:
                if ( ObjectName == "Btn_OK" ) {
                    m_pLobbyManager.m_pLobby_GachaMessageBox_v2.startRareGacha2( );
                } else if ( ObjectName == "Btn_Cancel" ) {
                    m_pLobbyManager.m_pLobby_GachaMessageBox_v2.Show( true );
                }
                break;
            case 8:
                if ( ObjectName == "Btn_OK" ) {
                    m_pLobbyManager.m_pLobby_GachaMessageBox_v2.startNormalGacha2( );
                } else if ( ObjectName == "Btn_Cancel" ) {
                    m_pLobbyManager.m_pLobby_GachaMessageBox_v2.Show( true );
                }
                break;
            case 99999:
                break;
            default:
                // No follow-up runs while the current lobby type is ETC.
                if(UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_ETC) {
                    return;
                }
		        // The beginner bonus wins over the normal one, though IsShowLoginBonus is still
		        // evaluated first. With neither bonus, the VIP buff is shown and lobby button 1 is
		        // pressed, but only if the manager was found.
		        if ( m_bIsNotice ) {
                    //로그인보너스 체크
                    bool bLogin = RUtil.IsShowLoginBonus(); //일반 로그인보너스
                    if(RUtil.IsShowBeginnerLoginBonus()) { //초보자 보너스
                        m_pLobbyManager.CheckLoginBeginnerEvent();
                    } else if(bLogin){
                        m_pLobbyManager.CheckLoginEvent();
                    } else {
                        if(m_pLobbyManager) {
                            m_pLobbyManager.ShowVipBuff();
                            m_pLobbyManager.OnButtonClick(1);
                        }
                    }
                }

                break;
        }


    }
}
