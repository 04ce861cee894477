/*
 * Drives the in-battle HUD. On first use it caches child widgets and assigns their preloaded
 * atlas. It forwards combat queries and updates to the party component. It animates the damage and
 * heal number, the life gauge, the gold counter, item pickups and the sliding ship skill menu
 * through coroutines. ShowRound, SceneInitialize, AddDamage, SetHeal and UpdateLife each run
 * Initialize first if it has not run yet. Shared flags let a new request restart a running
 * animation or wait behind it. Run totals, the item list and player buff flags are saved to and
 * restored from the save manager as strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_HUDManager : OnClick_Parent {
	
	/// <summary>
	/// Set by SetHeal for a positive amount. The next UpdateLife reads it to play the recovery
	/// sound once, then clears it.
	/// </summary>
	private bool m_bHeal = false;
	private float m_fBubbleDamage = 1.0f;
	
	/// <summary>
	/// Item numbers picked up this battle, in pickup order; number 0 is treated as gold.
	/// m_listItemPlus is kept parallel by index with each pickup's plus flag, so the two lists are
	/// always added to and cleared together.
	/// </summary>
	List<int>		m_listItem=new List<int>();
	List<bool>		m_listItemPlus=new List<bool>();
	
	private Ingame_BattleCount 	m_pBattleCount;
	
	public  Ingame_Party		m_pParty;
	private Ingame_Operator 	m_pOperator;
	/// <summary>
	/// m_iOperatorTurn is the trigger interval from the captain's type-5 operator skill, where 0
	/// means none. m_iOperatorReduceTurn is the number of bonus turns granted per trigger.
	/// m_iNowOperatorTurn counts turns since the last trigger.
	/// </summary>
	private int					m_iOperatorReduceTurn;
	private int					m_iOperatorTurn;
	private int					m_iNowOperatorTurn;
	
	private GameObject				m_pGameObjectCaptin;
	private Ingame_Captin_Skill_Cutin m_pCaptin_Skill_Cutin;
	
	private GameObject				m_pGameObjectZM;
	private Ingame_ZM_Cutin			m_pIngame_ZM_Cutin;
	
	private GameObject				m_pMenu;
	
	private Transform 				m_pLife;
	private UISprite				m_pLifeGauge;
	private UISprite				m_pLifeGauge_Back;
	private UILabel					m_pLifeText;
	
	private ScaledSprite			m_pSpriteGold;
	private UISprite				m_pSpriteColor;
	private UISprite				m_pItemSprite;
	private UISprite				m_pItemBright;
	private UILabel					m_pItemCount;
	
	private UIPanel					m_pPanel;
	
	private AnimationNumber			m_pGold;
	private AnimationNumber			m_pDamage;

	private UISprite 				m_pSprite_Warnning;
	private UISprite				m_pSprite_Menu_Icon;
	
	public	Ingame_Order		m_pIngame_Order;
	
	private Transform				m_transformShipSkillGroup;
	
	private int					m_iGetMoney;
	private int					m_iGetEXP;

	public bool				m_bSkill_SHIP_TYPE_ENH;
	/// <summary>
	/// m_bSkill_NUM_TYPE_ATK_PER works with m_iMultiColorEnhanceNum and m_fMultiColorEnhancePer in
	/// GetMultiColorDamage. m_bSkill_NUM_COMBO_ATK_PER works with m_iComboEnhanceNum and
	/// m_fComboEnhancePer in GetMultiComboDamage. This class only reads them.
	/// </summary>
	public bool				m_bSkill_NUM_TYPE_ATK_PER;
	public bool				m_bSkill_NUM_COMBO_ATK_PER;
	public float				m_fComboEnhancePer;
	public int					m_iComboEnhanceNum;
	public float				m_fMultiColorEnhancePer;
	public int					m_iMultiColorEnhanceNum;
	public float				m_fCutHpAddDamage;	
	
	Ingame_Manager				m_pIngameManager;
	/// <summary>
	/// Guards the lazy Initialize. Initialize also appends to the buff lists, so it must run only
	/// once.
	/// </summary>
	private bool 				m_bInitialize=false;
	/// <summary>
	/// Latch set on entry to OnChildClick. Each of the five handled button names clears it again;
	/// any other name leaves it set, and later clicks then return at once.
	/// </summary>
	private bool				m_bButtonClicked;
	
	/// <summary>
	/// m_bPressed mirrors the latest press state and is polled by _CheckPress. m_bShipCanClick is
	/// set on press and cleared once a hold passes 0.2 s, so a long press opens ship info instead
	/// of triggering the click action.
	/// </summary>
	private bool				m_bPressed=false;	
	private bool				m_bShipCanClick=false;
	/// <summary>
	/// m_bDamageAnimate is true while DamageAnimate runs. m_bDamageAnimateRestart asks that running
	/// coroutine to restart its pop with the new number. m_bMoveUp ends the life-group shake once
	/// the number starts fading.
	/// </summary>
	public	bool				m_bDamageAnimate=false;
	public	bool				m_bDamageAnimateRestart=false;
	public	bool				m_bMoveUp=false;
	private bool				m_bLifeShakeAnimation=false;
	
	/// <summary>
	/// Running damage total shown as one negative number. It is cleared by ClearDamage and
	/// EndPuzzleCheck.
	/// </summary>
	private int					m_iTotalDamage;
	/// <summary>
	/// Gauge width in pixels for full life, used by the width-based AnimateLife; half of max life
	/// maps to width 360.
	/// </summary>
	private	float				m_fBaseLifeRange=720f;
	
	
	/// <summary>
	/// Max and current HP are snapshotted from the party by UpdateLife, and the animations read
	/// these copies. m_bLifeAnimate_Again signals a running life animation that newer values have
	/// arrived.
	/// </summary>
	private float				m_fBeforeMaxLife;
	private	float				m_fMaxLife;
	private float				m_fTargetLife;
	private bool				m_bLifeAnimate=false;
	private bool				m_bLifeAnimate_Again=false;

	private bool				m_bAnimationItemGet = false;

	private bool				m_bIsShipSkillMenuOpen = false;
	private bool				m_bIsShipSkillMenuMove = false;

	
	/// <summary>
	/// Six per-attacker slots; ResetAttackerDamage sets each one to -1.
	/// </summary>
	public int[]	m_iAttackerDamage=new int[6];
	
	/// <summary>
	/// Initialize fills 8 player entries and 3 enemy entries, all false. LoadPartySetting replaces
	/// player entries by index.
	/// </summary>
	public List<bool>	m_listPlayerBuff=new List<bool>();
	public List<bool>	m_listEnemyBuff=new List<bool>();
	
	/// <summary>
	/// Caches every child reference by hierarchy path and assigns the preloaded "InGame_Image01"
	/// atlas to the sprites, so it must run before any member touches these fields. A renamed child
	/// makes Find return null and the following GetComponent call throws.
	/// </summary>
	private void Initialize() {
		
		RUtil.GetIngameManager(transform.parent,out m_pIngameManager);
		
		m_pPanel=GetComponent<UIPanel>();
		
		m_pBattleCount=transform.Find( "BattleSet" ).GetComponent<Ingame_BattleCount>();


		m_pSprite_Warnning = m_pBattleCount.transform.Find( "Warning" ).GetComponent<UISprite>();
		m_pSprite_Warnning.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		m_pSprite_Menu_Icon = transform.Find( "Menu" ).GetComponent<UISprite>();
		m_pSprite_Menu_Icon.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		
		m_pParty=transform.Find("Party").GetComponent<Ingame_Party>();
		m_pOperator=transform.Find("Operator").GetComponent<Ingame_Operator>();
		
		m_pLife=transform.Find("Life").Find("Pos");
		m_pLifeGauge=m_pLife.Find("Hp").GetComponent<UISprite>();
		m_pLifeGauge.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		m_pLifeGauge_Back=m_pLife.Find("Hp_Back").GetComponent<UISprite>();
		m_pLifeGauge_Back.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		m_pLifeText=m_pLife.Find("Label").GetComponent<UILabel>();

		m_pDamage=transform.Find("Life").Find("Damage").Find("Damage").GetComponent<AnimationNumber>();
		m_pDamage.SetMakeComma(false);
		
		
		m_pItemCount=transform.Find("_Item").GetComponent<UILabel>();
		m_pGold=transform.Find("_Gold").GetComponent<AnimationNumber>();
		
		m_pDamage.SetSpeed(19);
		m_pDamage.SetShowPlus(true);
		
		m_pSpriteGold=transform.Find("Sprite_Gold").GetComponent<ScaledSprite>();
		UISprite pSpriteGold=transform.Find("Sprite_Gold").GetComponent<UISprite>();
		pSpriteGold.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		m_pItemSprite=transform.Find("Sprite_Item").GetComponent<UISprite>();
		m_pItemSprite.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		m_pItemBright=transform.Find("Sprite_ItemBright").GetComponent<UISprite>();
		m_pItemBright.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );
		
		m_pSpriteColor=transform.Find("Sprite_Color").GetComponent<UISprite>();
		m_pSpriteColor.atlas = m_pIngameManager.GetPreLoadAtlas( "InGame_Image01" );

		// The slash path searches nested children, so Order is found under BattleShip.
		m_pIngame_Order=transform.Find("BattleShip/Order").GetComponent<Ingame_Order>();
		
		m_transformShipSkillGroup = transform.Find("BattleShip/Skill");		
		
		// Reads the selected captain's type-5 operator skill. A zero m_iIndex means no such skill:
		// both counters stay 0 and GetIsOperatorSkillUsable always returns false. Otherwise,
		// values {3,1} mean a trigger every 3 turns granting 1 bonus turn.
		_TOperator pOperator=Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine());		
		_TOperatorSkill pSkill=pOperator.GetSkillByType(5);
		
		m_iOperatorTurn=0;
		m_iOperatorReduceTurn=0;
		if(pSkill.m_iIndex!=0) {
			m_iOperatorTurn=pSkill.m_iValue[0];
			m_iOperatorReduceTurn=pSkill.m_iValue[1];
		}
		
		
		m_iNowOperatorTurn=0;
		// Resets the global turn count for a new battle; LoadPartySetting may overwrite it
		// afterwards.
		InfoMyChar.Info_iIngameTotalTurn=0;

		// Only the prefabs are loaded here. CaptinShow and ZMShow create a new instance on every
		// call.
		m_pGameObjectCaptin=Resources.Load("Prefeb/Game/Captin_Skill_Cutin") as GameObject;
		m_pGameObjectZM = Resources.Load("Prefeb/Game/ZM_Skill_Cutin") as GameObject;
		
		for(int i=0;i<8;i++)
			m_listPlayerBuff.Add(false);
		for(int i=0;i<3;i++)
			m_listEnemyBuff.Add(false);
		
		m_bInitialize=true;
		
		m_pGold.SetAlpha(1.0f);
		m_pItemCount.alpha = 1.0f;
	}

	public	Ingame_Party_ChildScript	GetParty(int iIndex) {
		return m_pParty.GetParty(iIndex);
	}
		
	
	public int	GetPartyMaxHP() {
		return m_pParty.GetMaxHP();
	}
	
	public	void	OrderBlink(bool bIsBlink) {
	}
	
	public bool IsHaveBuff() {
		return false;
	}

	/// <summary>
	/// Acts only while the bubble manager accepts mouse input and is not in its check time. Ship
	/// buttons 1 to 3 set skill index 0 to 2 and BattleShip sets -1. The action runs only if
	/// m_bShipCanClick is still true, meaning the press ended within 0.2 s. While input is blocked,
	/// the known names only release the latch.
	/// </summary>
	public override	void	OnChildClick(string ObjectName) {
		
		if(m_bButtonClicked)
			return;
		
		m_bButtonClicked=true;

		{
			
			if( m_pIngameManager.m_pBubbleManager.IsCanMouseInput() && !m_pIngameManager.m_pBubbleManager.IsCheckTime() ) {
				if(ObjectName=="Menu") {
					m_bButtonClicked=false;
					GameManager.Instance.m_pSoundManager.PlayButtonClick();
					m_pIngameManager.m_pPopupManager.CreateMenu();
				}
				else if(ObjectName=="Ship_Btn_1") {
					
					m_bButtonClicked=false;
					ASkill_BattleShip.m_iSelectSkill=0;
					
					if(m_bShipCanClick)
						m_pParty.GetBattleShip().ShipSkillUse();
				}
				else if(ObjectName=="Ship_Btn_2") {
					
					m_bButtonClicked=false;
					ASkill_BattleShip.m_iSelectSkill=1;
					
					if(m_bShipCanClick)
						m_pParty.GetBattleShip().ShipSkillUse();
				}
				else if(ObjectName=="Ship_Btn_3") {
					
					m_bButtonClicked=false;
					ASkill_BattleShip.m_iSelectSkill=2;
					
					if(m_bShipCanClick)
						m_pParty.GetBattleShip().ShipSkillUse();
				}
				else if(ObjectName=="BattleShip") {
					m_bButtonClicked=false;
					ASkill_BattleShip.m_iSelectSkill=-1;
					
					if(m_bShipCanClick) {
						
						// The argument is not read by ShowShipSkillMenu, which toggles between
						// open and closed based on its own state.
						ShowShipSkillMenu(false);
						
					}
				}
			}
			else if(ObjectName=="Menu" || ObjectName=="Ship_Btn_1"
				 || ObjectName=="Ship_Btn_2" || ObjectName=="Ship_Btn_3" || ObjectName=="BattleShip") {
				m_bButtonClicked=false;
			}
			
		}
		
	}
	
	/// <summary>
	/// Menu presses are ignored. A press records the skill index, arms m_bShipCanClick and starts
	/// _CheckPress. A release only updates m_bPressed, which that coroutine polls.
	/// </summary>
	public override void OnChildPress(string ObjectName,bool bPressed) {
		
		if(ObjectName=="Menu") return;
		
		if( m_pIngameManager.m_pBubbleManager.IsCanMouseInput() && !m_pIngameManager.m_pBubbleManager.IsCheckTime() ) {
				
			m_bPressed=bPressed;
			if(m_bPressed) {
				
				m_bShipCanClick=true;
				
				if(ObjectName=="Ship_Btn_1")
					ASkill_BattleShip.m_iSelectSkill=0;
				else if(ObjectName=="Ship_Btn_2")
					ASkill_BattleShip.m_iSelectSkill=1;
				else if(ObjectName=="Ship_Btn_3")
					ASkill_BattleShip.m_iSelectSkill=2;
				else if(ObjectName=="BattleShip")
					ASkill_BattleShip.m_iSelectSkill=-1;
					
				StartCoroutine(_CheckPress());
			}
		}
	}
	
	/// <summary>
	/// Waits up to 0.2 s. If the press is released earlier, it exits and leaves m_bShipCanClick
	/// true so the click handler acts. Otherwise it disables the click and keeps ship info open
	/// until release; held 0.5 s, the info shows from 0.2 s to 0.5 s and the click does nothing.
	/// </summary>
	IEnumerator _CheckPress() {
		
		float	fDt=0.0f;
		float	fEt=0.2f;
		
		while(m_bPressed) {
			if(fDt>=fEt)
				break;
			
			yield return new WaitForEndOfFrame();
			fDt+=Time.deltaTime;
		}
		
		if(!m_bPressed)
			yield break;
		
		m_bShipCanClick=false;
		
		m_pParty.OpenInfo(m_pParty.GetBattleShip());
		
		while(m_bPressed) {
			yield return new WaitForEndOfFrame();	
		}
		
		m_pParty.CloseInfo();
		
	}
	
	public	void	ResetAttackerDamage() {
		
		for(int i=0;i<6;i++) {
			m_iAttackerDamage[i]=-1;
		}
	}
	
	/// <summary>
	/// Initializes lazily. The mission start sound plays only on round 1.
	/// </summary>
	public void ShowRound(int iNow, int iMax) {
		
		if(!m_bInitialize)
			Initialize();
		
		m_pParty.SetColorTotalDamage();
		
		if(iNow==1)
			GameManager.Instance.m_pSoundManager.Play("Effect_Mission_Start");
		m_pBattleCount.SetRound(iNow,iMax);
	}
	
	/// <summary>
	/// Party scene setup must come before UpdateLife so the gauge reads the new HP. Pickups are
	/// cleared, but gold and EXP totals are not reset here.
	/// </summary>
	public	void	SceneInitialize() {
			
		if(!m_bInitialize)
			Initialize();
		
		m_pParty.SceneInitialize();		
		UpdateLife();
		
		m_listItem.Clear();
		m_listItemPlus.Clear();
		
		m_pIngame_Order.Initialize();
	}
	
	/// <summary>
	/// The damage branch shakes the life group and scales the number from 1.0 to 2.5 in 7 steps of
	/// about 0.214, each 0.02 s. It then scales back to 1.0 and fades out over 50 steps while
	/// rising 10 units. The heal branch uses 9 steps of 0.01 s, with no shake and no fade. A
	/// restart request breaks the current phase and repeats the loop from the top.
	/// </summary>
	private IEnumerator DamageAnimate(bool bDamaged) {
		
		m_bDamageAnimate=true;
		
		m_pDamage.transform.localPosition=new Vector3(0,0,0);
		
		m_pDamage.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
		
		float	fPer=1.0f;
		float	fDamageMaxSize=1.5f;
		
		if(bDamaged) {
			
			do {
				
				m_bMoveUp=false;
				// ShakeLifeAnimation declines to start while one is already running, so repeated
				// restarts share one shake.
				StartCoroutine(ShakeLifeAnimation());
				
				m_bDamageAnimateRestart=false;
				
				m_pDamage.SetAlpha(1.0f);
				
				fPer=1.0f;
				for(int i=0;i<7;i++) {
					
					if(m_bDamageAnimateRestart)
						break;
					
					fPer+=fDamageMaxSize/(float)7;
					m_pDamage.transform.localScale=new Vector3(fPer,fPer,fPer);
					yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
				}
				
				fPer=fDamageMaxSize+1.0f;
				for(int i=0;i<7;i++) {
					
					if(m_bDamageAnimateRestart)
						break;
					
					fPer-=fDamageMaxSize/(float)7;
					m_pDamage.transform.localScale=new Vector3(fPer,fPer,fPer);
					yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
				}
				
				m_pDamage.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
			
				fPer=0.0f;
				m_bMoveUp=true;
				
				Vector3	vPosition=new Vector3(0,0,0);
				// y is 10 times the fade progress, so the number rises at most 10 units while its
				// alpha drops to 0.
				while(fPer<1.0f && !m_bDamageAnimateRestart ) {
					m_pDamage.SetAlpha(1.0f-fPer);
					vPosition.y=40.0f*fPer/4.0f;
					m_pDamage.transform.localPosition=vPosition;
					
					fPer+=0.02f;
					yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
				}
				
				m_pDamage.SetAlpha(0.0f);
				m_pDamage.transform.localPosition=new Vector3(0,0,0);
				
			}while(m_bDamageAnimateRestart);
		}
		else {
			do {
				m_bDamageAnimateRestart=false;

				m_pDamage.SetAlpha(1.0f);
				fPer=1.0f;
				for(int i=0;i<9;i++) {
					
					if(m_bDamageAnimateRestart)
						break;
					
					fPer+=fDamageMaxSize/(float)9;
					m_pDamage.transform.localScale=new Vector3(fPer,fPer,fPer);
					yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ));
				}
				
				
				fPer=fDamageMaxSize+1.0f;
				for(int i=0;i<9;i++) {
					
					if(m_bDamageAnimateRestart)
						break;
					
					fPer-=fDamageMaxSize/(float)9;
					m_pDamage.transform.localScale=new Vector3(fPer,fPer,fPer);
					yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ));
				}
				
				m_pDamage.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
				
			}while(m_bDamageAnimateRestart);
		}
		
		m_bDamageAnimate=false;
		
		yield break;
	}

	/// <summary>
	/// Moves the life group to a random offset within ±5 on both axes every 0.03 s until m_bMoveUp
	/// is set, then recentres it. The flag makes a second call a no-op.
	/// </summary>
	IEnumerator ShakeLifeAnimation() {
		
		if(!m_bLifeShakeAnimation) {
			Vector3 vRandomPos=new Vector3(0,0,0);
			
			m_bLifeShakeAnimation=true;
			
			while(!m_bMoveUp) {
				vRandomPos.x=Random.Range(-5.0f,5.0f);
				vRandomPos.y=Random.Range(-5.0f,5.0f);
				
				m_pLife.localPosition=vRandomPos;
				yield return StartCoroutine(RUtil._WaitForSecound( 0.03f ));
			}
			
			m_pLife.localPosition=new Vector3(0,0,0);
			
			m_bLifeShakeAnimation=false;
			
		}
		
	}
	
	/// <summary>
	/// Party index 0 is queried for the leader bonus and index 1 for the friend bonus.
	/// </summary>
	public	int	GetLeaderBonusAttackPower() {
		return m_pParty.GetBonusAttackPower(0);
	}
	public	int	GetFriendBonusAttackPower() {
		return m_pParty.GetBonusAttackPower(1);
	}
	
	
	
	/// <summary>
	/// The leader status is refreshed after the bind is added so it reflects the new bind.
	/// </summary>
	public	void	AddBind(int iIndex,int	iTime) {
		
		Debug.Log("AddBind( int "+iIndex+", "+iTime+" ) ");
		m_pParty.AddBind(iIndex,iTime);
		m_pParty.RefreshLeaderStatus();
	}
	
	public	int		CheckReduceDamage(int iDamageBefore,int iDamage,int iEnemy,EBubble eBulletColor) {
		return m_pParty.CheckReduceDamage(iDamageBefore,iDamage,iEnemy,eBulletColor);
	}
	
	/// <summary>
	/// Hits accumulate into one shown total: 120 then 80 shows -120, then -200. Party HP is reduced
	/// only by the new amount. If the number is already animating, it is flagged to restart rather
	/// than starting a second coroutine.
	/// </summary>
	public void AddDamage(int iDamage,EBubble eColor) {
		
		if(!m_bInitialize)
			Initialize();
		
		m_iTotalDamage+=iDamage;
		
		m_pDamage.SetColor(new Color(1.0f,0.25f,0.25f));
		m_pDamage.SetNumber(-m_iTotalDamage);
		
		if(!m_bDamageAnimate)
			StartCoroutine(DamageAnimate(true));
		else
			m_bDamageAnimateRestart=true;
		
		m_pParty.AddHP(-iDamage);
		
		UpdateLife();
	}

	public float GetDropCheckTime() {
		return m_pParty.GetDropCheckTime();
	}

	
	public void		ClearDamage() {
		m_iTotalDamage=0;
	}
	
	/// <summary>
	/// Multiplies both party multipliers (indices 0 and 1) by the ship factor. The ship factor
	/// applies only when the skill flag is set and the attack colour count reaches the threshold;
	/// for example 1.5 × 1.2 × 1.3 gives 2.34 with threshold 3 and 4 colours.
	/// </summary>
	public float GetMultiColorDamage() {
		
		float	a=m_pParty.GetMultiColorDamage(0);
		float	b=m_pParty.GetMultiColorDamage(1);
		float	c=1.0f;
		
		if(m_bSkill_NUM_TYPE_ATK_PER && m_iMultiColorEnhanceNum<=m_pParty.GetAttackColorNum())
			c=m_fMultiColorEnhancePer;
		
		return a*b*c;
	}

	/// <summary>
	/// The threshold is compared with the bubble manager's combo count. iComboCount is only passed
	/// on to the party.
	/// </summary>
	public float GetMultiComboDamage(int iComboCount) {

		float fCombo = 1.0f;

		if(m_bSkill_NUM_COMBO_ATK_PER && m_iComboEnhanceNum<= m_pIngameManager.m_pBubbleManager.GetComboCount())
			fCombo = m_fComboEnhancePer;

		return m_pParty.GetMultiComboDamage(iComboCount)*fCombo;
	}
	
	public	int	GetLeaderCounterAttack(int iIndex) {
		return m_pParty.GetLeaderCounterAttack(iIndex);
	}
	
	public	int	GetFriendCounterAttack(int iIndex) {
		return m_pParty.GetFriendCounterAttack(iIndex);
	}
	
	
	/// <summary>
	/// Shows the amount in green and animates it without changing party HP. Only a positive amount
	/// sets m_bHeal, which makes the next UpdateLife play the recovery sound.
	/// </summary>
	public void SetHeal(int iPower) {
		
		if(!m_bInitialize)
			Initialize();
		
		m_pDamage.SetColor(new Color(0.25f,1.0f,0.25f));
		m_pDamage.SetNumber(iPower);
		
		if(iPower>0)
			m_bHeal=true;
		
		if(!m_bDamageAnimate)
			StartCoroutine(DamageAnimate(false));
		else
			m_bDamageAnimateRestart=true;
		
		
	}

	public void AddPower(EBubble eBubble,float fPer) {
		
		if(!m_bInitialize)
			Initialize();
	
		m_pParty.AddPower(eBubble,fPer);	
	}

	public void AddCombo() {
		if(!m_bInitialize)
			Initialize();
		
		m_pParty.AddComboPower();
	}

	public	void	OperatorShow() {
		
		m_pOperator.Show();
		
	}
	
	public	bool	IsOperatorShow() {
		return m_pOperator.IsOperatorShow();
	}
	
	public	void	OperatorHide() {
		m_pOperator.Hide();
	}

	/// <summary>
	/// Each call creates a new cut-in under the HUD and replaces the stored reference, so
	/// IsCaptinShow reports the latest one.
	/// </summary>
	public	void	CaptinShow(int	iSkill) {
		
		GameObject pGameObject=Instantiate(m_pGameObjectCaptin) as GameObject;
		
		pGameObject.transform.parent=transform;
		pGameObject.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
		pGameObject.transform.localPosition=new Vector3(0,0,0);
		
		m_pCaptin_Skill_Cutin=pGameObject.GetComponent<Ingame_Captin_Skill_Cutin>();
		m_pCaptin_Skill_Cutin.StartEffect(InfoMyChar.Info_Ship,InfoMyChar.GetSelectCaptine(), iSkill);
	}
	/// <summary>
	/// Returns false until the first CaptinShow.
	/// </summary>
	public bool IsCaptinShow(){
		if(m_pCaptin_Skill_Cutin!=null)
			return m_pCaptin_Skill_Cutin.GetIsShow();
		return false;
	}
	public void CaptinHide() {
	}
	
	/// <summary>
	/// Unlike the captain cut-in, this one is parented to the HUD's parent.
	/// </summary>
	public	void ZMShow(int iIndex) {
		
		GameObject pGameObject = Instantiate(m_pGameObjectZM) as GameObject;
		
		pGameObject.transform.parent = transform.parent;
		pGameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		pGameObject.transform.localPosition = new Vector3(0,0,0);
		
		m_pIngame_ZM_Cutin = pGameObject.GetComponent<Ingame_ZM_Cutin>();
		m_pIngame_ZM_Cutin.ShowCutIn(iIndex);
	}
	public bool IsZMShow(){
		if(m_pIngame_ZM_Cutin!=null)
			return m_pIngame_ZM_Cutin.GetIsShow();
		return false;
	}
	
	/// <summary>
	/// Snapshots max and current HP from the party and starts a new _AnimateLife in either case.
	/// When an animation is already marked running, m_bLifeAnimate_Again is set first.
	/// </summary>
	public	void	UpdateLife() {
		
		if(!m_bInitialize)
			Initialize();
		
		if(m_bHeal)
			GameManager.Instance.m_pSoundManager.Play("Effect_Recovery");
		
		m_bHeal=false;
		
		m_fBeforeMaxLife=m_fMaxLife;
		m_fMaxLife=m_pParty.GetMaxHP();
		
		m_fTargetLife=m_pParty.GetNowHP();
		
		if(m_bLifeAnimate) {
			m_bLifeAnimate_Again = true;
			
			StartCoroutine(_AnimateLife());
		} else {
			StartCoroutine(_AnimateLife());
		}
	}
	
	/// <summary>
	/// Eases fillAmount from the fraction currently shown to target/max over 0.5 s with a quintic
	/// ease-out. The fill is clamped to 0..1, and the label shows max × fill. For example, max
	/// 1000, shown 0.8 and target 500 give a gap of 0.3, and it ends at fill 0.5 with "500/1000".
	/// </summary>
	IEnumerator _AnimateLife() {
		
		m_bLifeAnimate=true;
		m_bLifeAnimate_Again=false;
		
		float	fDt=0.0f;
		float	fEt=0.5f;
		
		float	fLifePerNow=m_fTargetLife/m_fMaxLife;
		float	fLifePerShow=m_pLifeGauge.fillAmount;
		float	fLifeGap=fLifePerShow-fLifePerNow;
		
		while(fDt<fEt && !m_bLifeAnimate_Again) {
			
			float	fPer=RUtil.QuinticEaseOut(fDt,fEt,0.0f,1.0f);
			
			m_pLifeGauge.fillAmount=fLifePerShow-fLifeGap*fPer;
			
			if(m_pLifeGauge.fillAmount>1.0f)
				m_pLifeGauge.fillAmount=1.0f;
			else if(m_pLifeGauge.fillAmount<0.0f)
				m_pLifeGauge.fillAmount=0.0f;
			
			m_pLifeText.text=string.Format("{0:0}/{1:0}",(int)(m_fMaxLife*m_pLifeGauge.fillAmount),(int)m_fMaxLife);
			
			yield return new WaitForEndOfFrame();
			fDt+=Time.deltaTime;
		}
			
		// The exact snap is skipped when the again flag was raised, leaving the final value to the
		// newer animation.
		if( !m_bLifeAnimate_Again ) {
			m_pLifeGauge.fillAmount=fLifePerNow;
			m_pLifeText.text=string.Format("{0:0}/{1:0}",(int)m_fTargetLife,(int)m_fMaxLife);	
		}
	}
	
	/// <summary>
	/// Width-based variant. Each 0.05 s it moves a fixed tenth of the starting gap and stops once
	/// it passes the target, then snaps width and label to the target. For max 1000 at width 720
	/// with target 600, fAdd is -40 and it takes 10 steps.
	/// </summary>
	IEnumerator AnimateLife() {
		
		m_bLifeAnimate=true;
		
		do {
			
			if(m_fTargetLife<0)
				m_fTargetLife=0;
			
			m_bLifeAnimate_Again=false;
			float	fNowLife=m_pLifeGauge.width/m_fBaseLifeRange*m_fMaxLife;
			
			float	fAdd=(m_fTargetLife-fNowLife)*0.1f;
			
			if(fNowLife>m_fMaxLife)
				fNowLife=m_fMaxLife;
			
			while( !m_bLifeAnimate_Again && fAdd!=0 ) {
				m_pLifeGauge.alpha=1.0f;
				fNowLife+=fAdd;
				
				if(fNowLife<0)
					fNowLife=0;
				
				m_pLifeGauge.width=(int)( fNowLife/m_fMaxLife*m_fBaseLifeRange) ;
				m_pLifeText.text=string.Format("{0:0}/{1:0}",(int)fNowLife,(int)m_fMaxLife);
				
				if(fAdd<0) {
					if(m_fTargetLife>fNowLife)
						break;
				}
				else {
					if(m_fTargetLife<fNowLife) {
						break;
					}
				}	
				yield return StartCoroutine(RUtil._WaitForSecound( 0.05f ));
			}
		}while(m_bLifeAnimate_Again);
		
		
		m_bLifeAnimate=false;
		m_pLifeGauge.width=(int)(m_fTargetLife/m_fMaxLife*m_fBaseLifeRange);
		m_pLifeText.text=string.Format("{0:0}/{1:0}",(int)m_fTargetLife,(int)m_fMaxLife);
	}
	
	public	bool	IsGameOver() {
		return m_pParty.GetNowHP()<=0;
	}
		
	
	/// <summary>
	/// Advances both the operator counter and the global turn count, then lets the party process
	/// the turn.
	/// </summary>
	public void	CheckNextTurn() {
		
		m_iNowOperatorTurn++;
		InfoMyChar.Info_iIngameTotalTurn++;
		
		m_pParty.AddTurn();
		
		m_pParty.RefreshLeaderStatus();
	}
	
	public	void AddTurnByOperatorSkill() {
		m_pParty.AddBonusTurn();
	}
	
	/// <summary>
	/// Has side effects: when the count reaches the interval, it resets the count and grants the
	/// bonus turns before returning true. Call it once per check. With interval 3 and 2 bonus
	/// turns, the third turn's call returns true and calls AddBonusTurn twice; an immediate second
	/// call returns false.
	/// </summary>
	public bool GetIsOperatorSkillUsable() {
		
		if(m_iOperatorTurn<=0)
			return false;
		
		if(m_iNowOperatorTurn>=m_iOperatorTurn) {
			m_iNowOperatorTurn=0;
		
			for(int i=0;i<m_iOperatorReduceTurn;i++) {
				AddTurnByOperatorSkill();
			}
			
			return true;
		}
		
		return false;
	}

	public void AddAllAttack(EBubble eBubble){
		m_pParty.AddAllAttack(eBubble);
	}
	public void ResetAllAttack(){
		m_pParty.ResetAllAttack();
	}
	public bool IsAllAttack(int iIndex){
		return m_pParty.IsAllAttack(iIndex);
	}
	public bool IsAllAttack_Dual(int iIndex){
		return m_pParty.IsAllAttack_Dual(iIndex);
	}

	public bool IsLoadBullet(int iIndex,bool bMain) {
		return m_pParty.IsLoadBullet(iIndex,bMain);
	}

	public int GetBulletPower(int iIndex,bool bMain) {
		return m_pParty.GetBulletPower(iIndex,bMain);

	}

	public void ShowColorSprite(bool bShow) {
		
		if(!m_bInitialize)
			Initialize();
		
		if(bShow)
			m_pSpriteColor.alpha=1.0f;
		else
			m_pSpriteColor.alpha=0.0f;
	}
	
	/// <summary>
	/// Each call adds to the total and restarts the counter animation and its sound coroutine.
	/// </summary>
	public	void	AddGetMoney(int iGetMoney) {
		m_iGetMoney=m_iGetMoney+iGetMoney;
		
		m_pGold.SetNumber(m_iGetMoney);
		m_pSpriteGold.AnimateStart();	

		StartCoroutine(GoldSoundCheck());
	}	
	/// <summary>
	/// Plays the money count sound until the gold AnimationNumber reports it has stopped animating,
	/// then stops the sound.
	/// </summary>
	IEnumerator GoldSoundCheck() {
		GameManager.Instance.m_pSoundManager.Play("Effect_Money_Count");
		
		while(m_pGold.m_bAnimate) {
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ));
		}
		
		GameManager.Instance.m_pSoundManager.Stop("Effect_Money_Count");
	}
	
	
	public	void	AddGetEXP(int iGetEXP) {
		m_iGetEXP=m_iGetEXP+iGetEXP;
	}
	
	public	int		GetMoney() {
		return m_iGetMoney;
	}
	public	int		GetEXP() {
		return m_iGetEXP;
	}
	
	/// <summary>
	/// Returns false and an empty string when there are no pickups. Otherwise it writes each
	/// non-empty robot's rarity, with "+" if flagged, separated by spaces and with three newlines
	/// after every fifth entry. Gold entries are appended afterwards as "0". Example: items
	/// [12,7,0] with rarities 3 and 5, 7 flagged and 0 resolving empty give "3 5+ 0 ".
	/// </summary>
	public	bool	GetGetItemRare(out string	strGetItem) {
		
		strGetItem=string.Empty;
		
		if(m_listItem.Count>0) {
			
			int		iGold=0;
			int		iNotGold=0;
			
			
			for(int i=0;i<m_listItem.Count;i++) {
				
				_TInfoRobot tInfo=Info.GetRobotManager().GetRobot(m_listItem[i]);
				
				if( !tInfo.IsEmpty() ) {
					strGetItem+=tInfo.m_iRare.ToString();
					
					++iNotGold;
					
					if(m_listItemPlus[i])
						strGetItem+="+";
					
					if(i%5==4)
						strGetItem+="\n\n\n";
					else
						strGetItem+=" ";
				}
				
				if(m_listItem[i]==0)
					++iGold;
			}
			
			if(iGold>0) {
				for(int i=0;i<iGold;i++) {
					
					strGetItem+="0";
					
					// Gold entries continue the row position of the earlier entries, so rows still
					// break after every fifth entry.
					if((i+iNotGold)%5==4)
						strGetItem+="\n\n\n";
					else
						strGetItem+=" ";
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The pickup is recorded only at the end of the animation, so the item count and gold lag
	/// behind this call.
	/// </summary>
	public	void	AddItem(int iItemNumber,bool bAdd,int	iGoldCount) {
		StartCoroutine(ItemGetAnimation(iItemNumber,bAdd,iGoldCount));
	}
	
	/// <summary>
	/// Fades the highlight in with alpha steps of 0.1 every 0.03 s, starts the icon toggle, then
	/// fades out every 0.02 s. After a 0.1 s pause it records the item. Item 0 also credits
	/// iGoldCount gold.
	/// </summary>
	IEnumerator ItemGetAnimation(int iItemNumber,bool bAdd,int	iGoldCount) {
		
		float	fAlpha = 0.0f;
		
		while(fAlpha < 1.0f) {
			m_pItemBright.alpha = fAlpha;
			fAlpha += 0.1f;
			yield return StartCoroutine(RUtil._WaitForSecound( 0.03f ));
		}
		
		StartCoroutine(AnimationItemGet());
		
		while(fAlpha > 0) {
			m_pItemBright.alpha = fAlpha;
			fAlpha -= 0.1f;
			yield return StartCoroutine(RUtil._WaitForSecound( 0.02f ));
		}

		m_pItemBright.alpha = 0.0f;
		
		yield return StartCoroutine(RUtil._WaitForSecound( 0.1f ));
		
		m_listItem.Add(iItemNumber);
		m_listItemPlus.Add(bAdd);
		
		if(iItemNumber==0)
			AddGetMoney(iGoldCount);
		
		m_pItemCount.text = m_listItem.Count.ToString();
		
	}

	/// <summary>
	/// The flag keeps this to one instance, which swaps "icon_box01" and "icon_box02" every 0.2 s
	/// in a loop with no exit.
	/// </summary>
	IEnumerator AnimationItemGet() {	
		
		if(m_bAnimationItemGet == false){
			m_bAnimationItemGet = true;
			while(true){
				
				m_pItemSprite.spriteName = "icon_box01";
				yield return StartCoroutine(RUtil._WaitForSecound( 0.2f ));
				m_pItemSprite.spriteName = "icon_box02";
				yield return StartCoroutine(RUtil._WaitForSecound( 0.2f ));
			}
		}
	}
	
	
	public	int		GetTotalTurn() {
		return InfoMyChar.Info_iIngameTotalTurn;
	}

	public void CheckLastBuffCheck() {
		m_pParty.AddLeaderSkillDamage();
		Debug.Log("CheckLastBuffCheck");
	}
	
	/// <summary>
	/// Order matters: the heal check and gauge update come first, then power and the damage total
	/// reset. If HP is below max, both automatic leader heals (indices 0 and 1) are applied and the
	/// gauge is updated again. The shown number is reset after 1 s.
	/// </summary>
	public	void	EndPuzzleCheck() {
		
		m_pParty.CheckHeal();
		UpdateLife();


		
		m_pParty.ResetPower();
		m_iTotalDamage=0;
		
		if(m_pParty.GetNowHP()!=m_pParty.m_iMaxHP){
			m_pParty.CheckAutoLeaderHeal(0);
			m_pParty.CheckAutoLeaderHeal(1);
			UpdateLife();
		}
		StartCoroutine(ResetHealNumber());
		m_iTotalDamage = 0;
		
	}

	public	void	EndHealSkill() {
		StartCoroutine(ResetHealNumber());
	}
	
	/// <summary>
	/// The 1 s delay lets the last shown number finish animating before it is reset.
	/// </summary>
	IEnumerator ResetHealNumber(){
		yield return StartCoroutine(RUtil._WaitForSecound( 1.0f ));
		m_pDamage.ResetNumber();
	}

	public	bool	GetIsShipSkillMenuOpen() {
		return m_bIsShipSkillMenuOpen;
	}
	
	/// <summary>
	/// Calls made while a slide is running are ignored. When the menu is closed, it refreshes the
	/// order buttons, marks it open at once and slides it in. When open, it slides it out, and the
	/// close coroutine clears the open flag when done.
	/// </summary>
	public	void	ShowShipSkillMenu(bool	bIsShow) {
		
		Debug.Log("AAAAAAAAAAA");
		
		if(!m_bIsShipSkillMenuMove) {
		
			m_bIsShipSkillMenuMove = false;
			
			if(!m_bIsShipSkillMenuOpen) {
				
				m_pIngame_Order.SetSkillButton();
				m_bIsShipSkillMenuOpen = true;
				
				StartCoroutine(OpenShipSkillMenu());
			}
			else {
				StartCoroutine(CloseShipSkillMenu());
			}
		
		}
		
		
	}
	
	
	/// <summary>
	/// Waits for any running slide, then moves x from -700 to 0 over 0.3 s with a quintic ease-out,
	/// and snaps exactly to 0 at the end.
	/// </summary>
	IEnumerator OpenShipSkillMenu() {
		
		float fDt = 0.0f;
		
		float fMoveTo = 0.0f;
		float fMoveFrom = -700.0f;
		
		float fDistance = fMoveTo - fMoveFrom;
		
		float fElapseTime = 0.3f;
		
		Transform transformTarget = m_transformShipSkillGroup;
		Vector3 vTemp = transformTarget.localPosition;
		
		while(m_bIsShipSkillMenuMove) {
			yield return new WaitForEndOfFrame();
		}
		
		m_bIsShipSkillMenuMove = true;
		
		while(m_bIsShipSkillMenuMove) {
			
			float fSin = QuinticEaseOut(fDt,fElapseTime,0.0f,1.0f);
			float fNowMoveAmount = fMoveFrom + fDistance * fSin;
			
			vTemp.x = fNowMoveAmount;
			transformTarget.localPosition = vTemp;
			
			fDt += Time.deltaTime;
			
			if(fDt > fElapseTime) {
				break;
			}
			
			yield return new WaitForEndOfFrame();
			
		}
		
		m_bIsShipSkillMenuMove = false;
		
		vTemp.x = fMoveTo;
		transformTarget.localPosition = vTemp;
		
	}
	
	/// <summary>
	/// Moves x from 0 to 700 with a quintic ease-in, so the menu leaves to the right. The next open
	/// restarts from -700.
	/// </summary>
	IEnumerator CloseShipSkillMenu() {
		
		float fDt = 0.0f;
		
		float fMoveTo = 700.0f;
		float fMoveFrom = 0.0f;
		
		float fDistance = fMoveTo - fMoveFrom;
		
		float fElapseTime = 0.3f;
		
		Transform transformTarget = m_transformShipSkillGroup;
		Vector3 vTemp = transformTarget.localPosition;
		
		while(m_bIsShipSkillMenuMove) {
			yield return new WaitForEndOfFrame();
		}
		
		m_bIsShipSkillMenuMove = true;
		
		while(m_bIsShipSkillMenuMove) {
			
			float fSin = QuinticEaseIn(fDt,fElapseTime,0.0f,1.0f);
			float fNowMoveAmount = fMoveFrom + fDistance * fSin;
			
			vTemp.x = fNowMoveAmount;
			transformTarget.localPosition = vTemp;
			
			fDt += Time.deltaTime;
			
			if(fDt > fElapseTime) {
				break;
			}
			
			yield return new WaitForEndOfFrame();
			
		}
		
		m_bIsShipSkillMenuMove = false;
		
		vTemp.x = fMoveTo;
		transformTarget.localPosition = vTemp;
		
		m_bIsShipSkillMenuOpen = false;
		
	}
	
	/// <summary>
	/// Normalises time to t = now/end and returns Start + End × t⁵, so EndValue acts as the change
	/// amount; for (0,1) at half time this gives 0.03125.
	/// </summary>
	private	float	QuinticEaseIn(float fNowTime,float fEndTime,float StartValue,float EndValue) {
		
		fNowTime /= fEndTime;
		return EndValue * fNowTime*fNowTime*fNowTime*fNowTime*fNowTime + StartValue;
	}
	
	/// <summary>
	/// Returns End × ((t−1)⁵ + 1) + Start; for (0,1) at half time this gives 0.96875, front-loading
	/// the motion.
	/// </summary>
	private	float	QuinticEaseOut(float fNowTime,float fEndTime,float StartValue,float EndValue) {
		
		fNowTime /= fEndTime;
		fNowTime--;
		return EndValue * (fNowTime*fNowTime*fNowTime*fNowTime*fNowTime + 1) + StartValue;
	}
	
	/// <summary>
	/// Items are stored as "id-flag" pairs joined by ";", such as "12-0;0-1", and the Item key is
	/// written only when there are pickups. Buffs are stored as "1" or "0" joined by ";". The party
	/// saves its own data last.
	/// </summary>
	public void SavePartySetting() {
		
		GameManager.Instance.m_pSaveManager.SetData("Gold",m_iGetMoney.ToString());
		GameManager.Instance.m_pSaveManager.SetData("EXP",m_iGetEXP.ToString());
		
		GameManager.Instance.m_pSaveManager.SetData("OperatorTurn",m_iNowOperatorTurn.ToString());
		GameManager.Instance.m_pSaveManager.SetData("TotalTurn",InfoMyChar.Info_iIngameTotalTurn.ToString());
		
		if(m_listItem.Count>0) {
			
			string	strTemp=m_listItem[0].ToString()+"-";
			
			if(m_listItemPlus[0])
				strTemp+="1";
			else
				strTemp+="0";
			
			for(int i=1;i<m_listItem.Count;i++) {
				
				strTemp=strTemp+";"+m_listItem[i].ToString()+"-";
				
				if(m_listItemPlus[i])
					strTemp+="1";
				else
					strTemp+="0";
			}
			
			GameManager.Instance.m_pSaveManager.SetData("Item",strTemp);
		}

		string	strBuffData=string.Empty;
		
		for(int i=0;i<m_listPlayerBuff.Count;i++) {
			if(i!=0) strBuffData+=";";
			strBuffData += m_listPlayerBuff[i]?"1":"0";
		}
		
		GameManager.Instance.m_pSaveManager.SetData("PartyBuffData",strBuffData);
		
		m_pParty.SavePartySetting();
		
		
	}

	/// <summary>
	/// The party loads first, then totals, turn counters and the gold display are restored. Parsed
	/// items are appended to the current lists, skipping entries without a "-" or with a
	/// non-numeric id.
	/// </summary>
	public	void	LoadPartySetting() {
		
		m_pParty.LoadPartySetting();
		
		GameManager.Instance.m_pSaveManager.GetDataInt("Gold",out m_iGetMoney);
		GameManager.Instance.m_pSaveManager.GetDataInt("EXP",out m_iGetEXP);
		
		GameManager.Instance.m_pSaveManager.GetDataInt("OperatorTurn",out m_iNowOperatorTurn);
		GameManager.Instance.m_pSaveManager.GetDataInt("TotalTurn",out InfoMyChar.Info_iIngameTotalTurn);
		
		
		m_pGold.SetNumber(m_iGetMoney);
		m_pGold.Refresh();
		
		string	strTemp;
		GameManager.Instance.m_pSaveManager.GetData("Item",out strTemp);
		
		if(strTemp.Length>0) {
			
			string[] arrString=strTemp.Split(';');
			
			for(int i=0;i<arrString.Length;i++) {
				string[] arrString2=arrString[i].Split('-');
				int		iTemp;
				
				if(arrString2.Length>1  && int.TryParse(arrString2[0],out iTemp) ) {
				
					m_listItem.Add(iTemp);
					
					if(arrString2[1]=="1")
						m_listItemPlus.Add(true);
					else
						m_listItemPlus.Add(false);
				}
			}
			
			// Restarts the icon toggle because loaded pickups exist.
			StartCoroutine(AnimationItemGet());
		m_pItemCount.text = m_listItem.Count.ToString();
		}
		
		
		GameManager.Instance.m_pSaveManager.GetData("PartyBuffData",out strTemp);
		
		string[] arrBuffString=strTemp.Split(';');
		
		for(int i=0;i<arrBuffString.Length;i++) {
			
			int iTemp;
			// A failed parse leaves 0, so any entry other than "1" restores as false.
			int.TryParse(arrBuffString[i],out iTemp);
			bool bBuff = iTemp==1?true:false;
			
			// Replaces by index: the old entry is removed, then the new one is inserted, so a list
			// grows only when the saved string has more entries. The buff manager's before-list is
			// mirrored in the same way.
			if(m_listPlayerBuff.Count >= i+1) m_listPlayerBuff.RemoveAt(i);
			m_listPlayerBuff.Insert(i,bBuff);

			if(m_pIngameManager.m_pBuffManager.m_pListBeforePartyBuff.Count >= i+1){
				m_pIngameManager.m_pBuffManager.m_pListBeforePartyBuff.RemoveAt(i);
			}
			m_pIngameManager.m_pBuffManager.m_pListBeforePartyBuff.Insert(i,bBuff);
		}
		
		// Refreshes the gauge so it shows the party HP just loaded.
		UpdateLife();
		
	}
	
	public	Ingame_Manager	GetIngameManager() {
		return m_pIngameManager;
	}
	
}
