/*
 * Holds the shared state and turn bookkeeping for a unit's active skill, while subclasses supply
 * the actual behavior by overriding UseSkill, IsSkillUsable, DoBuff and the KeepSkillUp hooks.
 * SetOwner stores the owning party unit and the game manager, then runs Initialize. Initialize
 * resolves the skill record, from the owner or, for a ship, from the ship's skill group at
 * m_iSkillNumForShip. It also caches the manager references and sets up the turn duration and
 * bullet color, so SetOwner must come before any use. A timed skill is armed by setting
 * m_bIsSkillOn and m_iNowTurns. KeepSkillUpOff or TurnCountWhenEnemyTurn then count m_iNowTurns
 * down and clear the matching HUD flag when it runs out.
 */
using UnityEngine;
using System.Collections;

public class ASkill_Base : MonoBehaviour
{

    public Ingame_PopupManager m_pPopupManager;
    public Ingame_ScreenManager m_pScreenManager;
    public Ingame_BubbleManager m_pBubbleManager;
    public Ingame_HUDManager m_pHUDManager;
    public Ingame_Party_ChildScript m_pOwner;
    public _TSkill m_tSkill;

    /// <summary>
    /// Set once Initialize has finished, so the repeated calls from SetOwner and from each subclass
    /// UseSkill do nothing after the first one.
    /// </summary>
    public bool m_bIsInit = false;
    /// <summary>
    /// True only for the sub types that last several turns; IsSkillKeepUp hands this value to
    /// callers.
    /// </summary>
    public bool m_bIsTurnOnSkill = false;
    /// <summary>
    /// KeepSkillUp raises this just before starting DoBuff, and DoBuff lowers it when it finishes,
    /// so it marks a buff action in progress.
    /// </summary>
    public bool m_bDoBuff = false;

    public bool m_bIsSkillOn = false;
    /// <summary>
    /// m_iTurns is the configured duration read in Initialize. m_iNowTurns is the remaining count
    /// while active, and 0 makes every countdown method return early.
    /// </summary>
    public int m_iTurns = 0;
    public int m_iNowTurns = 0;

    public int m_iBulletColor = 0;
    /// <summary>
    /// Index into the ship skill group's m_iShipSkill array, read only when the owner is a ship.
    /// </summary>
    public int m_iSkillNumForShip = 0;

    public Ingame_Manager m_pIngameManager;

    public void Initialize()
    {
        if (m_bIsInit)
            return;

        // A ship has no skill of its own, so the record comes from the battle ship's unlocked
        // skill group at slot m_iSkillNumForShip.
        if (!m_pOwner.GetIsShip())
        {
            m_tSkill = m_pOwner.m_tSkill;
        }
        else
        {
            _TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
            m_tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[m_iSkillNumForShip]);
        }

        // Manager references are only copied here, so any subclass code that touches them needs
        // Initialize (through SetOwner) to have run first.
        m_pPopupManager = m_pIngameManager.m_pPopupManager;
        m_pScreenManager = m_pIngameManager.m_pScreenManager;
        m_pBubbleManager = m_pIngameManager.m_pBubbleManager;
        m_pHUDManager = m_pIngameManager.m_pHUDManager;

        // Only the listed sub types get a duration; any other type keeps m_bIsTurnOnSkill false
        // and m_iTurns at 0.
        switch ((ESkill)m_tSkill.m_iSubType)
        {
            // Turn
            case ESkill.ATK_ALL:
            case ESkill.CNTR:
            case ESkill.DMG_DEC:
            case ESkill.DMG_CNCL:
            case ESkill.INC_DEF:
            case ESkill.DEF_DEC:
            case ESkill.DELAY_TURN:
            case ESkill.DEF_RAISE_PER:
                m_bIsTurnOnSkill = true;
                // For these types m_iSubIndex1 is the duration in turns; a value of 3 allows three
                // countdown steps before the flag is cleared.
                m_iTurns = m_tSkill.m_iSubIndex1;
                break;

            case ESkill.DOT:
                // 죽을때까지 지속..
                m_bIsTurnOnSkill = true;
                m_iTurns = 9999;
                break;
        }

        // m_iSubIndex1 is also read as a bullet color index. A value of 10 makes the bullet take
        // the owner's robot m_iColor1 instead, so turn skills share this field between duration
        // and color.
        m_iBulletColor = m_tSkill.m_iSubIndex1;
        if (m_tSkill.m_iSubIndex1 == 10)
        {
            m_iBulletColor = m_pOwner.m_tRobot.m_iColor1;
        }

