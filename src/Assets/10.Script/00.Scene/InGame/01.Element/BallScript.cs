/*
 * Displays one ball as a UISprite whose sprite name comes from its EBubble color, with a second
 * sprite used as a strong-drop overlay. Initialize finds both child sprites and assigns the
 * preloaded core atlas once, and SetImage calls it before changing names. Strong-drop overlays
 * blink in step across balls. The first ball to get an overlay starts one coroutine that writes a
 * static alpha, and each ball runs its own coroutine that copies that alpha into its sprite until
 * m_bStropStrongDropBlink is set. ResetStrongDropData clears the static state so the next overlay
 * restarts the shared blink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class BallScript : MonoBehaviour
{
    [HideInInspector]
    public bool                 bSelected;
    [HideInInspector]
    public bool                 bPressed;
    [HideInInspector]
    public bool                 m_bIsEnhanced = false;//강화된 버블인가?

    public UISprite             m_pSprite=null;
    public UISprite             m_pSpriteStrong = null;//강화유리알	
    
    /// <summary>
    /// Guards Initialize so the child lookups and atlas assignment run only once per instance.
    /// </summary>
    private bool                m_bIsInit = false;

    /// <summary>
    /// Static and shared by every BallScript. It is true while the shared blink coroutine runs, so
    /// only the first SetStrongDropImage call after a reset starts it.
    /// </summary>
    private static bool         m_bIsFirstStrongDropSet = false;

    /// <summary>
    /// True while this ball's copy coroutine runs, so repeated SetStrongDropImage calls do not
    /// start a second one.
    /// </summary>
    public bool                 m_bIsStrongDropBlink = false;
    /// <summary>
    /// Ends this ball's copy loop in _SetStrongDropImage once true. This class never sets it.
    /// </summary>
    public bool                 m_bStropStrongDropBlink;

    /// <summary>
    /// Static alpha from 0 to 1, written by the shared blink coroutine and read by every ball's
    /// overlay, so all overlays fade together.
    /// </summary>
    private static float        m_iStrongDropBlinkSync = 1.0f;

    public EBubble              m_eBubbleImage = EBubble.eBubble_None;

    public void Initialize()
    {
        if (m_bIsInit) {
            return;
        }
        m_pSprite       = transform.Find("Background").GetComponent<UISprite>();
        m_pSpriteStrong = transform.Find("Sprite_StrongDrop").GetComponent<UISprite>();
        UIAtlas         pAtlas = null;
        Ingame_Manager  pIngame_Manager = null;

        // If no Ingame_Manager is found, the sprites keep their current atlas, but the instance is
        // still marked initialized.
        RUtil.GetIngameManager(transform.parent, out pIngame_Manager);
        if (pIngame_Manager != null) {
            pAtlas = pIngame_Manager.GetPreLoadAtlas("InGame_CoreImage");
            m_pSprite.atlas = pAtlas;
            m_pSpriteStrong.atlas = pAtlas;
        }
        m_bIsInit = true;
    }

    public void SetIsEnhance( bool bIsEnhance)
    {
        m_bIsEnhanced = bIsEnhance;
    }

	/// <summary>
	/// Uses the "2" variant of the color's sprite when bSelected is true, so bSelected must be set
	/// before this call. A color without a case leaves the previous name, and Disturb uses the same
	/// name in both states.
	/// </summary>
	public void SetImage( EBubble eBubbleImage) { // 색지정
        Initialize();
        m_eBubbleImage = eBubbleImage;
        if (bSelected) {
            switch (m_eBubbleImage) {
                case EBubble.eBubble_Blue: m_pSprite.spriteName     = "Ball_Blue2"; break;
                case EBubble.eBubble_Green: m_pSprite.spriteName    = "Ball_Green2"; break;
                case EBubble.eBubble_Heal: m_pSprite.spriteName     = "Ball_Heal2"; break;
                case EBubble.eBubble_Red: m_pSprite.spriteName      = "Ball_Red2"; break;
                case EBubble.eBubble_Violet: m_pSprite.spriteName   = "Ball_Violet2"; break;
                case EBubble.eBubble_Yellow: m_pSprite.spriteName   = "Ball_Yellow2"; break;
                case EBubble.eBubble_Disturb: m_pSprite.spriteName  = "Ball_disturb"; break;
                case EBubble.eBubble_Joker: m_pSprite.spriteName    = "Ball_Joker2"; break;
            }
        } else {
            switch (m_eBubbleImage) {
                case EBubble.eBubble_Blue:      m_pSprite.spriteName    = "Ball_Blue"; break;
                case EBubble.eBubble_Green:     m_pSprite.spriteName    = "Ball_Green"; break;
                case EBubble.eBubble_Heal:      m_pSprite.spriteName    = "Ball_Heal"; break;
                case EBubble.eBubble_Red:       m_pSprite.spriteName    = "Ball_Red"; break;
                case EBubble.eBubble_Violet:    m_pSprite.spriteName    = "Ball_Violet"; break;
                case EBubble.eBubble_Yellow:    m_pSprite.spriteName    = "Ball_Yellow"; break;
                case EBubble.eBubble_Disturb:   m_pSprite.spriteName    = "Ball_disturb"; break;
                case EBubble.eBubble_Joker:     m_pSprite.spriteName    = "Ball_Joker"; break;
            }
        }
        // Enhanced balls use the "_E" variant, except Disturb and Joker. The Contains check stops
        // "_E" from being appended twice when the switch left an already-suffixed name unchanged.
        if (m_bIsEnhanced && !m_pSprite.spriteName.Contains("_E") && m_eBubbleImage != EBubble.eBubble_Disturb && m_eBubbleImage != EBubble.eBubble_Joker) {
            m_pSprite.spriteName += "_E";
        }
        // Resizes the sprite to the chosen image's native size.
        m_pSprite.MakePixelPerfect();
    }

    //강화 공 션타일때
    public void SetStrongDropImage()
    {
        // The overlay uses the "6" variant of the color's sprite. It reads m_eBubbleImage and
        // m_pSpriteStrong, so SetImage must have run first.
        switch (m_eBubbleImage) {
            case EBubble.eBubble_Blue:   m_pSpriteStrong.spriteName = "Ball_Blue6"; break;
            case EBubble.eBubble_Green:  m_pSpriteStrong.spriteName = "Ball_Green6"; break;
            case EBubble.eBubble_Heal:   m_pSpriteStrong.spriteName = "Ball_Heal6"; break;
            case EBubble.eBubble_Red:    m_pSpriteStrong.spriteName = "Ball_Red6"; break;
            case EBubble.eBubble_Violet: m_pSpriteStrong.spriteName = "Ball_Violet6"; break;
            case EBubble.eBubble_Yellow: m_pSpriteStrong.spriteName = "Ball_Yellow6"; break;
            case EBubble.eBubble_Disturb:m_pSpriteStrong.spriteName = "Ball_disturb"; break;
            case EBubble.eBubble_Joker:  m_pSpriteStrong.spriteName = "Ball_Joker6"; break;
        }
        if (m_bIsEnhanced && !m_pSpriteStrong.spriteName.Contains("_E") && m_eBubbleImage != EBubble.eBubble_Disturb && m_eBubbleImage != EBubble.eBubble_Joker) {
            m_pSpriteStrong.spriteName += "_E";
        }
        m_pSpriteStrong.MakePixelPerfect();
        // Starts at the current shared alpha, so a newly shown overlay matches the others at once.
        m_pSpriteStrong.alpha = m_iStrongDropBlinkSync;
        m_pSpriteStrong.gameObject.SetActive(true);

        if (!m_bIsFirstStrongDropSet) {
            m_bIsFirstStrongDropSet = true;
            StartCoroutine(_SyncStrongDropBlink());
        }
        if (!m_bIsStrongDropBlink) {
            m_bIsStrongDropBlink = true;
            StartCoroutine(_SetStrongDropImage());
        }
    }

    /// <summary>
    /// Alternates the shared alpha every 0.3 s, fading 1 to 0 and then 0 to 1, with a quintic ease
    /// that changes slowly at first. At fDt 0.15 the ease is 0.5^5 ≈ 0.03, so the alpha is still
    /// about 0.97 halfway through a fade-out. The loop ends after ResetStrongDropData clears the
    /// flag.
    /// </summary>
    IEnumerator _SyncStrongDropBlink()
    {
        float   fDt     = 0.0f;
        float   fEt     = 0.3f;
        float   fPer    = 0.0f;
        bool    bInverse= false;

        while (m_bIsFirstStrongDropSet) {
            if (!bInverse) {
                fPer = QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
                m_iStrongDropBlinkSync = 1.0f - fPer;
            } else {
                fPer = QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
                m_iStrongDropBlinkSync = fPer;
            }
            // At the end of each half cycle, the direction flips and the alpha snaps to the new
            // half's starting value. This discards the overshoot from fDt passing fEt.
            if (fDt > fEt) {
                bInverse = !bInverse;
                fDt     = 0.0f;
                if (!bInverse) {
                    m_iStrongDropBlinkSync = 1.0f;
                } else {
                    m_iStrongDropBlinkSync = 0.0f;
                }
            }
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
    }

    /// <summary>
    /// The running blink coroutine exits on its next pass, and the next overlay starts a fresh one
    /// from full alpha.
    /// </summary>
    public static void ResetStrongDropData()
    {
        m_bIsFirstStrongDropSet = false;
        m_iStrongDropBlinkSync = 1.0f;
    }

    IEnumerator _SetStrongDropImage()
    {
        // Copies the shared alpha every frame. When the loop ends, clearing m_bIsStrongDropBlink
        // lets a later SetStrongDropImage start it again.
        while (!m_bStropStrongDropBlink) {
            m_pSpriteStrong.alpha = m_iStrongDropBlinkSync;
            yield return new WaitForEndOfFrame();
        }
        m_bIsStrongDropBlink = false;
    }

    /// <summary>
    /// Returns StartValue + EndValue·t^5 with t = fNowTime/fEndTime, so EndValue acts as the change
    /// rather than the target. For example, 0.15 of 0.3 gives 0.03125.
    /// </summary>
    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }

    public EBubble GetImage()
    {
        return m_eBubbleImage;
    }
}
