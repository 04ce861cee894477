/*
 * Base behaviour for bullets fired between units. Set prepares a bullet: on the first call it
 * finds the sprite and assigns a preloaded atlas, then it stores the start, target, damage and
 * colour and hides the sprite. Fire shows the sprite and starts AnimateMove once per Set.
 * Subclasses override AnimateMove, SetPower, CreateBombEffect and DestroyBullet. The base
 * AnimateMove only decrements the screen manager's static bullet count, waits briefly and destroys
 * the bullet. Pause and Resume measure how long a pause lasted.
 */
using UnityEngine;
using System.Collections;

public class InGame_Bullet : MonoBehaviour
{
    public Ingame_Manager m_pIngame_Manager;

    /// <summary>
    /// Guards Fire so AnimateMove starts only once per Set; Set clears it again.
    /// </summary>
    public bool m_bShot = false;
    public int m_iBulletScale;
    public int m_iBulletStyle;

    public UISprite m_pSprite;

    public InGame_Unit m_pTargetpUnit;

    public float m_fWaittingTime;
    public GameObject m_pObjEffectObject;

    #region Bullet Setting
    public int m_iBulletSpriteScale;
    public int m_iBulletIndex = 1;
    public int m_iBulletDamage = 1;
    public EBubble m_eBulletColor = EBubble.eBubble_None;

    /// <summary>
    /// Offset from start to target, filled by Set and the Fire overload; subclasses move the bullet
    /// by fractions or steps of it.
    /// </summary>
    public Vector3 vPosDistance;
    public Vector3 m_vFrom;
    public Vector3 m_vTargetPos;
    /// <summary>
    /// Subclasses read this through GetSpeed as the full flight time in seconds, or as the x step
    /// per move.
    /// </summary>
    public float m_fDefaultSpeed = 0.7f;

    public bool m_bIsFixedDamage = false; 
    public bool m_bDestroy = false;
    
    public int m_iMeleeRobotIndex = -1;
    #endregion
    #region delegate
    public Ingame_ScreenManager m_pScreenManager;
    #endregion

    #region Pause Process
    public float m_fPauseTime = 0;
    public bool m_bIsPause = false;
    #endregion

    public int m_iMeleeType;
    public InGame_Unit m_pBaseUnit;


    public void SetBaseTransform(InGame_Unit pBase)
    {
        m_pBaseUnit = pBase;
    }
    public void SetMeleeType(int iType)
    {
        m_iMeleeType = iType;
    }
    public virtual IEnumerator AnimateMove()
    {
        Ingame_ScreenManager.SubBulletCount();
        yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
        DestroyBullet();
    }

    public virtual void SetPower(int[] iPower)
    {
    }
    public float GetSpeed()
    {
        return m_fDefaultSpeed;
    }

    public void Set(Vector3 vFrom, Vector3 vTarget, InGame_Unit pTargetpUnit, int iBulletSpriteScale, int iBulletDamage, EBubble eBulletColor , Ingame_ScreenManager pScreenManager)
    {
        // The lookup runs only while m_pSprite is null, which in practice means the first Set; it
        // tries "Sprite" and then "Size/Sprite".
        if (m_pSprite == null)
        {
            m_pIngame_Manager = null;
            RUtil.GetIngameManager(transform.parent, out m_pIngame_Manager);

            Transform pTrUISprite = transform.Find("Sprite");
            if (pTrUISprite == null) pTrUISprite = transform.Find("Size/Sprite");
            if(pTrUISprite != null) m_pSprite = pTrUISprite.GetComponent<UISprite>();

            m_pSprite.atlas = m_pIngame_Manager.GetPreLoadAtlas("InGame_Bullet01");
        }

        // Kept invisible until Fire sets alpha back to 1.
        m_pSprite.alpha = 0;

        m_vTargetPos = vTarget;
        m_vFrom = vFrom;
        vPosDistance = m_vTargetPos - m_vFrom;
        m_iBulletSpriteScale = iBulletSpriteScale;
        m_iBulletDamage = iBulletDamage;
        m_pTargetpUnit = pTargetpUnit;
        m_eBulletColor = eBulletColor;

        m_bShot = false;

        m_pScreenManager = pScreenManager;
    }
    public void Fire()
    {
        if (m_bShot == false)
        {
            m_bShot = true;
            m_pSprite.alpha = 1;
            StartCoroutine(AnimateMove());
        }
    }
    /// <summary>
    /// Unlike Set and the parameterless Fire, this overload leaves m_bShot, alpha and the screen
    /// manager untouched and starts AnimateMove every time it is called.
    /// </summary>
    public void Fire(Vector3 vFrom, Vector3 vTarget, InGame_Unit pTargetpUnit, int iBulletSpriteScale,int  iBulletDamage, EBubble eBulletColor)
    {
        if (m_pSprite == null)
        {
            Transform pTrUISprite = transform.Find("Sprite");
            if (pTrUISprite != null) m_pSprite = pTrUISprite.GetComponent<UISprite>();
        }

        m_vTargetPos = vTarget;
        m_vFrom = vFrom;
        vPosDistance = m_vTargetPos - m_vFrom;
        m_iBulletSpriteScale = iBulletSpriteScale;
        m_iBulletDamage = iBulletDamage;
        m_pTargetpUnit = pTargetpUnit;
        m_eBulletColor = eBulletColor;

        StartCoroutine(AnimateMove());
    }

    public virtual void DestroyBullet()
    {
        // Unity defers Destroy to the end of the frame, so the damage below still runs on this
        // call.
        Destroy(gameObject);
        if (m_pTargetpUnit == null){}//미스샷인 경우       
        else
        {
            // A hit shakes the target and then adds damage of the bullet's colour.
            m_pTargetpUnit.Shake(m_iBulletDamage);
            m_pTargetpUnit.AddDamage(m_eBulletColor, m_iBulletDamage);
        }
    }
    public virtual void CreateBombEffect()
    {    
    }

    #region Pause
    /// <summary>
    /// Records the start time, waits until Resume clears the flag, then stores the elapsed time;
    /// pausing at 10.0 and resuming at 12.5 leaves 2.5.
    /// </summary>
    IEnumerator _Pause()
    {
        m_fPauseTime = Time.time;
        while (m_bIsPause)
        {
            yield return new WaitForEndOfFrame();
        }
        m_fPauseTime = Time.time - m_fPauseTime;
    }
    public void Pause()
    {
        m_fPauseTime = 0;
        m_bIsPause = true;
        StartCoroutine(_Pause());
    }
    public void Resume()
    {
        m_bIsPause = false;
    }
    #endregion
}
