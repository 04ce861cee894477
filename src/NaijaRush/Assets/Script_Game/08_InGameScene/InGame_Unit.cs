/*
 * Runs one battle slot, which is either a player robot or a dungeon monster depending on the
 * bEnemy flag passed to SetIndex. SetIndex first runs Initialze once to cache child objects and
 * atlases, then loads the robot or monster data, the bullet types and the sprite; for monsters it
 * also loads skills, the life bar and the turn counter. Each turn other objects call CheckSkillUse
 * and ShotTarget or ShotTarget2: a monster counts its delay down and either lets the chosen skill
 * act or makes a normal attack, while a robot starts FireBullet. FireBullet, FireBullet2 and
 * EnemySkill split the total power across bullet instances queued per target slot, and
 * StartFireBullet fires each queue and then clears it. Damage, buff icons, shake effects and the
 * destroy sequence with its rewards and drops all work through the unit's shared fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Has no Unity message methods such as Awake or Update, so all work starts from public calls made
/// by other objects and from the coroutines those calls start.
/// </summary>
public class InGame_Unit : MonoBehaviour
{
    /// <summary>
    /// Found through the parent chain in Initialze; nearly every method reaches the HUD, screen and
    /// bubble managers through it, so Initialze must run first.
    /// </summary>
    private Ingame_Manager      m_pIngameManager;                               //인 게임 매니져
    /// <summary>
    /// Percentage multiplier on the monster's attack, with 100 meaning no change. Skill type 8 sets
    /// it, a normal monster attack resets it to 100 after using it, and IsCanUseSkill refuses every
    /// skill while it is not 100.
    /// </summary>
    public int                  m_iDamageBuff           = 100;                  //데미지 버프

    /// <summary>
    /// Main bullet count. SetInstanceBulletRobot divides it by the bullet type to decide how many
    /// projectiles to spawn, a monster's normal attack sets it to 6, and a resetting FireBullet
    /// sets it back to 0.
    /// </summary>
    public int                  m_iBulletCount          = 0;                    //총알 갯수
    /// <summary>
    /// Plain copy of the main power, written together with the masked m_iBulletPow1 by
    /// SetBulletPower; IsUseHack compares the two.
    /// </summary>
    public int                  m_iBulletPower;
    /// <summary>
    /// Main power stored XORed with the constant from GetXORIntiger; read it only through
    /// GetBulletPower. Initialze overwrites this initializer with the masked form of 0.
    /// </summary>
    public int                  m_iBulletPow1           = 3564487;              // 공격력

    /// <summary>
    /// Sub bullet count, set by SetSubBullet and tested by IsCanShot and IsHaveSubBullet.
    /// </summary>
    private int                 m_iBulletCount2         = 0;                    //서브 총알 갯수
    /// <summary>
    /// Plain copy of the sub power, paired with m_iBulletPow2 in the same way as the main pair.
    /// </summary>
    public int                  m_iBulletPower2;
    /// <summary>
    /// Sub power in masked form; GetBulletPower(false) unmasks it for dual attacks.
    /// </summary>
    public int                  m_iBulletPow2           = 3564487;              // 서브 공격력

    /// <summary>
    /// Running total kept in masked form by SetBeforeAttack, AddBeforeAttack and GetBeforeAttack.
    /// </summary>
    private int                 m_iBeforeAttack         = 0;

    /// <summary>
    /// Turns left before the monster acts. SetIndex seeds it from the monster's turn value, each
    /// monster call of ShotTarget2 lowers it by one and resets it after acting, and CheckSkillUse
    /// only picks a skill when it equals 1.
    /// </summary>
    public int                  m_iDelay                = 5;                    //공격 딜레이
    public _TInfo_Dungeon_Monster m_tMonster;                                   //몬스터 정보
    /// <summary>
    /// Set by skill type 10; SubBuffProffCount turns it off when m_iBuffProofTurn reaches 0, and
    /// RefreshBuff shows or hides its icon.
    /// </summary>
    public bool                 m_bBuffProof            = false;                //버프방어
    /// <summary>
    /// Remaining turns for m_bBuffProof, never lower than 0, shown on m_pLabel_BuffProofCount while
    /// the icon exists.
    /// </summary>
    public int                  m_iBuffProofTurn        = 0;                    //방어 버프 턴
    /// <summary>
    /// Divisor in SetLife and the base for the percentages in skill types 4 and 12; it must be set
    /// above zero before SetLife runs.
    /// </summary>
    public int                  m_iMaxLife              = 1;                    //최대 라이프
    /// <summary>
    /// Lets only one AnimateShake loop run at a time: the coroutine clears it while shaking and
    /// sets it again at the end.
    /// </summary>
    public bool                 m_bCanPosAnimate        = true;                 //흔들기 기능 활성화 여부
    private GameObject          m_pDmgBuff              = null;                 //데미지 버프 이펙트
    private GameObject          m_pBuffProofBuff        = null;                 //방어 버프
    /// <summary>
    /// Label inside the proof icon, created by RefreshBuff and set back to null when the proof buff
    /// ends.
    /// </summary>
    private UILabel             m_pLabel_BuffProofCount = null;                 //방어 버프 턴 체크
    /// <summary>
    /// Skills loaded in SetIndex from the monster's positive skill indexes; CheckSkillUse writes
    /// the lowered replay count back into this list.
    /// </summary>
    private List<_TMonsterSkill> m_listEnemySkill       = new List<_TMonsterSkill>();    //몬스터 스킬 리스트

    /// <summary>
    /// One flag per target slot. FireBullet and FireBullet2 set it, SetInstanceBulletRobot clears
    /// it once that slot's bullets are queued, and the caller waits on it before firing the queue.
    /// </summary>
    bool[] m_bIsRobotBulletReload = new bool[6];

    public _TInfoRobot          m_tRobot;                                       //로봇 정보
    /// <summary>
    /// Bullet template used by every bullet setup: prefab name, type, gap and sound index.
    /// </summary>
    private _TGameBulletStruct  m_tBullet;                                      //총알 connst
    /// <summary>
    /// Bullet template for the second color, used only by the dual branch of Shot_NormalAttack.
    /// </summary>
    private _TGameBulletStruct  m_tBullet2;                                     //서브 총알 const
    /// <summary>
    /// Copy of m_tBullet saved by FireBullet2 before it swaps in a skill bullet; ReturnBullet
    /// restores it and empties this field.
    /// </summary>
    private _TGameBulletStruct  m_tTempBullet;                                  //총알 보관

    private UISprite            m_pSprite;                                      //로봇 이미지
    /// <summary>
    /// Chooses between the monster and the robot path in most methods; SetIndex sets it.
    /// </summary>
    private bool                m_bEnemy;                                       //몬스터 유무
    private Transform           m_pEnemy;                                       //몬스터 오브젝트
    private InGame_Enemy_Buff   m_pEnemy_Buff;                                  //몬스터 버프
    /// <summary>
    /// True from SetDestroy until the end of DestroyAnimation; AnimationTurnDelayEffect stops once
    /// it is cleared.
    /// </summary>
    private bool                m_bDestroying = false;                          //파괴처리
    /// <summary>
    /// Set by SetDestroy; nothing in this class sets it back to false.
    /// </summary>
    private bool                m_bIsDead = false;                              //죽음 처리
    private UILabel             m_pInText;                                      //인 터치 텍스트
    private UILabel             m_pDelayCount;                                  //공격수치 라벨
    /// <summary>
    /// Width of the life bar at full life; SetLife scales from it, and CheckSkillUse divides the
    /// current bar width by it to get the life fraction.
    /// </summary>
    private float               m_fMaxSize;                                     //라이프바 최대 사이즈
    
    
    private UISprite            m_pLifeUnderBar;                                //라이프바 배경
    private UISprite            m_pLifeBar;                                     //롸이프바
    
    private UISprite            m_pSprite_Booster;                              //부스터 이미지
    private UISprite            m_pSprite_Paticle;                              //파티클 이미지
    private UISprite            m_pSprite_Target1;                              //타겟 이미지
    private UISprite            m_pSprite_Target2;                              //타겟 이미지
    private UISprite            m_pSprite_Target3;                              //타겟 이미지
    private Ingame_TargetAnimation m_pSelectSprite;                             //터치시 타겟 회전
    private Ingame_UnitMove     m_pIngame_UnitMove;                             //유닛 이동
    /// <summary>
    /// Slot number of this unit, used as the key into target dictionaries, HUD arrays and
    /// m_bIsRobotBulletReload.
    /// </summary>
    private int                 m_iSlotIndex;                                   //모니터 슬롯 인덱스
    /// <summary>
    /// Set by SetDropMonster and cleared by SetIndex; DestroyAnimation only spawns a drop when it
    /// is true.
    /// </summary>
    private bool                m_bDrop     = false;                            //드랍 처리
    /// <summary>
    /// When true the drop gives the monster's box gold; otherwise it gives an item.
    /// </summary>
    private bool                m_bDropBox  = false;                            //드랍 박스
    private bool                m_bDropPlus = false;                            //드랍 아이템 강화주 유무
    private int                 m_iDropIndex;                                   //드랍 아이템 인덱스
    
    /// <summary>
    /// True from the moment CheckSkillUse picks a skill until _UseSkill finishes its effect.
    /// </summary>
    public bool                 m_bMonsterSay       = false;                    // 몬스터 말풍선

    /// <summary>
    /// Set at the end of Initialze so that SetIndex and the monster attack paths call it only once.
    /// </summary>
    private bool                m_bInitialize       = false;                    //초기화 유무

    private Transform           m_pBooster;                                     //부스터
    private InGame_Effect_AnimationLoop m_pBooster1;                            //부스터 이미지
    private InGame_Effect_AnimationLoop m_pBooster2;                            //파티클 이미지

    /// <summary>
    /// Multiplier that GetDefance applies to the monster's defense while enemy buff slot 1 is
    /// active.
    /// </summary>
    public float                m_fDefReducePer;                                //방어력 감소치

    /// <summary>
    /// Target cached by FireBullet, FireBullet2 and EnemySkill; GetTotalPower and
    /// SetInstanceBulletRobot read it, so it must be set before either runs.
    /// </summary>
    private InGame_Unit         m_pTargetUnit;                                  //타겟 유닛
    /// <summary>
    /// Color of the current shot, taken from the monster color in SetIndex and overwritten by each
    /// FireBullet or EnemySkill call.
    /// </summary>
    private EBubble             m_eBulletColor;                                 //버블 색
    /// <summary>
    /// Raw damage of the current shot before GetTotalPower applies the color bonus and defense.
    /// </summary>
    private int                 m_iBulletDamage;                                //총알 데미지
    private bool                m_bBulletReset;                                 //총알 리셋

    /// <summary>
    /// Skill chosen for this turn by CheckSkillUse. While it is not empty, ShotTarget2 skips the
    /// normal attack when the delay runs out and only resets the delay.
    /// </summary>
    private _TMonsterSkill      m_tUseEnemySkill            = new _TMonsterSkill(); //몬스터 스킬 사용

    /// <summary>
    /// Random value from 0 to 4 set by SetMeleeAttackType and read back by GetMeleeAttackType.
    /// </summary>
    private int                 m_iMeleeAttackType          = 0;                        //근접 타입
    /// <summary>
    /// True while _NormalAttack_Melee_Fly runs.
    /// </summary>
    public  bool                m_bIsDoMelee                = false;                    //근접 공격 준비
    /// <summary>
    /// Lets start type 3 skills fire once per monster; SetIndex clears it for each new monster.
    /// </summary>
    public  bool                m_bIsFirstSkillUse          = false;                    // 몬스터가 첫스킬을 사용한적이 있는가?

    /// <summary>
    /// Remaining 50 ms shake steps for AnimateShake, capped at 35 by Shake; a new Shake call while
    /// one is running refreshes this value and so extends the running shake.
    /// </summary>
    public int                  iShakeTime                  = 0;                        //흔들기 시간
    /// <summary>
    /// Recoil strength for AnimateFireShot, positive for monsters and negative for robots.
    /// </summary>
    private float               m_fShotPower                = 0.0f;                     //총알 발사시 흔들기 파워
    /// <summary>
    /// Set when a new shot arrives during a recoil, so that AnimateFireShot breaks off and starts
    /// over.
    /// </summary>
    private bool                m_bShotAnimation            = false;                    //총알 발사 애니메이션
    /// <summary>
    /// True while AnimateFireShot runs, so ShotShake restarts the running loop instead of starting
    /// a second one.
    /// </summary>
    private bool                m_bShotAnimation_Animate    = false;                    //총알 발사 애니메이션 처리
    

    /// <summary>
    /// True while a robot is flying toward a melee target; only the call that set it flies out and
    /// comes back.
    /// </summary>
    private bool                m_bIsFly                    = false;                    //로봇 이륙
    /// <summary>
    /// Per enemy slot: power left after the first bullet in a spread split.
    /// </summary>
    private int[] m_iRemind = new int[6];
    /// <summary>
    /// Per enemy slot: power of the first spread bullet, which is half the total plus one, plus the
    /// rounding remainder of the small bullets.
    /// </summary>
    private int[] m_iFirstBulletPower = new int[6];                                     //첫 총알 파워
    /// <summary>
    /// Per enemy slot: power of each remaining spread bullet.
    /// </summary>
    private int[] m_iSmallBulletPower = new int[6];                                     //작은 총알 파워
    /// <summary>
    /// Per enemy slot: remainder left over when the remaining power is divided among the small
    /// bullets; it is added to the first bullet.
    /// </summary>
    private int[] m_iLastBulletPower = new int[6];                                      //마지막 총알 파워
    /// <summary>
    /// Bullet queues indexed by target slot. Single target shots use the target's slot and ship
    /// spreads use queue 0; StartFireBullet fires a queue and then clears it.
    /// </summary>
    private List<_TInstanceBullet>[] m_listInstanceBullet = new List<_TInstanceBullet>[6];
    /// <summary>
    /// Launch offsets for ship spreads; the number of entries is the number of projectiles, and the
    /// split math divides by that count minus one.
    /// </summary>
    private List<Vector3> m_listInstanceBulletPos = new List<Vector3>();
    private int                 m_iShotAllCount     = 0;
    /// <summary>
    /// Bullets per living monster for the HP-decrease spread, set by
    /// SetInstanceBulletPosForHpDecSkill before SetInstanceBulletForHpDecSkill reads it.
    /// </summary>
    private int              mBulletCountForSingleMonster = 0;
    //==============================================================================================================    
    public bool IsDestoying()
    {
        // Returns m_bDestroying, which DestroyAnimation clears at its end even though the unit
        // stays dead.
        if (m_bDestroying)
        {
            return true;
        }

        return false;
    }

    public bool IsDead()
    {
        // Stays true after SetDestroy for the life of this component.
        return m_bIsDead;
    }

    public bool IsUseHack()
    {
        // Unmasks both stored powers and compares them with the plain copies. SetBulletPower
        // always writes both together, so the result is true only if a power field was changed
        // some other way.
        if (GetBulletPower(true) != m_iBulletPower)
        {
            return true;
        }

        if (GetBulletPower(false) != m_iBulletPower2)
        {
            return true;
        }

        return false;
    }

    public void SetMeleeAttackType()
    {
        // Unity's integer Random.Range excludes the upper bound, so the type is 0 to 4.
        m_iMeleeAttackType = Random.Range(0, 5);
    }

    public int GetMeleeAttackType()
    {
        return m_iMeleeAttackType;
    }

    public bool IsUseDual()
    {
        // A robot counts as dual when its second color is anything other than eBubble_None.
        if (m_tRobot.m_eColor2 == EBubble.eBubble_None)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #region Initialize
    //-------------------------------------------------------------
    private void Initialze()
    {
       //리소스 로드
        Transform pTran = transform.Find("Sprite");
        // Looks up child objects by fixed names ("Sprite", "Enemy", "EnemyBuff", "SelectTarget",
        // "Booster" and their children); if any of them is missing the chained GetComponent call
        // throws. Every other member relies on these cached references.
        m_pSprite = pTran.GetComponent<UISprite>();

        m_pEnemy = transform.Find("Enemy");
        m_pEnemy_Buff = transform.Find("EnemyBuff").GetComponent<InGame_Enemy_Buff>();
        m_pInText = m_pEnemy.Find("In").GetComponent<UILabel>();
        m_pDelayCount = m_pEnemy.Find("AttackTime").GetComponent<UILabel>();

        m_pLifeUnderBar = m_pEnemy.Find("LifeUnder").GetComponent<UISprite>();
        m_pLifeBar = m_pEnemy.Find("Life").GetComponent<UISprite>();
        m_pSelectSprite = transform.Find("SelectTarget").GetComponent<Ingame_TargetAnimation>();

        m_pBooster = transform.Find("Booster");
        m_pBooster1 = m_pBooster.Find("Booster").GetComponent<InGame_Effect_AnimationLoop>();
        m_pBooster1.SetAlpha(0.6f);
        m_pBooster2 = m_pBooster.Find("Paticle").GetComponent<InGame_Effect_AnimationLoop>();
        m_pBooster2.SetAlpha(0.6f);
        m_pSprite_Booster = m_pBooster.Find("Booster").GetComponent<UISprite>();
        m_pSprite_Paticle = m_pBooster.Find("Paticle").GetComponent<UISprite>();

        m_pSprite_Target1 = m_pSelectSprite.transform.Find("Sprite1").GetComponent<UISprite>();
        m_pSprite_Target2 = m_pSelectSprite.transform.Find("Sprite2").GetComponent<UISprite>();
        m_pSprite_Target3 = m_pSelectSprite.transform.Find("Sprite3").GetComponent<UISprite>();

        // Each of the six per-slot bullet queues is allocated here once and later cleared only by
        // StartFireBullet.
        for (int i = 0; i < 6; i++)
        {
            m_listInstanceBullet[i] = new List<_TInstanceBullet>();
        }
        // The manager must be reachable from the parent chain, because the atlas assignments below
        // use it right away.
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

        m_pLifeUnderBar.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
        m_pLifeBar.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");

        m_pSprite_Booster.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Booster");
        m_pSprite_Paticle.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Booster");

        m_pSprite_Target1.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
        m_pSprite_Target2.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
        m_pSprite_Target3.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");

        // The unit mover sits on the parent object and is used by the melee flight.
        m_pIngame_UnitMove = transform.parent.GetComponent<Ingame_UnitMove>();
        // Stores the masked form of 0, so GetBulletPower returns 0 until SetBulletPower is called,
        // and the plain copies are zeroed to match.
        m_iBulletPow1 = 0 ^ GetXORIntiger();
        m_iBulletPow2 = 0 ^ GetXORIntiger();
        m_iBulletPower  = 0;
        m_iBulletPower2 = 0;

        m_bInitialize = true;
    }

    public int GetRobotSpriteDepth()
    {
        // Returns 0 before Initialze has cached the sprite.
        if (m_pSprite != null)
        {
            return m_pSprite.depth;
        }
        return 0;
    }

    public void CancelAllBuff()
    {
        if (m_bEnemy) 
        {
            m_pEnemy_Buff.CancelAllBuff();
        }
    }

    public int GetDefance()
    {
        // In dev or test builds, either super-monster flag makes a monster's defense 999999.
        // Otherwise, with enemy buff slot 1 on, defense is scaled and truncated (150 at 0.7 gives
        // 105). Robots always return 0.
        bool bDev = true;
        if (m_bEnemy)
        {
            if (DevelopInfo.m_bDevVersion == bDev || DevelopInfo.m_bTestVersion == bDev)
            {
                if (DevelopInfo.m_bSuperDefenceMonster)
                {
                    return 999999;
                }

                if (DevelopInfo.m_bSuperMonster)
                {
                    return 999999;
                }
            }

            if (m_pIngameManager.m_pHUDManager.m_listEnemyBuff[1])
            {
                return (int)(m_tMonster.m_iDef * m_fDefReducePer);
            }
            else
            {
                return m_tMonster.m_iDef;
            }
        }

        return 0;
    }

    private bool IsHaveColor(EBubble eColor)
    {
        // A monster matches only its one color; a robot matches either its main or its second
        // color.
        if (m_bEnemy)
        {
            if (eColor == m_tMonster.m_eColor)
            {
                return true;
            }
        }
        else
        {
            if (eColor == m_tRobot.m_eColor)
            {
                return true;
            }

            if (eColor == m_tRobot.m_eColor2)
            {
                return true;
            }
        }

        return false;
    }

    public EBubble GetColor()
    {
        // For a robot only the main color is returned, even when it also has a second color.
        if (m_bEnemy)
        {
            return m_tMonster.m_eColor;
        }
        else
        {
            return m_tRobot.m_eColor;
        }
    }

    public void SetDropMonster(bool bDropBox, int iDropIndex, int iDropPlus)
    {
        // Only marks the drop; DestroyAnimation reads these fields when it spawns the item.
        m_bDrop = true;
        m_bDropBox = bDropBox;
        // Any nonzero iDropPlus counts as true.
        m_bDropPlus = (iDropPlus == 0) ? false : true;
        m_iDropIndex = iDropIndex;
    }
    #endregion

    #region Setup Unit
    // enemy의 경우 몬스터를 테이블 인덱스를 이용하여 결정하고
    // robot가 평소에 사용하는 총알은 color index로 결정됨   
    public void SetIndex(int iRoboIndex, int iSlotIndex, bool bEnemy = false)
    {
        // Enemy units take a monster table index and robots take a robot index. SetIndex clears
        // the drop flag, so SetDropMonster has to be called after it for the unit to drop
        // anything.
        m_iSlotIndex = iSlotIndex;
        m_bDrop = false;

        if (m_bInitialize == false)
        {
            Initialze();
        }

        // The saved bullet is emptied so a stale one from an earlier use of this unit cannot be
        // restored by ReturnBullet.
        m_bEnemy = bEnemy;
        m_tTempBullet = _TGameBulletStruct.empty;

        if (m_bEnemy == false)
        {
            // Robot path: the bullet templates come from the robot's colors or, for control ships,
            // from the ship index.
            m_tRobot = Info.GetRobotManager().GetRobot(iRoboIndex);

            // Robot indexes below 10000 use color bullets; 10000 and above are control ships.
            if (m_tRobot.m_iIndex < 10000)    // 안드로이드
            {
                // robot table의 색이 총알의 색을 결정한다.
                m_tBullet = Info.GetInGameManager().GetBullet(m_tRobot.m_iColor1);
                m_tBullet2 = Info.GetInGameManager().GetBullet(m_tRobot.m_iColor2);
            }
            else                                                // control ship
            {
                // Control ships get bullet type 7, or 6 for ships 10004 to 10006. Only the main
                // bullet is set here, and FireBullet replaces it per selected skill before firing.
                int iCurrentControlSkillIndex = InfoMyChar.Info_Ship;
                int iBulletType = 7;    // 컨트롤쉽 기본 총알.
                switch(iCurrentControlSkillIndex)
                {
                    case 10004:
                    case 10005:
                    case 10006:
                        iBulletType = 6;
                    	break;
                }
                m_tBullet = Info.GetInGameManager().GetBullet(iBulletType);
            }

            // The in-game sprite and its atlas are picked through the robot's sprite record; the
            // atlas is only set when a manager is found.
            _TSpriteRobot pRobotSprite = Info.GetRobotManager().GetSpriteRobot(m_tRobot.m_iIndex);
            UIAtlas pAtlas = null;

            Ingame_Manager pIngameManager = null;
            RUtil.GetIngameManager(transform.parent, out pIngameManager);
            if (pIngameManager != null)
            {
                pAtlas = pIngameManager.GetPreLoadAtlas(pRobotSprite.m_strIngameAtlas);
                m_pSprite.atlas = pAtlas;
            }
            m_pSprite.spriteName = pRobotSprite.m_strIngameName;

            m_pSprite.MakePixelPerfect();
           
            // 부스터 위치
            Vector3 vPos = Vector3.zero;
            // Places the booster behind a robot facing right: a sprite 100 wide gives x = -65.
            vPos.x = (m_pSprite.width + 30) * -0.5f;
            vPos.y = 0;
            vPos.z = 0;
            Color cColor = new Color(0.253f,0.652f , 1f);                           
            m_pBooster1.SetColor(cColor);
            m_pBooster2.SetColor(cColor);
            m_pBooster.localPosition = vPos;
        }
        else
        {
            // 몬스터 등장시 하는 일들.
            m_bIsFirstSkillUse = false;

            // Monster path: loads the monster record and sets power, bullet, skills, booster, life
            // bar and turn counter.
            m_tMonster = Info.GetInGameManager().GetDungeon_MonsterInfo(iRoboIndex);
            m_eBulletColor = m_tMonster.m_eColor;

            // In dev or test builds the super-monster flag replaces the table attack with 99999.
            if (DevelopInfo.m_bSuperMonster           // 치트 : 슈퍼 몬스터
                && (DevelopInfo.m_bDevVersion || DevelopInfo.m_bTestVersion))
            {
                m_iBulletPower = 99999;
                SetBulletPower(99999);
            }
            else
            {
                // Sets the plain copy and then the masked pair through SetBulletPower, keeping
                // IsUseHack false.
                m_iBulletPower = m_tMonster.m_iAtk;

                SetBulletPower(m_tMonster.m_iAtk);
            }

            // Registers the monster's robot book entry through the robot record that the monster's
            // sprite index points to.
            GameManager.Instance.m_pRobotBookManager.AddRobotMeetStack(
                Info.GetRobotManager().GetRobot(m_tMonster.m_iSpriteIndex).m_iOtherIndex);

            // 몬스터 색에 맞는 총알
            m_tBullet = Info.GetInGameManager().GetBullet(Info.GetBubbleToInt(m_tMonster.m_eColor));

            //정보 클리어
            m_listEnemySkill.Clear();
            m_tUseEnemySkill.Clear();

            //몬스터 스킬 추가
            int iSkillCount = 0;
            // Skill indexes of 0 or below are skipped, so the list holds only real skills, in
            // table order; that order decides which skill CheckSkillUse tries first.
            if (m_tMonster.m_iSkill != null)
            {
                for (int i = 0; i < m_tMonster.m_iSkill.Count; i++)
                {
                    if (m_tMonster.m_iSkill[i] > 0)
                    {
                        m_listEnemySkill.Add(Info_GameManager.Instance.m_pSkillManager.GetMonsterSkill(m_tMonster.m_iSkill[i]));
                        if (m_listEnemySkill[m_listEnemySkill.Count - 1].m_iSkillType == 7)
                        {
                            iSkillCount++;
                        }
                    }
                }   
            }

            // The monster sprite is loaded the same way as the robot sprite, through the monster's
            // sprite index.
            _TSpriteRobot pRobotSprite = Info.GetRobotManager().GetSpriteRobot(m_tMonster.m_iSpriteIndex);
            UIAtlas pAtlas = null;

            Ingame_Manager pIngameManager = null;
            RUtil.GetIngameManager(transform.parent, out pIngameManager);
            if (pIngameManager != null)
            {
                pAtlas = pIngameManager.GetPreLoadAtlas(pRobotSprite.m_strIngameAtlas);
                m_pSprite.atlas = pAtlas;
            }
            m_pSprite.spriteName = pRobotSprite.m_strIngameName;
            m_pSprite.MakePixelPerfect();
            
            // 부스터 위치
            Vector3 vPos = Vector3.zero;
            // The booster goes on the right side because the monster sprite is mirrored below: a
            // width of 100 gives x = 65.
            vPos.x = (m_pSprite.width + 30) * 0.5f;
            Color cColor = new Color(1f, 0.25f, 0.25f);
            m_pBooster1.SetColor(cColor);
            m_pBooster2.SetColor(cColor);
            m_pBooster.localPosition = vPos;

            //몬스터 시작 포지션
            vPos = Vector3.zero;
            // The life bar block is placed below the sprite's center by half the sprite height,
            // minus 10 pixels.
            vPos.y = m_pSprite.localSize.y * -0.5f + 10;

            m_pEnemy.gameObject.SetActive(true);
            m_pEnemy.transform.localPosition = vPos;    // 라이프 바 위치

            m_pEnemy_Buff.gameObject.SetActive(true);
            m_pEnemy_Buff.m_fEnemyWidth = m_pSprite.localSize.x;
            m_pEnemy_Buff.m_pBuffOwner = this;

            // The "Buf" holder, used by RefreshBuff for buff icons, is lined up with the buff
            // panel's x at z = -2.
            transform.Find("Buf").localPosition = new Vector3(m_pEnemy_Buff.transform.localPosition.x + 0, 0f, -2.0f);

            // The integer Random.Range(-1, 1) yields -1 or 0, so the first delay is the turn value
            // or one less, never below 1: a turn value of 3 gives 2 or 3, and 1 gives 1.
            int iRandom = Random.Range(-1, 1);
            m_iDelay = m_tMonster.m_iTurn + iRandom;
            if (m_iDelay <= 0)
            {
                m_iDelay = 1;
            }

            m_pDelayCount.text = m_iDelay.ToString();

            // Colors not listed keep whatever bar sprite name was set before.
            switch (m_tMonster.m_eColor)
            {
                case EBubble.eBubble_Blue:
                    m_pLifeBar.spriteName = "battle_bar_B";
                    break;
                case EBubble.eBubble_Green:
                    m_pLifeBar.spriteName = "battle_bar_G";
                    break;
                case EBubble.eBubble_Red:
                    m_pLifeBar.spriteName = "battle_bar_R";
                    break;
                case EBubble.eBubble_Violet:
                    m_pLifeBar.spriteName = "battle_bar_V";
                    break;
                case EBubble.eBubble_Yellow:
                    m_pLifeBar.spriteName = "battle_bar_Y";
                    break;
            }
            // Sizes come from the sprite width: a width of 120 gives a backing of 124 and a bar of
            // 114, so m_fMaxSize is 114 and the bar's x is set to -57.
            m_pLifeUnderBar.width = (int)m_pSprite.localSize.x + 4;
            m_pLifeBar.width = (int)m_pSprite.localSize.x - 6;
            m_fMaxSize = m_pLifeBar.width;
            vPos = m_pLifeBar.transform.localPosition;
            vPos.x = m_pLifeBar.localSize.x * -0.5f;
            m_pLifeBar.transform.localPosition = vPos;

            vPos = m_pInText.transform.localPosition;
            // The in-text and the delay counter line up with the bar's left edge, the counter 25
            // pixels to its right.
            vPos.x = m_pLifeBar.transform.localPosition.x;
            m_pInText.transform.localPosition = vPos;

            vPos = m_pDelayCount.transform.localPosition;
            vPos.x = m_pLifeBar.transform.localPosition.x + 25;
            m_pDelayCount.transform.localPosition = vPos;

            //몬스터는 스프라이트 좌우반전 처리.
            m_pSprite.transform.Rotate(new Vector3(0, 180, 0));

            // Starts the counter color pulse, which runs until m_bDestroying is cleared at the end
            // of DestroyAnimation.
            StartCoroutine(AnimationTurnDelayEffect());
        }

        // The booster copies the sprite's rotation, so a mirrored monster's booster is mirrored
        // too, then it is tilted 10 degrees about z.
        m_pBooster.localRotation = m_pSprite.transform.localRotation;
        m_pBooster.Rotate(0, 0, 10);
    }

    public void SetMaxLife(int iLife)
    {
        // Set this before the first SetLife call; SetLife divides by it.
        m_iMaxLife = iLife;
    }

    public void SetAlpha(float fAlpha)
    {
        m_pSprite.alpha = fAlpha;
    }
    public void SetDestroy()
    {
        // Repeated calls while the destroy sequence runs do nothing. Buffs are reset and their
        // icons faded before the explosion coroutine starts.
        if (m_bDestroying == false)
        {
            m_bDestroying = true;
            m_bIsDead = true;
            ResetBuff();
            m_pEnemy_Buff.FadeOutIcon();

            StartCoroutine(DestroyAnimation());
        }
    }

    public void OnSelect(bool bSelect)
    {
        if (bSelect)
        {
            m_pSelectSprite.StartAnimate();
        }
        else
        {
            m_pSelectSprite.StopAnimate();
        }
    }

    public void SetLife(int iLife)
    {
        // The float width times an int, divided by the int max: with m_fMaxSize 114, life 30 and
        // max 60 the width is 57. Life above the maximum makes the bar wider than full.
        float fWidth = m_fMaxSize * iLife / m_iMaxLife;
        // Negative life hides the bar; life 0 gives width 0 with the bar still opaque.
        if (fWidth < 0)
        {
            fWidth = 0;
            m_pLifeBar.alpha = 0;
        }
        else
        {
            m_pLifeBar.alpha = 1; 
        }
        m_pLifeBar.width = (int)fWidth;
    }

    public void Shake(int iPower)
    {
        // Guards against Unity's destroyed-object comparison when a coroutine calls this after the
        // unit is gone.
        if (this == null)
        {
            return;
        }

        iShakeTime = iPower;
        // Caps the shake at 35 steps of 50 ms, about 1.75 seconds.
        if (iShakeTime > 35)
        {
            iShakeTime = 35;
        }

        // If a shake is already running, only iShakeTime changes here, and the running loop picks
        // up the new count.
        if (m_bCanPosAnimate)
        {
            StartCoroutine(AnimateShake());    
        }
    }

    IEnumerator AnimateShake()
    {
        Color cColor = new Color();
        if(m_bCanPosAnimate)
        {
            Vector3 vShakePosition = Vector3.zero;
            // The flag is cleared here, not in Shake, so that Shake calls made while shaking only
            // refresh the counter.
            m_bCanPosAnimate = false;

            do
            {
                // The integer Random.Range(-3, 3) gives offsets from -3 to 2 pixels on each axis.
                vShakePosition.x = Random.Range(-3, 3);
                vShakePosition.y = Random.Range(-3, 3);
                m_pSprite.transform.localPosition = vShakePosition;

                yield return StartCoroutine(RUtil._WaitForSecound(0.050f));

                // Each step also tints the sprite toward a random red-dominant color while keeping
                // its alpha.
                iShakeTime--;
                if (m_pSprite)
                {
                    cColor.r = 1f;
                    cColor.g = Random.Range(0f, 1f);
                    cColor.b = Random.Range(0f, 1f);
                    cColor.a = m_pSprite.alpha;
                    m_pSprite.color = cColor;
                }
                
                //파괴 중 번개 이펙트
                if (m_bDestroying && iShakeTime % 4 == 2 && iShakeTime > 10)
                {
                    GameObject pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy_Lightning()) as GameObject;
                    pObj.transform.parent = transform.parent;
                    pObj.transform.localPosition = transform.localPosition + new Vector3(0, 0, -15.0f);
                    pObj.transform.localScale = Vector3.one * Random.Range(0.5f, 1);
                }
            }while(iShakeTime > 0);
            
            // Releases the single-shake guard and then restores a white tint with the current
            // alpha.
            m_bCanPosAnimate = true;

            if (m_pSprite)
            {
                cColor.a = m_pSprite.alpha;
                cColor.r = 1f;
                cColor.g = 1f;
                cColor.b = 1f;
                m_pSprite.color = cColor;
            }       
        }
    }
    
    /// <summary>
    /// 총알 복귀
    /// </summary>
    private void ReturnBullet()
    {
        // Every SetInstanceBullet method ends with this call, so a skill bullet swapped in by
        // FireBullet2 only lasts for one bullet setup.
        if (m_tTempBullet.GetIsEmpty() == false)
        {
            m_tBullet = m_tTempBullet;
            m_tTempBullet = _TGameBulletStruct.empty;
        }
    }
    #endregion

    #region Animation_Manage
    public void ShotShake(float fPower)
    {
        // Monsters are mirrored, so their recoil uses the opposite sign from robots.
        if (m_bEnemy)
        {
            m_fShotPower = fPower;
        }
        else
        {
            m_fShotPower = -fPower;
        }

        // A shot that arrives mid-recoil restarts the running animation instead of stacking a
        // second coroutine.
        if (m_bShotAnimation_Animate == false)
        {
            StartCoroutine(AnimateFireShot());
        }
        else
        {
            m_bShotAnimation = true;
        }
    }

    IEnumerator AnimateFireShot()
    {
        // Each pass pushes the sprite out and then eases it part of the way back; a new shot sets
        // m_bShotAnimation and the outer loop runs again.
        do
        {
            m_bShotAnimation_Animate = true;
            m_bShotAnimation = false;

            Vector3 vShakePosition = m_pSprite.transform.localPosition;

            // The push uses steps i = 0 to 5 with weight 5 - i, a total of 15 × power / 20: a
            // robot power of 16 moves x by -12.
            float fAdd = m_fShotPower / 20.0f;
            for (float i = 0; i < 5.5f; i += 1.0f)
            {
                if (m_bShotAnimation)
                {
                    break;
                }

                vShakePosition.x = vShakePosition.x + (fAdd * (5.0f - i));
                m_pSprite.transform.localPosition = vShakePosition;

                yield return new WaitForEndOfFrame();
            }

            // The return phase removes a tenth of the offset five times, which brings it back
            // halfway (from -12 to -6); the final reset below snaps it to zero.
            fAdd = vShakePosition.x / 10.0f;
            for (int i = 0; i < 5; i++)
            {
                if (m_bShotAnimation)
                {
                    break;
                }

                vShakePosition.x = vShakePosition.x - fAdd;
                m_pSprite.transform.localPosition = vShakePosition;

                yield return StartCoroutine(RUtil._WaitForSecound(0.020f));
            }
        } while (m_bShotAnimation);

        // x and y are zeroed while z is kept.
        Vector3 vTemp = m_pSprite.transform.localPosition;
        vTemp.x = 0;
        vTemp.y = 0;
        m_pSprite.transform.localPosition = vTemp;

        m_bShotAnimation_Animate = false;
    }
    #endregion

    #region AttackPower_Manage
    //총알 파워 관리
    public void SetBulletPower(int iPower, bool bMain = true)
    {
        // Writes the plain and masked copies together so IsUseHack stays false; bMain false
        // targets the sub pair used by dual attacks.
        if (bMain)
        {
            m_iBulletPower = iPower;
            m_iBulletPow1 = iPower ^ GetXORIntiger();
        }
        else
        {
            m_iBulletPower2 = iPower;
            m_iBulletPow2 = iPower ^ GetXORIntiger();
        }
    }

    public int GetBulletPower(bool bMain = true)
    {
        if (bMain)
        {
            // XORing with the same constant again restores the value stored by SetBulletPower.
            return m_iBulletPow1 ^ GetXORIntiger();
        }
        else
        {
            return m_iBulletPow2 ^ GetXORIntiger();
        }
    }

    private int GetXORIntiger()
    {
        // One fixed constant for every mask and unmask in this class; changing it invalidates
        // every masked value already stored.
        return 3564487;
    }
    #endregion

    #region StandardAttack_Manage
    public bool IsCanShot()
    {
        // True when either the main or the sub count is positive.
        if (m_iBulletCount2 > 0 || m_iBulletCount > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsHaveMainBullet()
    {
        if (m_iBulletCount > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsHaveSubBullet()
    {
        if (m_iBulletCount2 > 0)
        {
            return true;
        }
        return false;
    }

    public void SetMainBullet(int iCount)
    {
        // Directly replaces the main count; FireBullet later reads it when it starts.
        m_iBulletCount = iCount;
    }

    public void SetSubBullet(int iCount)
    {
        m_iBulletCount2 = iCount;
    }
    #endregion

    #region Turn_Manage
    IEnumerator _AnimateDelay()
    {
        // The counter starts at twice its size and shrinks by 0.1 every 40 ms, about ten steps,
        // and is then snapped to exactly 1.
        Vector3 vScale = Vector3.one * 2.0f;

        while (vScale.x > 1)
        {
            vScale.x = vScale.x - 0.1f;
            vScale.y = vScale.y - 0.1f;
            m_pDelayCount.transform.localScale = vScale;
            yield return StartCoroutine(RUtil._WaitForSecound(0.040f));
        }

        m_pDelayCount.transform.localScale = Vector3.one;
    }

    public void RefreshDelay()
    {
        // Shows the current delay with the pop animation, without changing the delay.
        m_pDelayCount.text = m_iDelay.ToString();

        StartCoroutine(_AnimateDelay());
    }

    public void SubBuffProffCount()
    {
        Debug.Log("SubBuffProffCount()");
        // Called on every monster turn from ShotTarget2; the count is floored at 0 and mirrored on
        // the icon label while that label exists.
        m_iBuffProofTurn--;
        if (m_iBuffProofTurn < 0)
        {
            m_iBuffProofTurn = 0;
        }

        if (m_pLabel_BuffProofCount != null)
        {
            m_pLabel_BuffProofCount.text = m_iBuffProofTurn.ToString();
        }

        // When the count reaches 0 the proof buff ends and RefreshBuff hides its icon.
        if (m_iBuffProofTurn == 0 && m_bBuffProof)
        {
            m_bBuffProof = false;
            RefreshBuff();
        }
    }
    #endregion

    #region BossMonster_Skill_Manage
    // 스킬 사용조건
    private bool IsCanUseSkill(_TMonsterSkill tSkill) 
    {
        // 몬스터가 약체화 상태이면 스킬 사용 못함
        if (m_iDamageBuff != 100)    
        {
            // A monster whose damage buff differs from 100 cannot use any skill.
            return false;
        }

        switch (tSkill.m_iSkillType)
        {
            case 3: //버블 교체
                // Bubble-change skills are refused while a bubble color change is already running.
                // The color group is read from m_tUseEnemySkill, which CheckSkillUse has set to
                // tSkill before this call.
                if (m_pIngameManager.m_pBubbleManager.IsChangingBubbleColor())
                {
                    return false;
                }

                {
                    EBubble[] eBubble;
                    RUtil.GetIntToBubbleGroup(m_tUseEnemySkill.m_iSkillSubIndex, out eBubble);

                    if (m_pIngameManager.m_pBubbleManager.IsCanChangeBubbleColor(eBubble))
                    {
                        return true;
                    }
                }
                break;
            case 5: //버프 제거
                // The buff-removal skill is refused when the player has no buff to remove.
                if (m_pIngameManager.IsUseBuff() == false)
                {
                    return false;
                }
                break;
            default:
                // Every other skill type is always usable.
                return true;
        }

        return true;
    }
    
    // 몬스터 스킬 사용 조건 확인
    public bool CheckSkillUse(Dictionary<int, InGame_Unit> pTarget)
    {
        // Robots never use monster skills.
        if (!m_bEnemy)
        {
            return false;
        }

        // Clears the speech flag and the chosen skill on each call, so a skill picked on an
        // earlier turn does not carry over.
        m_bMonsterSay = false;
        m_tUseEnemySkill.Clear();

        // Skills are only picked on the call where the delay is 1, which is the turn just before
        // ShotTarget2 takes the delay to 0.
        if (m_iDelay == 1)  // 적유닛의 딜레이가 1턴 남았을 때(이번 턴은 공격 차례)
        {
            for (int i = 0; i < m_listEnemySkill.Count; i++)
            {
                // Skills whose replay count is used up are skipped.
                if (m_listEnemySkill[i].m_iReplay <= 0) // 현재 조회 중인 적 스킬의 사용 횟수가 없을 경우
                {
                    continue;
                }

                // One random draw per skill, from 0 to 1, is used by start type 0.
                float fRange = Random.Range(0f, 1f);
                Debug.Log("index " + m_listEnemySkill[i].m_iIndex);
                Debug.Log("확률로 실행 " + m_listEnemySkill[i].m_iStartType + "   m_listEnemySkill[i].m_fPer = " + m_listEnemySkill[i].m_fPer);
                Debug.Log("확률로 실행 " + m_listEnemySkill[i].m_iStartType + "   fRange = " + fRange);

                // Start type 3 fires on the first chance the monster has; m_bIsFirstSkillUse keeps
                // that to once per monster.
                if (m_listEnemySkill[i].m_iStartType == 3 && !m_bIsFirstSkillUse)   // 시작 타입이 3번이면서 첫 스킬을 사용한적 없을 경우
                {
                    m_bIsFirstSkillUse = true;
                    m_tUseEnemySkill = m_listEnemySkill[i];
                }
                else
                {
                    switch (m_listEnemySkill[i].m_iStartType)
                    {
                        case 0:
                            // Start type 0 is a chance roll: an m_fPer of 0.3 passes about 30
                            // percent of the time.
                            if (m_listEnemySkill[i].m_fPer > fRange) // 설정값 확률 % 미만이면 실행
                            {
                                m_tUseEnemySkill = m_listEnemySkill[i];
                            }
                            break;
                        case 1:
                            // Start type 1 fires once life is low: a bar 40 wide out of 114 is
                            // 0.35, which is below an m_fPer of 0.5.
                            if (m_listEnemySkill[i].m_fPer > (m_pLifeBar.width / m_fMaxSize)) // 현재 남은 체력이 설정값 미만이면 실행
                            {
                                m_tUseEnemySkill = m_listEnemySkill[i];
                            }
                            break;
                        // Start type 2 never picks its skill here.
                        case 2:
                            break;
                        case 3:
                            if (m_bIsFirstSkillUse == false)
                            {
                                m_bIsFirstSkillUse = true;
                                m_tUseEnemySkill = m_listEnemySkill[i];
                            }
                            break;
                    }
                }

                // 사용조건이 만족한 스킬을 사용 하는과정.
                if (m_tUseEnemySkill.IsEmpty() == false)    
                {
                    if (IsCanUseSkill(m_tUseEnemySkill))
                    {
                        m_tUseEnemySkill.m_iReplay -= 1;
                        m_listEnemySkill[i] = m_tUseEnemySkill;
                        break;
                    }
                    else
                    {
                        Debug.Log(" 해당스킬은 사용할 수 없는 상황 ");
                        // A refused skill is cleared so the next skill in the list can be tried.
                        m_tUseEnemySkill.Clear();
                    }
                }
            }
        }

        // Starting _UseSkill here lets the skill play during this turn; the next ShotTarget2 sees
        // the non-empty skill and only resets the delay.
        if (m_tUseEnemySkill.IsEmpty() == false)
        {
            m_bMonsterSay = true;
            StartCoroutine(_UseSkill(pTarget));
            return true;
        }

        return false;
    }

    // 스킬 사용
    private IEnumerator _UseSkill(Dictionary<int, InGame_Unit> pTarget)
    {
        // Shows the skill name, string id 1900000 plus the skill index, above the unit and waits
        // until the text hides before applying the effect.
        GameObject pGo = Resources.Load("Prefeb/Game/Prefab_EnemySkill_Text") as GameObject;
        GameObject pGo_SkillText = Instantiate(pGo) as GameObject;
        pGo_SkillText.transform.parent = transform;
        pGo_SkillText.transform.localPosition = Vector3.zero;
        pGo_SkillText.transform.localScale = Vector3.one;

        Ingame_Enemy_Skill_Text pSkillText = pGo_SkillText.GetComponent<Ingame_Enemy_Skill_Text>();
        pSkillText.SetTitlePosition(Vector3.zero);
        pSkillText.ShowEnemySkillText(StringManager.GetGameString(1900000 + m_tUseEnemySkill.m_iIndex, -1), string.Empty);

        while (pSkillText.GetIsShow())
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("!!!! Monster Use Skill " + m_tUseEnemySkill.m_iIndex);

        InGame_Unit pTargetUnit = null;

        switch (m_tUseEnemySkill.m_iSkillType)
        {
            // Type 1 binds every robot that has any color in the skill's color group.
            case 1:
                {
                    // 특정 색의 유닛타격.
                    EBubble[] eBubble;
                    RUtil.GetIntToBubbleGroup(m_tUseEnemySkill.m_iSkillSubIndex, out eBubble);

                    for (int i = 0; i < 6; i++)
                    {
                        if (pTarget.ContainsKey(i) == false)
                        {
                            continue;
                        }

                        pTargetUnit = pTarget[i];

                        for(int j = 0; j < eBubble.Length; j++)
                        {
                            if(pTargetUnit.IsHaveColor(eBubble[j]))
                            {
                                // Negative power means a bind in AddDamage. A sub value of 2 gives
                                // -1 to -3 because Random.Range(-1, 2) yields -1, 0 or 1, and a
                                // result of 0 or more is forced to -1.
                                int iPower = -(m_tUseEnemySkill.m_iSkillSubIndex2 + Random.Range(-1, 2));
                                if(iPower >= 0)
                                {
                                    iPower = -1;
                                }
            	                StartCoroutine(EnemySkill(pTargetUnit, iPower, 0));
                                // The break stops checking colors after the first match, so a
                                // robot is hit only once.
                                break;
                            }
                        }
                    }
                }
                break;

            // Type 2 hits the first occupied slot from 0 to 5 several times.
            case 2:
                {
                    //타겟 1개
                    for (int i = 0; i < 6; i++)
                    {
                        if (pTarget.ContainsKey(i))
                        {
                            pTargetUnit = pTarget[i];
                            break;
                        }
                    }

                    // Power is a percentage of the monster's attack: an attack of 200 at 150 gives
                    // 300 per hit.
                    int iPower = m_tMonster.m_iAtk * m_tUseEnemySkill.m_iSkillSubIndex2 / 100;

                    for (int i = 0; i < m_tUseEnemySkill.m_iSkillSubIndex; i++)     // 세팅값만큼 공격
                    {
                        float fAddDelay = 0.0f;
                        // Color 0, blue and yellow space the hits 0.30 s apart, and the other
                        // colors 0.02 s apart; hit i waits i times that spacing.
                        if ((int)m_tMonster.m_eColor == 0 || m_tMonster.m_eColor == EBubble.eBubble_Blue || m_tMonster.m_eColor == EBubble.eBubble_Yellow)
                        {
                            fAddDelay = 0.28f;
                        }

                        float fDelay = i * (0.02f + fAddDelay);

                        StartCoroutine(EnemySkill(pTargetUnit, iPower, fDelay));
                    }
                }
                break;

            case 3:
                {
                    //버블 교체
                    EBubble[] eBubble;
                    // Type 3 recolors every bubble of the source color group into the single color
                    // from the second sub value.
                    RUtil.GetIntToBubbleGroup(m_tUseEnemySkill.m_iSkillSubIndex, out eBubble);

                    EBubble[] eChangeColor = new EBubble[1];
                    eChangeColor[0] = Info.GetIntToBubble(m_tUseEnemySkill.m_iSkillSubIndex2);

                    m_pIngameManager.m_pBubbleManager.ChangeBubbleColor(eBubble, eChangeColor);
                }
                break;

            case 4:
                // Type 4 passes minus a percentage of this monster's maximum life to DamageUpdate
                // for its own slot: a maximum of 1000 at 20 gives -200.
                m_pIngameManager.m_pScreenManager.DamageUpdate(-m_iMaxLife * m_tUseEnemySkill.m_iSkillSubIndex / 100, m_iSlotIndex);
                m_pIngameManager.m_pScreenManager.UpdateLife();
                break;
            case 5:
                // Type 5 clears every player buff through the manager; IsCanUseSkill has already
                // checked that a buff exists.
                m_pIngameManager.ResetAllBuff();
                break;
            case 6:
                //암흑 버블 교체
                m_pIngameManager.SetDarkBubble();
                break;

            case 7:
                {
                    // Type 7 binds up to m_iSkillSubIndex robots, each with the negated second sub
                    // value as its power.
                    int iPower = (-m_tUseEnemySkill.m_iSkillSubIndex2);
                    int iUnitCount = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        if (pTarget.ContainsKey(i))
                        {
                            iUnitCount++;
                        }
                    }

                    int iBindCount = m_tUseEnemySkill.m_iSkillSubIndex;
                    // The bind count is capped at the number of occupied slots.
                    if (iBindCount > iUnitCount)
                    {
                        iBindCount = iUnitCount;
                    }

                    // When fewer robots are bound than exist, distinct occupied slots are drawn at
                    // random until the count is reached; otherwise every robot is bound.
                    if (iBindCount < iUnitCount)    // 랜덤하게 몇명에게 행동불능 스킬 사용
                    {
                        List<int> pListTemp = new List<int>();

                        for (int i = 0; i < iBindCount; i++)
                        {
                            bool bNo = true;
                            int iRandom;
                            // Draws slots from 0 to 5 until one is occupied and not already taken;
                            // since the bind count is below the number of occupied slots, a free
                            // slot always remains.
                            do
                            {
                                iRandom = Random.Range(0, 6);
                                if (pTarget.ContainsKey(iRandom))
                                {
                                    bNo = false;
                                    for (int j = 0; j < pListTemp.Count; j++)
                                    {
                                        if (iRandom == pListTemp[j])
                                        {
                                            bNo = true;
                                            break;
                                        }
                                    }
                                }

                            } while (bNo);

                            pTargetUnit = pTarget[iRandom];
                            pListTemp.Add(iRandom);
                            StartCoroutine(EnemySkill(pTargetUnit, iPower, 0));
                        }
                    }
                    else                            // 전체에게 행동불능 스킬 사용
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (pTarget.ContainsKey(i))
                            {
                                pTargetUnit = pTarget[i];
                                StartCoroutine(EnemySkill(pTargetUnit, iPower, 0));
                            }
                        }
                    }
                }
                break;

            case 8:
                // Type 8 sets the damage buff percentage, which the next normal attack applies and
                // then resets.
                m_iDamageBuff = m_tUseEnemySkill.m_iSkillSubIndex;
                RefreshBuff();
                break;
            case 9:
                break;
        
            case 10:
                m_bBuffProof = true;
                // Type 10 turns on the proof buff for the second sub value plus one turns; the
                // extra turn is taken by the SubBuffProffCount call on the next monster turn.
                m_iBuffProofTurn = m_tUseEnemySkill.m_iSkillSubIndex2 + 1;
                RefreshBuff();
                break;

            case 11:
                // 버블 전체 리프레쉬
                m_pIngameManager.m_pBubbleManager.ResetBubble();
                break;
            case 12:
                {
                    // Type 12 passes a negated percentage of each enemy's maximum life to
                    // DamageUpdate: a maximum of 800 at 25 gives -200. Keys from 0 up to the enemy
                    // count are read, one by one.
                    int healHp = 0;     // 몬스터 회복 hp
                    for(int i = 0; i < 6; i++)
                    {
                        if(i < m_pIngameManager.m_pScreenManager.m_pEnemyUnit.Count)
                        {
                            healHp = Mathf.RoundToInt((m_pIngameManager.m_pScreenManager.m_pEnemyUnit[i].m_iMaxLife * ((float)m_tUseEnemySkill.m_iSkillSubIndex / 100f)) * -1f);
                            m_pIngameManager.m_pScreenManager.DamageUpdate(healHp, i); 
                            // 몬스터의 라이프바 갱신.
                            m_pIngameManager.m_pScreenManager.UpdateLife();
                        }
                    }
                }
                break;
            default:
                // Unknown skill types do nothing and clear the chosen skill.
                m_tUseEnemySkill.Clear();
                break;
        }

        // Cleared only after the effect has started, so m_bMonsterSay covers the text display and
        // the effect dispatch.
        m_bMonsterSay = false;
    }
    #endregion

   #region ActiveSkill_Effect
    public void BuffProofEffect()
    {
        // Spawns the shield prefab as a child of the unit, and its direction follows whether this
        // unit is a monster.
        GameObject pGo = Resources.Load("Prefeb/Game/Prefeb_BuffProofEffect") as GameObject;
        GameObject pObj = Instantiate(pGo) as GameObject;
        pObj.transform.parent = transform;
        pObj.transform.localPosition = Vector3.zero;
        pObj.transform.localScale = Vector3.one;
        pObj.GetComponent<Ingame_BuffProofEffect>().ShowShield(m_bEnemy);
    }
    #endregion

    #region NormalAttack
    // 적이 아군을 타격할때 발사
    public int ShotTarget2(InGame_Unit pTargetpUnit, bool bResetBullet, int iDamageTotal = 0)
    {
        // For a monster this counts down a turn and attacks only when the delay runs out; for a
        // robot it always starts FireBullet with the main power.
        if (m_bEnemy)
        {
            if (m_bInitialize == false)
            {
                Initialze();
            }

            // The delay is lowered on every call, and the proof buff loses a turn at the same
            // moment.
            m_iDelay--;

            SubBuffProffCount();

            StartCoroutine(_AnimateDelay());

            if (m_iDelay <= 0)
            {
                // When CheckSkillUse picked a skill, the skill coroutine does the work, so this
                // turn only resets the delay and returns 0 damage.
                if (m_tUseEnemySkill.IsEmpty() == false)
                {
                    m_iDelay = m_tMonster.m_iTurn;
                    m_pDelayCount.text = m_iDelay.ToString();

                    return 0;
                }

                ////총알 초기화                
                m_iBulletCount = 6;

                //버블 색에 의한 데미지 처리                
                int iTotalDamage = m_pIngameManager.m_pHUDManager.CheckReduceDamage(iDamageTotal, GetBulletPower() * m_iDamageBuff / 100, m_iSlotIndex, m_tMonster.m_eColor);

                //내 데미지 증가 버프 초기화
                m_iDamageBuff = 100;
                // The damage buff lasts for exactly one attack.
                RefreshBuff();

                //타격 데미지 수치화
                m_pIngameManager.m_pHUDManager.m_iAttackerDamage[m_iSlotIndex] = iTotalDamage;

                //스텔스 팩 사용시 구조 불가
                if (m_pIngameManager.m_pHUDManager.m_listPlayerBuff[3])
                {
                    // Player buff slot 3 drops the damage to 0 for monsters whose color matches
                    // the manager's cancel color; the return value is iTotalDamage in both
                    // branches.
                    int iDamage = iTotalDamage;

                    if (m_pIngameManager.m_iDamageCancelColor == (int)m_tMonster.m_eColor)
                    {
                        iDamage = 0;
                    }

                    StartCoroutine(FireBullet(pTargetpUnit, m_tMonster.m_eColor, iDamage, true));
                }
                else
                {
                    StartCoroutine(FireBullet(pTargetpUnit, m_tMonster.m_eColor, iTotalDamage, true));
                }

                // After attacking, the delay restarts from the monster's full turn value without
                // the random offset used in SetIndex.
                m_iDelay = m_tMonster.m_iTurn;
                m_pDelayCount.text = m_iDelay.ToString();

                return iTotalDamage;
            }
            else
            {
                // While turns remain, only the counter text changes.
                m_pDelayCount.text = m_iDelay.ToString();
                return 0;
            }
        }

        //로봇 공격
        StartCoroutine(FireBullet(pTargetpUnit, m_tRobot.m_eColor, GetBulletPower(), bResetBullet));
        return 0;
    }

    // 몬스터 일반 공격
    public void Shot_NormalAttack_Enemy(Ingame_BulletAnimaitionManager pAnimanager, InGame_Unit pTargetpUnit, int iDamage)
    {
        // A random start delay of 0 to 0.2 s spreads the shots from several units.
        float fDelay = Random.Range(0f, 0.2f);

        // Bullet type 0 fires a single bullet; otherwise the count divided by the type gives the
        // number of bullets, so 6 bullets of type 2 fire 3.
        if (m_tBullet.m_iType == 0)
        {
            pAnimanager.FireTrueDamage(fDelay, m_tBullet.m_fGap, 1, iDamage, this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName), m_tRobot.m_eColor, m_pIngameManager.m_pScreenManager, 1.0f);
        }
        else
        {
            pAnimanager.FireTrueDamage(fDelay, m_tBullet.m_fGap, m_iBulletCount / m_tBullet.m_iType, iDamage, this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName), m_tRobot.m_eColor, m_pIngameManager.m_pScreenManager, 1.0f);
        }
    }

	public void Shot_NormalAttack(Ingame_BulletAnimaitionManager pAnimanager, InGame_Unit pTargetpUnit, bool bDualAttack, int iDamage = 0)
	{
        // Non-dual attacks default to the main power when no damage is passed; attack type 0
        // shoots bullets and any other type flies in for a melee hit.
        float fDelay = Random.Range(0f, 0.2f);

		if (bDualAttack == false)
		{
			if (iDamage == 0)
			{
				iDamage = GetBulletPower();
			}

			if (m_tRobot.m_iAttackType == 0)
			{
				if (m_tBullet.m_iType == 0)
				{
					pAnimanager.Fire(fDelay, m_tBullet.m_fGap, 1, iDamage, this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName), m_tRobot.m_eColor, m_pIngameManager.m_pScreenManager, 1.0f);
				}
				else
				{
					pAnimanager.Fire(fDelay, m_tBullet.m_fGap, m_iBulletCount / m_tBullet.m_iType, iDamage, this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName), m_tRobot.m_eColor, m_pIngameManager.m_pScreenManager, 1.0f);
				}
			}
			else
			{
				StartCoroutine(_NormalAttack_Melee_Fly(pAnimanager, pTargetpUnit, bDualAttack, iDamage));
			}
		}
		else
		{
			// The dual hit uses the sub power, the second bullet's prefab and the second color,
			// with the main bullet's gap and 0.5 as the last argument.
			if (m_tRobot.m_iAttackType == 0)
			{
				pAnimanager.Fire(fDelay, m_tBullet.m_fGap, 1, GetBulletPower(false), this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb(m_tBullet2.m_strPrefebName), m_tRobot.m_eColor2, m_pIngameManager.m_pScreenManager, 0.5f);
			}
			else
			{
				StartCoroutine(_NormalAttack_Melee_Fly(pAnimanager, pTargetpUnit, bDualAttack, iDamage));
			}
		}
	}

    //로봇 근접 공격 처리
    private IEnumerator _NormalAttack_Melee_Fly(Ingame_BulletAnimaitionManager pAnimanager, InGame_Unit pTargetpUnit, bool bDualAttack, int iDamage = 0)
    {
        // Several calls can run at once; only the one that finds m_bIsFly false flies out, boosts
        // and returns, while the others wait for arrival and hit.
        m_bIsDoMelee = true;
        bool bFirstCheck = false;
        float fDelay = 0.01f;
        if (m_bIsFly == false)
        {
            m_bIsFly = true;
            bFirstCheck = true;

            //얼마나 빨리 상대방한테 도착하느냐에 대해서 랜덤성.
            float fDelay2 = Random.Range(0, 10) * 0.01f;
            yield return StartCoroutine(RUtil._WaitForSecound(fDelay2));

            PlayBooster(true);

            // The robot flies to 740 to the right of the target's x at the target's height.
            float fXValue = pTargetpUnit.GetLocalPos().x + 740;
            float fYValue = pTargetpUnit.GetLocalPos().y;

            // The flight time is the distance over 1200 scaled by a random 0.5 to 1.0: with a
            // target at x 200 and the robot at x 100, that is 840 / 1200 × 0.8 = 0.56 s.
            float fTime = ((fXValue - GetLocalPos().x) / 1200.0f) * Random.Range(5, 11) * 0.1f;
            m_pIngame_UnitMove.MoveTo(m_pSprite, new Vector3(fXValue, fYValue, 0), fTime);
        }

        // Waits until the mover reports arrival before firing the melee prefab.
        while (m_pIngame_UnitMove.m_bSwitch == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (bFirstCheck)
        {
            PlayBooster(false);
        }

        if (bDualAttack == false)
        {
            pAnimanager.Fire(fDelay, m_tBullet.m_fGap, 1, iDamage, this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb("Prefeb_Melee"), m_tRobot.m_eColor, m_pIngameManager.m_pScreenManager, 1.0f);
        }
        else
        {
            pAnimanager.Fire(fDelay, m_tBullet.m_fGap, 1, GetBulletPower(false), this, pTargetpUnit, m_pIngameManager.GetBulletPrefeb("Prefeb_Melee"), m_tRobot.m_eColor2, m_pIngameManager.m_pScreenManager, 1.0f);
        }

        // Waits until the mover stops; only the flying call then clears m_bIsFly and returns the
        // robot to its place.
        while (m_pIngame_UnitMove.m_bMoving)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (bFirstCheck)
        {
            m_bIsFly = false;

            m_pIngame_UnitMove.ReturnPos();
        }

        m_bIsDoMelee = false;
    }
    #endregion

    #region RobotSkill_Manage
    public int ShotTarget(Ingame_BulletAnimaitionManager pAnimanager, InGame_Unit pTargetpUnit, bool bResetBullet, int iDamageTotal = 0)
    {
        // Uses skill type 0 with zero sub values, which takes the non-skill split in FireBullet.
        return ShotTarget2(pAnimanager, pTargetpUnit, bResetBullet, iDamageTotal, 0, 0, 0);
    }

    //일반 패턴 공격
    public int ShotTarget2(Ingame_BulletAnimaitionManager pAnimanager, InGame_Unit pTargetpUnit, bool bResetBullet, int iDamageTotal, int skillTypeIndex, int skillSub1, int skillSub2)
    {
        // Same turn logic as the other ShotTarget2 for monsters, but the monster shot goes through
        // Shot_NormalAttack_Enemy and the HUD reduction uses m_eBulletColor.
        if (m_bEnemy)
        {
            if (m_bInitialize == false)
            {
                Initialze();
            }

            m_iDelay--;

            SubBuffProffCount();

            StartCoroutine(_AnimateDelay());

            if (m_iDelay <= 0)
            {
                if (m_tUseEnemySkill.IsEmpty() == false)
                {
                    Debug.Log(" Use Skill - " + m_iSlotIndex);
                    m_iDelay = m_tMonster.m_iTurn;
                    m_pDelayCount.text = m_iDelay.ToString();

                    return 0;
                }

                Debug.Log(" Use Non Skill - " + m_iSlotIndex);

                ////총알 초기화
                m_iBulletCount = 6;

                //버블 색에 의한 데미지 처리
                int iTotalDamage = m_pIngameManager.m_pHUDManager.CheckReduceDamage(iDamageTotal, GetBulletPower() * m_iDamageBuff / 100, m_iSlotIndex, m_eBulletColor);

                //내 데미지 증가 버프 초기화
                m_iDamageBuff = 100;
                RefreshBuff();

                //타격 데미지 수치화
                m_pIngameManager.m_pHUDManager.m_iAttackerDamage[m_iSlotIndex] = iTotalDamage;

                //스텔스 팩 사용시 구조 불가
                if (m_pIngameManager.m_pHUDManager.m_listPlayerBuff[3] && m_pIngameManager.m_iDamageCancelColor == (int)m_tMonster.m_eColor)
                {
                    iTotalDamage = 0;
                }

                Shot_NormalAttack_Enemy(pAnimanager, pTargetpUnit, iTotalDamage);

                m_iDelay = m_tMonster.m_iTurn;
                m_pDelayCount.text = m_iDelay.ToString();

                return iTotalDamage;
            }
            else
            {
                m_pDelayCount.text = m_iDelay.ToString();
                return 0;
            }
        }

        //로봇 공격
        StartCoroutine(FireBullet(pTargetpUnit, m_tRobot.m_eColor, GetBulletPower(), bResetBullet, skillTypeIndex, skillSub1, skillSub2));
        return 0;
    }

    public IEnumerator FireBullet(InGame_Unit pTargetpUnit, EBubble eBulletColor, int iBulletDamage, bool bBulletReset = true, int skillTypeIndex = 0, int skillSub1 = 0, int skillSub2 = 0)
    {
        // The count is read before the wait, so changes made during the wait do not change whether
        // this shot fires.
        int iBulletCount = m_iBulletCount;

        // Resetting shots wait a random 0 to 0.3 s and others a fixed 0.2 s.
        if (bBulletReset)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(Random.Range(0, 0.3f)));
        }
        else
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
        }

        // These fields are set only after the wait and must not change before the bullet setup
        // below reads them.
        m_pTargetUnit = pTargetpUnit;
        m_eBulletColor = eBulletColor;
        m_iBulletDamage = iBulletDamage;
        m_bBulletReset = bBulletReset;

        if (m_tRobot.m_iIndex > 9999)   // control ship일때 현재 선택된 스킬을 조회해 총알 타입을 변환
        {
            // A control ship swaps its bullet for the one tied to the ship skill currently
            // selected.
            m_tBullet = Info.GetInGameManager().GetBullet(m_tRobot.m_iUpgradeItem[ASkill_BattleShip.m_iSelectSkill]);
        }

        int iTotalPower = GetTotalPower();


        if (iBulletCount > 0)
        {
            // Bullet types above 99 are ship spreads: positions are laid out first and per-slot
            // powers computed, then the bullets are built and fired from queue 0.
            if (m_tBullet.m_iType > 99)   // control ship 총알 타입
            {
                //산탄 준비
                SetShipInstanceBulletPos(m_tBullet.m_iType);

                // Skill 1003 sets each slot's first-bullet power to a percentage of that monster's
                // life plus one: a life of 500 at 30 gives 151. The other arrays are zeroed.
                if(skillTypeIndex == 1003)  // 몬스터 체력 수치에 의한 데미지
                {
                    
                    for(int i = 0; i < 6; i ++)
                    {
                        int iMonsterLife = m_pIngameManager.m_pScreenManager.GetMonsterLife(i);

                        int iMonsterNowLife = (int)((float)iMonsterLife * ((float)skillSub2 / 100.0f)) + 1;
                        if (iMonsterNowLife <= 0)
                        {
                            iMonsterNowLife = 1;
                        }

                        m_iFirstBulletPower[i] = iMonsterNowLife;
                        m_iRemind[i] = 0;
                        m_iSmallBulletPower[i] = 0;
                        m_iLastBulletPower[i] = 0;
                    }
                }
                else
                {
                    for (int i = 0; i < 6; i++)
                    {
                        int iDef = m_pIngameManager.m_pScreenManager.GetEnemyDefance(i);
                
                        // Power after defense is split so that first + (n - 1) × small equals the
                        // total. With 80 and 10 positions: first 41, remainder 39, small 4,
                        // leftover 3, first 44, and 44 + 9 × 4 = 80.
                        int iMonsterNowLife = iTotalPower - iDef;
                        if (iMonsterNowLife <= 0)
                        {
                            iMonsterNowLife = 1;
                        }

                        //첫총알의 파워 설정 (절반 + 나머지)
                        m_iFirstBulletPower[i] = iMonsterNowLife / 2 + 1;

                        //처음 총알을 뺀 나머지 총알
                        m_iRemind[i] = iMonsterNowLife - m_iFirstBulletPower[i];

                        //총알 작은 펄스의 전력.
                        m_iSmallBulletPower[i] = m_iRemind[i] / (m_listInstanceBulletPos.Count - 1);

                        //총알 큰 펄스의 전력
                        m_iLastBulletPower[i] = m_iRemind[i] - (m_iSmallBulletPower[i] * (m_listInstanceBulletPos.Count - 1));

                        //처음 총알은 작은 총알의 총합과 더해짐.
                        m_iFirstBulletPower[i] = m_iFirstBulletPower[i] + m_iLastBulletPower[i];
                    }
                }

                //총알 세팅.(발사체)
                SetShipInstanceBullet(m_tBullet.m_iType);

                //총알 발사.
                StartCoroutine(StartFireBullet(0));
            }
            else
            {
                // 단일 타겟 발사
                if(pTargetpUnit != null)
                {
                    // The reload flag makes this coroutine wait until SetInstanceBulletRobot has
                    // queued the bullets for this slot.
                    m_bIsRobotBulletReload[pTargetpUnit.m_iSlotIndex] = true;

                    SetInstanceBulletRobot();

                    while (m_bIsRobotBulletReload[pTargetpUnit.m_iSlotIndex])
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    //총알 쏘기
                    StartCoroutine(StartFireBullet(pTargetpUnit.m_iSlotIndex));
                }
            }
        }

        // The count is zeroed right after the firing coroutine is started, without waiting for it
        // to finish.
        if (bBulletReset)
        {
            m_iBulletCount = 0;
        }
    }

    /// <summary>
    /// Like FireBullet, but the bullet comes from the robot's skill effect (bullet id 100000 plus
    /// the effect) or from its first color, and the bullet count is read after the wait.
    /// </summary>
    public IEnumerator FireBullet2(InGame_Unit pTargetpUnit, EBubble eBulletColor, int iBulletDamage, bool bBulletReset = true)
    {
        if (bBulletReset)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(Random.Range(0, 0.3f)));
        }
        else
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
        }

        m_pTargetUnit = pTargetpUnit;
        m_eBulletColor = eBulletColor;
        m_iBulletDamage = iBulletDamage;
        m_bBulletReset = bBulletReset;

        //멜레 공격중 라스트 어택 방해 방지를 위해 총알 보관.
        m_tTempBullet = m_tBullet;

        //총알 탑입 변경.
        // 로봇 스킬의 이펙트가 있으면 해당 총알로 변경
        _TSkill tInfoSkill = Info.GetSkillManager().GetSkill(m_tRobot.m_iSkill);
        if (tInfoSkill.m_iEffect != 0)
        {
            m_tBullet = Info.GetInGameManager().GetBullet(100000 + tInfoSkill.m_iEffect);
        }
        else
        {
            m_tBullet = Info.GetInGameManager().GetBullet(m_tRobot.m_iColor1);
        }

        int iTotalPower = GetTotalPower();

        // A null target takes the spread path with the same power split as FireBullet.
        if (m_iBulletCount > 0)
        {
            //총알 발사.            
            if (m_pTargetUnit != null)
            {
                m_bIsRobotBulletReload[m_pTargetUnit.m_iSlotIndex] = true;

                SetInstanceBulletRobot();

                while (m_bIsRobotBulletReload[m_pTargetUnit.m_iSlotIndex])
                {
                    yield return new WaitForEndOfFrame();
                }

                //총알 쏘기
                StartCoroutine(StartFireBullet(m_pTargetUnit.m_iSlotIndex));
            }
            else
            {
                //산탄 준비
                SetShipInstanceBulletPos(m_tBullet.m_iType);

                for (int i = 0; i < 6; i++)
                {
                    int iDef = m_pIngameManager.m_pScreenManager.GetEnemyDefance(i);
                    int iMonsterNowLife = iTotalPower - iDef;
                    if (iMonsterNowLife <= 0)
                    {
                        iMonsterNowLife = 1;
                    }

                    //첫총알의 파워 설정 (절반 + 나머지)
                    m_iFirstBulletPower[i] = iMonsterNowLife / 2 + 1;

                    //처음 총알을 뺀 나머지 총알
                    m_iRemind[i] = iMonsterNowLife - m_iFirstBulletPower[i];

                    //총알 작은 펄스의 전력.
                    m_iSmallBulletPower[i] = m_iRemind[i] / (m_listInstanceBulletPos.Count - 1);

                    //총알 큰 펄스의 전력
                    m_iLastBulletPower[i] = m_iRemind[i] - (m_iSmallBulletPower[i] * (m_listInstanceBulletPos.Count - 1));

                    //처음 총알은 작은 총알의 총합과 더해짐.
                    m_iFirstBulletPower[i] = m_iFirstBulletPower[i] + m_iLastBulletPower[i];
                }

                //총알 세팅.(발사체)
                SetShipInstanceBullet(m_tBullet.m_iType);

                //총알 쏘기
                StartCoroutine(StartFireBullet(0));
            }
        }

        if (bBulletReset)
        {
            m_iBulletCount = 0;
        }
    }

    // 몬스터 스킬 공격
    public IEnumerator EnemySkill(InGame_Unit pTargetUnit, int iDamage, float fDelay)
    {
        if (m_bEnemy) // 몬스터 총을 쏠때. 
        {
            // Sets a static flag on the screen manager before firing.
            Ingame_ScreenManager.m_bBulletCountAdded = true;   // BulletCount가 한번만 카운트증가되게
            //총알 갯수 초기화.
            m_iBulletCount = 1;

            //딜레이만큼 대기
            yield return StartCoroutine(RUtil._WaitForSecound(fDelay));

            int iDamage2 = iDamage;

            //타겟
            m_pTargetUnit = pTargetUnit;

            //데미지
            m_eBulletColor = m_tMonster.m_eColor;
            // Positive damage goes through the HUD's color reduction; zero or negative values,
            // such as binds from skill type 7, pass unchanged.
            if (iDamage2 > 0)
            {
                iDamage2 = m_pIngameManager.m_pHUDManager.CheckReduceDamage(iDamage, iDamage * (m_iDamageBuff / 100), m_iSlotIndex, m_eBulletColor);
            }
            m_iBulletDamage = iDamage2;

            // Only bullet types below 100 are fired here, with a fixed shake of 0.5.
            if (m_tBullet.m_iType < 100)
            {
                SetInstanceBulletRobot(0.5f);
                //총알 쏘기
                StartCoroutine(StartFireBullet(pTargetUnit.m_iSlotIndex));
            }

            //총알 갯수 초기화.
            m_iBulletCount = 0;
        }
    }

    public void RunFireBullet()
    {
        // Fires whatever is queued for each of the six slots; empty queues finish at once.
        for (int i = 0; i < 6; i++)
        {
            StartCoroutine(StartFireBullet(i));
        }
    }
    #endregion

    #region UseShipBullet    
    //총알 산탄 위치 준비
    private void SetShipInstanceBulletPos(int iType)
    {
        //기존 산탄 초기화
        m_listInstanceBulletPos.Clear();

        switch (iType)
        {
            case 100:
                SetInstanceBulletPos8();
                break;
            case 101:
                SetInstanceBulletPosMissile();
                break;
            case 102:
                SetInstanceBulletPosMissile();
                break;
            case 103:
                SetInstanceBulletPosLaser3();
                break;
            case 104:
                SetInstanceBulletPosLaser3();
                break;
            case 105:
                SetInstanceBulletPosRed();
                break;
            case 106:
                // Type 106 places four entries per living monster, which its bullet setup relies
                // on.
                SetInstanceBulletPosForHpDecSkill();
                break;
            case 107:
                SetInstanceBulletPosLaser5();
                break;
            case 108:
                SetInstanceBulletPosLaser5();
                break;
            case 109:
                SetInstanceBulletPosLaser();
                break;
            case 110:
                SetInstanceBulletPosLaser();
                break;
            case 111:
                SetInstanceBulletPosLaser();
                break;
            case 112:
                SetInstanceBulletPosLaser();
                break;
            case 113:
                SetInstanceBulletPosMissile();
                break;
            case 114:
                SetInstanceBulletPosMissile();
                break;
            case 115:
                SetInstanceBulletPosMissile();
                break;
            case 116:
                SetInstanceBulletPosLaser();
                break;
            case 117:
                SetInstanceBulletPosLaser();
                break;
            case 118:
                SetInstanceBulletPosLaser();
                break;
            case 119:
                SetInstanceBulletPosLaser();
                break;
            case 120:
                SetInstanceBulletPosMissile();
                break;
        }
    }

    //총알 세팅 준비
    private void SetShipInstanceBullet(int iType)
    {
        // Must run after SetShipInstanceBulletPos with the same type, because each setup reads the
        // position list that call filled.
        Debug.Log(">>>>>>>>>>>>>>>>>>SetInstanceBulletMissile : " + iType);
        switch (iType)
        {
            case 100:
                SetInstanceBullet8();
                break;
            case 101:
                SetInstanceBulletMissile();
                break;
            case 102:
                SetInstanceBulletMissile();
                break;
            case 103:
                //레이저
                SetInstanceBulletLaser3();
                break;
            case 104:
                //레이저
                SetInstanceBulletLaser3();
                break;
            case 105:
                SetInstanceBulletRed();
                break;
            case 106:
                SetInstanceBulletForHpDecSkill();
                break;
            case 107:
                SetInstanceBulletLaser5();
                break;
            case 108:
                SetInstanceBulletLaser5();
                break;
            case 109:
                SetInstanceBulletLaser();
                break;
            case 110:
                SetInstanceBulletLaser();
                break;
            case 111:
                SetInstanceBulletLaser();
                break;
            case 112:
                SetInstanceBulletLaser();
                break;
            case 113:
                SetInstanceBulletMissile();
                break;
            case 114:
                SetInstanceBulletMissile();
                break;
            case 115:
                SetInstanceBulletMissile();
                break;
            case 116:
            // Types 116 to 118 use the ten laser positions with the HP-decrease laser setup.
            case 117:
            case 118:
                SetInstanceBulletLaserForHpDecSkill();
                break;
            case 119:
                SetInstanceBulletLaser();
                break;
            case 120:
                SetInstanceBulletMissile();
                break;
        }
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPosLaser()
    {
        // Ten positions: the first, straight ahead, takes the big first bullet, and the other nine
        // take small ones.
        m_listInstanceBulletPos.Add(new Vector3(110, 0, -5));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
        m_listInstanceBulletPos.Add(new Vector3(-32, -15, -5));

        m_listInstanceBulletPos.Add(new Vector3(-34, 39, 1));
        m_listInstanceBulletPos.Add(new Vector3(-35, -61, 1));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
        m_listInstanceBulletPos.Add(new Vector3(-32, -15, -5));

        m_listInstanceBulletPos.Add(new Vector3(-34, 39, 1));
        m_listInstanceBulletPos.Add(new Vector3(-35, -61, 1));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPosLaserorHpDecSkill()
    {
        // The same ten offsets as SetInstanceBulletPosLaser.
        m_listInstanceBulletPos.Add(new Vector3(110, 0, -5));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
        m_listInstanceBulletPos.Add(new Vector3(-32, -15, -5));

        m_listInstanceBulletPos.Add(new Vector3(-34, 39, 1));
        m_listInstanceBulletPos.Add(new Vector3(-35, -61, 1));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
        m_listInstanceBulletPos.Add(new Vector3(-32, -15, -5));

        m_listInstanceBulletPos.Add(new Vector3(-34, 39, 1));
        m_listInstanceBulletPos.Add(new Vector3(-35, -61, 1));
        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPosLaser3()
    {
        // Three positions, one big bullet and two small ones.
        m_listInstanceBulletPos.Add(new Vector3(110, 0, -5));
        m_listInstanceBulletPos.Add(new Vector3(-34, 21, -5));
        m_listInstanceBulletPos.Add(new Vector3(-35, -31, 1));
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPosLaser5()
    {
        // Five positions for SetInstanceBulletLaser5, which splits its power over four small
        // bullets.
        m_listInstanceBulletPos.Add(new Vector3(110, 0, -5));
        m_listInstanceBulletPos.Add(new Vector3(-34, 21, -5));
        m_listInstanceBulletPos.Add(new Vector3(-35, -31, 1));

        m_listInstanceBulletPos.Add(new Vector3(-34, 71, -5));
        m_listInstanceBulletPos.Add(new Vector3(-35, -61, 1));
    }
    
    //총알 산탄 위치 준비(기사 3종)
    private void SetInstanceBulletPosMissile()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>SetInstanceBulletPosMissile");
        // The count grows with the ship index: 7 from 10000, 11 from 10001, 15 from 10002 and 20
        // from 10003; ships below 10000 add none. These positions are the start points in
        // SetInstanceBulletMissile.
        if(InfoMyChar.Info_Ship >= 10000)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, -15, -5));

            m_listInstanceBulletPos.Add(new Vector3(0, 19, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, -15, -5));
        }
        if (InfoMyChar.Info_Ship >= 10001)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, 19, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));

            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));
        }

        if (InfoMyChar.Info_Ship >= 10002)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, -15, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, 19, 1));

            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));
        }

        if (InfoMyChar.Info_Ship >= 10003)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, -15, -5));

            m_listInstanceBulletPos.Add(new Vector3(0, 19, 1));
            m_listInstanceBulletPos.Add(new Vector3(0, -11, 1));

            m_listInstanceBulletPos.Add(new Vector3(0, 11, -5));
        }
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPos8()
    {
        // Six identical entries.
        for (int i = 0; i < 6; i++)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
        }
    }

    //총알 산탄 위치 준비
    private void SetInstanceBulletPosRed()
    {
        // Thirty identical entries for the red spread.
        for (int i = 0; i < 30; i++)
        {
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
        }
    }

    //총알 산탄 위치 준비(살아있는 몬스터마다 4개)
    private void SetInstanceBulletPosForHpDecSkill()
    {
        // Despite its name, iDieCount counts living monsters; each one adds four entries, so the
        // per-monster count below comes out as 4 whenever at least one monster lives.
        int iDieCount = 0;
        for (int i = 0; i < 6; i++)
        {
            if (m_pIngameManager.m_pScreenManager.m_bMonsterDeath[i])
            {
                continue;
            }

            iDieCount++;
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
            m_listInstanceBulletPos.Add(new Vector3(0, 0, -5));
        }

        mBulletCountForSingleMonster = m_listInstanceBulletPos.Count / iDieCount;
    }
    //총알 세팅 준비(총알 4개)
    private void SetInstanceBulletForHpDecSkill()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        // Registers every bullet with the screen manager's count before any is created.
        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        GameObject pObj;

        Vector3 vTargetPos = Vector3.zero;      //적 위치
        Vector3 vRandPos = Vector3.zero;        //중심으로부터 랜덤 위치

        int iBulletPower = 0;

        // Each outer pass adds one bullet per living monster and advances i, so with three living
        // monsters the twelve entries are used up in four passes.
        for (int i = 0; i < m_listInstanceBulletPos.Count; )
        {
            for (int j = 0; j < 6; j++)
            {
                if (m_pIngameManager.m_pScreenManager.m_bMonsterDeath[j])
                {
                    continue;
                }

                //총알 설정
                pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
                pObj.transform.parent = m_pIngameManager.m_pScreenManager.GetBulletParents();
                pObj.transform.localPosition = GetLocalPos() + m_tRobot.m_vShotPos;
                pObj.transform.localScale = Vector3.one;
                tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();

                //총알 타겟팅
                vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[j].GetLocalPos();
                vRandPos = new Vector3(Random.Range(-20f, 20f), Random.Range(-20f, 20f), -2);


                iBulletPower = m_iFirstBulletPower[j];

                // i counts bullets overall, so bullets 0 to 3 get the quotient plus the remainder
                // and the rest get the quotient: a first power of 151 gives 40 for those and 37
                // for the others.
                if (i / mBulletCountForSingleMonster == 0)
                {
                    iBulletPower = (iBulletPower / mBulletCountForSingleMonster) + (iBulletPower % mBulletCountForSingleMonster);
                }
                else
                {
                    iBulletPower = (iBulletPower / mBulletCountForSingleMonster);
                }

                tInstance.m_pBullet.Set(GetLocalPos() + m_tRobot.m_vShotPos, vTargetPos + vRandPos, m_pIngameManager.m_pScreenManager.m_pEnemyUnit[j], 1, iBulletPower, m_eBulletColor, m_pIngameManager.m_pScreenManager);
                tInstance.m_fGap = m_tBullet.m_fGap;
                tInstance.m_fShake = 16f / m_listInstanceBulletPos.Count;

                // _TInstanceBullet is a struct, so each Add stores a copy and reusing tInstance
                // for the next bullet is fine.
                m_listInstanceBullet[0].Add(tInstance);
                ((InGame_Bullet_Bullet)tInstance.m_pBullet).m_bRedEffect = true;
                i++;
            }
        }

        ReturnBullet();
    }

    //총알 세팅 준비(총알 8개)
    private void SetInstanceBullet8()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        // Spawns one bullet per position, six in the usual layout, at the unit's shot point.
        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        GameObject pObj;
        
        for (int i = 0; i < m_listInstanceBulletPos.Count; i++)
        {
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = m_pIngameManager.m_pScreenManager.GetBulletParents();
            pObj.transform.localPosition = GetLocalPos() + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();

            int[] iBulletPower = new int[6];

            if (i == 0)
            {
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iFirstBulletPower[j];
                }
            }
            else
            {
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iSmallBulletPower[j];
                }
            }

            float fRandom = 220f;
            // Targets are fixed points at x = 1800 fanned in y: i = 0 gives -220 and each step
            // adds 88, up to 220 at i = 5.
            Vector3 vTargetPos = new Vector3(1800, -fRandom + (fRandom * 2 * i / 5.0f), 0);
            tInstance.m_pBullet.Set(GetLocalPos() + m_tRobot.m_vShotPos, vTargetPos, null, 10, iBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
            // SetPower passes the per-slot power array, so each monster hit takes its own slot's
            // value; the first bullet carries the larger first power.
            tInstance.m_pBullet.SetPower(iBulletPower);
            tInstance.m_fShake = 0;
            // A gap of -1 makes StartFireBullet fire the next bullet without waiting.
            tInstance.m_fGap = -1;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    //총알 세팅 준비
    private void SetInstanceBulletRed()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        GameObject pObj;

        Vector3 vTargetPos = Vector3.zero;      //적 위치
        Vector3 vRandPos = Vector3.zero;        //중심으로부터 랜덤 위치

        // Needs at least one enemy in m_pEnemyUnit; the random retargeting below keeps drawing
        // until it finds one.
        int iTargetCount = m_pIngameManager.m_pScreenManager.m_pEnemyUnit.Count;

        //타겟 인덱스 보관
        Dictionary<int, int> dicIndex = new Dictionary<int, int>();

        //겹치지 않게 타겟 위치 보관.
        for (int i = 0; i < iTargetCount; i++)
        {
            int iRandom;
            do
            {
                iRandom = Random.Range(0, m_listInstanceBulletPos.Count);
            } while (dicIndex.ContainsValue(iRandom));

            //타겟 인덱스 보관
            dicIndex.Add(i, iRandom);
        }

        for (int i = 0; i < m_listInstanceBulletPos.Count; i++)
        {
            //총알 설치
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = m_pIngameManager.m_pScreenManager.GetBulletParents();
            pObj.transform.localPosition = GetLocalPos() + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();

            //타겟 찾기(보관값을 사용)
            int iFind = -1;
            // Finds which enemy index, if any, was assigned to bullet i.
            for (int j = 0; j < dicIndex.Count; j++)
            {
                if (dicIndex[j] == i)
                {
                    iFind = j;
                    Debug.Log(">>>>>>>>>>>iFind : " + iFind);
                    break;
                }
            }

            //보관된 인덱스 타겟이 있을때
            if (iFind != -1)
            {
                if (m_pIngameManager.m_pScreenManager.m_pEnemyUnit.ContainsKey(iFind))
                {
                    vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iFind].GetLocalPos();
                }
                else
                {
                    // An assigned index with no enemy at that key falls back to a random existing
                    // enemy.
                    int iRandom;
                    do
                    {
                        iRandom = Random.Range(0, 6);
                        Debug.Log(">>>>>>>>>>>iRandom : " + iRandom);
                    } while (m_pIngameManager.m_pScreenManager.m_pEnemyUnit.ContainsKey(iRandom) == false);
                    iFind = iRandom;
                    vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iRandom].GetLocalPos();
                }
            }
            else    // 보관값 타겟이 없으면
            {
                int iRandom;
                do
                {
                    iRandom = Random.Range(0, 6);
                    Debug.Log(">>>>>>>>>>>iRandom : " + iRandom);
                } while (m_pIngameManager.m_pScreenManager.m_pEnemyUnit.ContainsKey(iRandom) == false);
                iFind = iRandom;
                vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iRandom].GetLocalPos();
            }

            int iBulletPower = 0;

            // Only slot 0's powers are used: the first bullet gets the big share and the rest the
            // small one.
            if (i == 0)
            {
                iBulletPower = m_iFirstBulletPower[0];
            }
            else
            {
                iBulletPower = m_iSmallBulletPower[0];
            }

            vRandPos = new Vector3(Random.Range(-20f, 20f), Random.Range(-20f, 20f), -2);

            tInstance.m_pBullet.Set(GetLocalPos() + m_tRobot.m_vShotPos, vTargetPos + vRandPos, m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iFind], 1, iBulletPower, m_eBulletColor, m_pIngameManager.m_pScreenManager);
            tInstance.m_fGap = m_tBullet.m_fGap;
            tInstance.m_fShake = 16f / m_listInstanceBulletPos.Count;

            m_listInstanceBullet[0].Add(tInstance);
            ((InGame_Bullet_Bullet)tInstance.m_pBullet).m_bRedEffect = true;
        }

        ReturnBullet();
    }

    //총알 세팅 준비(체력 피해 스킬)
    private void SetInstanceBulletLaserForHpDecSkill()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        GameObject pObj;

        int iBulletPower = 0;
        //각 몬스터마다 첫번째 공격의 데미지를 설정
        for(int i = 0; i < 6; i++)
        {
            iBulletPower = m_iFirstBulletPower[i];
            m_iFirstBulletPower[i] = (iBulletPower / 10) + (iBulletPower % 10);
            m_iSmallBulletPower[i] = (iBulletPower / 10);
        }

        pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
        pObj.transform.parent = transform.parent;
        pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
        pObj.transform.localScale = Vector3.one;
        tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
        // The first bullet has shake 2 and a 0.35 s gap; later bullets get a random 2 to 4 as the
        // fourth Set argument and the bullet's own gap.
        tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[0], null, 10, m_iFirstBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
        tInstance.m_pBullet.SetPower(m_iFirstBulletPower);
        tInstance.m_fShake = 2;
        tInstance.m_fGap = 0.35f;

        m_listInstanceBullet[0].Add(tInstance);

        for (int i = 1; i < m_listInstanceBulletPos.Count; i++)
        {
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
            tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[i], null, Random.Range(2, 5), m_iSmallBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
            tInstance.m_pBullet.SetPower(m_iSmallBulletPower);
            tInstance.m_fShake = 0;
            tInstance.m_fGap = m_tBullet.m_fGap;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    //총알 세팅 준비(총알 1개)
    private void SetInstanceBulletLaser()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        //첫총알 파워큰 총알
        GameObject pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
        pObj.transform.parent = transform.parent;
        pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
        pObj.transform.localScale = Vector3.one;
        tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
        // The big first bullet aims at the first position with every slot's first power; the small
        // ones follow to the other positions.
        tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[0], null, 10, m_iFirstBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
        tInstance.m_pBullet.SetPower(m_iFirstBulletPower);
        tInstance.m_fShake = 2;
        tInstance.m_fGap = 0.35f;

        m_listInstanceBullet[0].Add(tInstance);

        //나머지 총알
        for (int i = 1; i < m_listInstanceBulletPos.Count; i++)
        {
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
            tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[i], null, Random.Range(2, 5), m_iSmallBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
            tInstance.m_pBullet.SetPower(m_iSmallBulletPower);
            tInstance.m_fShake = 0;
            tInstance.m_fGap = m_tBullet.m_fGap;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    //총알 세팅 준비(총알 1개)
    private void SetInstanceBulletLaser3()
    {
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        for (int i = 0; i < m_listInstanceBulletPos.Count; i++)
        {
            GameObject pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();


            int[] iBulletPower = new int[6];
            // Bullet 0 copies the first-power array and the others the small-power array, so each
            // bullet gets its own array.
            if (i == 0)
            {
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iFirstBulletPower[j];
                }
            }
            else
            {
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iSmallBulletPower[j];
                }
            }

            tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[i], null, 2, iBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
            tInstance.m_pBullet.SetPower(iBulletPower);
            tInstance.m_fShake = 0;
            tInstance.m_fGap = m_tBullet.m_fGap;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    //총알 세팅 준비(총알 1개)
    private void SetInstanceBulletLaser5()
    {
        //산탄 계산
        int iBulletPower = GetTotalPower();
        for (int i = 0; i < 6; i++)
        {
            if (iBulletPower <= 0)
            {
                iBulletPower = 1;
            }

            //첫총알의 파워 설정 (절반 + 나머지)
            m_iFirstBulletPower[i] = iBulletPower / 2 + 1;

            //처음 총알을 뺀 나머지 총알
            m_iRemind[i] = iBulletPower - m_iFirstBulletPower[i];

            //총알 작은 펄스의 전력.
            m_iSmallBulletPower[i] = m_iRemind[i] / (m_listInstanceBulletPos.Count - 1);

            //총알 큰 펄스의 전력
            m_iLastBulletPower[i] = m_iRemind[i] - (m_iSmallBulletPower[i] * (m_listInstanceBulletPos.Count - 1));

            //처음 총알은 작은 총알의 총합과 더해짐.
            m_iFirstBulletPower[i] = m_iFirstBulletPower[i] + m_iLastBulletPower[i];
        }
        
        _TInstanceBullet tInstance;
        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        //첫총알 파워큰 총알
        GameObject pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
        pObj.transform.parent = transform.parent;
        pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
        pObj.transform.localScale = Vector3.one;
        tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
        // This laser uses no bubble color; the first bullet shakes at 2 with 2.7 times the bullet
        // gap.
        tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[0], null, 5, m_iFirstBulletPower[0], EBubble.eBubble_None, m_pIngameManager.m_pScreenManager);
        tInstance.m_pBullet.SetPower(m_iFirstBulletPower);
        tInstance.m_fShake = 2.0f;
        tInstance.m_fGap = m_tBullet.m_fGap * 2.7f;

        m_listInstanceBullet[0].Add(tInstance);

        //나머지 총알
        for (int i = 1; i < m_listInstanceBulletPos.Count; i++)
        {
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();
            tInstance.m_pBullet.Set(Vector3.zero, m_listInstanceBulletPos[i], null, 3, m_iSmallBulletPower[0], EBubble.eBubble_None, m_pIngameManager.m_pScreenManager);
            
            tInstance.m_pBullet.SetPower(m_iSmallBulletPower);
            // The small laser bullets are flagged as fixed damage.
            tInstance.m_pBullet.m_bIsFixedDamage = true;
            tInstance.m_fShake = 0;
            tInstance.m_fGap = m_tBullet.m_fGap;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    //총알 세팅 준비(총알 5개)
    private void SetInstanceBulletMissile()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>SetInstanceBulletMissile");
        Vector3 vTargetPos;     //적 위치

        //산탄 타입 설정
        _TInstanceBullet tInstance;

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(m_listInstanceBulletPos.Count);

        //타겟보관
        GameObject pObj;
        // Needs at least one enemy, for the same reason as the red spread.
        int iTargetCount = m_pIngameManager.m_pScreenManager.m_pEnemyUnit.Count;

        //타겟 인덱스 보관
        Dictionary<int, int> dicIndex = new Dictionary<int, int>();

        //겹치지 않게 타겟 위치 보관.
        for (int i = 0; i < iTargetCount; i++)
        {
            int iRandom;
            do
            {
                iRandom = Random.Range(0, m_listInstanceBulletPos.Count);
            } while (dicIndex.ContainsValue(iRandom));

            //타겟 인덱스 보관
            dicIndex.Add(i, iRandom);
        }
        
        for (int i = 0; i < m_listInstanceBulletPos.Count; i++)
        {
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();

            //해당 위치의 표적 찾기(보관값 찾기)
            int iFind = -1;
            for (int j = 0; j < dicIndex.Count; j++)
            {
                if (dicIndex[j] == i)
                {
                    iFind = j;
                    Debug.Log(">>>>>>>>>>>iFind : " + iFind);
                    break;
                }
            }

            //보관된 타겟이 있는지
            if (iFind != -1)
            {
                // A mapped bullet aims exactly at that enemy, whose key must exist in
                // m_pEnemyUnit.
                vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iFind].GetLocalPos();
            }
            else    //보관된 타겟이 없는 경우
            {
                int iRandom;
                do
                {
                    iRandom = Random.Range(0, 6);
                    Debug.Log(">>>>>>>>>>>iRandom : " + iRandom);
                } while (m_pIngameManager.m_pScreenManager.m_pEnemyUnit.ContainsKey(iRandom) == false);
                // Unmapped bullets aim at a random existing enemy, offset by an integer jitter
                // from -10 to 9.
                vTargetPos = m_pIngameManager.m_pScreenManager.m_pEnemyUnit[iRandom].GetLocalPos() + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0);
            }
            Debug.Log(">>>>>>>>>>>vTargetPos : " + vTargetPos);

            int[] iBulletPower = new int[6];
            if (i == 0)
            {
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iFirstBulletPower[j];
                }
            }
            else
            { 
                for (int j = 0; j < 6; j++)
                {
                    iBulletPower[j] = m_iSmallBulletPower[j];
                }
            }

            // The position from the list is the start point, and the unit itself is passed as the
            // third argument.
            tInstance.m_pBullet.Set(m_listInstanceBulletPos[i], vTargetPos, this, 10, iBulletPower[0], m_eBulletColor, m_pIngameManager.m_pScreenManager);
            tInstance.m_pBullet.SetPower(iBulletPower);
            Debug.Log(">>>>>>>>>>>iBulletPower : " + iBulletPower); 
            tInstance.m_fShake = 0;
            // The integer Random.Range(1, 3) gives 1 or 2, so gaps are 0.1 or 0.2 s.
            tInstance.m_fGap = Random.Range(1, 3) * 0.1f;

            m_listInstanceBullet[0].Add(tInstance);
        }

        ReturnBullet();
    }

    private int GetTotalPower()
    {
        int iBulletPower = 0;

        // Robot power is the color-adjusted damage minus the target's defense, at least 1: 120
        // after the color bonus against a defense of 30 gives 90. With no target the raw damage is
        // used, also at least 1.
        if (m_bEnemy == false)  // 로봇
        {
            if (m_pTargetUnit == null)
            {
                iBulletPower = m_iBulletDamage;
            }
            else
            {
                iBulletPower = Info.GetColorDamage(m_eBulletColor, m_pTargetUnit.GetColor(), m_iBulletDamage) - m_pTargetUnit.GetDefance();
            }

            if (iBulletPower < 1)
            {
                iBulletPower = 1;
            }
        }
        else                // 몬스터
        {
            // Monster power is the damage passed in, unchanged.
            iBulletPower = m_iBulletDamage;
        }

        return iBulletPower;
    }

    //로봇 총 설정.
    private void SetInstanceBulletRobot( float fShakePower = 0f )
    {
        int iBulletPower = GetTotalPower();

        Vector3 vRand = new Vector3(Random.Range(-4f, 4f), Random.Range(-4f, 4f), -2);
        Vector3 vTargetPos = Vector3.zero;

        // Without a target the aim point is the origin plus jitter, but the queue index below
        // reads m_pTargetUnit, so a target is required.
        if (m_pTargetUnit != null)
        {
            vTargetPos = m_pTargetUnit.GetLocalPos() + vRand;
        }

        _TInstanceBullet tInstance;

        //산탄에 따른 총알 준비.
        int iAddBullet = 1;
        // Bullet type 0 and all-attack slots fire a single bullet; otherwise the count divided by
        // the type decides, with a minimum of 1: 6 over 2 gives 3 and 1 over 2 gives 1.
        if (m_tBullet.m_iType > 0 && m_pIngameManager.m_pHUDManager.IsAllAttack(m_iSlotIndex) == false)
        {
            iAddBullet = m_iBulletCount / m_tBullet.m_iType;
            if (iAddBullet <= 0)
            {
                iAddBullet = 1;
            }
        }

        tInstance = new _TInstanceBullet();

        Ingame_ScreenManager.AddBulletCount(iAddBullet);

        GameObject pObj;

        // The power is split evenly and the last bullet takes the remainder: 100 over 3 gives 33,
        // 33 and 34.
        int iRemind = iBulletPower / iAddBullet;      // 는머지 계산
        int iFirstPower = iBulletPower - ((iRemind * iAddBullet)) + iRemind;

        for (int i = 0; i < iAddBullet; i++)
        {
            //총알설치
            pObj = Instantiate(m_pIngameManager.GetBulletPrefeb(m_tBullet.m_strPrefebName)) as GameObject;
            pObj.transform.parent = m_pIngameManager.m_pScreenManager.GetBulletParents();
            pObj.transform.localPosition = GetLocalPos() + m_tRobot.m_vShotPos;
            pObj.transform.localScale = Vector3.one;
            tInstance.m_pBullet = pObj.GetComponent<InGame_Bullet>();

            vRand = new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f), -2);
            if (i == iAddBullet - 1)        // 마지막 총알
            {
                tInstance.m_pBullet.Set(GetLocalPos() + m_tRobot.m_vShotPos, vTargetPos + vRand, m_pTargetUnit, 1, iFirstPower, m_eBulletColor, m_pIngameManager.m_pScreenManager);
            }
            else                            // 나머지 총알
            {
                tInstance.m_pBullet.Set(GetLocalPos() + m_tRobot.m_vShotPos, vTargetPos + vRand, m_pTargetUnit, 1, iRemind, m_eBulletColor, m_pIngameManager.m_pScreenManager);
            }

            tInstance.m_fGap = m_tBullet.m_fGap;

            // Without an explicit shake, the total shake of 16 is spread over the bullets.
            if( fShakePower == 0 )
            {
                tInstance.m_fShake = 16f / (float)iAddBullet;
            }
            else
            {
                tInstance.m_fShake = fShakePower;
            }

            m_listInstanceBullet[m_pTargetUnit.m_iSlotIndex].Add(tInstance);
        }

        // Releases the FireBullet or FireBullet2 wait for this slot now that its queue is filled.
        m_bIsRobotBulletReload[m_pTargetUnit.m_iSlotIndex] = false;

        ReturnBullet();
    }

    //총알 발사.
    private IEnumerator StartFireBullet(int iIndex)
    {
        // Count is read on every pass, so bullets queued for this slot while firing also go out
        // before the Clear.
        for (int i = 0; i < m_listInstanceBullet[iIndex].Count; i++)
        {
            // 총알 발사 소리
            GameManager.Instance.m_pSoundManager.PlayBulletSound(m_tBullet.m_iIndex, 0);

            // Each bullet plays the sound of the bullet type current at fire time and triggers the
            // recoil.
            ShotShake(m_listInstanceBullet[iIndex][i].m_fShake);
            
            m_listInstanceBullet[iIndex][i].m_pBullet.Fire();

            // A gap of zero or less fires the next bullet in the same frame.
            if (m_listInstanceBullet[iIndex][i].m_fGap > 0)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(m_listInstanceBullet[iIndex][i].m_fGap));
            }
        }

        m_listInstanceBullet[iIndex].Clear();
    }

    public Vector3 GetLocalPos()
    {
        // Adds the local positions of the unit, its parent and its grandparent, ignoring their
        // rotation and scale; the bullet setups use it as the shot origin.
        return transform.localPosition + transform.parent.localPosition + transform.parent.parent.localPosition;
    }
    #endregion

    #region Damage_Manage
    //데미지 처리
    public void AddDamage(EBubble eBubbleColor, int iDamage)
    {
        if (m_bEnemy)
        {
            // The damage number is only spawned while the sprite is visible, and it is highlighted
            // when the color bonus raises the damage.
            if (m_pSprite.alpha > 0)
            {
                GameObject pObj = Instantiate(m_pIngameManager.GetPrefeb_DamageNum()) as GameObject;
                pObj.transform.parent = transform;
                pObj.transform.localPosition = Vector3.zero;
                pObj.transform.localScale = Vector3.one;

                //색에따라 버프가 있는지 확인
                int iTotalDamage = Info.GetColorDamage(eBubbleColor, GetColor(), iDamage);
                if (iTotalDamage > iDamage)
                {
                    pObj.transform.Find("DamageLabel").GetComponent<InGame_Effect_DamageNumber>().SetNumber(eBubbleColor, iDamage, true);
                }
                else
                {
                    pObj.transform.Find("DamageLabel").GetComponent<InGame_Effect_DamageNumber>().SetNumber(eBubbleColor, iDamage, false);
                }
            }
            // Life is updated even for a faded sprite.
            m_pIngameManager.m_pScreenManager.DamageUpdate(iDamage, m_iSlotIndex);
            m_pIngameManager.m_pScreenManager.UpdateLife();
        }
        else
        {
            // For robots, negative damage means a bind of that many turns, and positive damage
            // goes to the shared HUD life with its color.
            if (iDamage < 0)
            {
                m_pIngameManager.m_pHUDManager.AddBind(m_iSlotIndex, -iDamage);
                m_pIngameManager.m_pHUDManager.UpdateLife();
            }
            else
            {

                m_pIngameManager.m_pHUDManager.AddDamage(iDamage, eBubbleColor);
                m_pIngameManager.m_pHUDManager.UpdateLife();
            }
        }
    }
    #endregion

    #region Destroy_Animation
    IEnumerator DestroyAnimation()
    {
        // The destroy sequence shakes the unit, hides the bar labels, pays out gold and
        // experience, then plays explosions by stage and spawns any drop.
        Shake(30);

        m_pLifeBar.gameObject.SetActive(false);
        m_pInText.gameObject.SetActive(false);
        m_pDelayCount.gameObject.SetActive(false);

        // The jitter range for the explosions is 30 percent of the sprite's scale.
        float fWidth = m_pSprite.transform.localScale.x * 0.3f;
        float fHeight = m_pSprite.transform.localScale.y * 0.3f;

        yield return StartCoroutine(RUtil._WaitForSecound(0.6f));

        Shake(35);

        // The target selection is cleared before the rewards are paid.
        m_pIngameManager.m_pScreenManager.SelectTarget(m_iSlotIndex, false);

        yield return StartCoroutine(RUtil._WaitForSecound(0.2f));

        //돈 추가
        m_pIngameManager.m_pHUDManager.AddGetMoney(m_tMonster.m_iGold);

        //경험치 추가
        m_pIngameManager.m_pHUDManager.AddGetEXP(m_tMonster.m_iExp);

        //현재 라운드가 라스트인지?
        int iRound = m_pIngameManager.m_pScreenManager.GetRound() + 1;
        int iTRound = m_pIngameManager.m_pScreenManager.GetTotalRound();
        bool bIsLastStage = iRound >= iTRound;
        Debug.Log("iRound : " + iRound);
        Debug.Log("iTRound : " + iTRound);
        Debug.Log("bIsLastStage : " + bIsLastStage);

        if (bIsLastStage == false)
        {
            GameObject pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + new Vector3(Random.Range(-fWidth, fWidth), Random.Range(-fHeight, fHeight), -15);
            pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite("InGame_Effect01", "effect_explosion_chip02", 0.5f, 0.03f);
            GameManager.Instance.m_pSoundManager.Play("Effect_Explosion_S");

            // Four numbered explosions, a01 to a04, 0.2 s apart, each with a fresh shake.
            for (int i = 1; i < 5; i++)
            {
                Shake(35);

                pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
                pObj.transform.parent = transform.parent;
                pObj.transform.localPosition = transform.localPosition + new Vector3(Random.Range(-fWidth, fWidth), Random.Range(-fHeight, fHeight), -15);
                pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite("InGame_Effect01", string.Format("effect_explosion_a0{0}", i), 0.3f, 0.1f);

                yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
            }

            Shake(35);

            pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + new Vector3(Random.Range(-fWidth, fWidth), Random.Range(-fHeight, fHeight), -15);
            pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite("InGame_Effect01", "effect_explosion_a05", 0.3f, 0.04f);

            SetAlpha(0.0f);

            m_pEnemy.gameObject.SetActive(false);

            //드랍
            if (m_bDrop)
            {
                // The drop appears at the unit's position; a box gives the monster's box gold and
                // otherwise the item index from SetDropMonster is used.
                pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_DropItem()) as GameObject;
                pObj.transform.parent = transform.parent;
                pObj.transform.localScale = Vector3.one;
                pObj.transform.localPosition = transform.localPosition;
                if (m_bDropBox)
                {
                    pObj.GetComponent<InGame_DropItem>().SetGold(m_tMonster.m_iBoxValue, false);
                }
                else
                {
                    pObj.GetComponent<InGame_DropItem>().SetItem(m_iDropIndex, m_bDropPlus);
                }
            }
        }
        else // 最後の敵の場合
        {
            // On the last round the jitter uses half the sprite's pixel size, and after the big
            // explosion there is a one second pause.
            float fWidth2 = m_pSprite.localSize.x * 0.5f;
            float fHeight2 = m_pSprite.localSize.y * 0.5f;

            GameObject pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition;
            pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite2("InGame_Effect03", "effect_explosion_f04", 1.0f, 0.8f);
            yield return StartCoroutine(RUtil._WaitForSecound(1.0f));

            GameManager.Instance.m_pSoundManager.Play("Effect_Explosion_S");

            for (int i = 1; i < 3; i++)
            {
                Shake(35);

                pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
                pObj.transform.parent = transform.parent;
                pObj.transform.localPosition = transform.localPosition + new Vector3(Random.Range(-fWidth2, fWidth2), Random.Range(-fHeight2, fHeight2), -15);
                pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite("InGame_Effect03", string.Format("effect_explosion_f0{0}", i), 0.5f, 0.1f);

                yield return StartCoroutine(RUtil._WaitForSecound(0.3f));
            }

            Shake(35);

            pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_Destroy()) as GameObject;
            pObj.transform.parent = transform.parent;
            pObj.transform.localPosition = transform.localPosition + new Vector3(Random.Range(-fWidth2, fWidth2), Random.Range(-fHeight2, fHeight2), -15);
            pObj.GetComponent<InGame_Effect_Explosion_2>().AnimationSprite("InGame_Effect03", "effect_explosion_f03", 0.5f, 0.1f);

            SetAlpha(0.0f);

            m_pEnemy.gameObject.SetActive(false);

            //드랍
            if (m_bDrop)
            {
                pObj = Instantiate(m_pIngameManager.m_pScreenManager.GetPrefeb_DropItem()) as GameObject;
                pObj.transform.parent = transform.parent;
                pObj.transform.localScale = Vector3.one;
                pObj.transform.localPosition = transform.localPosition;
                if (m_bDropBox)
                {
                    pObj.GetComponent<InGame_DropItem>().SetGold(m_tMonster.m_iBoxValue, false);
                }
                else
                {
                    // Here the item comes from the monster's own drop item, not from m_iDropIndex.
                    pObj.GetComponent<InGame_DropItem>().SetItem(m_tMonster.m_iDropItem, m_bDropPlus);
                }
            }
        }

        // Clearing the flag after one more short wait ends AnimationTurnDelayEffect; m_bIsDead
        // stays set.
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        m_bDestroying = false;
    }

    IEnumerator AnimationTurnDelayEffect()
    {
        if (m_bEnemy)
        {
            // fRate bounces between 0 and 1, and the counter's green and blue follow 1 - fRate,
            // moving between white and red.
            float fRate = 1.0f;
            float fAdd = 0;

            Color cColor = new Color(1, 0, 0, 1);

            bool bAdd = true;

            while (m_bDestroying == false)
            {
                // A delay of 4 shows plain white; any other delay pulses.
                if (m_iDelay == 4)
                {
                    m_pDelayCount.color = Color.white;
                }
                else
                {
                    // The pulse speed grows as the attack nears: delay 3 moves 0.2 per 0.1 s and
                    // delay 1 moves 0.6.
                    fAdd = (4 - m_iDelay) * 0.2f;

                    if (bAdd)
                    {
                        fRate = fRate - fAdd;
                    }
                    else
                    {
                        fRate = fRate + fAdd;
                    }

                    if (fRate < 0)
                    {
                        fRate = 0;
                        bAdd = !bAdd;
                    }
                    else if (fRate > 1)
                    {
                        fRate = 1;
                        bAdd = !bAdd;
                    }

                    cColor.r = 1.0f;
                    cColor.g = 1 - fRate;
                    cColor.b = 1 - fRate;

                    m_pDelayCount.color = cColor;    
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }
        }
    }
    #endregion

    #region Buff_Manage
    public bool IsHaveBuff()
    {
        // A unit counts as buffed when its damage percentage is not 100 or the proof buff is on.
        if (m_iDamageBuff != 100)
        {
            return true;
        }
        if (m_bBuffProof)
        {
            return true;
        }
        return false;
    }

    void ResetBuff()
    {
        // Used by SetDestroy to clear every buff and hide the icons.
        m_iDamageBuff = 100;

        m_iBuffProofTurn = 0;
        m_bBuffProof = false;

        RefreshBuff();
    }

    public void RefreshBuff()
    {
        // Only a damage percentage above 100 shows the attack icon; values below 100 leave it
        // hidden.
        if (m_iDamageBuff > 100)
        {
            // Icons are created once under "Buf", left of the life bar by half its width, and then
            // only toggled.
            if (m_pDmgBuff == null)
            {
                GameObject pGo = Resources.Load("Prefeb/Game/Buff/Prefeb_AttackBuff") as GameObject;
                m_pDmgBuff = Instantiate(pGo) as GameObject;
                m_pDmgBuff.transform.parent = transform.Find("Buf");
                m_pDmgBuff.transform.localPosition = new Vector3(m_pLifeUnderBar.width / 2 * -1, 0, 0);
                m_pDmgBuff.transform.localScale = Vector3.one;
                UISprite pUI = m_pDmgBuff.transform.Find("Sprite").GetComponent<UISprite>();

                StartCoroutine(SetBuffImage(pUI));
            }
            m_pDmgBuff.SetActive(true);
        }
        else
        {
            if (m_pDmgBuff != null)
            {
                m_pDmgBuff.SetActive(false);
            }
        }

        if (m_bBuffProof)
        {
            if (m_pBuffProofBuff == null)
            {
                GameObject pGo = Resources.Load("Prefeb/Game/Buff/Prefeb_BuffProofBuff") as GameObject;
                m_pBuffProofBuff = Instantiate(pGo) as GameObject;
                m_pBuffProofBuff.transform.parent = transform.Find("Buf");
                m_pBuffProofBuff.transform.localPosition = new Vector3(m_pLifeUnderBar.width / 2 * -1, 0, 0);
                m_pBuffProofBuff.transform.localScale = Vector3.one;
                UISprite pUI = m_pBuffProofBuff.transform.Find("Sprite").GetComponent<UISprite>();
                // The turn label is looked up only when the icon is first created.
                m_pLabel_BuffProofCount = m_pBuffProofBuff.transform.Find("Label").GetComponent<UILabel>();
                m_pLabel_BuffProofCount.text = m_iBuffProofTurn.ToString();

                StartCoroutine(SetBuffImage(pUI));
            }
            m_pBuffProofBuff.SetActive(true);
        }
        else
        {
            if (m_pBuffProofBuff != null)
            {
                m_pBuffProofBuff.SetActive(false);
            }

            if (m_pLabel_BuffProofCount != null)
            {
                // Ending the proof drops the label reference and zeroes the turns.
                m_pLabel_BuffProofCount = null;
            }

            m_iBuffProofTurn = 0;
        }
    }

    IEnumerator SetBuffImage(UISprite pSprite)
    {
        UIAtlas pAtlas = null;
        // Polls the asset bundle manager every 10 ms until the skill icon atlas is available, then
        // assigns it.
        while (GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Skill_Icon", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        pSprite.atlas = pAtlas;
    }
    #endregion

    #region ETC_Manage
    public void PlayBooster(bool bShow)
    {
        if (bShow)
        {
            // The object is activated before Show and deactivated only after Show(false), so both
            // animations get the call.
            GameManager.Instance.m_pSoundManager.Play("Effect_Booster");
            m_pBooster.gameObject.SetActive(true);
        }

        m_pBooster1.Show(bShow);
        m_pBooster2.Show(bShow);

        if (bShow == false)
        {
            m_pBooster.gameObject.SetActive(false);
        }
    }

    public int GetUnitType()
    {
        // Reads m_tRobot, which SetIndex fills only for robots.
        return m_tRobot.m_iType1;
    }

    public int GetUnitAttribute()
    {
        // Reads the monster color, which SetIndex sets only for monsters.
        return (int)m_tMonster.m_eColor;
    }

    public bool GetIsEnemy()
    {
        return m_bEnemy;
    }
    #endregion

    #region AttackPowerCompair_Manage
    public void SetBeforeAttack(int iPower)
    {
        // Stores the value in masked form with the same constant as the bullet powers.
        m_iBeforeAttack = iPower ^ GetXORIntiger();
    }

    public void AddBeforeAttack(int iPower)
    {
        // In C# + binds tighter than ^, so this unmasks, adds and masks again: a stored 50 plus 20
        // becomes the masked 70.
        m_iBeforeAttack = (m_iBeforeAttack ^ GetXORIntiger()) + iPower ^ GetXORIntiger();
    }

    public int GetBeforeAttack()
    {
        return m_iBeforeAttack ^ GetXORIntiger();
    }

    #endregion

    /// <summary>
    /// One queued bullet: the spawned bullet, the seconds to wait after firing it (0 or less means
    /// no wait) and the recoil strength passed to ShotShake.
    /// </summary>
    public struct _TInstanceBullet
    {
        public InGame_Bullet    m_pBullet;
        public float            m_fGap;
        public float            m_fShake;
    }
}
