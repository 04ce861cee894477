/*
 * Runs the puzzle board of the in-game screen: a grid of cores kept row-major in rows of six, a
 * hidden stack of upcoming cores with the same layout, touch input for drawing same-colour lines,
 * and the coroutine chain that resolves a turn. A press starts CheckLine, which links neighbouring
 * cores, and the first link starts CheckTimeLimit. When that countdown expires in the Normal board
 * type, CheckFistTime resolves each drawn line in order and CheckAfter handles chain reactions
 * before DestroyCombo and ReadyToNextTurn close the turn; in the Pokopang type each line is
 * resolved as soon as it is released. Removed cells are collapsed by ClearBubble and refilled from
 * the stack by CheckCreate, which then calls RefillBubbleStack to sink and reroll the stack.
 * Coroutines coordinate through shared flags such as m_bTimeCheck, m_bTimeOver, m_bPress and
 * m_bIsCheckBubbleToCombo, and Initialize must run before most members, which is why many entry
 * points call it lazily.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class Ingame_BubbleManager : OnClick_Parent {
	/// <summary>
	/// Per-cell record pairing the cell's BackBallScript with destroy and enhance state and, for
	/// disturb cores, the colour to restore and the turns left. Because it is a struct, m_pBubbles
	/// elements are changed in place through the array index; ClearBubble swaps whole values so
	/// that a script and its flags move to another slot together.
	/// </summary>
	public struct BubbleStruct
	{
		/// <summary>
		/// Visual object of the cell; after ClearBubble swaps structs, the script's own index is
		/// updated with SetIndex so it matches its new slot.
		/// </summary>
		public BackBallScript m_pScript;
		public bool m_bDestroy;
		public int m_iDestroyCount;
		public bool m_bIsEnhanced;
		
		// 장애물
		public EBubble m_eBubble_Before;
		/// <summary>
		/// Turns left before a disturb core turns back into m_eBubble_Before; ReadyToNextTurn
		/// lowers it once per turn and reverts the core when it reaches 0.
		/// </summary>
		public int m_iDisturbCount;

		/// <summary>
		/// Resets only destroy, enhance and selection state; the image and disturb fields stay, so
		/// ClearBubble relies on the image already being eBubble_None for flagged cells.
		/// </summary>
		public void Clear() {
			m_bDestroy = false;
			m_bIsEnhanced = false;
			m_iDestroyCount = 0;
			m_pScript.SetEnhance(false);
			m_pScript.SetSelect(0, 0);
		}

		/// <summary>
		/// Shorthand that leaves the cell not destroyed, not enhanced and with a destroy count of
		/// 0.
		/// </summary>
		public void Reset(EBubble eBubbleImage)
		{
			Reset(eBubbleImage, false, false, 0);
		}
		/// <summary>
		/// The image is set before the script's Reset, then the struct flags are overwritten with
		/// the given values.
		/// </summary>
		public void Reset(EBubble eBubbleImage, bool isDestroy, bool isEnhanced, int destroyCount)
		{
			m_pScript.SetImage(eBubbleImage);
			m_pScript.Reset();
			m_bDestroy = isDestroy;
			m_bIsEnhanced = isEnhanced;
			m_iDestroyCount = destroyCount;
		}
		/// <summary>
		/// Clamped at 0, so calling it every turn on an ordinary core keeps the count at 0 instead
		/// of going negative.
		/// </summary>
		public void SubDisturbCount() {
			m_iDisturbCount--;
			if (m_iDisturbCount < 0) {
				m_iDisturbCount = 0;
			}
		}
		/// <summary>
		/// With eBubble_None the colour to restore is read from the script's current image, so this
		/// must run before the image is changed to disturb; ChangeBubbleColor relies on that order.
		/// Callers that already replaced the image pass the original colour explicitly, as
		/// SceneInitialize and CheckCreate do.
		/// </summary>
		public void SetDisturbCore(EBubble eBubble = EBubble.eBubble_None, int iCount = 2) {
			if (eBubble == EBubble.eBubble_None) {
				m_eBubble_Before = m_pScript.m_eBubbleImage;
			}
			else {
				m_eBubble_Before = eBubble;
			}
			m_iDisturbCount = iCount;
		}
	}
	/// <summary>
	/// One slot of the preview stack, indexed like the board (row * 6 + column); m_bIsEmpty marks a
	/// slot whose colour has been taken by GetBubble and must be refilled.
	/// </summary>
	private class BubbleStack {
		public int m_iIndex;
		public EBubble m_eBubble;

		public  UISprite m_pSprite;

		public bool m_bIsEmpty = true;

		/// <summary>
		/// Rolls Random.Range(0, 6), whose integer upper bound is exclusive, so values 0 to 5 are
		/// cast to EBubble, and rerolls until the result differs from all three excluded colours.
		/// </summary>
		public  void RefillBubbleStack(EBubble eCantuseBubble1, EBubble eCantuseBubble2, EBubble eCantuseBubble3) {
			do {
				m_eBubble = (EBubble)UnityEngine.Random.Range(0, 6);
			}
			while (eCantuseBubble1 == m_eBubble || eCantuseBubble2 == m_eBubble || eCantuseBubble3 == m_eBubble);
			m_bIsEmpty = false;
		}

		/// <summary>
		/// Only the six listed colours change the sprite name; any other value keeps the previous
		/// sprite. MakePixelPerfect then sizes the sprite to its atlas image.
		/// </summary>
		public void SetSprite() {
			switch (m_eBubble) {
			case EBubble.eBubble_Blue	:	m_pSprite.spriteName = "Ball_Blue";		break;
			case EBubble.eBubble_Green	:	m_pSprite.spriteName = "Ball_Green";	break;
			case EBubble.eBubble_Heal	:	m_pSprite.spriteName = "Ball_Heal";		break;
			case EBubble.eBubble_Red	:	m_pSprite.spriteName = "Ball_Red";		break;
			case EBubble.eBubble_Violet	:	m_pSprite.spriteName = "Ball_Violet";	break;
			case EBubble.eBubble_Yellow	:	m_pSprite.spriteName = "Ball_Yellow";	break;	
			}
			m_pSprite.MakePixelPerfect();
		}

		/// <summary>
		/// Taking the colour also empties the slot, so every caller must later run
		/// RefillBubbleStack or overwrite m_eBubble to fill it again.
		/// </summary>
		public EBubble GetBubble() {
			m_bIsEmpty = true;
			return m_eBubble;
		}
	}

	/// <summary>
	/// Static and shared by every instance; compared with E_BubbleBoardType.Normal and Pokopang to
	/// choose how presses start lines and how a turn is resolved.
	/// </summary>
	public static int m_iPuzzleType = 0;
	 
	private Ingame_Manager m_pIngameManager;

	public GameObject m_pPrefebCombo;
	/// <summary>
	/// Set when the countdown in CheckTimeLimit ends; it blocks input and ends the CheckLine loop
	/// until ReadyToNextTurn clears it.
	/// </summary>
	private bool m_bTimeOver;
	/// <summary>
	/// True while a turn's countdown runs or a skill mode holds the board; it stops a second
	/// CheckTimeLimit from starting and stops the next-core preview.
	/// </summary>
	private bool m_bTimeCheck;
	private UnityEngine.Transform m_pTime;
	/// <summary>
	/// Line ID of the current turn: raised on each press, lowered again if the press made no link,
	/// so IDs stay contiguous from 1 and later double as combo numbers.
	/// </summary>
	private int m_iSelectCount;
	private bool m_bIsFirstConnect;
	private bool m_bPress;
	/// <summary>
	/// Offset subtracted from the screen mouse position to express it in the board's local space.
	/// </summary>
	private Vector3 m_vPosModify;
	public bool m_bIsFastPlayArea;
	public bool m_bBubbleCheck;
	public bool m_bDestroyBubbleAnimation;
	private GameObject m_pPrefabStrongCore;
	private GameObject m_pGameObject_CTW_Timmer;
	private UnityEngine.Transform m_pTransform_BallStack;
	private UILabel m_pLabel_ForDebug;
	public bool bUseChangeTheWorld;
	/// <summary>
	/// Marks the swap skill mode started by ChangeTheWorld; presses then pick two cores to swap
	/// instead of drawing lines.
	/// </summary>
	private bool m_bIsCTW;
	/// <summary>
	/// Countdown length for the swap skill mode, read by CheckTimeLimit in place of the HUD drop
	/// time.
	/// </summary>
	private float m_fCTWtime;
	/// <summary>
	/// Marks the recolour skill mode started by UseDropPointSkill.
	/// </summary>
	private bool m_bIsDROP_POINT;
	/// <summary>
	/// Taps left in recolour mode; a line-type tap sets it straight to 0.
	/// </summary>
	private int m_iDROP_POINT_Count;
	private EBubble m_eDROP_POINT_Bubble;
	/// <summary>
	/// -1 recolours one tapped core; ELineType.Right or Down recolours a whole column or row
	/// through CheckDiffCoreLine.
	/// </summary>
	private int m_iDROP_POINT_ChangeType;
	/// <summary>
	/// Guards LineCheckSoundPlay so only one repeating connect sound loop runs.
	/// </summary>
	private bool m_bPlaySound;
	/// <summary>
	/// Set to ask a running _ShowNextCore fade to stop early.
	/// </summary>
	private bool m_bNextCoreShowStopFlag;
	/// <summary>
	/// True while a _ShowNextCore fade is running; a new fade waits until it clears.
	/// </summary>
	private bool m_bNextCoreShowAnimation;
	/// <summary>
	/// Handshake: CheckBubbleToCombo sets it before its coroutine starts and _CheckBubbleToCombo
	/// clears it at the end, and callers poll it to wait for the pass.
	/// </summary>
	private bool m_bIsCheckBubbleToCombo;
	/// <summary>
	/// Whether the last combo pass removed any core; CheckFistTime and autoPuzzle stop looping once
	/// it is false.
	/// </summary>
	private bool m_bResult;
	/// <summary>
	/// Number of cores collected by the last combo pass.
	/// </summary>
	private int m_iBubbleCount;
	public bool m_bIsCombo = true;
	private List<Ingame_Combo> m_pComboList = new List<Ingame_Combo>();
	private List<BubbleLine> m_listBubbleLine = new List<BubbleLine>();

	/// <summary>
	/// Index of the most recently removed core, or -1 when none is pending; used to place the combo
	/// label and to wait for its destroy animation.
	/// </summary>
	private int m_iLastDestroy = -1;

	/// <summary>
	/// Picks connect sounds Effect_Core_Connect01 to 09: raised per completed line, capped at 9,
	/// reset to 1 each turn.
	/// </summary>
	private int m_iLineNum = 1;

	public float fAfterWaittingTime = 0.3f;
	public float fDestroyWaittingTime = 0.4f;
	public float fScoreingTime = 0.4f;
	public bool bComboCheck = true;
	/// <summary>
	/// Index of the cell at the head of the line being drawn.
	/// </summary>
	public int m_iSelectBubble = -1;

	/// <summary>
	/// 버블 정보
	/// </summary>
	private BubbleStruct[] m_pBubbles = new BubbleStruct[24];

	/// <summary>
	/// Boundaries halfway between cell centres: GetIndexPos puts column x at x * width, and
	/// SceneInitialize stores i * width + width / 2 here, so with width 100 the values are 50, 150,
	/// ..., 550. m_fPosY holds the same for rows, negated because rows grow downward.
	/// </summary>
	public float[] m_fPosX = new float[6];
	public float[] m_fPosY = new float[6];

	// 버블 스택용
	private Dictionary<int, BubbleStack> m_mapBubbleStack = new Dictionary<int, BubbleStack>();

	// 버블 스택 
	private UISprite m_pSprite_Time;
	private UISprite m_pSprite_Time_Back;
	private UISprite m_pSprite_Time_Icon;
	private UISprite m_pSprite_Ballground;
	private UISprite m_pSprite_Stackground;

	/// <summary>
	/// Scratch flags marking cells that CheckCreate must fill; each is cleared as its column is
	/// counted.
	/// </summary>
	private bool[] m_bEmptyBubble = new bool[24];

	/// <summary>
	/// The two cells picked for a swap in the swap skill mode; -1 means not picked yet.
	/// </summary>
	private int[] m_iCTW_Core = { -1, -1 };

	/// <summary>
	/// Delay between combo passes: it starts at m_fMaxComboSpeed and drops by m_fComboSpeedAdd per
	/// pass down to m_fMinComboSpeed, e.g. 0.3, 0.275, 0.25, ... reaching 0.15 after six passes.
	/// </summary>
	public float m_fComboSpeed = 0.3f;
	public float m_fMaxComboSpeed = 0.3f;
	public float m_fMinComboSpeed = 0.15f;
	public float m_fComboSpeedAdd = 0.025f;

	/// <summary>
	/// Colour of the last core handled in a combo pass; it chooses the power colour and attack.
	/// </summary>
	private EBubble m_eBubbleColor = EBubble.eBubble_None;

	/// <summary>
	/// Clears the per-turn strong-core counters; ReadyToNextTurn calls it at the end of every turn.
	/// </summary>
	private void ResetZDValue() {
		m_iZD_Combos		= 0;
		m_iZD_NumThisTurn	= 0;
		m_iZD_Longest		= 0;
		m_fZD_Per			= 0.0f;
		m_bZD_Max			= false;
		m_iNowZD			= 0;
	}

	// 리필용 데이터
	public int m_iZD_Combos;		// 몇콤인지
	/// <summary>
	/// Cores turned into strong cores this turn, summed over passes.
	/// </summary>
	public int m_iZD_NumThisTurn;	// 제드 스톤이 몇개 생겼는지
	/// <summary>
	/// Largest single strong-core group this turn.
	/// </summary>
	public int m_iZD_Longest;
	/// <summary>
	/// Fuel ratio: m_iNowZD divided by the order's maximum fuel.
	/// </summary>
	public float m_fZD_Per;
	/// <summary>
	/// Whether the order reports m_iNowZD as full fuel.
	/// </summary>
	public bool m_bZD_Max;
	/// <summary>
	/// Fuel read from the order at the start of resolution plus the cores turned into strong cores
	/// since then.
	/// </summary>
	public int m_iNowZD;

	/// <summary>
	/// Last mouse position in board space, set by GetBubbleIndexOnMouse.
	/// </summary>
	private Vector3 m_vScreenMousePos;

	/// <summary>
	/// Builds one stack entry per board cell, each with a UISprite child under BallStack placed by
	/// GetIndexPos and hidden with alpha 0. It needs m_pBubbleStartPos from Initialize and the
	/// excluded colours from GetParserIgnoreCore. Dictionary.Add throws on an existing key, so this
	/// can run only once per instance.
	/// </summary>
	private void MakeBubbleStack() {
		m_pTransform_BallStack = transform.Find("BallParent/BallStack");
		if (m_pLabel_ForDebug == null) {
			m_pLabel_ForDebug = m_pTransform_BallStack.Find("Label_Stack").GetComponent<UILabel>();
		}

		// Empty object used as the template for every Instantiate below.
		GameObject pTemp = new GameObject();
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			BubbleStack pBubbleStack	= new BubbleStack();
			pBubbleStack.RefillBubbleStack(m_pIngameManager.m_eCantuseBubble1, m_pIngameManager.m_eCantuseBubble2, m_pIngameManager.m_eCantuseBubble3);

			if (pBubbleStack.m_pSprite == null) {
				GameObject pPrefeb	= Instantiate(pTemp) as GameObject;
				pPrefeb.transform.parent = m_pTransform_BallStack;
				pPrefeb.transform.localScale = Vector3.one;
				// i % 6 is the column and i / 6 the row, the same layout the board uses.
				pPrefeb.transform.localPosition = GetIndexPos(i % 6, i/6);
				pPrefeb.name = i.ToString();

				pBubbleStack.m_pSprite = pPrefeb.AddComponent<UISprite>();
				pBubbleStack.m_pSprite.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_CoreImage");
				pBubbleStack.SetSprite();
				
				pBubbleStack.m_pSprite.depth = 150;
				pBubbleStack.m_pSprite.alpha = 0.0f;
			}

			m_mapBubbleStack.Add(i, pBubbleStack);
		}
	}

	/// <summary>
	/// Takes the first colony condition of type Ingame_Core for the selected dungeon and decodes
	/// its first value with RUtil.GetIntToBubbleGroup into up to three colours that the stack must
	/// not roll. A value of 0, or no such condition, leaves the manager's excluded colours as they
	/// were; group entries after the third are ignored.
	/// </summary>
	private void GetParserIgnoreCore() {
		int iValue = 0;
		List<_TColonyCondition> listColonyCondition = Info.GetColonyManager().GetColonyCondition(InfoMyChar.GetSelectDungeonInfo().m_iColonyIndex);
		foreach (_TColonyCondition pColonyCondition in listColonyCondition) {
			if (pColonyCondition.m_iConditionType == (int)ECheckCondition.Ingame_Core) {
				iValue = pColonyCondition.m_iConditionValue[0];
				break;
			}
		}
		if (iValue == 0) {
			return;
		}
		EBubble[] eBubbleGroup;
		RUtil.GetIntToBubbleGroup(iValue, out eBubbleGroup);
		for (int i = 0; i < eBubbleGroup.Length; ++i) {
			switch (i) {
			case	0	:	{	m_pIngameManager.m_eCantuseBubble1 = eBubbleGroup[i];	}	break;	
			case	1	:	{	m_pIngameManager.m_eCantuseBubble2 = eBubbleGroup[i];	}	break;	
			case	2	:	{	m_pIngameManager.m_eCantuseBubble3 = eBubbleGroup[i];	}	break;	
			}
		}
	}

	private void GetBubble(int iCallIndex) {
	}

	/// <summary>
	/// Gravity for the stack: in each column, from the bottom row up, an empty slot takes the
	/// nearest filled slot above it, and that slot becomes empty. Row 0 is never a target, so the
	/// empties end at the top and are then rerolled. Example column rows 0..3 = [A, B, empty,
	/// empty]: row 3 takes B, row 2 takes A, and rows 0 and 1 are rerolled.
	/// </summary>
	public void RefillBubbleStack() {
		// 비워진 자리를 위에서 떨어진자리로 채운다.
		for (int x = 0; x < 6; ++x) {
			for (int y = Info.GetIngameBallCount() / 6 - 1; y > 0; --y) {
				if (m_mapBubbleStack[y * 6 + x].m_bIsEmpty) {
					for (int i = y-1; i >= 0; --i) {
						if (!m_mapBubbleStack[i * 6 + x].m_bIsEmpty) {
							// The target is marked filled before GetBubble empties the source
							// slot; source and target are different rows.
							m_mapBubbleStack[y * 6 + x].m_bIsEmpty = false;
							m_mapBubbleStack[y * 6 + x].m_eBubble = m_mapBubbleStack[i * 6 + x].GetBubble();
							break;
						}
					}
				}
			}
		}

		// Every slot gets its sprite refreshed, not only the rerolled ones, because moved colours
		// changed too.
		foreach (BubbleStack pBubbleStack in m_mapBubbleStack.Values) {
			if (pBubbleStack.m_bIsEmpty) {
				pBubbleStack.RefillBubbleStack(m_pIngameManager.m_eCantuseBubble1, m_pIngameManager.m_eCantuseBubble2, m_pIngameManager.m_eCantuseBubble3);
			}
			pBubbleStack.SetSprite();
		}
	}

	/// <summary>
	/// Writes each slot's enum number and O (filled) or X (empty) to the debug label, breaking the
	/// line after every sixth slot.
	/// </summary>
	private void RefreshBallStackLog() {
		m_pLabel_ForDebug.text = string.Empty;
		for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
			m_pLabel_ForDebug.text += ((int)m_mapBubbleStack[i].m_eBubble).ToString() + "(" + (m_mapBubbleStack[i].m_bIsEmpty ? "X" : "O") + ")  ";
			if (i % 6 == 5)		m_pLabel_ForDebug.text += "\n";
		}
	}

	/// <summary>
	/// 버블정보 리턴
	/// 
	/// 각 버블 정보를 가져간다.
	/// </summary>
	/// <returns></returns>
	public BubbleStruct[] GetBubble() {
		// Returns the live array, so callers that write through an index change the board state
		// directly.
		return m_pBubbles;
	}





	/// <summary>
	///	그림자 씌우기
	///
	/// 그림자를 씌운다.
	/// </summary>
	private bool m_bInitialize	= false;
	/// <summary>
	/// Parent of all cores, lines, combo labels and strong cores.
	/// </summary>
	private UnityEngine.Transform	m_pBubbleParent;
	/// <summary>
	/// Overlay shown during skill timers and colour changes.
	/// </summary>
	private GameObject m_pDarkImage;
	/// <summary>
	/// MakeShadow and HideShadow only toggle the overlay, initializing first so they work before
	/// SceneInitialize.
	/// </summary>
	public void MakeShadow() {
		if (!m_bInitialize) {
			Initialize();
		}
		m_pDarkImage.SetActive(true);
	}
	public void HideShadow() {
		if (!m_bInitialize) {
			Initialize();
		}
		m_pDarkImage.SetActive(false);
	}

	/// <summary>
	/// Finds child objects by fixed paths, caches the timer and background sprites, loads prefabs
	/// from Resources and gets the Ingame_Manager through RUtil. The manager must be set before
	/// GetParserIgnoreCore writes the excluded colours into it, and the flag is set last so a
	/// failure part-way leaves it false.
	/// </summary>
	private void Initialize()
	{
		m_pBubbleStartPos = transform.Find("BallStartPos");
		m_pBubbleParent	= transform.Find("BallParent");
		// Mouse positions are converted by subtracting both local offsets, BallParent's and this
		// object's.
		m_vPosModify = m_pBubbleParent.transform.localPosition + transform.localPosition;
				
		m_pTime = transform.Find("Time");
		m_pSprite_Time = m_pTime.Find("Sprite").GetComponent<UISprite>();
		m_pSprite_Time_Back = transform.Find("TimeBackGround").GetComponent<UISprite>();
		m_pSprite_Time_Icon = transform.Find("Sprite").GetComponent<UISprite>();

		m_pDarkImage	= transform.Find("DarkImage").gameObject;
		m_pSprite_Ballground = transform.Find("BallGround").GetComponent<UISprite>();
		m_pSprite_Stackground = transform.Find("BallParent/BallStack/BallGround").GetComponent<UISprite>();
		m_pPrefabStrongCore		= Resources.Load("Prefeb/Game/Bubble/Prefeb_StrongBubble") as GameObject;
		m_pPrefebCombo			= Resources.Load("Prefeb/Game/Prefeb_Combo") as GameObject;
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

		GetParserIgnoreCore();

		m_bInitialize = true;
	}

	/// <summary>
	/// Sets atlases, derives cell boundaries, builds the stack, then deals every cell from it with
	/// optional disturb and enhance rolls. Afterwards it either loads a saved board or fills cells
	/// with CheckCreate, and for tutorial stages it overwrites the layout with a fixed one.
	/// </summary>
	public void SceneInitialize()
	{
		if (!m_bInitialize) {
			Initialize();
		}

		m_pSprite_Time.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
		m_pSprite_Time_Back.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
		m_pSprite_Time_Icon.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
		m_pSprite_Ballground.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_BackGroundBall");
		m_pSprite_Stackground.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_BackGroundBall");

		// The start marker's localScale doubles as cell width and height.
		Vector3 vStartPos = m_pBubbleStartPos.localScale;
		for (int i = 0; i < 6; ++i) {
			m_fPosX[i] = (i*vStartPos.x + vStartPos.x * 0.5f);
			m_fPosY[i] = -(i*vStartPos.y + vStartPos.y * 0.5f);
		}
		// The stack must exist before the loop because each cell's first colour is taken from its
		// stack slot.
		MakeBubbleStack();
		int iEnhanceProbability = Info.GetOperatorEnhanceCorePer();
		EBubble eBubble;
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			// Taking the colour empties the slot; the RefillBubbleStack call after the loop fills
			// those slots again.
			eBubble = m_mapBubbleStack[i].GetBubble();
			bool isDisturb = false;

			GameObject pGameObject = Instantiate(m_pIngameManager.m_pBallPrefeb, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
			pGameObject.name = "BackBall " + i.ToString();
			pGameObject.transform.parent = m_pBubbleParent;
			pGameObject.transform.localScale = Vector3.one;
			m_pBubbles[i].m_pScript = pGameObject.GetComponent<BackBallScript>();
			m_pBubbles[i].m_pScript.SetPos(i);
			m_pBubbles[i].Reset(eBubble);

			// Condition value 0 is a percent chance: Random.Range(0, 100) yields 0..99, so a value
			// of 30 hits on rolls 0..29. Values 1 and 2 are the inclusive range of turns, hence
			// the + 1 on the exclusive integer bound.
			if(m_pIngameManager.GetDungeonHasConditionType((int)ECheckCondition.Ingame_Disturb))
			{
				_TColonyCondition pCondition = m_pIngameManager.GetDungeonConditionByType((int)ECheckCondition.Ingame_Disturb);
				int iProb = UnityEngine.Random.Range(0, 100);
				if (iProb < pCondition.m_iConditionValue[0]) {
					iProb = UnityEngine.Random.Range(pCondition.m_iConditionValue[1], pCondition.m_iConditionValue[2] + 1);
					// The original colour is stored before Reset turns the image into a disturb
					// core.
					m_pBubbles[i].SetDisturbCore(eBubble, iProb);
					m_pBubbles[i].Reset(EBubble.eBubble_Disturb);
					eBubble		= EBubble.eBubble_Disturb;
					isDisturb	= true;
				}
			}

			if (iEnhanceProbability > 0 && !isDisturb && eBubble != EBubble.eBubble_Heal) {
				// 제드코어 생성
				int iEnhance = UnityEngine.Random.Range(0, 100) + 1;
				// The roll is 1..100, so a chance of 25 enhances on rolls 1..25; disturb and heal
				// cores are never enhanced.
				if (iEnhanceProbability >= iEnhance) {
					m_pBubbles[i].m_bIsEnhanced = true;
					m_pBubbles[i].m_pScript.SetEnhance(true);
				}
			}

			// No cell is marked for CheckCreate after a fresh deal.
			m_bEmptyBubble[i] = false;
		}
		RefillBubbleStack();

		m_pGameObject_CTW_Timmer	= Resources.Load("Prefeb/Game/Prefeb_CTW_Timmer") as GameObject;

		// A saved game replaces the dealt board; otherwise CheckCreate fills any cell whose image
		// is eBubble_None.
		if (InfoMyChar.Info_IsGameLoad) {
			LoadBubbleSetting();
		}
		else {
			CheckCreate();
		}
		// The tutorial layouts write images straight into the scripts, so each script is then
		// marked selected, set to selection 0 and Reset to show the new image.
		if (InfoMyChar.m_bIsTutorialDungeon) {
			switch (InfoMyChar.m_iTutorialStage)
			{
			case 1:
				TutorialBubbleSetting1();
				break;
			case 2:
				TutorialBubbleSetting2();
				break;
			case 3:
				TutorialBubbleSetting3();
				break;
			}
			for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
				m_pBubbles[i].m_pScript.bSelected = true;
				m_pBubbles[i].m_pScript.m_iSelect = 0;
				m_pBubbles[i].m_pScript.Reset();
			}
			// Starts the forced-drop sequence that CheckCreate and _BubbleResetCheck read for
			// tutorial stage 2.
			InfoMyChar.m_iDropCount = 0;
			InfoMyChar.m_bIsForcedDrop = true;
		}
	}
	/// <summary>
	/// Static and set by Initialize; the static GetIndexPos reads it, so it works only after an
	/// instance has initialized.
	/// </summary>
	private static UnityEngine.Transform	m_pBubbleStartPos	= null;
	/// <summary>
	/// Cell centre in BallParent space; with a cell size of 100 by 100, (2, 1) gives (200, -100,
	/// -1). The z of -1 keeps cores in front of the background.
	/// </summary>
	public static Vector3 GetIndexPos(int x, int y) {
		Vector3	vPos	= new Vector3(x * m_pBubbleStartPos.localScale.x, -(y * m_pBubbleStartPos.localScale.y), -1.0f);
		return	vPos;
	}

	public Vector3	GetIndexPos(int iIndex) {
		// Equals iIndex % 6 for non-negative indexes; index 14 gives x 2, y 2.
		int x = iIndex - (iIndex/6) * 6;
		int y = iIndex / 6;
		return GetIndexPos(x, y);
	}

	public int GetComboCount() {
		return m_iComboCount;
	}

	public bool IsResettingBubble() {
		return m_bReseting;
	}

	/// <summary>
	/// Spawns a combo label only for combo numbers above 1 and keeps it in m_pComboList for
	/// DestroyCombo. The sound name pads the number to two digits and caps it at 11: combo 3 plays
	/// Combo03, combo 15 plays Combo11.
	/// </summary>
	private void PlayCombo(int iCombo, Vector3 vPos, int iEnhanceCount = 0) {
		if (!m_bInitialize)
		{
			Initialize();
		}
		if (iCombo > 1) {
			GameObject pGameObject = Instantiate(m_pPrefebCombo, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
			pGameObject.name = string.Format("combo {0}" , iCombo);
			pGameObject.transform.parent = m_pBubbleParent;
			pGameObject.transform.localScale = Vector3.one;

			Ingame_Combo pCombo = pGameObject.GetComponent<Ingame_Combo>();
			m_pComboList.Add(pCombo);
		
			pCombo.Initialize(iCombo, vPos, iEnhanceCount);
		}
		string	strPlayComboSound = "Combo{0:00}";

		if (iCombo < 0) {
			return;
		}
		else if (iCombo > 11) {
			GameManager.Instance.m_pSoundManager.Play(string.Format(strPlayComboSound, 11));
		}
		else {
			GameManager.Instance.m_pSoundManager.Play(string.Format(strPlayComboSound, iCombo));
		}
	}

	/// <summary>
	/// Dismisses each combo label in order, 0.15 s apart, marking the last one and adding one combo
	/// to the HUD per label. It then waits for m_bIsWaitCombo to clear, runs the HUD buff check,
	/// pauses 1 s, clears the labels and the per-turn core counts, and sets m_bComboDesplayEnd,
	/// which the turn coroutines poll.
	/// </summary>
	private IEnumerator DestroyCombo() {
		for (int i = 0; i < m_pComboList.Count; ++i) {
			bool bIslast = false;
			if (i == m_pComboList.Count - 1) {
				bIslast = true;
			}
			m_pComboList[i].SetDestroy(bIslast);
			GameManager.Instance.m_pSoundManager.Play("Ingame_ComboDestroy");
			m_pIngameManager.m_pHUDManager.AddCombo();
			float fDelay = 0.15f;
			
			yield return StartCoroutine(RUtil._WaitForSecound(fDelay));
		}
		if (InfoMyChar.m_bIsTutorialDungeon) {
			// Combo display is turned off once a tutorial turn has shown its combos.
			m_bIsCombo = false;
		}
		while (InfoMyChar.m_bIsWaitCombo) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		}
		m_pIngameManager.m_pHUDManager.CheckLastBuffCheck();
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pComboList.Clear();
		m_mapCoreComboData.Clear();
		m_bComboDesplayEnd = true;
	}

	/// <summary>
	/// 원래 버블 배치 불러오기
	/// 
	/// 세이브된 배치를 불러온다
	/// </summary>
	public void LoadBubbleSetting()
	{
		// Save layout: the board string holds one digit per cell for colour (through
		// Info.GetIntToBubble), followed by one digit per cell for enhance state; the stack,
		// disturb-count and before-colour strings hold one digit per slot.
		int i = 0;
		string strBubble;
		GameManager.Instance.m_pSaveManager.GetBubble(out strBubble);
		for (i = 0; i < Info.GetIngameBallCount(); ++i) {
			// Reset consumes the stack slot and clears flags; the image is then replaced by the
			// saved one, and the stack is restored from its own string below.
			m_pBubbles[i].Reset(m_mapBubbleStack[i].GetBubble());
			int iValue = int.Parse(strBubble.Substring(i, 1));
			m_pBubbles[i].m_pScript.SetImage(Info.GetIntToBubble(iValue));
			// Places the core at its cell with the drop flag off, the same as the collapse in
			// ClearBubble.
			m_pBubbles[i].m_pScript.DropBubble(GetIndexPos(i), false);
		}
		for (i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			// The enhance digits start right after the colour digits, at offset equal to the cell
			// count.
			int iValue = int.Parse(strBubble.Substring(Info.GetIngameBallCount() + i, 1));
			if (iValue == (int)EIngameBubbleState.Enhance_Core) {
				m_pBubbles[i].m_bIsEnhanced	= true;
				m_pBubbles[i].m_pScript.SetEnhance(true);
			}
			else {
				m_pBubbles[i].m_pScript.SetEnhance(false);
				m_pBubbles[i].m_bIsEnhanced	= false;
			}
		}

		string strBubbleStack;
		GameManager.Instance.m_pSaveManager.GetBubbleStack(out strBubbleStack);
		for (i = 0; i < strBubbleStack.Length-1; ++i) {
			int iValue = int.Parse(strBubbleStack.Substring(i, 1));
			m_mapBubbleStack[i].m_bIsEmpty = false;
			// Stack digits are cast straight to EBubble, unlike board digits, which go through
			// Info.GetIntToBubble.
			m_mapBubbleStack[i].m_eBubble  = (EBubble)iValue;
			m_mapBubbleStack[i].SetSprite();
		}

		string strBubbleDisturbCount;
		GameManager.Instance.m_pSaveManager.GetBubbleDisturbCount(out strBubbleDisturbCount);
		string strBubbleBefore;
		GameManager.Instance.m_pSaveManager.GetBubbleBefore(out strBubbleBefore);
		// The disturb-count and before-colour strings are read in parallel, so digit i of each
		// belongs to cell i.
		for (i = 0; i < strBubbleDisturbCount.Length-1; ++i) {
			int iValue1 = int.Parse(strBubbleDisturbCount.Substring(i, 1));
			int iValue2 = int.Parse(strBubbleBefore.Substring(i, 1));
			m_pBubbles[i].SetDisturbCore(Info.GetIntToBubble(iValue2), iValue1);
		}
	}
	/// <summary>
	/// Writes the four strings LoadBubbleSetting reads, one character per value. Every value must
	/// stay a single digit: a disturb count of 10 would write two characters and shift every later
	/// field on load.
	/// </summary>
	public void SaveBubbleSetting() {
		string strBoard    = string.Empty;
		string strStack    = string.Empty;
		string strDisCount = string.Empty;
		string strBefore   = string.Empty;
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			strBoard    += Info.GetBubbleToInt(m_pBubbles[i].m_pScript.m_eBubbleImage).ToString();
			strStack    += Info.GetBubbleToInt(m_mapBubbleStack[i].m_eBubble).ToString();
			strDisCount += m_pBubbles[i].m_iDisturbCount.ToString();
			strBefore   += Info.GetBubbleToInt(m_pBubbles[i].m_eBubble_Before).ToString();
		}
		// The enhance digits are appended after all colour digits, giving a board string twice the
		// cell count in length.
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			// enum EIngameBubbleState
			if (m_pBubbles[i].m_bIsEnhanced)	strBoard += ((int)EIngameBubbleState.Enhance_Core).ToString();
			else							strBoard += ((int)EIngameBubbleState.Normal_Core).ToString();
		}

		GameManager.Instance.m_pSaveManager.SetBubble(strBoard);
		GameManager.Instance.m_pSaveManager.SetBubbleStack(strStack);
		GameManager.Instance.m_pSaveManager.SetBubbleDisturbCount(strDisCount);
		GameManager.Instance.m_pSaveManager.SetBubbleBefore(strBefore);
	}

	/// <summary>
	/// 하나라도 드랍하면 true
	/// </summary>
	/// <returns></returns>
	private bool CheckCreate(bool bDrop = true) {
		// Fills every cell whose image is eBubble_None and returns true if any cell was filled by
		// the column path; bDrop is passed to DropBubble for each filled cell.
		Debug.Log("CheckCreate");
		bool bDropped = false;
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			if (m_pBubbles[i].m_pScript.m_eBubbleImage == EBubble.eBubble_None) {
				// In forced tutorial stage 2 an empty cell gets a colour fixed by its index in
				// place, without using the stack.
				if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 2 && InfoMyChar.m_bIsForcedDrop) {
					m_pBubbles[i].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5-i);
					m_pBubbles[i].m_pScript.bSelected = true;
					m_pBubbles[i].m_pScript.m_iSelect = 0;
					m_pBubbles[i].m_pScript.Reset();
					m_pBubbles[i].m_bDestroy = false;
					m_pBubbles[i].m_iDestroyCount = 0;
					// The forced sequence ends once the tutorial drop count passes 2.
					if (InfoMyChar.m_iDropCount > 2) {
						InfoMyChar.m_bIsForcedDrop = false;
					}
				}
				else {
					// Outside the forced tutorial, the cell is only marked here and filled per
					// column below.
					m_bEmptyBubble[i] = true;
				}
			}
		}
		// 튜토이기 2렙 전용이다.
		if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 2 && InfoMyChar.m_bIsForcedDrop) {
		}
		else {
			// Counting the empties of each column is enough because ClearBubble has already sunk
			// the survivors, so the empties are the top rows 0..count-1.
			for (int i = 0; i < 6; ++i) {
				int iBlankCount = 0;
				for (int j = 0; j < Info.GetIngameBallCount()/6; ++j) {
					if (m_bEmptyBubble[j * 6 + i]) {
						m_bEmptyBubble[j * 6 + i] = false;
						++iBlankCount;
					}
				}
				if (iBlankCount != 0) {
					int iEnhanceProbability = Info.GetOperatorEnhanceCorePer();
					for (int j = 0; j < iBlankCount; ++j) {
						// Stack rows are read from the bottom so their order is kept: with 4 rows
						// and 2 blanks the row is 4 - 1 - 1 + j, so stack rows 2 and 3 feed board
						// rows 0 and 1.
						EBubble eBubble = m_mapBubbleStack[(Info.GetIngameBallCount() / 6 - 1 - (iBlankCount - 1) + j) * 6 + i].GetBubble();
						bool isDisturb = false;
						if(m_pIngameManager.GetDungeonHasConditionType((int)ECheckCondition.Ingame_Disturb))
						{
							_TColonyCondition pCondition = m_pIngameManager.GetDungeonConditionByType((int)ECheckCondition.Ingame_Disturb);
							int iProb = UnityEngine.Random.Range(0, 100);
							if (iProb < pCondition.m_iConditionValue[0]) {
								iProb = UnityEngine.Random.Range(pCondition.m_iConditionValue[1], pCondition.m_iConditionValue[2] + 1);
								// The original colour is stored before Reset turns the cell into a
								// disturb core.
								m_pBubbles[j * 6 + i].SetDisturbCore(eBubble, iProb);
								eBubble		= EBubble.eBubble_Disturb;
								isDisturb	= true;
							}
						}
						m_pBubbles[j * 6 + i].Reset(eBubble);

						if (iEnhanceProbability > 0 && !isDisturb && eBubble != EBubble.eBubble_Heal) {
							// 제드코어 생성
							int iEnhance = UnityEngine.Random.Range(0, 100) + 1;
							if(iEnhanceProbability >= iEnhance) {
								m_pBubbles[j * 6 + i].m_bIsEnhanced = true;
								m_pBubbles[j * 6 + i].m_pScript.SetEnhance(true);
							}
						}
						m_pBubbles[j * 6 + i].m_pScript.DropBubble(GetIndexPos(j * 6 + i), bDrop);
						bDropped = true;
					}
				}
			}
			// Refills the stack slots just consumed, sinking the remaining colours first.
			RefillBubbleStack();
		}

		return bDropped;
	}

	/// <summary>
	/// Clears cells flagged for destruction, then applies gravity per column from the bottom row
	/// up: an empty cell swaps with the nearest filled cell above it, and the moved core is placed
	/// at its new cell. Example column rows 0..3 = [A, empty, B, empty] becomes [empty, empty, A,
	/// B]. Finally it clears m_iSelect2, which the Pokopang path uses to mark used cores.
	/// </summary>
	private void ClearBubble() {
		int i = 0;

		for (i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			if (m_pBubbles[i].m_bDestroy)
				m_pBubbles[i].Clear();
		}

		for (int x = 0; x < 6; ++x) {
			for (int y = 3; y >= 0; --y) {
				i = y * 6 + x;
				if (m_pBubbles[i].m_pScript.m_eBubbleImage == EBubble.eBubble_None) {
					// j starts at y itself; that cell is empty, so the search effectively begins
					// one row up.
					for (int j = y; j >= 0; --j) {
						if (m_pBubbles[j * 6 + x].m_pScript.m_eBubbleImage != EBubble.eBubble_None) {
							BubbleStruct pTemp		= m_pBubbles[j*6 + x];
							m_pBubbles[j*6 + x]	= m_pBubbles[i];
							m_pBubbles[i]			= pTemp;

							m_pBubbles[i].m_pScript.DropBubble(GetIndexPos(i), false);

							// Both swapped scripts get their new slot index so later index-based
							// calls reach the right object.
							m_pBubbles[i].m_pScript.SetIndex(i);
							m_pBubbles[j*6 + x].m_pScript.SetIndex(j*6 + x);
							break;
						}
					}
				}
			}
		}
		for (i = 0; i < Info.GetIngameBallCount(); ++i) {
			m_pBubbles[i].m_pScript.m_iSelect2 = 0;
		}
	}

	/// <summary>
	/// 마우스가 위치하고 있는 버블 인덱스 반환
	/// </summary>
	/// <returns></returns>
	/// 
	#region Input Acquire
	private int GetBubbleIndexOnMouse() {
		// Initializes lazily because input can arrive before SceneInitialize.
		if (!m_bInitialize) {
			Initialize();
		}
		m_vScreenMousePos = Ingame_Manager.GetScreenMousePos() - m_vPosModify;
		return GetPosition(m_vScreenMousePos);
	}

	/// <summary>
	/// X is the first column whose right boundary lies past vPos.x and Y the first row whose lower
	/// boundary lies above vPos.y, each stopping at the last column (5) or row (3), so positions
	/// off the board clamp to an edge cell. With 100-unit cells, (170, -120) gives X 2, Y 1 and
	/// index 8.
	/// </summary>
	private int GetPosition(Vector3 vPos) {
		int X = 0;
		for (X = 0; X < 5; ++X) {
			if (m_fPosX[X] > vPos.x) {
				break;
			}
		}
		int Y = 0;
		for (Y = 0; Y < 3; ++Y) {
			if (m_fPosY[Y] < vPos.y) {
				break;
			}
		}

		return Y * 6 + X;
	}

	/// <summary>
	/// Input is refused while a popup is open, the screen manager forbids input, a bubble check or
	/// reset runs, or the turn's time is over.
	/// </summary>
	public bool IsCanMouseInput() {
		if (!m_bInitialize) {
			Initialize();
		}
		if (m_pIngameManager.m_pPopupManager != null && m_pIngameManager.m_pPopupManager.IsPopupOpen()) {
			return false;
		}
		if (m_pIngameManager.m_pScreenManager != null && !m_pIngameManager.m_pScreenManager.IsCanInput()) {
			return false;
		}
		if (m_bBubbleCheck == true) {
			return false;
		}
		if (m_bReseting) {
			return false;
		}
		if (m_bTimeOver) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reports whether a countdown or skill mode currently holds the board.
	/// </summary>
	public bool IsCheckTime() {
		bool bTemp = true;
		return (m_bTimeCheck == bTemp);
	}

	public bool IsTimeOver() {
		return m_bTimeOver;
	}
	#endregion

	/// <summary>
	/// Update
	/// </summary>
	void Update() {
		// Setting the public flag, for instance from the inspector, starts a 10-second swap mode
		// once and clears the flag.
		if (bUseChangeTheWorld) {
			bUseChangeTheWorld = false;
			ChangeTheWorld(10.0f);
		}
	}

	/// <summary>
	/// Starts the swap skill mode with its own duration; CheckTimeLimit reads m_fCTWtime because
	/// m_bIsCTW is set first, and m_bTimeCheck blocks line drawing meanwhile.
	/// </summary>
	public void ChangeTheWorld(float fAddTime) {
		m_bIsCTW = true;
		m_fCTWtime = fAddTime;
		m_bTimeCheck = true;
		StartCoroutine(CheckTimeLimit(0.0f));
	}

	/// <summary>
	/// Swaps colour, enhance state, before colour and disturb count of two cells; all values are
	/// read before any write. The final deselect uses m_iCTW_Core, which OnChildPress fills with
	/// the same two indexes before calling.
	/// </summary>
	public void ChangeCoreAB(int iCoreA, int iCoreB) {
		GameManager.Instance.m_pSoundManager.Play("Effect_Change_Color");
		EBubble	eBubbleColorA		= m_pBubbles[iCoreA].m_pScript.m_eBubbleImage;
		EBubble	eBubbleColorB		= m_pBubbles[iCoreB].m_pScript.m_eBubbleImage;
		EBubble	eBubbleBeforeA		= m_pBubbles[iCoreA].m_eBubble_Before;
		EBubble	eBubbleBeforeB		= m_pBubbles[iCoreB].m_eBubble_Before;
		int		iDisturbCountA		= m_pBubbles[iCoreA].m_iDisturbCount;
		int		iDisturbCountB		= m_pBubbles[iCoreB].m_iDisturbCount;
		bool	bIsEnhanceA			= m_pBubbles[iCoreA].m_bIsEnhanced;
		bool	bIsEnhanceB			= m_pBubbles[iCoreB].m_bIsEnhanced;

		m_pBubbles[iCoreA].m_bIsEnhanced = bIsEnhanceB;
		m_pBubbles[iCoreA].m_pScript.SetIsEnhance(bIsEnhanceB);
		m_pBubbles[iCoreB].m_bIsEnhanced = bIsEnhanceA;
		m_pBubbles[iCoreB].m_pScript.SetIsEnhance(bIsEnhanceA);

		m_pBubbles[iCoreA].m_pScript.ChangeColor(eBubbleColorB, true);
		m_pBubbles[iCoreB].m_pScript.ChangeColor(eBubbleColorA, true);
		m_pBubbles[iCoreA].m_eBubble_Before = eBubbleBeforeB;
		m_pBubbles[iCoreB].m_eBubble_Before = eBubbleBeforeA;
		m_pBubbles[iCoreA].m_iDisturbCount = iDisturbCountB;
		m_pBubbles[iCoreB].m_iDisturbCount = iDisturbCountA;

		m_pBubbles[m_iCTW_Core[0]].m_pScript.SetSelect(0, 0);
		m_pBubbles[m_iCTW_Core[1]].m_pScript.SetSelect(0, 0);
	}

	/// <summary>
	/// Enters recolour mode: each release then changes a core, or a whole column or row for line
	/// types, to eBubble until iCount taps are used. _UseDropPointSkill ends the mode.
	/// </summary>
	public void UseDropPointSkill(EBubble eBubble, int iCount, int iType = -1)
	{
		m_bTimeCheck = true;
		m_bIsDROP_POINT = true;
		m_iDROP_POINT_Count = iCount;
		m_eDROP_POINT_Bubble = eBubble;
		m_iDROP_POINT_ChangeType = iType;
		StartCoroutine(_UseDropPointSkill());
	}

	/// <summary>
	/// Recolouring drops enhance and any disturb count, so a disturb core recoloured here is no
	/// longer reverted by ReadyToNextTurn.
	/// </summary>
	public void ChangeCore(int iCoreIndex, EBubble eBubble) {
		GameManager.Instance.m_pSoundManager.Play("Effect_Change_Color");
		m_pBubbles[iCoreIndex].m_bIsEnhanced = false;
		m_pBubbles[iCoreIndex].m_pScript.SetIsEnhance(false);
		m_pBubbles[iCoreIndex].m_pScript.ChangeColor(eBubble, true);
		m_pBubbles[iCoreIndex].m_iDisturbCount = 0;
		m_pBubbles[iCoreIndex].m_pScript.SetSelect(0, 0);
	}

	/// <summary>
	/// With ELineType.Right it walks the tapped cell's column from row 0 in steps of 6; with any
	/// other type it walks the tapped cell's row. It counts cells not showing eBubble and, with
	/// bChange, recolours them; for index 14 the column is 2, 8, 14, 20 and the row 12..17.
	/// </summary>
	public int CheckDiffCoreLine(EBubble eBubble, int iCoreIndex, int iType, bool bChange = false) {
		int iNext = 0;
		int x = iCoreIndex % 6;
		int y = iCoreIndex / 6;
		int iDiffCount = 0;
		if (iType == (int)ELineType.Right) {
			iNext = x;
		} else {
			iNext = y * 6;
		}
		bool bLoop = true;
		while (true) {
			if (m_pBubbles[iNext].m_pScript.GetImage() != eBubble)
			{
				++iDiffCount;
				if (bChange) {
					ChangeCore(iNext, eBubble);
				}
			}
			if (iType == (int)ELineType.Right) {
				iNext += 6;
				if (iNext >= Info.GetIngameBallCount()) {
					bLoop = false;
				}
			} else {
				++iNext;
				if (iNext / 6 != y) {
					bLoop = false;
				}
			}
			if (!bLoop) break;
		}
		return iDiffCount;
	}

	/// <summary>
	/// Polls every frame until the taps are used up or the whole board already shows the target
	/// colour, then waits for colour animations under the shadow, leaves the mode and resumes fast
	/// play.
	/// </summary>
	private IEnumerator _UseDropPointSkill() {
		m_pIngameManager.m_pHUDManager.m_pParty.ResetPower();
		m_pIngameManager.m_pScreenManager.StopFastPlay();
		bool bBreakFlag = false;
		while (m_iDROP_POINT_Count > 0 && !bBreakFlag) {
			yield return new WaitForEndOfFrame();
			int iDiffCount = 0;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
				if (m_pBubbles[i].m_pScript.GetImage() != m_eDROP_POINT_Bubble) {
					++ iDiffCount;
				}
			}
			if (iDiffCount == 0) {
				bBreakFlag = true;
			}
		}
		m_bPress = false;
		if (IsChangingBubbleColor()) {
			MakeShadow();
			while (IsChangingBubbleColor()) {
				yield return new WaitForEndOfFrame();
			}
			HideShadow();
		}
		m_bIsDROP_POINT = false;
		m_bTimeCheck = false;
		m_pIngameManager.m_pScreenManager.PlayFastPlay();
	}

	/// <summary>
	/// Handles presses in three modes. In swap mode, a release picks the first core and a second
	/// release swaps with it, or cancels when the same core is picked again. In recolour mode a
	/// release recolours. Otherwise a press that passes the board-type check starts CheckLine, and
	/// a release clears m_bPress, which ends CheckLine.
	/// </summary>
	public override void	OnChildPress(string ObjectName, bool bPressed) {
		if (!m_bInitialize) {
			return;
		}
		if (!IsCanMouseInput()) {
			return;
		}
		if (m_bIsCTW && !bPressed) {
			if (m_iCTW_Core[0] == -1) {
				int iSelect = GetBubbleIndexOnMouse();
				// Cores still playing a colour change cannot be picked.
				if (!m_pBubbles[iSelect].m_pScript.m_bChanging) {
					GameManager.Instance.m_pSoundManager.Play(string.Format("Effect_Core_Connect{0:00}", 1));
					m_iCTW_Core[0] = iSelect;
					m_pBubbles[m_iCTW_Core[0]].m_pScript.SetSelect(1, 0);
				}
			} else {
				int iSelect = GetBubbleIndexOnMouse();
				if (!m_pBubbles[iSelect].m_pScript.m_bChanging) {
					m_iCTW_Core[1] = iSelect;
					if (m_iCTW_Core[0] != m_iCTW_Core[1]) {
						m_pBubbles[m_iCTW_Core[1]].m_pScript.SetSelect(1, 0);
						ChangeCoreAB(m_iCTW_Core[0], m_iCTW_Core[1]);
					}
					else {
						m_pBubbles[m_iCTW_Core[0]].m_pScript.SetSelect(0, 0);
					}
				}
				// Both picks are cleared whether or not a swap happened.
				m_iCTW_Core[0] = -1;
				m_iCTW_Core[1] = -1;
			}
		} else if (m_bIsDROP_POINT && !bPressed) {
			int iSelect = GetBubbleIndexOnMouse();
			switch (m_iDROP_POINT_ChangeType) {
			case (int)ELineType.Right:
			case (int)ELineType.Down:
				// 바꿀 수 있는 개수가 있으면
				if (CheckDiffCoreLine(m_eDROP_POINT_Bubble, iSelect, m_iDROP_POINT_ChangeType) != 0 && m_iDROP_POINT_Count > 0) {
					CheckDiffCoreLine(m_eDROP_POINT_Bubble, iSelect, m_iDROP_POINT_ChangeType, true);
					m_iDROP_POINT_Count = 0;
				} else {
					GameManager.Instance.m_pSoundManager.PlayButtonError();
				}
				break;
			default:
				// Single-core mode rejects cores already in the target colour or still changing.
				if (!m_pBubbles[iSelect].m_pScript.m_bChanging && m_pBubbles[iSelect].m_pScript.GetImage() !=  m_eDROP_POINT_Bubble) {
					if (m_iDROP_POINT_Count > 0) {
						ChangeCore(iSelect, m_eDROP_POINT_Bubble);
						m_iDROP_POINT_Count--;
					}
				} else {
					GameManager.Instance.m_pSoundManager.PlayButtonError();
				}
				break;
			}
		} else {
			if (m_bIsCTW || m_bIsDROP_POINT) {
			}
			else {
				m_bPress = bPressed;
				if (bPressed) {
					m_iSelectBubble = GetBubbleIndexOnMouse();
					bool bGoNext = false;
					// In Normal mode a line may start only on a core not already used by a line;
					// in Pokopang mode only where nothing in the column below is busy.
					if (m_iPuzzleType == (int)E_BubbleBoardType.Normal) {
						if (m_pBubbles[m_iSelectBubble].m_pScript.GetSelect() == 0) {
							bGoNext = true;
						}
					} else if (m_iPuzzleType == (int)E_BubbleBoardType.Pokopang) {
						if (!GetIsBottomBubbleDrop(m_iSelectBubble)) {
							bGoNext = true;
						}
					}
					if (bGoNext) { 
						StartCoroutine(CheckLine());
					}
					// The stack preview can be shown only before the turn's countdown starts.
					if (!m_bTimeCheck) {
						StartCoroutine(_CheckShowNextCore());
					}
				}
			}
		}
	}

	/// <summary>
	/// True for the eight surrounding cells: each axis may differ by at most 1. Cells 7 and 14 are
	/// diagonal neighbours, while 5 and 6 are not, because their columns are 5 and 0, so the row
	/// wrap is excluded.
	/// </summary>
	private bool IsNearPos(int iPos1, int iPos2) {
		int x = iPos1 % 6;
		int y = iPos1 / 6;
		int x2 = iPos2 % 6;
		int y2 = iPos2 / 6;

		if ((x - x2) * (x - x2) <= 1 && (y - y2) * (y - y2) <= 1) {
			if (iPos1 == iPos2) {
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plays the connect sound about every 1.2 s (12 waits of 0.1 s) while the press lasts,
	/// stopping early on release.
	/// </summary>
	private IEnumerator	LineCheckSoundPlay() {
		if (!m_bPlaySound) {
			m_bPlaySound = true;
			do {
				GameManager.Instance.m_pSoundManager.Play("Effect_Core_Connect");
				for (int i = 0; i < 12; ++i) {
					yield return	StartCoroutine(RUtil._WaitForSecound(0.1f));
					if (!m_bPress) {
						break;
					}
				}
			} while (m_bPress == true);
			m_bPlaySound = false;
		}
	}

	/// <summary>
	/// Replays a scripted tutorial path: consecutive points are mapped to cells, given increasing
	/// order under selection 1, and linked with line ID 0. It then starts resolution at once and
	/// hides and forgets the lines.
	/// </summary>
	public void SetTutorialLine(List<Vector2>	pLineList)
	{
		int	iSelect	= 0;
		for (int i = 1; i < pLineList.Count; ++i) {
			int From = GetPosition(	new Vector3(pLineList[i-1].x , pLineList[i-1].y, 0.0f));
			m_pBubbles[From].m_pScript.SetSelect(1, iSelect);
			++iSelect;
			int To = GetPosition(	new Vector3(pLineList[i].x, pLineList[i].y, 0.0f));
			m_pBubbles[To].m_pScript.SetSelect(1, iSelect);
			CreateLine(From, To, 0);
		}
		StartCoroutine(CheckFistTime());
		for (int i = 0; i < m_listBubbleLine.Count; ++i) {
			m_listBubbleLine[i].HideLine();
		}
		m_listBubbleLine.Clear();
	}

	/// <summary>
	/// Returns the highest existing line ID plus 1; an empty list gives 1.
	/// </summary>
	private	int		GetNextLineID() {
		int iResult	= 0;
		for (int i = 0; i < m_listBubbleLine.Count; ++i) {
			if (m_listBubbleLine[i].GetLineID() > iResult) {
				iResult	= m_listBubbleLine[i].GetLineID();
			}
		}
		iResult	+= 1;
		return	iResult;
	}

	/// <summary>
	/// Shows the stack preview after a 0.5 s hold on which no link has started the countdown, and
	/// hides it once the press ends or the countdown starts, closing the ship skill menu if it is
	/// open.
	/// </summary>
	private IEnumerator _CheckShowNextCore () {
		float	fDt	= 0.0f;
		float	fEt	= 0.5f;
		while (fDt < fEt && m_bPress && !m_bTimeCheck) {
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		if (m_bPress && !m_bTimeCheck) {
			StartCoroutine(_ShowNextCore(true));
			while (m_bPress && !m_bTimeCheck) {
				yield return new WaitForEndOfFrame();
			}
			if (m_pIngameManager.m_pHUDManager.GetIsShipSkillMenuOpen()) {
				m_pIngameManager.m_pHUDManager.ShowShipSkillMenu(false);
			}
			StartCoroutine(_ShowNextCore(false));
		}
	}

	/// <summary>
	/// Stops any running fade, then fades rows in order: showing starts with the bottom row, with
	/// row i beginning (3 - i) * 0.05 s after the start, and hiding starts with the top row. Each
	/// row fades over 0.08 s, and the whole effect is cut off at 0.5 s.
	/// </summary>
	private IEnumerator _ShowNextCore(bool bShow) {
		m_bNextCoreShowStopFlag	= true;
		while (m_bNextCoreShowAnimation) {
			yield return new WaitForEndOfFrame();
		}
		foreach (BubbleStack pBubbleStack in m_mapBubbleStack.Values) {
			if (bShow) {
				// Sprites start fully opposite to the target so the fade runs from a known alpha.
				pBubbleStack.m_pSprite.alpha = 0.0f;
			}
			else {
				pBubbleStack.m_pSprite.alpha = 1.0f;
			}
		}
		if (bShow) {
			m_pTransform_BallStack.gameObject.SetActive(true);
		}
		m_bNextCoreShowStopFlag	= false;
		m_bNextCoreShowAnimation = true;
		float	fDt		= 0.0f;
		float	fEt		= 0.5f;
		float	fGap	= 0.05f;
		float[]	fDt2	= {	0.0f, 0.0f, 0.0f, 0.0f	};
		float	fEt2	= 0.08f;
		while (fDt < fEt && !m_bNextCoreShowStopFlag) {
			if (bShow) {
				for (int i = Info.GetIngameBallCount()/6 - 1; i >= 0; --i) {
					bool	bStarted	= false;
					float	fAlpha		= fDt2[i]/fEt2;
					if (fAlpha > 1.0f) {
						fAlpha	= 1.0f;
					}
					// The 4 and the four-entry fDt2 array tie this fade to a board of four rows.
					if((4 - 1 - i) * fGap <= fDt) {
						for(int j = 0; j < 6; ++j) {
							m_mapBubbleStack[i*6 + j].m_pSprite.alpha = fAlpha;
						}
						bStarted	= true;
					}
					// The yield sits inside the row loop, so each row update takes one frame.
					yield return new WaitForEndOfFrame();
					fDt	+= Time.deltaTime;
					if (bStarted) {
						fDt2[i]	+= Time.deltaTime;
					}
				}
			}
			else {
				for (int i = 0; i < Info.GetIngameBallCount()/6; ++i) {
					bool	bStarted	= false;
					float	fAlpha		= 1.0f - fDt2[i]/fEt2;
					if (fAlpha < 0.0f) {
						fAlpha	= 0.0f;
					}
					if(i * fGap <= fDt) {
						for(int j = 0; j < 6; ++j) {
							m_mapBubbleStack[i*6 + j].m_pSprite.alpha = fAlpha;
						}
						bStarted = true;
					}
					yield return new WaitForEndOfFrame();
					fDt	+= Time.deltaTime;
					if (bStarted) {
						fDt2[i]	+= Time.deltaTime;
					}
				}
			}
		}
		// Final alphas are applied only if no newer fade took over; a hide also disables the stack
		// object.
		if (!m_bNextCoreShowStopFlag) {
			foreach (BubbleStack pBubbleStack in m_mapBubbleStack.Values) {
				if (bShow) {
					pBubbleStack.m_pSprite.alpha = 1.0f;
				} else {
					pBubbleStack.m_pSprite.alpha = 0.0f;
				}
			}
			if (!bShow) {
				m_pTransform_BallStack.gameObject.SetActive(false);
			}
		}
		m_bNextCoreShowAnimation = false;
	}

	/// <summary>
	/// Follows the drag every 0.02 s and extends the line to a neighbouring core of the same colour
	/// that no line uses yet; jokers match any colour. Each link draws a line, gives the previous
	/// head the current line ID and its order in the line, and moves the head. The first link of
	/// the turn starts the countdown; Pokopang boards resolve the line right after release.
	/// </summary>
	private IEnumerator CheckLine()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}

		// Jokers passed while the line is still joker-coloured, waiting to take the first real
		// colour.
		List<int>	pListJokerStack	= new List<int>();
		
		GameManager.Instance.m_pSoundManager.Play(string.Format("Effect_Core_Connect{0:00}", m_iLineNum));
		m_pBubbles[m_iSelectBubble].m_pScript.ScaleAnimation(true);
		++m_iSelectCount;
		EBubble	eLineColor	= m_pBubbles[m_iSelectBubble].m_pScript.m_eBubbleImage;
		bool	bAddLine	= false;
		int		iLineCount	= 0;
		int		iComboGroupIndex = 0;
		int		iNow		= -1;
		// Ends on release, time over or blocked input.
		while(IsCanMouseInput() && m_bPress && !m_bTimeOver)
		{ 
			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
			iNow = GetBubbleIndexOnMouse();
			// Staying on the head cell or jumping to a non-neighbour adds nothing.
			if(m_iSelectBubble != iNow && IsNearPos(m_iSelectBubble, iNow))
			{
				// 조커가 있으면.
				if (eLineColor != EBubble.eBubble_Joker && m_pBubbles[iNow].m_pScript.m_eBubbleImage != EBubble.eBubble_Joker) {
					// 색이 다르면 나오기
					if (eLineColor != m_pBubbles[iNow].m_pScript.m_eBubbleImage)	continue;
				}
				// A core already in a line cannot join another.
				if (m_pBubbles[iNow].m_pScript.GetSelect() > 0)	continue;
				
				// 포코팡 전용
				if (m_iPuzzleType == (int)E_BubbleBoardType.Pokopang) {
					if (GetIsBottomBubbleDrop(iNow)) continue;
				}

				m_pBubbles[m_iSelectBubble].m_pScript.ScaleAnimation(false);
				m_pBubbles[iNow].m_pScript.ScaleAnimation(true);
				CreateLine(m_iSelectBubble, iNow, m_iSelectCount);
				++ iLineCount;

				// The old head gets the current order index, and the new head the next one after
				// the increment.
				m_pBubbles[m_iSelectBubble].m_pScript.SetSelect(m_iSelectCount, iComboGroupIndex);
				++ iComboGroupIndex;

				if (eLineColor == EBubble.eBubble_Joker && m_pBubbles[m_iSelectBubble].m_pScript.m_eBubbleImage == EBubble.eBubble_Joker) {
					pListJokerStack.Add(m_iSelectBubble);
				}
				// The first real colour becomes the line colour and is painted onto every stacked
				// joker.
				if (eLineColor == EBubble.eBubble_Joker && m_pBubbles[iNow].m_pScript.m_eBubbleImage != EBubble.eBubble_Joker)
				{
					eLineColor	= m_pBubbles[iNow].m_pScript.m_eBubbleImage;
					for (int i = 0; i < pListJokerStack.Count; ++i) {
						m_pBubbles[pListJokerStack[i]].m_pScript.SetImage(eLineColor);
					}
					pListJokerStack.Clear();
				}
				// A joker entered by a coloured line takes that colour.
				if (eLineColor != EBubble.eBubble_Joker && m_pBubbles[iNow].m_pScript.m_eBubbleImage == EBubble.eBubble_Joker) {
					m_pBubbles[iNow].m_pScript.SetImage (eLineColor);
				}
				
				m_iSelectBubble = iNow;
				m_pBubbles[m_iSelectBubble].m_pScript.SetSelect(m_iSelectCount, iComboGroupIndex);

				// Three links mean four or more cores, the size _CheckBubbleToCombo turns into a
				// strong core.
				if (iLineCount >= 3) {
					for (int i = 0; i < Info.GetIngameBallCount(); ++i)
					{
						if (m_pBubbles[i].m_pScript.m_iSelect == m_iSelectCount) {
							m_pBubbles[i].m_pScript.SetStrongDropImage();
						}
					}
				}

				// Only the first link of a turn starts the countdown; the flag set below blocks
				// later ones.
				if (!m_bTimeCheck) {
					if (m_pIngameManager.m_pHUDManager.GetIsShipSkillMenuOpen()) {
						m_pIngameManager.m_pHUDManager.ShowShipSkillMenu(false);
					}
					StartCoroutine(CheckTimeLimit(0.0f));
				}
				m_bTimeCheck = true;
				bAddLine	= true;
			}
		}
		if (iLineCount >= 3) {
			for (int i = 0; i < m_listBubbleLine.Count; ++ i) {
				if (m_listBubbleLine[i].GetLineID() == m_iSelectCount) {
					m_listBubbleLine[i].SetLineStrong();
				}
			}
		}
		if (iNow != -1) {
			m_pBubbles[iNow].m_pScript.ScaleAnimation(false);
		}
		m_pBubbles[m_iSelectBubble].m_pScript.ScaleAnimation(false);
		for (int i = 0; i < Info.GetIngameBallCount(); ++ i)
		{
			m_pBubbles[i].m_pScript.ScaleAnimation(false);
			if(m_pBubbles[i].m_pScript.m_iSelect == m_iSelectCount)
			{
				// Marks this finished line's cores as used; GetIsBottomBubbleDrop then treats
				// their columns as busy.
				m_pBubbles[i].m_pScript.m_iSelect2 = 1;
			}
		}

		// A press without any link gives its line ID back so the next press reuses it.
		if (!bAddLine) {
			--m_iSelectCount;
		} else {
			++ m_iLineNum;
			if (m_iLineNum > 9) {
				m_iLineNum = 9;
			}
		}
		if (bAddLine && m_iPuzzleType == (int)E_BubbleBoardType.Pokopang) {
			StartCoroutine(CheckPokopang());
		}
	}


	/// <summary>
	/// 지정시간 체크하고 생성
	/// </summary>
	/// <returns></returns>
	private IEnumerator CheckTimeLimit(float fMinusTime) {
		// Runs the turn countdown: its length is the HUD drop time, or m_fCTWtime in swap mode,
		// minus fMinusTime (OffDarkBubble passes 1). On expiry it ends the press and sets
		// m_bTimeOver, then resolves the turn according to mode and board type.
		m_pIngameManager.m_pHUDManager.m_pParty.ResetPower();
		if (!m_bIsCTW) {
			// The game is saved before any move of an ordinary turn is resolved.
			m_pIngameManager.Ingame_Save(true);
		}
		float	fTimeScale	= 0.0f;
		if(!m_bIsCTW) {
			fTimeScale	= m_pIngameManager.m_pHUDManager.GetDropCheckTime();
		} else {
			fTimeScale = m_fCTWtime;
		}
		m_pTime.gameObject.SetActive(true);

		float	fTime		= fTimeScale - fMinusTime;
		GameManager.Instance.m_pSoundManager.Play("Effect_Count");
		m_pIngameManager.m_pScreenManager.StopFastPlay();
		
		Ingame_CTW_Timmer pIngame_CTW_Timmer	= null;
		GameObject pObj = null;
		// Swap mode shows its own timer widget under the shadow and waits until the widget is
		// visible before counting.
		if (m_bIsCTW) {
			MakeShadow();
			pObj	= Instantiate(m_pGameObject_CTW_Timmer) as GameObject;
			pObj.transform.parent = transform;
			pObj.transform.localScale = Vector3.one;
			pObj.transform.localPosition = Vector3.zero;
			pIngame_CTW_Timmer = pObj.GetComponent<Ingame_CTW_Timmer>();
			pIngame_CTW_Timmer.SetTime(fTime);
			while (!pIngame_CTW_Timmer.GetIsShow()) {
				yield return new WaitForEndOfFrame();
			}
			HideShadow();
		}
		float fDt = 0.0f;
		while (fDt < fTime)
		{
			if (!m_bIsCTW) {
				// The bar shrinks linearly; with a 5 s limit, after 2 s its scale is 0.6.
				m_pTime.localScale = new Vector3((1.0f - fDt / fTime), 1.0f, 1.0f);
			} else {
				if (pIngame_CTW_Timmer != null) {
					pIngame_CTW_Timmer.SetTime(fTime - fDt);
				}
			}
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		m_bPress = false;
		GameManager.Instance.m_pSoundManager.Stop("Effect_Count");
		if (!m_bIsCTW) {
			m_pTime.gameObject.SetActive(false);	
		}
		m_bTimeOver = true;
		if (m_bIsCTW) {
			if (m_iCTW_Core[0] != -1) {
				m_pBubbles[m_iCTW_Core[0]].m_pScript.SetSelect(0, 0);
			}
			// Swap mode waits for colour-change animations to finish before ending.
			while (IsChangingBubbleColor()) {
				yield return new WaitForEndOfFrame();
			}
			m_fCTWtime = 0.0f;
		}
		m_pIngameManager.m_pScreenManager.PlayFastPlay();
		// Normal boards resolve all lines through CheckFistTime, which ends the turn through
		// CheckAfter; the lines are hidden 0.1 s later.
		if (!m_bIsCTW && m_iPuzzleType == (int)E_BubbleBoardType.Normal) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
			StartCoroutine(CheckFistTime());
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			for (int i = 0; i < m_listBubbleLine.Count; ++i) {
				m_listBubbleLine[i].HideLine();
			}
		} else if (!m_bIsCTW && m_iPuzzleType == (int)E_BubbleBoardType.Pokopang) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

			bool bDestroyCheck = true;
			while (bDestroyCheck) {
				yield return new WaitForEndOfFrame();
				bool bLoopCheck = false;
				for (int i = 0; i < Info.GetIngameBallCount(); ++i)
				{
					if (m_pBubbles[i].m_pScript.IsDestroying()) {
						bLoopCheck = true;
						break;
					}
				}
				if (!bLoopCheck) {
					bDestroyCheck = false;
				}
			}
			m_bComboDesplayEnd = false;
			StartCoroutine(DestroyCombo());
			while (!m_bComboDesplayEnd) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
			}
			m_pIngameManager.EndPuzzleCheck();
			ReadyToNextTurn();
		}
		for (int i = 0; i < Info.GetIngameBallCount(); ++ i)
		{
			m_pBubbles[i].m_pScript.ScaleAnimation(false);
		}
		// Only swap mode creates the timer object; it is faded out, destroyed, and the turn is
		// reset.
		if (pObj != null) {
			if (pIngame_CTW_Timmer != null) {
				pIngame_CTW_Timmer.SetTime(0.0f);
				MakeShadow();
				while (pIngame_CTW_Timmer.GetIsShow()) {
					yield return new WaitForEndOfFrame();
				}
				HideShadow();
			}
			DestroyImmediate(pObj);
			ReadyToNextTurn();
		}
	}

	/// <summary>
	/// Checks the cell and every cell below it in the same column (index 8 checks 8, 14 and 20);
	/// any that is dropping, being destroyed or part of a finished line makes the column busy.
	/// </summary>
	private bool GetIsBottomBubbleDrop(int iIndex) {
		for (int i = 0; iIndex + i * 6 < Info.GetIngameBallCount(); ++i) {
			if (m_pBubbles[iIndex + i * 6].m_pScript.m_bPlayDropAnimate) {
				return true;
			}
			if (m_pBubbles[iIndex + i * 6].m_pScript.IsDestroying()) {
				return true;
			}
			if (m_pBubbles[iIndex + i * 6].m_pScript.m_iSelect2 != 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resolves a single Pokopang line at once: it raises the combo number, runs a combo pass for
	/// that ID, waits for destroy animations, then collapses and refills.
	/// </summary>
	private IEnumerator CheckPokopang() {
		m_iNowZD		= m_pIngameManager.m_pHUDManager.m_pIngame_Order.GetFuel();
		Debug.Log("//\t포코팡 콤보 처리");
		int iBubbleBeforeCount = 0;
		++m_iComboCount;
		CheckBubbleToCombo(m_iComboCount);
		while (m_bIsCheckBubbleToCombo) {
			yield return new WaitForEndOfFrame();
		}
		if (m_iBubbleCount > iBubbleBeforeCount) {
			iBubbleBeforeCount = m_iBubbleCount;
		}
		yield return new WaitForEndOfFrame();
		bool bDestroyCheck = true;
		while (bDestroyCheck) {
			yield return new WaitForEndOfFrame();
			bool bLoopCheck = false;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i)
			{
				if (m_pBubbles[i].m_pScript.IsDestroying()) {
					bLoopCheck = true;
					break;
				}
			}
			if (!bLoopCheck) {
				bDestroyCheck = false;
			}
		}
		ClearBubble();
		CheckCreate();
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator CheckFistTime() {
		m_iNowZD		= m_pIngameManager.m_pHUDManager.m_pIngame_Order.GetFuel();
		m_bIsFastPlayArea = true;
		Debug.Log("//\t콤보 처리");
		m_iComboCount = 0;
		m_fComboSpeed = m_fMaxComboSpeed;
		bool bLoop = true;
		int	iBubbleBeforeCount	= 0;
		while (bLoop) {
			++m_iComboCount;
			CheckBubbleToCombo(m_iComboCount);
			while(m_bIsCheckBubbleToCombo)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			bLoop = m_bResult;
			if (m_iBubbleCount > iBubbleBeforeCount)
			{
				iBubbleBeforeCount	= m_iBubbleCount;
			}
			// The pause between passes shrinks each pass down to the minimum.
			yield return StartCoroutine(RUtil._WaitForSecound(m_fComboSpeed));
			m_fComboSpeed -= m_fComboSpeedAdd;
			if (m_fComboSpeed < m_fMinComboSpeed) { 
				m_fComboSpeed = m_fMinComboSpeed;
			}
		}

		bool	bDestroyCheck = true;
		while (bDestroyCheck) {
			bool bLoopCheck = false;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i)
			{
				if (m_pBubbles[i].m_pScript.IsDestroying()) {
					bLoopCheck = true;
					break;
				}
			}
			if (!bLoopCheck) {
				bDestroyCheck = false;
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		// Also waits for the last removed core, which anchors the combo label.
		if (m_iLastDestroy >= 0) {
			while (m_pBubbles[m_iLastDestroy].m_pScript.IsDestroying()) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			m_iLastDestroy = -1;
		}
		StartCoroutine(CheckAfter());
	}

	/// <summary>
	/// The flag is set before the coroutine starts, so a caller polling right after this call
	/// already sees it true. Resetting m_bIsFirstConnect lets the next CreateLine play Drop_Connect
	/// again.
	/// </summary>
	private void CheckBubbleToCombo(int iComboNumber)
	{
		m_bIsCheckBubbleToCombo = true;
		m_bIsFirstConnect = false;
		GameManager.Instance.m_pSoundManager.Stop("Drop_Connect");
		StartCoroutine(_CheckBubbleToCombo(iComboNumber));
	}

	/// <summary>
	/// Collects the cores selected with iComboNumber in index order and removes them. Four or more,
	/// or at least the operator's threshold, gather on one pivot core and become a strong core;
	/// smaller groups are destroyed directly. Afterwards it updates fuel statistics, adds power and
	/// an optional all-attack, counts the group and plays the combo.
	/// </summary>
	private IEnumerator _CheckBubbleToCombo(int iComboNumber)
	{
		m_iBubbleCount = 0;
		int iBubbleEnhanceCount = 0;
		m_eBubbleColor = EBubble.eBubble_None;
		m_bResult = false;

		int iOperatorGetZDCount = Info.GetOperatorAquireZDCoreNum();

		for (int i = 0; i < m_listBubbleLine.Count; ++i)
		{
			// Hides the lines drawn for this combo number.
			if (m_listBubbleLine[i].GetLineID() == iComboNumber)	m_listBubbleLine[i].HideLine();
		}
		Dictionary<int, int> mapStrongDrop = new Dictionary<int, int>();

		int iStrongDropCount = 0;

		for (int i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			if (m_pBubbles[i].m_pScript.GetSelect() == iComboNumber)
			{
				// Keys run 0..n-1 in board index order, so the loops below can index the map like
				// a list.
				mapStrongDrop.Add(iStrongDropCount, i);
				++iStrongDropCount;
			}
		}

		m_iBubbleCount = mapStrongDrop.Count;

		// - 비교시점을 누르는것의 중앙으로
		BackBallScript	pBackBallScript	= null;
		// Each iteration overwrites the pivot, so for more than three cores it ends as the last
		// collected cell if that cell's order index equals half the count, and otherwise as the
		// first collected cell.
		for (int i = 0; i < mapStrongDrop.Count; ++i) {
			if (mapStrongDrop.Count > 3) {
				m_pBubbles[mapStrongDrop[i]].m_pScript.SetStrongDropImage();
				if (m_pBubbles[mapStrongDrop[i]].m_pScript.m_iComboGroupIndex == mapStrongDrop.Count / 2) {
					pBackBallScript	= m_pBubbles[mapStrongDrop[i]].m_pScript;
				}
				else {
					pBackBallScript	= m_pBubbles[mapStrongDrop[0]].m_pScript;
				}
			} else if (iOperatorGetZDCount > 0 && mapStrongDrop.Count >= iOperatorGetZDCount) {
				// 오퍼레이터가 제드를 생성한다면 원점에 던져주기 위해 아무거나 주축으로 한다.
				pBackBallScript	= m_pBubbles[mapStrongDrop[0]].m_pScript;
			}
		}

		// 삭제
		for (int i = 0; i < mapStrongDrop.Count; ++i)
		{
			// Enhanced cores raise the power bonus in AddPower.
			if (m_pBubbles[mapStrongDrop[i]].m_bIsEnhanced)
			{
				++iBubbleEnhanceCount;
			}
			// 색깔 정보 추출
			m_eBubbleColor = m_pBubbles[mapStrongDrop[i]].m_pScript.m_eBubbleImage;

			// index를 주축으로 이동
			if (mapStrongDrop.Count > 3 || (iOperatorGetZDCount > 0 && mapStrongDrop.Count >= iOperatorGetZDCount)) {
				// Cores other than the pivot fly to the pivot's cell; the pivot is destroyed after
				// the strong core appears.
				if (m_pBubbles[mapStrongDrop[i]].m_pScript.m_iComboGroupIndex != pBackBallScript.m_iComboGroupIndex) {
					m_pBubbles[mapStrongDrop[i]].m_pScript.StrongDropMove(pBackBallScript.m_iIndex);
				}
			}
			else {
				m_pBubbles[mapStrongDrop[i]].m_pScript.SetDestroy();
			}
			m_bResult = true;
			m_iLastDestroy = mapStrongDrop[i];
			// Clearing the image makes the cell empty for ClearBubble and CheckCreate.
			m_pBubbles[mapStrongDrop[i]].m_pScript.SetImage(EBubble.eBubble_None);

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		// Waits until no gathering core is still moving, then spawns the strong core at the pivot
		// with the group's colour and size and records the turn statistics.
		if (pBackBallScript != null) {
			// 연속 체크가 모두 끝날때까지 기다린다
			while (true) {
				int iDropMoveCount = 0;
				for (int i = 0; i < mapStrongDrop.Count; ++i) {
					if (m_pBubbles[mapStrongDrop[i]].m_pScript.m_bIsStrongDropMove) {
						++iDropMoveCount;
						break;
					}
				}
				if (iDropMoveCount == 0) {
					break;
				}
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}

			// 코어 생성
			if (!m_bInitialize) {
				Initialize();
			}
			GameObject pStrongCore = Instantiate(m_pPrefabStrongCore) as GameObject;
			pStrongCore.transform.parent = m_pBubbleParent;
			pStrongCore.transform.localScale = Vector3.one;
			StrongBallScript pStrongBallScript = pStrongCore.GetComponent<StrongBallScript>();
			pStrongBallScript.SetStrongCore(pBackBallScript.m_eBubbleImage, pBackBallScript.transform.localPosition, mapStrongDrop.Count);
			pBackBallScript.SetDestroy();
			m_iZD_NumThisTurn	+= mapStrongDrop.Count;
			if (m_iZD_Longest < mapStrongDrop.Count) {
				m_iZD_Longest	= mapStrongDrop.Count;
			}
			++m_iZD_Combos;
			m_iNowZD	+= mapStrongDrop.Count;
		}
		// The fuel ratio is updated after every pass, whether or not a strong core was made.
		m_fZD_Per	= (float)m_iNowZD/(float)m_pIngameManager.m_pHUDManager.m_pIngame_Order.m_iMaxFuel;
		m_bZD_Max	= m_pIngameManager.m_pHUDManager.m_pIngame_Order.IsMaxFuel(m_iNowZD);
		if (m_bZD_Max) {
			_TLeaderSkill_ZDUse.m_bIsUsable	= true;
		}
		
		if (m_bResult == true)
		{
			// && binds tighter than ||, so the Bubble buff alone triggers the all-attack; without
			// it the group needs five or more cores of an ordinary colour.
			if (m_iBubbleCount > 4 && m_eBubbleColor != EBubble.eBubble_None && m_eBubbleColor != EBubble.eBubble_Heal && m_eBubbleColor != EBubble.eBubble_Disturb ||
				m_pIngameManager.m_pHUDManager.m_listPlayerBuff[(int)EPlayerBuff.Bubble]) {
				m_pIngameManager.m_pHUDManager.AddAllAttack(m_eBubbleColor);
			}
			AddPower(m_iBubbleCount, m_eBubbleColor, iBubbleEnhanceCount);

			// The label sits on the last removed core, at z -2 in front of the cores at -1.
			Vector3 vComboPos = m_pBubbles[m_iLastDestroy].m_pScript.transform.localPosition;
			vComboPos.z = -2.0f;

			AddCoreComboCount(m_eBubbleColor, m_iBubbleCount);	// 이번 턴에 어떤 버블이 몇개 중첩됬는지 카운트한다.

			PlayCombo(iComboNumber, vComboPos, iBubbleEnhanceCount);
		}
		

		m_bIsCheckBubbleToCombo = false;
	}

	/// <summary>
	/// Line prefab, loaded on first use by CreateLine.
	/// </summary>
	GameObject m_pPrefebLink;
	/// <summary>
	/// Current combo number during resolution; GetComboCount exposes it.
	/// </summary>
	int m_iComboCount;
	/// <summary>
	/// Set by DestroyCombo when the labels are gone; turn coroutines poll it.
	/// </summary>
	bool m_bComboDesplayEnd;
	/// <summary>
	/// True from ResetBubble until _BubbleResetCheck finishes; blocks input.
	/// </summary>
	bool m_bReseting;
	/// <summary>
	/// Draws a line between two cells in the first cell's colour and tags it with iLineID so
	/// HideLine and SetLineStrong can find it later. Drop_Connect plays only for the first line
	/// after CheckBubbleToCombo resets m_bIsFirstConnect.
	/// </summary>
	private void CreateLine(int iIndex, int iIndex2, int iLineID) {
		if (m_pPrefebLink == null) {
			m_pPrefebLink = Resources.Load("Prefeb/Game/BubbleLink") as GameObject;
		}
		GameObject pObject = Instantiate(m_pPrefebLink) as GameObject;
		pObject.transform.parent = m_pBubbleParent;
		pObject.transform.localScale = Vector3.one;
		BubbleLine pLine = pObject.GetComponent<BubbleLine>();

		pLine.SetLine(m_pBubbles[iIndex].m_pScript.transform.localPosition, m_pBubbles[iIndex2].m_pScript.transform.localPosition, m_pBubbles[iIndex].m_pScript.m_eBubbleImage, iLineID);
		GameManager.Instance.m_pSoundManager.Play("Effect_Core_Light");
		m_listBubbleLine.Add(pLine);

		if (!m_bIsFirstConnect) {
			m_bIsFirstConnect = true;
			GameManager.Instance.m_pSoundManager.Play("Drop_Connect");
		}
	}

	/// <summary>
	/// Starts the recursive search from each cell in index order and stops at the first start that
	/// returns a positive group index, meaning at least one neighbour pair was marked with
	/// iComboCount.
	/// </summary>
	private bool	SecondComboCheck2(int iComboCount) {
		int	iComboGroupIndex = 0;
		for (int i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			if ((iComboGroupIndex = SecondComboCheck2_inner(iComboCount, i % 6, i / 6, 0)) > 0) {
				return true;
			}
		}
		return	false;
	}

	/// <summary>
	/// Looks at neighbour offsets in table order and acts on the first one that has the same colour
	/// with at least one of the pair unselected: it marks both cells, recursing from each newly
	/// marked cell with the next group index, draws a line and returns. The offset pairs cover
	/// left, right, down and the four diagonals, with right listed twice; straight up is not among
	/// them.
	/// </summary>
	private	int		SecondComboCheck2_inner(int iComboCount, int x, int y, int iComboGroupIndex) {
		Debug.Log(string.Format("x : {0}, y : {1}", x, y));
		int[]	dx	= {	(-1), (1), 0, 1, 1, (-1), 1, (-1)	};
		int[]	dy	= {	0,    0,   1, 0, 1, 1,    (-1),    (-1)	};
		// Cells outside the 6 by 4 grid return the index unchanged.
		if (x < 0 || x > 5 || y < 0 || y > 3) {
			return	iComboGroupIndex;
		}

		int	iBubbleIndex	= 6*y + x;
		for (int i = 0; i < 8; ++i) {
			// The index is computed before the bounds check but used only after it passes.
			int	iCurBubbleIndex	= 6*(y + dy[i]) + (x + dx[i]);
			int	x2	= x + dx[i];
			int	y2	= y + dy[i];
			if (x2 < 0 || x2 > 5 || y2 < 0 || y2 > 3) {
				continue;
			}
			if (m_pBubbles[iBubbleIndex].m_pScript.m_eBubbleImage == m_pBubbles[iCurBubbleIndex].m_pScript.m_eBubbleImage) {
				if (m_pBubbles[iBubbleIndex].m_pScript.GetSelect() == 0 || m_pBubbles[iCurBubbleIndex].m_pScript.GetSelect() == 0) {
					if (m_pBubbles[iBubbleIndex].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
						Debug.Log(string.Format("iBubbleIndex"));
						iComboGroupIndex	= SecondComboCheck2_inner(iComboCount, iBubbleIndex%6, iBubbleIndex/6, 1 + iComboGroupIndex);
					}
					if (m_pBubbles[iCurBubbleIndex].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
						Debug.Log(string.Format("iCurBubbleIndex"));
						iComboGroupIndex	= SecondComboCheck2_inner(iComboCount, iCurBubbleIndex%6, iCurBubbleIndex/6, 1 + iComboGroupIndex);
					}

					CreateLine(iBubbleIndex, iCurBubbleIndex, iComboCount);
					return	iComboGroupIndex;
				}
			}
		}
		
		return	iComboGroupIndex;
	}
	
	/// <summary>
	/// Finds one orthogonal same-colour pair with at least one cell unselected, marks both with
	/// iComboCount and draws a line; the break ends the scan at that first pair. The loop below
	/// then grows the group, adding any same-colour neighbour of a marked cell, until a full scan
	/// adds nothing. Three greens at 0, 1, 2 become one group: the seed is 0-1, and 2 joins through
	/// 1-2.
	/// </summary>
	private bool SecondComboCheck(int iComboCount) {
		bool bCreatedLine = false;
		bool bResult = false;
		int	iNumber = iComboCount;
		int	iComboGroupIndex = 0;
		// 열 비교 / 해제
		// 행 비교
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			if (i % 6 < 5) {
				if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i + 1].m_pScript.m_eBubbleImage) {
					if (m_pBubbles[i + 1].m_pScript.GetSelect() == 0 || m_pBubbles[i].m_pScript.GetSelect() == 0) {
						if (m_pBubbles[i].m_pScript.SetSelect(iComboCount, iComboGroupIndex)){
							++iComboGroupIndex;
						}
						if(m_pBubbles[i + 1].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						bCreatedLine = true;
						CreateLine(i, i + 1, iNumber);
						break;
					}
				}
			}
			if (i / 6 < 3) {
				if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i + 6].m_pScript.m_eBubbleImage) {
					if (m_pBubbles[i + 6].m_pScript.GetSelect() == 0 || m_pBubbles[i].m_pScript.GetSelect() == 0) {
						if (m_pBubbles[i].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						if (m_pBubbles[i + 6].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						bCreatedLine = true;
						CreateLine(i, i + 6, iNumber);
						break;
					}
				}
			}
		}
		bResult = bCreatedLine;
		while (bCreatedLine) {
			bCreatedLine = false;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i)
			{
				if (i % 6 < 5) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i + 1].m_pScript.m_eBubbleImage) {
						if ((m_pBubbles[i + 1].m_pScript.GetSelect() == 0 && m_pBubbles[i].m_pScript.GetSelect() == iComboCount) ||
						(m_pBubbles[i + 1].m_pScript.GetSelect() == iComboCount && m_pBubbles[i].m_pScript.GetSelect() == 0)) {
						if (m_pBubbles[i].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						if (m_pBubbles[i + 1].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						CreateLine(i, i + 1, iNumber);
						bCreatedLine = true;
					}
				}
				}
				if (i / 6 < 3) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i + 6].m_pScript.m_eBubbleImage) {
						if ((m_pBubbles[i + 6].m_pScript.GetSelect() == 0 && m_pBubbles[i].m_pScript.GetSelect() == iComboCount) ||
						(m_pBubbles[i + 6].m_pScript.GetSelect() == iComboCount && m_pBubbles[i].m_pScript.GetSelect() == 0)) {
						if (m_pBubbles[i].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						if (m_pBubbles[i + 6].m_pScript.SetSelect(iComboCount, iComboGroupIndex)) {
							++iComboGroupIndex;
						}
						CreateLine(i, i + 6, iNumber);
						bCreatedLine = true;
					}
				}
				}
			}
		}
		
		return bResult;
	}

	/// <summary>
	/// Public entry that runs autoPuzzle as a coroutine.
	/// </summary>
	public void	puzzle() {
		StartCoroutine(autoPuzzle());
	}


	/// <summary>
	/// Resolves the drawn lines like CheckFistTime, then keeps finding extra groups on the current
	/// board with SecondComboCheck2 and resolving them, clearing lines between passes, before
	/// waiting for animations and handing over to CheckAfter.
	/// </summary>
	private	IEnumerator	autoPuzzle() {
		m_iNowZD		= m_pIngameManager.m_pHUDManager.m_pIngame_Order.GetFuel();
		m_bIsFastPlayArea = true;
		Debug.Log("//\t콤보 처리");
		m_iComboCount = 0;
		m_fComboSpeed = m_fMaxComboSpeed;
		bool bLoop = true;
		int	iBubbleBeforeCount	= 0;
		while (bLoop) {
			++m_iComboCount;
			CheckBubbleToCombo(m_iComboCount);
			while(m_bIsCheckBubbleToCombo)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			bLoop = m_bResult;
			if (m_iBubbleCount > iBubbleBeforeCount)
			{
				iBubbleBeforeCount	= m_iBubbleCount;
			}
			yield return StartCoroutine(RUtil._WaitForSecound(m_fComboSpeed));
			m_fComboSpeed -= m_fComboSpeedAdd;
			if (m_fComboSpeed < m_fMinComboSpeed) { 
				m_fComboSpeed = m_fMinComboSpeed;
			}
		}
		while (SecondComboCheck2(m_iComboCount))
		{
			CheckBubbleToCombo(m_iComboCount);
			while (m_bIsCheckBubbleToCombo) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			++m_iComboCount;

			if (iBubbleBeforeCount < m_iBubbleCount)
			{
				iBubbleBeforeCount	= m_iBubbleCount;
			}
			for (int i = 0; i < m_listBubbleLine.Count; ++i)
			{
				m_listBubbleLine[i].DestroyLine();
			}

			yield return StartCoroutine(RUtil._WaitForSecound(m_fComboSpeed));
			m_fComboSpeed -= m_fComboSpeedAdd;
			if (m_fComboSpeed < m_fMinComboSpeed) { 
				m_fComboSpeed = m_fMinComboSpeed;
			}
			m_listBubbleLine.Clear ();
			BubbleLine.StrongLineOff();
		}

		bool	bDestroyCheck = true;
		while (bDestroyCheck) {
			bool bLoopCheck = false;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i)
			{
				if (m_pBubbles[i].m_pScript.IsDestroying()) {
					bLoopCheck = true;
					break;
				}
			}
			if (!bLoopCheck) {
				bDestroyCheck = false;
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		if (m_iLastDestroy >= 0) {
			while (m_pBubbles[m_iLastDestroy].m_pScript.IsDestroying()) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			m_iLastDestroy = -1;
		}

		// Resets the pass results so CheckAfter starts clean.
		m_iBubbleCount = 0;
		m_eBubbleColor = EBubble.eBubble_None;

		StartCoroutine(CheckAfter());
	}

	/// <summary>
	/// Collapses and refills, then resolves chain groups formed by the new cores: each
	/// SecondComboCheck marks one connected group with the current combo number, which is resolved
	/// and then raised. After the loop the number is lowered by 1 and equals the count of passes
	/// that removed cores: two lines give 3 on entry; with no chain it becomes 2, with one chain
	/// group it goes 3, 4 and back to 3. A final collapse, refill, combo display and EndPuzzleCheck
	/// close the turn.
	/// </summary>
	private IEnumerator CheckAfter()
	{
		ClearBubble();
		CheckCreate();
		yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

		m_iBubbleCount = 0;
		int	iBubbleBeforeCount	= 0;
		m_eBubbleColor = EBubble.eBubble_None;

		while (SecondComboCheck(m_iComboCount))
		{
			CheckBubbleToCombo(m_iComboCount);
			while (m_bIsCheckBubbleToCombo) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			++m_iComboCount;

			if (iBubbleBeforeCount < m_iBubbleCount)
			{
				iBubbleBeforeCount	= m_iBubbleCount;
			}
			for (int i = 0; i < m_listBubbleLine.Count; ++i)
			{
				m_listBubbleLine[i].DestroyLine();
			}
			yield return StartCoroutine(RUtil._WaitForSecound(m_fComboSpeed));
			m_fComboSpeed -= m_fComboSpeedAdd;
			if (m_fComboSpeed < m_fMinComboSpeed) { 
				m_fComboSpeed = m_fMinComboSpeed;
			}
			m_listBubbleLine.Clear ();
			BubbleLine.StrongLineOff();
		}
		--m_iComboCount;

		bool	bDestroyCheck = true;
		while (bDestroyCheck) {
			bool bLoopCheck = false;
			for (int i = 0; i < Info.GetIngameBallCount(); ++i)
			{
				if (m_pBubbles[i].m_pScript.IsDestroying()) {
					bLoopCheck = true;
					break;
				}
			}
			if (!bLoopCheck) {
				bDestroyCheck = false;
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		if (m_iLastDestroy >= 0) {
			// m_iLastDestroy is checked again inside the loop before it is used as an index.
			while (m_iLastDestroy != -1 && m_pBubbles[m_iLastDestroy].m_pScript.IsDestroying()) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			m_iLastDestroy = -1;
		}
		ClearBubble();
		CheckCreate();
		yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
		m_bComboDesplayEnd = false;
		StartCoroutine(DestroyCombo());
		while (!m_bComboDesplayEnd) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
		}
		m_pIngameManager.EndPuzzleCheck();
		ReadyToNextTurn();
	}

	/// <summary>
	/// Resets turn state: timer flags, swap picks, every cell's selection and order index, and
	/// strong-drop data. It also counts down disturb cores: one created with 2 turns shows 1 after
	/// the first turn and reverts to its stored colour after the second. The HUD turn advance runs
	/// only when no skill mode is active, so the mode flags are cleared after that check.
	/// </summary>
	private void ReadyToNextTurn() {
		if (!m_bInitialize)
		{
			Initialize();
		}
		m_bTimeOver = false;
		m_bTimeCheck = false;
		m_iCTW_Core[0] = -1;
		m_iCTW_Core[1] = -1;
		for (int i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			m_pBubbles[i].m_pScript.SetSelect(0, 0);
			m_pBubbles[i].m_pScript.m_iSelect2 = 0;
			m_pBubbles[i].m_pScript.m_iComboGroupIndex = -1;
			BallScript.ResetStrongDropData();
			m_pBubbles[i].SubDisturbCount();
			if (m_pBubbles[i].m_pScript.GetImage() == EBubble.eBubble_Disturb && m_pBubbles[i].m_iDisturbCount <= 0)
			{
				m_pBubbles[i].m_pScript.ChangeColor(m_pBubbles[i].m_eBubble_Before, false);
			}
		}
		// Shows the timer bar full again for the next turn.
		m_pTime.localScale = Vector3.one;
		m_pTime.gameObject.SetActive(true);
		m_bBubbleCheck = false;
		m_bIsFastPlayArea = false;
		m_iSelectCount = 0;
		if (!m_bIsCTW && !m_bIsDROP_POINT) {
			m_pIngameManager.m_pHUDManager.CheckNextTurn();
		}
		m_iLineNum = 1;
		
		// 리필용 데어터 Reset
		ResetZDValue();

		// Pokopang turns also forget their lines and restart combo numbering.
		if (m_iPuzzleType == (int)E_BubbleBoardType.Pokopang) {
			m_listBubbleLine.Clear();
			m_iComboCount = 0;
		}
		m_bIsCTW = false;

		m_bIsDROP_POINT = false;
	}

	/// <summary>
	/// Two cores give 0.8 plus 10% per enhanced core; three or more give 1.0 plus 0.2 per core
	/// beyond three, then plus 10% of that per enhanced core. Five cores with one enhanced give 1.4
	/// + 0.14 = 1.54; fewer than two cores add nothing.
	/// </summary>
	private void AddPower(int iBubbleCount, EBubble eBubbleColor, int iEnhanceCount = 0) {
		if (iBubbleCount == 2)
		{
			// enhance
			m_pIngameManager.m_pHUDManager.AddPower(eBubbleColor, 0.8f + 0.8f * (0.1f * (float)iEnhanceCount));
		}
		else if (iBubbleCount > 2)
		{
			float fPower = 1.0f;
			fPower += (iBubbleCount - 3) * 0.2f;
			// enhance
			fPower += fPower * (0.1f * (float)iEnhanceCount);
			m_pIngameManager.m_pHUDManager.AddPower(eBubbleColor, fPower);
		}
	}

	/// <summary>
	/// Public entry that checks whether the board has a move and redeals if not.
	/// </summary>
	public void	BubbleResetCheck() {
		StartCoroutine(_BubbleResetCheck());
	}


	/// <summary>
	/// Returns true when no two neighbouring cells share a colour, meaning the board needs a
	/// redeal. Cells 0 to 17, the top three rows, compare with their right, lower-right, lower and
	/// left neighbours; bottom-row cells compare only with the right one. Tutorial boards with
	/// fewer than three drops are never redealt.
	/// </summary>
	private bool CantMakeClearBubble() {
		if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iDropCount < 3) {
			return false;
		}
		int iX = 0;
		for (int i = 0; i < Info.GetIngameBallCount()-1; ++i) {
			iX = i % 6;
			if (i < 18) {
				if (iX != 5) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i+1].m_pScript.m_eBubbleImage) {
						return false;
					}
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i+7].m_pScript.m_eBubbleImage) {
						return false;
					}
				}
				if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i+6].m_pScript.m_eBubbleImage) {
					return false;
				}
				if (iX != 0) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i-1].m_pScript.m_eBubbleImage) {
						return false;
					}
					if(m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i-1].m_pScript.m_eBubbleImage)
					{
						return false;
					}
				}
			}
			else {
				if(m_pBubbles[i].m_pScript.m_eBubbleImage == m_pBubbles[i+1].m_pScript.m_eBubbleImage)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Destroys and redeals the whole board, 0.6 s apart and without the drop flag, until a move
	/// exists, then clears m_bReseting. During tutorial stage 2 it then lays out the fixed board
	/// matching the current drop count.
	/// </summary>
	private IEnumerator _BubbleResetCheck() {
		while (CantMakeClearBubble()) {
			for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
				m_pBubbles[i].m_pScript.SetDestroy();
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.6f));
			CheckCreate(false);
		}
		m_bReseting = false;

		if (!RUtil.GetTutorial() && InfoMyChar.m_bIsForcedDrop) {
			if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 2 && InfoMyChar.m_iDropCount > 0 && InfoMyChar.m_iDropCount < 2) {
				TutorialBubbleSetting2();
				for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
					m_pBubbles[i].m_pScript.bSelected = true;
					m_pBubbles[i].m_pScript.m_iSelect = 0;
					m_pBubbles[i].m_pScript.Reset();
					m_pBubbles[i].m_bDestroy = false;
					m_pBubbles[i].m_iDestroyCount = 0;
				}
			} else if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 2 && InfoMyChar.m_iDropCount == 2) {
				TutorialBubbleSetting2_2();
				for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
					m_pBubbles[i].m_pScript.bSelected = true;
					m_pBubbles[i].m_pScript.m_iSelect = 0;
					m_pBubbles[i].m_pScript.Reset();
					m_pBubbles[i].m_bDestroy = false;
					m_pBubbles[i].m_iDestroyCount = 0;
				}
			}
		} 
	}

	/// <summary>
	/// Empties every stack slot so RefillBubbleStack rerolls the whole stack, clears enhance flags
	/// and destroys every core. It waits, one check every 0.01 s, until no core is still being
	/// destroyed, then deals a new board and checks it for a move.
	/// </summary>
	private IEnumerator _BubbleReset()
	{
		for (int i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			m_mapBubbleStack[i].GetBubble();
			m_pBubbles[i].m_bIsEnhanced = false;
			m_pBubbles[i].m_pScript.m_bIsEnhanced = false;
			m_pBubbles[i].m_pScript.SetDestroy();
		}
		for (int i = 0; i < Info.GetIngameBallCount(); ++i)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			if (m_pBubbles[i].m_pScript.IsDestroying()) {
				// Finding a core still being destroyed restarts the scan from the start.
				i = 0;
			}
		}
		RefillBubbleStack();
		CheckCreate(false);

		StartCoroutine(_BubbleResetCheck());
	}

	public void	ResetBubble() {
		/*** 버블을 다시 돌린다 ***/
		m_bReseting	= true;
		// m_bReseting is set before the coroutine starts, so input is refused immediately.
		StartCoroutine(_BubbleReset());
	}

	/// <summary>
	/// Destroys every core, then runs CheckCreate with the drop flag off.
	/// </summary>
	public void HideBubble() {
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			m_pBubbles[i].m_pScript.SetDestroy();
		}
		CheckCreate(false);
	}

	/// <summary>
	/// True if any cell shows any listed colour; an empty array gives false.
	/// </summary>
	public bool	IsCanChangeBubbleColor(EBubble[] eBubbleChangeColor) {
		for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
			for (int j = 0; j < eBubbleChangeColor.Length; ++j) {
				if (m_pBubbles[i].m_pScript.m_eBubbleImage == eBubbleChangeColor[j]) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True while any core is playing a colour change; skill modes wait on it.
	/// </summary>
	public bool IsChangingBubbleColor()
	{
		for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
			if (m_pBubbles[i].m_pScript.m_bChanging) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With one target colour, every listed source colour becomes that target; with equal-length
	/// arrays, source j becomes target j; other length combinations change nothing. Changed cores
	/// lose enhance, and a disturb target first stores the current colour with a 2-turn count.
	/// </summary>
	public void ChangeBubbleColor(EBubble[] eBubbleDefaultColor, EBubble[] eBubbleTargetColor) {
		GameManager.Instance.m_pSoundManager.Play("Effect_Change_Color");
		if (eBubbleTargetColor.Length == 1) {
			for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
				for (int j = 0; j < eBubbleDefaultColor.Length; ++j) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == eBubbleDefaultColor[j]) {
						if (eBubbleTargetColor[0] == EBubble.eBubble_Disturb)	m_pBubbles[i].SetDisturbCore(EBubble.eBubble_None, 2);
						m_pBubbles[i].m_pScript.m_bIsEnhanced = false;
						m_pBubbles[i].m_pScript.ChangeColor(eBubbleTargetColor[0], false);
						m_pBubbles[i].m_bIsEnhanced = false;
					}
				}
			}
		}
		else if (eBubbleDefaultColor.Length == eBubbleTargetColor.Length) {
			for (int i = 0; i < Info.GetIngameBallCount(); ++ i) {
				for (int j = 0; j < eBubbleDefaultColor.Length; ++j) {
					if (m_pBubbles[i].m_pScript.m_eBubbleImage == eBubbleDefaultColor[j]) {
						if (eBubbleTargetColor[j] == EBubble.eBubble_Disturb)	m_pBubbles[i].SetDisturbCore(EBubble.eBubble_None, 2);
						m_pBubbles[i].m_pScript.m_bIsEnhanced = false;
						m_pBubbles[i].m_pScript.ChangeColor(eBubbleTargetColor[j], false);
						m_pBubbles[i].m_bIsEnhanced = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// For each target colour it reserves a random cell outside the last column together with its
	/// right neighbour and paints both, so each colour gets at least one adjacent pair; every other
	/// cell takes a random target colour.
	/// </summary>
	public	void	ChangeAllBubbleColor(EBubble[] eBubbleTargetColor) {
		List<int>	iBreakList	= new List<int>();
		// 색깔만큼 처리
		int	iColorCount	= eBubbleTargetColor.Length;
		for (int i = 0; i < iColorCount; ++i) {
			Debug.Log("Target color : " + eBubbleTargetColor[i]);
			bool	bExit	= false;
			int	iTry	= 0;
			while (!bExit) {
				// Integer Range excludes the upper bound, so indexes run 0..23, and cells in
				// column 5 are skipped so that iTry + 1 stays in the same row.
				iTry	= UnityEngine.Random.Range(0, 24);// 걸러진다.
				if (iTry % 6 == 5) {
					continue;
				}
				if (iBreakList.Contains(iTry)) {
					continue;
				}
				iBreakList.Add(iTry);
				iBreakList.Add(iTry + 1);
				bExit	= true;
			}
			m_pBubbles[iTry].m_pScript.m_bIsEnhanced = false;
			m_pBubbles[iTry].m_pScript.ChangeColor(eBubbleTargetColor[i], false);
			m_pBubbles[iTry].m_bIsEnhanced = false;
			m_pBubbles[	iTry + 1	].m_pScript.m_bIsEnhanced = false;
			m_pBubbles[	iTry + 1	].m_pScript.ChangeColor(eBubbleTargetColor[i], false);
			m_pBubbles[iTry + 1].m_bIsEnhanced = false;
		}

		// 랜덤으로 처리
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			if (iBreakList.Contains(i))	continue;
			m_pBubbles[i].m_pScript.m_bIsEnhanced = false;
			m_pBubbles[i].m_pScript.ChangeColor(eBubbleTargetColor[ UnityEngine.Random.Range(0, iColorCount) ], false);
			m_pBubbles[i].m_bIsEnhanced = false;
		}
	}

	/// <summary>
	/// Darkens every core; OffDarkBubble below undoes it.
	/// </summary>
	public void	SetDarkBubble() {
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			m_pBubbles[i].m_pScript.ChangeDark();
		}
	}

	/// <summary>
	/// Restores the cores and starts the countdown with 1 s taken off the drop time.
	/// </summary>
	public void	OffDarkBubble() {
		for (int i = 0; i < Info.GetIngameBallCount(); ++i) {
			m_pBubbles[i].m_pScript.ChangeWhite();
		}
		m_bTimeCheck = true;
		if (m_pIngameManager.m_pHUDManager.GetIsShipSkillMenuOpen()) {
			m_pIngameManager.m_pHUDManager.ShowShipSkillMenu(false);
		}
		StartCoroutine(CheckTimeLimit(1.0f));
	}

	/// <summary>
	/// Fixed tutorial layouts are written straight into each script's image field without Reset, so
	/// callers reset the scripts afterwards, as SceneInitialize and _BubbleResetCheck do.
	/// </summary>
	private void TutorialBubbleSetting1()
	{
		m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[2].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[3].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[4].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[5].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[6].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[7].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[8].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[9].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[10].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[11].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[12].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[13].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[14].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[15].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[16].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[17].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[18].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[19].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[20].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[21].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[22].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[23].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);

	}

	private void TutorialBubbleSetting2()
	{
		m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[2].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[3].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[4].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[5].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[6].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[7].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[8].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[9].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[10].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[11].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[12].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[13].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[14].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[15].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[16].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[17].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[18].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[19].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[20].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[21].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[22].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[23].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);

	}

	/// <summary>
	/// Same as TutorialBubbleSetting2 except cells 11 and 22, which both use 5 here.
	/// </summary>
	private void TutorialBubbleSetting2_2()
	{
		m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[2].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[3].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[4].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[5].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[6].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[7].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[8].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[9].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[10].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[11].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[12].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[13].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[14].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[15].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[16].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[17].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[18].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[19].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[20].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[21].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[22].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[23].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);

	}

	private void TutorialBubbleSetting3()
	{
		m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[2].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[3].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[4].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[5].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[6].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[7].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[8].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[9].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[10].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[11].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[12].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[13].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
		m_pBubbles[14].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[15].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[16].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[17].m_pScript.m_eBubbleImage = Info.GetIntToBubble(1);
		m_pBubbles[18].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);
		m_pBubbles[19].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[20].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
		m_pBubbles[21].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[22].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
		m_pBubbles[23].m_pScript.m_eBubbleImage = Info.GetIntToBubble(2);

	}

	/// <summary>
	/// 버프와 상관없이 제거된 코어 개수를 누적시킨다.
	/// </summary>
	/// <param name="eBubble"></param>
	/// <param name="iDelCoreCount"></param>
	Dictionary<int, int>	m_mapCoreComboData	= new Dictionary<int, int>();
	/// <summary>
	/// Keys combine colour and group size as 1000 + colour * 100 + count, so 3 cores of colour
	/// number 2 use key 1203; the value counts how many such groups were removed this turn, and
	/// DestroyCombo clears the map.
	/// </summary>
	public void	AddCoreComboCount(EBubble eBubble, int iDelCoreCount) {
		int	iKey	= 1000 + (Info.GetBubbleToInt(eBubble) * 100) + iDelCoreCount;
		if (m_mapCoreComboData.ContainsKey(iKey)) {
			m_mapCoreComboData[iKey]	= m_mapCoreComboData[iKey] + 1;
		}
		else {
			m_mapCoreComboData.Add(iKey, 1);
		}
	}

	// eBubble 버블을 iDelCoreCount만큼 콤보로 제거한 개수(버프와 상관없이)
	// 예) 녹색 3개 1회 제거시 "AddCoreComboCount(EBubble.eBubble_Green, 3);"
	// iDelCoreCount가 0이면 eBubble로 모든 코어의 개수를 반환
	// iDelCoreCount가 0이 아니면 eBubble로 iDelCoreCount의 개수를 반환
	public int	GetCoreComboCount(EBubble eBubble, int iDelCoreCount) {
		// A nonzero count reads one key, or 0 if it is missing; a count of 0 sums every key whose
		// (key - 1000) / 100 equals the colour, for example 1203 and 1205 both decode to colour 2.
		int	iKey	= 1000 + (Info.GetBubbleToInt(eBubble) * 100) + iDelCoreCount;
		if (iDelCoreCount != 0) {
			if (m_mapCoreComboData.ContainsKey(iKey)) {
				return	m_mapCoreComboData[iKey];
			}
		}
		else {
			int	iResult	= 0;
			foreach (int iColorAndCount in m_mapCoreComboData.Keys) {
				int	iBubbleColor	= (iColorAndCount - 1000) / 100;
				if (iBubbleColor == Info.GetBubbleToInt(eBubble)) {
					iResult	+= m_mapCoreComboData[iColorAndCount];
				}
			}
			return	iResult;
		}
		return	0;
	}
}
