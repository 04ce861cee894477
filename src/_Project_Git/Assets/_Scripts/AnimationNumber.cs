/*
 * Animates a UILabel counting toward a target number: every 0.01 s it adds a step and reformats
 * the text with an optional sign and thousands separators. SetNumber sets the target and step size
 * and starts the count coroutine if it is not running. It can also start a one-shot scale pulse or
 * up-down bounce, both applied to the parent transform. OnDisable records whether counting was in
 * progress so OnEnable can restart it, and m_bWaitting holds the count at its start until cleared.
 */
using UnityEngine;
using System.Collections;

public class AnimationNumber : MonoBehaviour {

    private UILabel m_pLabel;
    public int m_iNumber;
    public bool m_bAnimate;
    private bool m_bMinus;
    private bool m_bShowPlus;
    private bool m_bAnimate_Scale;
    private bool m_bAnimate_Updown;

    public bool m_bWaitting;

    /// <summary>
    /// Divisor for the step size: a larger value gives smaller steps and a longer count.
    /// </summary>
    private int m_iSpeed = 99;
    /// <summary>
    /// Per-tick increment for the scale and up-down animations; SetMoveSpeed only accepts whole
    /// numbers.
    /// </summary>
    private float m_fMoveSpeed = 0.15f;

    private bool m_bPlay_Scale = false;
    private bool m_bScaleAgain = false;
    private bool m_bPlay_Updown = false;
    private bool m_bUpdownAgain = false;

    /// <summary>
    /// -1 means nothing has been shown yet; ResetNumber returns to this value, so the next count
    /// starts from -1.
    /// </summary>
    public int m_iNowData = -1;
    private int m_iAddNum = 1;

	private bool m_bMakeComma = true;
    private bool m_bResume = false;

	// Use this for initialization
	void Start () {
        m_pLabel = GetComponent<UILabel>();
	}

    void OnEnable()
    {
        if (m_bResume)
        {
            m_bResume = false;
            StartCoroutine(AnimateNumber());
        }
    }

    void OnDisable()
    {
        // Remembers whether counting was running so OnEnable can restart the coroutine.
        m_bResume = m_bAnimate;
        m_bAnimate = false;
    }

	public void SetMakeComma(bool bMakeComma)
	{
		m_bMakeComma = bMakeComma;
	}

    public void Refresh()
    {
        if (m_pLabel == null)
        {
            m_pLabel = GetComponent<UILabel>();
        }
        m_pLabel.text = m_iNumber.ToString();
    }

    public void SetAlpha(float fAlpha)
    {
        m_pLabel.alpha = fAlpha;
    }

    public void SetColor(Color cColor)
    {
        m_pLabel.color = cColor;
    }

    public void SetSpeed(int iSpeed)
    {
        m_iSpeed = iSpeed;
    }

    public void SetMoveSpeed(int iSpeed)
    {
        m_fMoveSpeed = iSpeed;
    }

    public void SetShowPlus(bool bShowPlus)
    {
        m_bShowPlus = bShowPlus;
    }

    public void SetScaleAnimate(bool bScaleAnimation)
    {
        m_bAnimate_Scale = bScaleAnimation;
    }

    public void SetUpdownAnimate(bool bAnimate_Updown)
    {
        m_bAnimate_Updown = bAnimate_Updown;
    }

    public void ResetNumber()
    {
        m_pLabel.text = string.Empty;
        m_iNowData = -1;
    }

    /// <summary>
    /// A negative input is stored as its magnitude with m_bMinus set. The step is (target −
    /// current) / m_iSpeed, with a minimum of 1, and a multiple of 10 is raised by one. Example:
    /// from -1 to 9999 with speed 99 gives 10000/99 = 101. From 0 to 990 gives 10, which becomes
    /// 11.
    /// </summary>
    public void SetNumber(int iNumber)
    {
        if (iNumber < 0)
        {
            m_bMinus = true;
            iNumber = -iNumber;
        }
        else
        {
            m_bMinus = false;
        }
        m_iNumber = iNumber;

        int iSpeed = (m_iNumber - m_iNowData) / m_iSpeed;

        if (iSpeed <= 0)
        {
            iSpeed = 1;
        }

        if (iSpeed % 10 == 0)
        {
            iSpeed += 1;
        }


        m_iAddNum = iSpeed;

        if (m_bAnimate == false)
        {
            StartCoroutine(AnimateNumber());
        }

        if (m_bAnimate_Scale == true)
        {
            if (m_bPlay_Scale == false)
            {
                StartCoroutine(AnimateScale());
            }
            else
            {
                m_bScaleAgain = true;
            }
        }

        if (m_bAnimate_Updown == true)
        {
            if (m_bPlay_Updown == false)
            {
                StartCoroutine(AnimateUpdown());
            }
            else
            {
                m_bUpdownAgain = true;
            }
        }

        // Both flags are consumed, so they must be set again before each SetNumber that should
        // animate.
        m_bAnimate_Scale = false;
        m_bAnimate_Updown = false;
    }

