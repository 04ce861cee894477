/*
 * Shows one party buff as an icon with a turn counter, tied to a party member or to one skill slot
 * of a battleship. Initialize finds the child sprite and label and starts loading the atlas. Each
 * coroutine that touches the icon first waits on m_bIsResourceLoad. The first SetIcon call builds
 * the icon: it sets the sprite, shows the turn label, places the icon, plays a shrink-in and
 * starts polling the turn count; later calls only slide it to a new slot. SetOwner must come
 * before the first SetIcon, because MakeIcon reads m_pOwner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Party_Buff : MonoBehaviour 
{
	//........................................................................
    private Ingame_Party_ChildScript m_pOwner;
    /// <summary>
    /// Picks which skill of the owner's ASkill_BattleShip is tracked; it is used only when the
    /// owner is a ship.
    /// </summary>
    private int m_iShipSkillNum;
	//........................................................................
	private int m_iIndex = -1; // 먼저 -1로 만들어놓는다.
	private int m_iLastIndex = -1; // 먼저 -1로 만들어놓는다.

    private UISprite m_pSprite_Icon;
    private UILabel m_pLabel_Turn;

    private ESkill m_eSkill;
    private int m_iAttribute;

    /// <summary>
    /// Last turn count written to the label, so the text is rewritten only when the count changes.
    /// </summary>
    private int m_iBeforeTurn;

    /// <summary>
    /// Each slot index moves the icon this far on Y, so index 2 sits at y = -68.
    /// </summary>
    private float m_fIconOffset = -34.0f;
    private float m_fIconScale = 0.7f;

    /// <summary>
    /// True while _FadeOutIcon runs; _DestroyIcon polls it to know when the fade has ended.
    /// </summary>
    private bool m_bIsFadeOut = false;
	private bool m_bIsInit = false;
    private bool m_bIsResourceLoad = false;
	//........................................................................
	void Initialize()
	{
		// Keeps repeated SetIcon calls from finding the children again and starting a second atlas
		// load.
		if( m_bIsInit ) return;

		Ingame_Manager pMgr = null;
		RUtil.GetIngameManager( transform.parent , out pMgr );

		m_pSprite_Icon = transform.Find( "Sprite_Icon" ).GetComponent< UISprite >();
		m_pLabel_Turn = transform.Find( "Label_Turn" ).GetComponent< UILabel >();
		
		StartCoroutine( _ResourceLoad() );

		m_bIsInit = true;
	}
	//........................................................................
    IEnumerator _ResourceLoad()
    {
        UIAtlas pAtlas = null;
        // Retries every 0.01 seconds with no limit until the atlas can be fetched.
        while( !GameManager.Instance.m_pABManager.GetAtlas( "ingame_images" , "Skill_Icon" , out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        m_pSprite_Icon.atlas = pAtlas;

        // Gates all other coroutines, since the sprite has no atlas before this point.
        m_bIsResourceLoad = true;
    }
	//........................................................................
    public void SetOwner( Ingame_Party_ChildScript pOwner , int iNowShipSkillNum )
    {
        m_pOwner = pOwner;
        m_iShipSkillNum = iNowShipSkillNum;
    }

    public ESkill GetSkill()
    {
        return m_eSkill;
    }
	//........................................................................
    public void SetIcon( int iIndex , int iLastIndex , ESkill eSkill , int iAttribute = 0 )
    {
		Initialize();

		// 현재 0프레임인가? 아직 만들어지지 않았다면 만든다.
		if( m_iIndex == -1 )
		{
			// -1 marks an icon not yet built, so only the first call stores the skill and builds
			// it.
			m_iIndex = iIndex;
			m_iLastIndex = iLastIndex;
	        m_eSkill = eSkill;
	        m_iAttribute = iAttribute;

			MakeIcon();
		}
		else // 프레임이 지나서 정렬해줘야 하는것..; (부활 스킬 등으로 인해 갯수는 많아지지 않는다.)
		{
			// Y축의 위치만 잘조정해주자.
			m_iIndex = iIndex;
			m_iLastIndex = iLastIndex;

			// The skill and attribute from the first call are kept; only the index changes here.
			StartCoroutine( _SetPosition() );
		}
    }

    public void DestroyIcon()
    {
        StartCoroutine( _DestroyIcon() );
    }

    IEnumerator _DestroyIcon()
    {
        while( !m_bIsResourceLoad )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        FadeOutIcon();
        while( m_bIsFadeOut )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        // Destroying the object also ends its coroutines, including the endless _CheckTurn loop.
        DestroyImmediate( gameObject );
    }

    public void FadeOutIcon()
    {
        StartCoroutine( _FadeOutIcon() );
    }

    IEnumerator _FadeOutIcon()
    {
        while( !m_bIsResourceLoad )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        m_bIsFadeOut = true;
        // Alpha drops by 0.02 every step of about 0.01 seconds, so a full fade takes 50 steps; the
        // assignment below clamps any overshoot below zero.
        while( m_pSprite_Icon.alpha > 0.0f )
        {
            m_pSprite_Icon.alpha -= 0.02f;
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        m_pSprite_Icon.alpha = 0.0f;

        m_bIsFadeOut = false;
    }

    //........................................................................
    void MakeIcon()
    {
        // 스킬의 종류에 따라 계산할 스프라이트가 아에 변경된다.
        m_pSprite_Icon.spriteName = Info.GetPartyBuffIconSpriteName( m_eSkill , m_iAttribute );
        m_pSprite_Icon.MakePixelPerfect();

        // Ship owners read the turn count of the single battleship skill picked by
        // m_iShipSkillNum.
        if( !m_pOwner.GetIsShip() )
        {
            m_iBeforeTurn = m_pOwner.m_pASkill.m_iNowTurns;
        }
        else
        {
            m_iBeforeTurn = ( m_pOwner.m_pASkill as ASkill_BattleShip ).GetSkill( m_iShipSkillNum ).m_iNowTurns;
        }
        m_pLabel_Turn.text = GetTurnString( m_iBeforeTurn );

        transform.localPosition = GetNewPosition();

        StartCoroutine( _MakeIcon() );
        StartCoroutine( _CheckTurn() );
    }

    string GetTurnString( int iTurn )
    {
        // Only counts from 1 to 999 are shown; 0, negatives and values of 1000 or more leave the
        // label empty.
        if( iTurn > 0 && iTurn < 1000 ) // 스킬의 턴이 유지중이다
        {
            return iTurn.ToString();
        }
        else // 스킬의 턴이 유지 중이 아니다.
        {
            return string.Empty;
        }
    }

    IEnumerator _CheckTurn()
    {
        while( !m_bIsResourceLoad )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        // 수치가 달라졌을 때를 체크해 줘야한다.
        while( true )
        {
            int iNowTurn;
            if( !m_pOwner.GetIsShip() )
            {
                iNowTurn = m_pOwner.m_pASkill.m_iNowTurns;
            }
            else
            {
                iNowTurn = (m_pOwner.m_pASkill as ASkill_BattleShip).GetSkill( m_iShipSkillNum).m_iNowTurns;
            }

            // Polls once per frame and updates the label only on a change, for as long as the
            // object lives.
            if( m_iBeforeTurn != iNowTurn )
            {
                m_iBeforeTurn = iNowTurn;
                m_pLabel_Turn.text = GetTurnString( m_iBeforeTurn );
            }

            yield return new WaitForEndOfFrame();
        }
    }

    Vector3 GetNewPosition()
    {
        // Keeps X and Z; only Y is derived from the slot index.
        Vector3 vPos = transform.localPosition;
        vPos.y = GetPosition( m_iIndex );

        return vPos;
    }

    IEnumerator _MakeIcon()
    {
        while( !m_bIsResourceLoad )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        // 그대로 만들어지지 말고 만들어지는 모션을 해야한다.
        float fScale = 2.0f;
        // Starts at twice normal size and shrinks by 0.05 per step, reaching 0.7 after 26 steps;
        // it is then snapped to the exact scale.
        transform.localScale = Vector3.one * fScale;

        while( fScale > m_fIconScale )
        {
            fScale -= 0.05f;
            transform.localScale = Vector3.one * fScale;
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        transform.localScale = Vector3.one * m_fIconScale;
    }

    IEnumerator _SetPosition()
    {
        while( !m_bIsResourceLoad )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        Vector3 vStartPos = transform.localPosition;
        Vector3 vDestPos = GetNewPosition();
        float fDist = vDestPos.y - vStartPos.y;

        float fDt = 0.0f;
        while( fDt < 0.3f )
        {
            Vector3 vTemp = vStartPos;

            // Linear slide over 0.3 seconds driven by frame time; from y = 0 to -68, the icon is
            // at -34 after 0.15 seconds.
            vTemp.y += fDist * fDt / 0.3f;
            transform.localPosition = vTemp;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        // Snaps to the target, because the loop ends short of the full distance.
        transform.localPosition = vDestPos;
    }

    //........................................................................
    float GetPosition( int iIndex )
    {
        float Pos = (float)iIndex * m_fIconOffset;

        return Pos;
    }

    public int GetOwnerPartyIndex()
    {
        if( !m_pOwner.GetIsShip() )
        {
            return m_pOwner.m_iIndex;
        }
        else
        {
            // Ship skills are reported as their skill number plus 10, so skill 1 gives 11.
            return m_iShipSkillNum + 10;
        }
    }

    public int GetOwnerSkillTurnLeft()
    {
        // Reads the live count from the owner rather than the cached m_iBeforeTurn.
        if( !m_pOwner.GetIsShip() )
        {
            return m_pOwner.m_pASkill.m_iNowTurns;
        }
        else
        {
            return (m_pOwner.m_pASkill as ASkill_BattleShip).GetSkill( m_iShipSkillNum).m_iNowTurns;
        }
    }
}