        // The load runs as a coroutine, so it may still be in progress after m_bIsInit is already
        // true.
        LoadResource();
        m_bIsInit = true;
    }

    public void LoadResource()
    {
        StartCoroutine(_LoadResource());
    }

    /// <summary>
    /// The default loader only waits briefly; subclasses override it to load what they need.
    /// </summary>
    public virtual IEnumerator _LoadResource()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
    }

    public void SetOwner(Ingame_Party_ChildScript pOwner, Ingame_Manager pGameManager)
    {
        m_pOwner = pOwner;
        m_pIngameManager = pGameManager;
        Initialize();
    }

    /// <summary>
    /// Clears the active state directly without touching any HUD buff flag.
    /// </summary>
    public void CancelBuff()
    {
        m_bIsSkillOn = false;
        m_iNowTurns = 0;
    }

    public virtual void UseSkill()
    {

    }

    public virtual bool IsSkillUsable()
    {
        return true;
    }

    public bool IsSkillKeepUp()
    {
        return m_bIsTurnOnSkill;
    }

    // 유지하고 공격 전
    public virtual void BeforeKeepSkillUp()
    {

    }

    // 유지하고 공격 후
    public virtual void AfterKeepSkillUp()
    {

    }

    // 유지하고 몬스터가 공격한 이 후
    public virtual void MiddleKeepSkillUp()
    {

    }

    /// <summary>
    /// Counts one turn off the skill. When the count reaches 0 while the skill is on, it clears the
    /// HUD flag for its type and turns the skill off. Example: SetSkillOn(2) followed by two calls
    /// clears the flag on the second call. A zero count returns at once, so the count never goes
    /// below 0 here.
    /// </summary>
    public void KeepSkillUpOff()
    {
        if(m_iNowTurns == 0)
        {
            return;
        }
        
        m_iNowTurns--;
        Debug.Log((ESkill)m_tSkill.m_iSubType);
        if (m_iNowTurns <= 0 && m_bIsSkillOn)
        {
            Debug.Log((ESkill)m_tSkill.m_iSubType);
            switch ((ESkill)m_tSkill.m_iSubType)
            {
                case ESkill.CNTR:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.CNT] = false;
                    break;

                case ESkill.DMG_DEC:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.DMG_DOWN] = false;
                    break;

                case ESkill.ATK_ALL:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.POWER] = false;
                    break;

                case ESkill.DELAY_TURN:
                    m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DELAY] = false;
                    break;

                case ESkill.DMG_CNCL:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.DMG_CANCEL] = false;
                    break;

                case ESkill.DOT:
                    m_pHUDManager.m_listEnemyBuff[(int)EDebuff.POISON] = false;
                    break;

                case ESkill.INC_DEF:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.INC_DEFENSE] = false;
                    break;

                case ESkill.TYPE_ENH:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.TYPE_ENH] = false;
                    break;

                case ESkill.CUT_HP_ADD_ATK:
                    m_pHUDManager.m_listPlayerBuff[(int)EBuff.CUT_HP_ADD_ATK] = false;
                    break;
                // DEF_DEC clears nothing here because its DEF_DOWN flag is cleared in
                // TurnCountWhenEnemyTurn.
                case ESkill.DEF_DEC:
                    break;
            }

            m_bIsSkillOn = false;
        }
    }

    /// <summary>
    /// Runs one turn of a sustained skill. It first counts the turn down through KeepSkillUpOff,
    /// then starts DoBuff even when that call just ended the skill, as long as the count was
    /// nonzero on entry.
    /// </summary>
    public void KeepSkillUp()
    {
        if(m_iNowTurns == 0)
        {
            return;
        }
        
        KeepSkillUpOff();

        m_bDoBuff = true;
        StartCoroutine(DoBuff());
    }

    // 매턴 변화가 없는건 멈출때를 구분한다.
    public void StopKeepSkillUp()
    {
        // For DOT and DELAY_TURN, both enemy flags (DELAY and POISON) are cleared together and the
        // count is zeroed, while m_bIsSkillOn is left as it is.
        switch ((ESkill)m_tSkill.m_iSubType)
        {
            case ESkill.DOT:
            case ESkill.DELAY_TURN:
                m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DELAY] = false;
                m_pHUDManager.m_listEnemyBuff[(int)EDebuff.POISON] = false;
                m_iNowTurns = 0;
                break;
        }
    }

    /// <summary>
    /// Clears only the DELAY_TURN enemy flag; the turn count is kept, so KeepSkillUpOff can still
    /// run it down later.
    /// </summary>
    public void HitToStop()
    {
        switch ((ESkill)m_tSkill.m_iSubType)
        {
            case ESkill.DELAY_TURN:
                m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DELAY] = false;
                break;
        }
    }

    /// <summary>
    /// Only DEF_DEC counts down on the enemy turn, and other types return unchanged. When its count
    /// hits 0, the DEF_DOWN flag and m_bIsSkillOn are both cleared.
    /// </summary>
    public void TurnCountWhenEnemyTurn()
    {
        if(m_iNowTurns == 0)
        {
            return;
        }
        
        if(m_bIsSkillOn)
        {
            switch((ESkill)m_tSkill.m_iSubType)
            {
                case ESkill.DEF_DEC:
                    m_iNowTurns--;
                    if(m_iNowTurns == 0)
                    {
                        m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DEF_DOWN] = false;
                        m_bIsSkillOn = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The base buff action only ends the in-progress mark and waits one frame; subclasses override
    /// it with the real effect.
    /// </summary>
    public virtual IEnumerator DoBuff()
    {
        m_bDoBuff = false;
        yield return new WaitForEndOfFrame();
    }   

    /// <summary>
    /// Plays the owner robot's HUD cut-in with the bubble shadow and m_bIsShowShipBuffAction
    /// raised, polling every 0.01 s until IsZMShow turns false, then removes both. Subclasses yield
    /// on this before applying their effect.
    /// </summary>
    public IEnumerator _Wait_ZM_Effect()
    {
        m_pBubbleManager.MakeShadow();
        m_pScreenManager.m_bIsShowShipBuffAction = true;
        m_pHUDManager.ZMShow(m_pOwner.m_tRobot.m_iIndex);
        while(m_pHUDManager.IsZMShow())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pBubbleManager.HideShadow();
        m_pScreenManager.m_bIsShowShipBuffAction = false;
    }

    /// <summary>
    /// Arms the skill for iTurn turns; it is the counterpart of CancelBuff.
    /// </summary>
    public void SetSkillOn(int iTurn)
    {
        m_bIsSkillOn = true;
        m_iNowTurns = iTurn;
    }
}