    IEnumerator AnimateNumber()
    {
        m_bAnimate = true;

        string strFormat = "{0:#,0}";
        




        // Counting does not begin while m_bWaitting is true; it is checked every 0.01 s.
        while(m_bWaitting == true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if(m_pLabel == null)
        {
            m_pLabel = GetComponent<UILabel>();
        }
        if(m_pLabel != null)
        {
            // A step that passes the target is corrected on the next tick. Example: -1 + 99×101 =
            // 9998, then 10099 is shown briefly before snapping to 9999. A lower target is reached
            // in a single jump.
            while (m_iNowData != m_iNumber)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                if (m_iNowData < m_iNumber)
                {
                    m_iNowData += m_iAddNum;
                }
                else
                {
                    m_iNowData = m_iNumber;
                }

				// The format is chosen again on every tick, and minus takes precedence over plus.
				if(m_bMakeComma == false)
				{
					if (m_bMinus == true)
					{
						strFormat = "-{0}";
					}
					else if (m_bShowPlus == true)
					{
						strFormat = "+{0}";
					}
					else
					{
						strFormat = "{0}";
					}
				}
				else
				{
					if (m_bMinus == true)
					{
						strFormat = "-{0:#,0}";
					}
					else if (m_bShowPlus == true)
					{
						strFormat = "+{0:#,0}";
					}
					else
					{
						strFormat = "{0:#,0}";
					}
				}

                // For example, 12345 with comma and plus enabled shows "+12,345", using the
                // current culture's group separator.
                m_pLabel.text = string.Format(strFormat, m_iNowData);
            }
        }
        m_bAnimate = false;
    }

    /// <summary>
    /// The parent grows for 8 ticks by m_fMoveSpeed×1.5 (0.225 by default, peaking at 2.8) and then
    /// shrinks back. A new request sets m_bScaleAgain, which breaks the loop and restarts the pulse
    /// from scale 1.
    /// </summary>
    IEnumerator AnimateScale()
    {
        do
        {
            m_bPlay_Scale = true;
            m_bScaleAgain = false;
            float fScale = 1;
            for (int i = 0; i < 8; i++)
            {
                fScale += m_fMoveSpeed * 1.5f;
                transform.parent.localScale = Vector3.one * fScale;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                if (m_bScaleAgain == true)
                {
                    break;
                }
            }
            for (int i = 0; i < 8; i++)
            {
                fScale -= m_fMoveSpeed * 1.5f;
                transform.parent.localScale = Vector3.one * fScale;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                if (m_bScaleAgain == true)
                {
                    break;
                }
            }
            transform.parent.localScale = Vector3.one;
        } while (m_bScaleAgain == true);
        m_bPlay_Scale = false;
    }
    /// <summary>
    /// The parent rises along y to at most 30×1.8 = 54 units with the default speed, then falls
    /// with clamping at 0. After one extra tick it snaps back to zero, and the bounce restarts if
    /// m_bUpdownAgain was set.
    /// </summary>
    IEnumerator AnimateUpdown()
    {

        do
        {
            m_bPlay_Updown = true;
            m_bUpdownAgain = false;
            float fScale = 0;
            
            Vector3 vSized = new Vector3(0, 30f, 0);

            for(int i = 0; i < 8; i++)
            {
                fScale += m_fMoveSpeed * 1.5f;
                transform.parent.localPosition = vSized * fScale;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                if (m_bUpdownAgain == true)
                {
                    break;
                }
            }
            for (int i = 0; i < 8; i++)
            {
                fScale -= m_fMoveSpeed * 1.5f;
                if (fScale < 0)
                {
                    fScale = 0;
                }

                transform.parent.localPosition = vSized * fScale;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                if (m_bUpdownAgain == true)
                {
                    break;
                }
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            transform.parent.localPosition = Vector3.zero;
        } while (m_bUpdownAgain == true);

        m_bPlay_Updown = false;
    }


}
