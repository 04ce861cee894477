/*
 * Draws a laser line between two points as one stretched UISprite tinted by bubble color, and
 * stores a line ID used for collision with the knife item. SetLine initializes on first use, then
 * rotates, places and widens the sprite. Strong lines cycle through six colored sprites in step: a
 * static index is advanced by one coroutine, started by the first line to initialize, and each
 * strong line reads that index every frame. StrongLineOff clears that static state. HideLine and
 * DestroyLine fade the sprite out, and DestroyLine then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class BubbleLine : MonoBehaviour {

    private UISprite m_pSprite      = null;         //  레이져의 스프라이트
    private bool    m_bInitialze    = false;        //  초기화 여부
    private int     m_iLineID       = 0;            //  라인 아이디. 나이프 아이템 및 기타등등과 충돌처리에 사용

    /// <summary>
    /// Static and shared by all lines, so only one color-cycling coroutine runs at a time.
    /// </summary>
    private static bool m_bIsStrongLineSync = false;
    private bool        m_bIsStrongLineAnimation;

    /// <summary>
    /// Static color index from 0 to 5, read by every strong line so all of them show the same color
    /// at once.
    /// </summary>
    private static int m_iStrongLine = 0;
	
    //처음 설정
    void Initialize()
    {
        m_pSprite       = transform.Find("Sprite").GetComponent<UISprite>();
        UIAtlas         pAtlas = null;
        Ingame_Manager  pIngame_Manager = null;

        RUtil.GetIngameManager(transform.parent, out pIngame_Manager);
        if (pIngame_Manager != null) {
            pAtlas = pIngame_Manager.GetPreLoadAtlas("InGame_CoreImage");
            m_pSprite.atlas = pAtlas;
        }
        m_bInitialze    = true;
        if (!m_bIsStrongLineSync) {
            m_bIsStrongLineSync = true;
            StartCoroutine(_StrongLineSync());
        }
    }

    /// <summary>
    /// Stops the cycling loop and resets the index, so the next line to initialize starts a new
    /// cycle from the first color.
    /// </summary>
    public static void StrongLineOff()
    {
        m_bIsStrongLineSync = false;
        m_iStrongLine       = 0;
    }

    /// <summary>
    /// Advances the shared index once fDt exceeds 0.01 s, wrapping from 5 back to 0. At 60 fps each
    /// frame adds about 0.0167, so after the first frame the index advances on every frame.
    /// </summary>
    IEnumerator _StrongLineSync()
    {
        float   fDt = 0.0f;
        while (m_bIsStrongLineSync) {
            if (fDt > 0.01f) {
                m_iStrongLine++;
                if (m_iStrongLine > 5) {
                    m_iStrongLine = 0;
                }
                fDt     = 0.0f;
            }
            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }
    }

    //나이프 아이템과 충돌처리에 사용되는 라인 아이디 설정
    public void SetLineID( int iID)
    {
        m_iLineID   = iID;
    }

    //나이프 아이템과 충돌처리에 사용되는 라인 아이디 가져오기
    public int GetLineID()
    {
        return m_iLineID;
    }

    //강화된 라인을 설정 했을시 설정
    public void SetLineStrong()
    {
        // Starts the per-line loop only once; it keeps running until the object is destroyed or
        // deactivated.
        if (!m_bIsStrongLineAnimation) {
            m_bIsStrongLineAnimation    = true;
            StartCoroutine(_SetLineStrong());
        }
    }

    /// <summary>
    /// Maps the shared index to a sprite every frame: 0 blue, 1 green, 2 red, 3 yellow, 4 violet,
    /// and any other value heal.
    /// </summary>
    IEnumerator _SetLineStrong()
    {
        while (true) {
            if (m_iStrongLine == 0) {
                m_pSprite.spriteName = "Ball_Blue4";
            } else if (m_iStrongLine == 1) {
                m_pSprite.spriteName = "Ball_Green4";
            } else if (m_iStrongLine == 2) {
                m_pSprite.spriteName = "Ball_Red4";
            } else if (m_iStrongLine == 3) {
                m_pSprite.spriteName = "Ball_Yellow4";
            } else if (m_iStrongLine == 4) {
                m_pSprite.spriteName = "Ball_Violet4";
            } else {
                m_pSprite.spriteName = "Ball_Heal4";
            }

            yield return new WaitForEndOfFrame();
        }
    }

    //레이져 라인 셋팅
    public void SetLine(Vector3 vPos1, Vector3 vPos2, EBubble eBubbleColor, int iLineID)
    {
        if (!m_bInitialze) {
            Initialize();
        }
        m_iLineID               = iLineID;
        transform.localRotation = Quaternion.identity;
        // Resets the rotation first so repeated calls do not accumulate, then turns around z by
        // the angle RUtil.GetRad gives for the two points.
        transform.Rotate(0.0f, 0.0f, RUtil.GetRad(vPos1, vPos2));
        // The depth change comes after the rotation, which used the original point.
        vPos1.z                 = 8.0f;
        transform.localPosition = vPos1; //시각효과 베기 위하여 깊이 수정

        Vector3 vEBallScale     = m_pSprite.transform.localScale;
        // Width is the 2D distance between the points, ignoring z. For example, (0,0) to (30,40)
        // gives 50. A zero length hides the sprite instead of setting its width.
        vEBallScale.x           = Mathf.Sqrt((vPos1.x - vPos2.x) * (vPos1.x - vPos2.x) + (vPos1.y - vPos2.y) * (vPos1.y - vPos2.y));
        if (vEBallScale.x > 0) {
            m_pSprite.alpha = 1.0f;
            m_pSprite.width = (int)vEBallScale.x;
        } else {
            m_pSprite.alpha = 0.0f;
        }

        // Disturb and Joker have no case, so those colors keep the previous sprite.
        switch(eBubbleColor){
            case EBubble.eBubble_Blue:      m_pSprite.spriteName = "Ball_Blue4"; break;
            case EBubble.eBubble_Green:     m_pSprite.spriteName = "Ball_Green4"; break;
            case EBubble.eBubble_Red:       m_pSprite.spriteName = "Ball_Red4"; break;
            case EBubble.eBubble_Yellow:    m_pSprite.spriteName = "Ball_Yellow4"; break;
            case EBubble.eBubble_Violet:    m_pSprite.spriteName = "Ball_Violet4"; break;
            case EBubble.eBubble_Heal:      m_pSprite.spriteName = "Ball_Heal4"; break;
        }    
    }

    //레이져 시각효과를 숨긴다.
    public void HideLine() {
        StartCoroutine(_HideLine());
    }
    /// <summary>
    /// Lowers alpha by 0.2 every 0.05 s, so a fully visible line fades in about five steps, roughly
    /// a quarter second. Alpha is then pinned at 0 because the last subtraction can go below it.
    /// </summary>
    IEnumerator _HideLine() {
        while (m_pSprite.alpha > 0.0f) {
            m_pSprite.alpha = m_pSprite.alpha - 0.2f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
        }
        m_pSprite.alpha = 0.0f;
    }

    //레이져 시각효과를 숨긴 후 파괴한다.
    public void DestroyLine() {
        StartCoroutine(_DestroyLine());
    }
    /// <summary>
    /// Uses the same fade as _HideLine, then destroys the whole line object.
    /// </summary>
    IEnumerator _DestroyLine() {
        while (m_pSprite.alpha > 0.0f) {
            m_pSprite.alpha = m_pSprite.alpha - 0.2f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
        }
        Destroy(gameObject);
    }
}
