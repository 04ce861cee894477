/*
 * Pulses a bullet while a flag is set: StartAnimation starts two coroutines, one bouncing the
 * sprite's alpha between 0.7 and 1 every 0.01 s and one bouncing this transform's scale between
 * 0.5 and 1 every 0.03 s. StopAnimation clears the flag, each loop exits after its current wait,
 * and the alpha ends at 0.
 */
using UnityEngine;
using System.Collections;
public class InGame_Bullet_GrenadeAinmation : MonoBehaviour
{
    bool m_bAnimate = false;
    UISprite m_pSprite;
    bool m_bInitialize = false;
    void Initialize()
    {
        m_pSprite = transform.Find("Size").Find("Sprite").GetComponent<UISprite>();
        m_bInitialize = true;
    }
    public void StartAnimation()
    {
        if (m_bInitialize == false) Initialize();
        m_bAnimate = true;
        StartCoroutine(AnimateBright());
        StartCoroutine(AnimateSize());
    }
    public void StopAnimation()
    {
        m_bAnimate = false;
    }
    IEnumerator AnimateBright()
    {
        float fAlpha = 1f;
        float fAdd = 0.1f;
        // do-while runs at least one step even if the flag is already cleared.
        do
        {
            fAlpha += fAdd;
            // Bounce example: 1 plus 0.1 gives 1.1, which clamps to 1 and turns fAdd to -0.1. Then
            // come 0.9, 0.8 and 0.7, and 0.6 clamps back to 0.7 and flips the step again.
            if (fAlpha < 0.7f)
            {
                fAlpha = 0.7f;
                fAdd *= -1;
            }
            else if (fAlpha > 1f)
            {
                fAlpha = 1f;
                fAdd *= -1;
            }
           
            m_pSprite.alpha = fAlpha;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        } while (m_bAnimate);

        // The sprite is hidden once animation stops.
        m_pSprite.alpha = 0;
    }
    IEnumerator AnimateSize()
    {
        float fSize = 1f;
        float fAdd = 0.1f;

        do
        {

            fSize += fAdd;
            if (fSize < 0.5f)
            {
                fSize = 0.5f;
                fAdd *= -1;
            }
            else if (fSize > 1f)
            {
                fSize = 1;
                fAdd *= -1;
            }
            // The size pulse scales this object, not just the sprite child.
            transform.localScale = Vector3.one * fSize;

            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));

        } while (m_bAnimate);
    }
}
