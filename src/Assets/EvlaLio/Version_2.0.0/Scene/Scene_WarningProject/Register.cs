/*
 * Drives a sign-up dialog with four panels: account choice, Google form, normal form and a shared
 * success panel. Clicks only set m_pForm_Next. Update notices when it differs from m_pForm_Present
 * and starts FormChanger. FormChanger hides the current panel, waits a second, shows the next one
 * and records it as current. m_bIsFormChange blocks a new change until the running one finishes.
 * m_bIsRegisterDone and m_bIsRegisterOK are the public results read by other code.
 */
using UnityEngine;
using System.Collections;

public class Register : OnClick_Parent
{
    UIPanel m_pForm_Background;
    UIPanel m_pForm_Choice_Account;			// 구글 선택창
    UIPanel m_pForm_Register_OK;			// 회원가입 성공창（세가지 공통）
    Transform m_pGroup_Register;			// 회원가입 폼 보관 객체
    UIPanel m_pForm_Register_Google;		// 구글 회원가입 폼
    UIPanel m_pForm_Register_Normal;		// 일반 회원가입 폼

    UISprite m_pBtn_Cancel;				// 취소
    UISprite m_pBtn_OK;					// 확인
    UISprite m_pBtn_JoinBy_Google;			// 구글로 가입
    UISprite m_pBtn_JoinBy_Normal;			// 일반 가입
    UISprite m_pBtn_Register_Google;		// 구글 가입 제출
    UISprite m_pBtn_Register_Normal;		// 일반 가입 제출

    GameObject m_pForm_Present;				// 현재 창
    GameObject m_pForm_Next;				// 다음으로 갈 창

    bool m_bIsMove;
    /// <summary>
    /// True means no change is running. It starts true so that the first Update can open the choice
    /// panel.
    /// </summary>
    bool m_bIsFormChange = true;

    public bool m_bIsRegisterDone;
    public bool m_bIsRegisterOK;

    void Awake()
    {
        // 배경 패널
        m_pForm_Background = transform.Find("Panel_Back").GetComponent<UIPanel>();
        m_pForm_Choice_Account = transform.Find("Panel_ChoiceAccount").GetComponent<UIPanel>();
        m_pForm_Register_OK = transform.Find("Panel_Register_OK").GetComponent<UIPanel>();
        m_pGroup_Register = transform.Find("Selectable_Account_List");
        m_pForm_Register_Google = m_pGroup_Register.Find("Panel_Account_Google").GetComponent<UIPanel>();
        m_pForm_Register_Normal = m_pGroup_Register.Find("Panel_Account_SOLVANIA").GetComponent<UIPanel>();

        // 닫기 버튼
        m_pBtn_Cancel = m_pForm_Background.transform.Find("Sprite_Cancel").GetComponent<UISprite>();
        // 회원 가입 성공시 확인 버튼
        m_pBtn_OK = m_pForm_Register_OK.transform.Find("Sprite_Register_OK").GetComponent<UISprite>();
        // 회원 가입 선택 선택창 구글 가입 버튼
        m_pBtn_JoinBy_Google = m_pForm_Choice_Account.transform.Find("Sprite_Google").GetComponent<UISprite>();
        // 회원 가입 선택 선택창 일반 버튼
        m_pBtn_JoinBy_Normal = m_pForm_Choice_Account.transform.Find("Sprite_SOLVANIA").GetComponent<UISprite>();
        // 회원 가입 구글 가입창에서 가입하기 버튼
        m_pBtn_Register_Google = m_pForm_Register_Google.transform.Find("Sprite_Google_Register").GetComponent<UISprite>();
        // 회원 가입 일반 가입창에서 가입하기 버튼
        m_pBtn_Register_Normal = m_pForm_Register_Normal.transform.Find("Sprite_Normal_Register").GetComponent<UISprite>();

        // All panels start hidden.
        m_pForm_Choice_Account.gameObject.SetActive(false);
        m_pForm_Register_OK.gameObject.SetActive(false);
        m_pForm_Register_Google.gameObject.SetActive(false);
        m_pForm_Register_Normal.gameObject.SetActive(false);

        // m_pForm_Present is still null here, so the first change skips the hide step and simply
        // opens the choice panel.
        m_pForm_Next = m_pForm_Choice_Account.gameObject;
    }

    /// <summary>
    /// FormIn and FormOut each clear m_bIsMove after a short wait. FormChanger polls that flag to
    /// know when each step is finished.
    /// </summary>
    IEnumerator FormIn()
    {
        m_pForm_Next.gameObject.SetActive(true);
        yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
        m_bIsMove = false;
    }

    IEnumerator FormOut()
    {
        m_pForm_Present.gameObject.SetActive(false);
        yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
        m_bIsMove = false;
    }

    /// <summary>
    /// Example, choice to Google: hide the choice panel, wait for m_bIsMove to clear, wait 1 s,
    /// show the Google panel, wait again, then make it current.
    /// </summary>
    IEnumerator FormChanger()
    {
        if (m_pForm_Present != null)
        {
            m_bIsMove = true;

            StartCoroutine(FormOut());
            while (m_bIsMove)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
            }
            yield return StartCoroutine(RUtil._WaitForSecound(1f));
        }
        m_bIsMove = true;
        StartCoroutine(FormIn());
        while (m_bIsMove)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
        }
        m_pForm_Present = m_pForm_Next;
        m_bIsFormChange = true;
    }

    void Update()
    {
        // Both conditions are needed. Without the flag, a change would restart every frame while
        // the previous one was still running.
        if (m_pForm_Present != m_pForm_Next && m_bIsFormChange)
        {
            m_bIsFormChange = false;
            StartCoroutine(FormChanger());
        }
    }

    public override void OnChildClick(string ObjectName)
    {
        if (ObjectName.CompareTo("Sprite_Cancel") == 0)
        {
            Debug.Log("cancel");
            // Cancel on either sign-up form goes back to the choice panel. From any other panel it
            // ends registration with m_bIsRegisterOK left false.
            if (m_pForm_Present == m_pForm_Register_Google.gameObject || m_pForm_Present == m_pForm_Register_Normal.gameObject)
            {
                m_pForm_Next = m_pForm_Choice_Account.gameObject;
            }
            else
            {
                m_bIsRegisterDone = true;
            }
        }
        else if (ObjectName.CompareTo("Sprite_Register_OK") == 0)
        {
            // The success panel's OK ends registration with both flags true.
            m_bIsRegisterDone = true;
            m_bIsRegisterOK = true;
        }
        else if (ObjectName.CompareTo("Sprite_Google") == 0)
        {
            m_pForm_Next = m_pForm_Register_Google.gameObject;
        }
        else if (ObjectName.CompareTo("Sprite_SOLVANIA") == 0)
        {
            m_pForm_Next = m_pForm_Register_Normal.gameObject;
        }
        else if (ObjectName.CompareTo("Sprite_Google_Register") == 0)
        {
            // Both submit buttons lead to the same success panel, and nothing else is done with
            // the form here.
            m_pForm_Next = m_pForm_Register_OK.gameObject;
        }
        else if (ObjectName.CompareTo("Sprite_Normal_Register") == 0)
        {
            m_pForm_Next = m_pForm_Register_OK.gameObject;
        }
        else if (ObjectName.CompareTo("Sprite_Mail") == 0)
        {
        }
        else if (ObjectName.CompareTo("Sprite_Password") == 0)
        {
        }
        else if (ObjectName.CompareTo("Sprite_Password_Check") == 0)
        {
        }
    }
    public override void OnChildPress(string ObjectName, bool bPressed)
    {
    }
}
