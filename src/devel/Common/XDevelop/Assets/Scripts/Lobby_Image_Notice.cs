/*
 * Downloads a list of banner images with links, shows them as horizontally sliding pages, and
 * opens a page's link when it is tapped. OpenScene starts _GetXml, which fetches the XML either
 * over HTTP or through a network packet depending on StringManager.m_iLocal, and runs a
 * five-second _CheckTimeOut alongside it. ParsingXml cleans the text, reads FileName/LinkUrl pairs
 * into m_listImageNotice, and starts _GetTexture and the arrow blink. Swipes and arrow buttons
 * both end in _CheckSlideItem, which shifts ImageBase by one page width of 576 and keeps
 * m_iRewardPage and the arrows in step. Any failure before a texture arrives destroys the object
 * and hides the loading circle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class Lobby_Image_Notice : OnClick_Parent
{
    List<_TImageNotice> m_listImageNotice = new List<_TImageNotice>();

    XmlReader m_pXmlReader;
    string m_strXml;

    bool m_bInit = false;
    /// <summary>
    /// Toggled by the "Sprite_Button_Today" button; when it is true at close, RUtil.SetNoOpenToday
    /// is called.
    /// </summary>
    bool m_bToday = false;

    UIPanel m_pPanel_ImageNotice;
    Transform m_pTransform_Base;
    Transform m_pTransform_UI_Base;
    Transform m_pTransform_ImageBase;
    Transform m_pTransform_Arrow_Base;
    UISprite m_pSprite_Check_Box;
    UISprite m_pSprite_Check;

    UISprite[] m_pSprite_Arrow = new UISprite[2];
    UISprite[] m_pSprite_Arrow_Back = new UISprite[2];

    /// <summary>
    /// Set only once at least one texture has loaded; _CheckTimeOut uses it to decide whether to
    /// give up.
    /// </summary>
    bool m_bGotTexture;

    /// <summary>
    /// m_bIsSlide stays true for the whole of _CheckSlideItem and blocks clicks and new image
    /// presses until the page move ends.
    /// </summary>
    bool m_bIsSlide;
    bool m_bPressed;

    /// <summary>
    /// Start and end points of a swipe; only their x difference is used.
    /// </summary>
    Vector3 m_vPos1;
    Vector3 m_vPos2;

    float m_fTimeOut = 5.0f;

    bool m_bBlinkArrow;

    /// <summary>
    /// One-based number of the page shown, from 1 up to the number of notices.
    /// </summary>
    int m_iRewardPage = 1;

    public Lobby_Image_Notice()
    {
        
    }

    public void OpenScene()
    {
        Initialize();

        StartCoroutine(_GetXml());
        StartCoroutine(_CheckTimeOut());
    }

    void Initialize()
    {
        if (m_bInit)
            return;

        m_bInit = true;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_pPanel_ImageNotice = transform.Find("Panel_ImageNotice").GetComponent<UIPanel>();
        m_pTransform_Base = m_pPanel_ImageNotice.transform.Find("Base");
        m_pTransform_UI_Base = m_pTransform_Base.Find("UI_Base");
        m_pTransform_ImageBase = m_pTransform_UI_Base.Find("ImageBase");
        m_pTransform_Arrow_Base = m_pTransform_UI_Base.Find("Arrow_Base");

        m_pSprite_Arrow[0] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_0").GetComponent<UISprite>();
        m_pSprite_Arrow[1] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_1").GetComponent<UISprite>();

        m_pSprite_Arrow_Back[0] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_Back_0").GetComponent<UISprite>();
        m_pSprite_Arrow_Back[1] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_Back_1").GetComponent<UISprite>();

        m_pSprite_Check_Box = m_pTransform_UI_Base.Find("Today_Button_Base/Sprite_Check_Box").GetComponent<UISprite>();
        m_pSprite_Check = m_pTransform_UI_Base.Find("Today_Button_Base/Sprite_Check").GetComponent<UISprite>();
    }

    void SetCheckBox()
    {
        if (!m_bToday)
        {
            m_pSprite_Check.gameObject.SetActive(false);
        }
        else
        {
            m_pSprite_Check.gameObject.SetActive(true);
        }
    }

    IEnumerator _GetXml()
    {
        GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);

        m_strXml = string.Empty;

        if (StringManager.m_iLocal == 2)        //LOCAL_KO
        {
            WWW pWWW = new WWW("http://images.example/data/xml/site_center_BannerInfo.xml");

            // Polls the request's progress every 0.01 s until it reaches 1, and the response text
            // is then used as it is.
            while (pWWW.progress < 1.0f)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            m_strXml = pWWW.text;
        }
        else
        {
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_Get_ImageNotice_XML());

            // Waits for the network manager's m_bOK flag. The XML is copied from InfoMyChar only
            // if the packet was received with no error; otherwise m_strXml stays empty and
            // ParsingXml destroys the object.
            while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                if (PacketParser.m_bRecvSuccess)
                {
                    if (GameManager.Instance.m_pPacketParser.m_iErrorMessage == 0)
                    {
                        m_strXml = InfoMyChar.m_strImage_Notice_XML;
                    }
                }
            }
        }

        ParsingXml();
    }

    private void DeleteSpaceBeforeParsing()
    {
        int iSpaceCount = 0;

        char[] chArr = m_strXml.ToCharArray();

        // Counts only leading space characters, so a tab, a line break or a byte order mark stops
        // the count; "  <x>" has two characters removed.
        for (int i = 0; i < chArr.Length; i++)
        {
            if (chArr[i] != ' ')
            {
                break;
            }

            iSpaceCount = i + 1;
        }

        m_strXml = m_strXml.Substring(iSpaceCount, chArr.Length - iSpaceCount);
    }

    private void HtmlSpecialChar()
    {
        // Replacements run in this order, so "&amp;lt;" ends as "&lt;", because "&lt;" was handled
        // before "&amp;". The last line turns a backslash-quote pair into a plain quote.
        m_strXml = m_strXml.Replace("&lt;", "<");
        m_strXml = m_strXml.Replace("&gt;", ">");
        m_strXml = m_strXml.Replace("&quot;", "\"");
        m_strXml = m_strXml.Replace("&amp;", "&");
        m_strXml = m_strXml.Replace("&apos;", "\'");
        m_strXml = m_strXml.Replace("&nbsp;", " ");
        m_strXml = m_strXml.Replace("\\\"", "\"");
    }

    private void ParsingXml()
    {
        bool bByteOrderCheck = false;

        // Encoding.Unicode is little-endian UTF-16, so a leading byte order mark U+FEFF, or any
        // first character whose low byte is 0xFF, gives a first byte of 0xFF. The check runs on
        // the raw text, before spaces are trimmed.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(m_strXml.ToCharArray());

        if (bytes.Length > 0 && bytes[0] == 0xFF)
        {
            bByteOrderCheck = true;
        }

        DeleteSpaceBeforeParsing();
        HtmlSpecialChar();

        if (m_strXml == string.Empty)
        {
            GameManager.Instance.HideLoadingCicle(false);
            GameObject.DestroyImmediate(this.gameObject);
            return;
        }

        try
        {
            StringReader stringReader = new StringReader(m_strXml);

            if (bByteOrderCheck)
            {
                // Skips that first character so XmlReader does not see it.
                stringReader.Read();
            }

            m_pXmlReader = XmlReader.Create(stringReader);

            m_pXmlReader.MoveToNextAttribute();
            // Each FileName must be followed by a LinkUrl; a FileName without one ends the loop
            // and is dropped.
            while (m_pXmlReader.ReadToFollowing("FileName"))
            {
                _TImageNotice tTemp = new _TImageNotice();

                tTemp.m_strTextureLink = m_pXmlReader.ReadElementContentAsString();

                if (!m_pXmlReader.ReadToFollowing("LinkUrl")) break;

                tTemp.m_strLink = m_pXmlReader.ReadElementContentAsString();

                if (!tTemp.m_strLink.Contains("http://") && !tTemp.m_strLink.Contains("https://"))
                {
                    tTemp.m_strLink = "http://" + tTemp.m_strLink;
                }

                m_listImageNotice.Add(tTemp);
            }
        }
        catch (XmlException e)
        {
            Debug.LogError(e);
            GameManager.Instance.HideLoadingCicle(false);
            GameObject.DestroyImmediate(this.gameObject);
            return;
        }

        if (m_listImageNotice.Count == 0)
        {
            GameManager.Instance.HideLoadingCicle(false);
            GameObject.DestroyImmediate(this.gameObject);
            return;
        }

        StartCoroutine(_GetTexture());

        m_bBlinkArrow = true;
        StartCoroutine(_ShowArrow());
    }

    IEnumerator _GetTexture()
    {
        int iCount = 0;

        for (int i = 0; i < m_listImageNotice.Count; i++)
        {
            // Images download one at a time, each awaited before the next.
            WWW pWWW = new WWW(m_listImageNotice[i].m_strTextureLink);

            while (!pWWW.isDone)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            GameObject pObj = new GameObject(string.Format("Image{0}", i));

            pObj.layer = 8;
            pObj.transform.parent = m_pTransform_ImageBase;
            pObj.transform.localScale = Vector3.one;
            // Each page object is created and placed at 576 * i even when its download fails, so
            // page positions match list indices.
            pObj.transform.localPosition = new Vector3(576.0f * i, 0.0f, 0.0f);

            // A page counts only when there was no error and its texture is wider than 100 pixels.
            // Only such pages get the UITexture, the trigger collider and OnClick_Child.
            if (string.IsNullOrEmpty(pWWW.error) && pWWW.texture.width > 100)
            {
                iCount++;

                UITexture pTexture = pObj.AddComponent<UITexture>();
                pTexture.mainTexture = pWWW.texture;
                pTexture.width = 576;
                pTexture.height = 864;
                pTexture.depth = 5;

                BoxCollider pCollider = pObj.AddComponent<BoxCollider>();
                pCollider.center = Vector3.zero;
                pCollider.size = new Vector3(576.0f, 864.0f, 1.0f);
                pCollider.isTrigger = true;

                pObj.AddComponent<OnClick_Child>();
            }
        }

        // The notice appears only if some page loaded before the five-second check ran; otherwise
        // the loading circle stays up until _CheckTimeOut removes the object.
        if (iCount > 0)
        {
            m_bGotTexture = true;
            m_pTransform_UI_Base.gameObject.SetActive(true);

            GameManager.Instance.HideLoadingCicle(false);
        }
    }

    IEnumerator _CheckTimeOut()
    {
        float fDt = 0.0f;
        float fSt = Time.time;

        while (fDt < m_fTimeOut)
        {
            yield return new WaitForEndOfFrame();

            fDt = Time.time - fSt;
        }

        // On timeout with no texture, the notice is also marked not to open again today.
        if (!m_bGotTexture)
        {
            RUtil.SetNoOpenToday();
            GameManager.Instance.HideLoadingCicle(false);
            GameObject.DestroyImmediate(this.gameObject);
        }
    }

    public override void OnChildClick(string ObjectName)
    {
        if (m_bIsSlide) return;

        if (ObjectName.Contains("Image"))
        {
            int iNumber = -1;
            // The page index is read from the single last character of the name, so "Image2" opens
            // m_listImageNotice[2].m_strLink.
            if (int.TryParse(ObjectName.Substring(ObjectName.Length - 1, 1), out iNumber))
            {
                Application.OpenURL(m_listImageNotice[iNumber].m_strLink);
            }
        }

        if (ObjectName.Contains("Sprite_Arrow_Back"))
        {
            int iNumber = -1;
            if (int.TryParse(ObjectName.Substring(ObjectName.Length - 1, 1), out iNumber))
            {
                // Arrow buttons fake a 100-unit swipe. Back button 0 gives a move of -100, which
                // slides to the previous page; button 1 gives +100, the next page.
                if (iNumber == 0)
                {
                    m_vPos1 = Vector3.zero;
                    m_vPos2 = new Vector3(100.0f, 0.0f, 0.0f);
                }
                else
                {
                    m_vPos1 = new Vector3(100.0f, 0.0f, 0.0f);
                    m_vPos2 = Vector3.zero;
                }

                StartCoroutine(_CheckSlideItem());
            }
        }


        if (ObjectName == "Sprite_Button_Close")
        {
            if (m_bToday)
            {
                RUtil.SetNoOpenToday();
            }

            GameObject.DestroyImmediate(this.gameObject);
        }

        if (ObjectName == "Sprite_Button_Today")
        {
            m_bToday = !m_bToday;
            SetCheckBox();
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        if (ObjectName.Contains("Image"))
        {
            if (m_bIsSlide) return;

            // The flag is stored on release too, which ends the wait loop in _CheckSlide.
            m_bPressed = bPressed;
            if (m_bPressed)
            {
                StartCoroutine(_CheckSlide());
            }
        }
    }

    IEnumerator _CheckSlide()
    {
        m_vPos1 = Input.mousePosition;

        while (m_bPressed)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_vPos2 = Input.mousePosition;

        StartCoroutine(_CheckSlideItem());
    }

    IEnumerator _CheckSlideItem()
    {
        m_bIsSlide = true;

        // A positive value means the pointer moved left: the strip moves by -576 and the page
        // number goes up. Moves of 20 units or less change nothing.
        float fMoveDir = m_vPos1.x - m_vPos2.x;

        bool bGoNext = false;

        if (Mathf.Abs(fMoveDir) > 20)
        {
            AnimationController pAniCon = new AnimationController();

            Vector3 vMoveVal = new Vector3(576.0f, 0.0f, 0.0f);

            if (fMoveDir > 0.0f)
            {
                vMoveVal *= -1.0f;
                bGoNext = true;
            }

            Vector3 vMoveFrom = m_pTransform_ImageBase.localPosition;
            Vector3 vMoveTo = vMoveFrom + vMoveVal;

            // The target must lie between 0 and -576 * (count - 1). With 3 pages that range is 0
            // to -1152, so swiping past either end does nothing.
            if (vMoveTo.x <= 0.0f)
            {
                if (vMoveTo.x >= 576.0f * (m_listImageNotice.Count - 1) * -1.0f)
                {
                    yield return StartCoroutine(RUtil._Animation_Position(pAniCon, m_pTransform_ImageBase, 0.2f, vMoveFrom, vMoveTo, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT, false));

                    // The page number changes only after the 0.2 s ease-out move has finished.
                    if (bGoNext)
                    {
                        m_iRewardPage++;
                    }
                    else
                    {
                        m_iRewardPage--;
                    }

                    CheckArrow();
                }
            }
        }

        m_bIsSlide = false;
    }

    IEnumerator _ShowArrow()
    {
        CheckArrow();

        AnimationController[] pController = new AnimationController[2];
        for (int i = 0; i < 2; i++)
        {
            pController[i] = new AnimationController();
        }

        // Each round starts a 1 s alpha animation on both arrows and waits for both to finish,
        // which keeps them in step. Once m_bBlinkArrow is false they are stopped and made fully
        // transparent.
        while (m_bBlinkArrow)
        {
            for (int i = 0; i < 2; i++)
            {
                StartCoroutine(RUtil._Animation_Alpha(pController[i], m_pSprite_Arrow[i], 1.0f, 0.0f, 1.0f, E_ANIMATION_STYLE.SIN));
            }

            for (int i = 0; i < 2; i++)
            {
                while (!pController[i].m_bDoneAnimation_Alpha && m_bBlinkArrow)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        for (int i = 0; i < 2; i++)
        {
            pController[i].StopAll();
            m_pSprite_Arrow[i].alpha = 0.0f;
        }
    }

    private void CheckArrow()
    {
        // With fewer than two notices the arrows are left as they are.
        if (m_listImageNotice.Count < 2)
        {
            return;
        }

        // The first page shows only the forward arrow, the last page only the back one, and pages
        // between show both.
        if (m_iRewardPage == 1)
        {
            m_pSprite_Arrow[0].gameObject.SetActive(false);
            m_pSprite_Arrow[1].gameObject.SetActive(true);

            m_pSprite_Arrow_Back[0].gameObject.SetActive(false);
            m_pSprite_Arrow_Back[1].gameObject.SetActive(true);
        }
        else if (m_iRewardPage == m_listImageNotice.Count)
        {
            m_pSprite_Arrow[0].gameObject.SetActive(true);
            m_pSprite_Arrow[1].gameObject.SetActive(false);

            m_pSprite_Arrow_Back[0].gameObject.SetActive(true);
            m_pSprite_Arrow_Back[1].gameObject.SetActive(false);
        }
        else
        {
            m_pSprite_Arrow[0].gameObject.SetActive(true);
            m_pSprite_Arrow[1].gameObject.SetActive(true);

            m_pSprite_Arrow_Back[0].gameObject.SetActive(true);
            m_pSprite_Arrow_Back[1].gameObject.SetActive(true);
        }
    }
}
