/*
 * Runs the order gauge: a fuel count clamped to 0..m_iMaxFuel, shown as the fill of a button
 * sprite, with three skill icons dimmed when the fuel cannot cover their cost. Several public
 * methods call Initialize first. Initialize loads atlases through the ingame manager, reads the
 * skill costs and the cap from ship skill data, and may spawn the newbie hint. ChargeFuel changes
 * the count, plays a flash on gains and animates the fill from m_iBeforeFuel to the new value. The
 * count is stored XORed with a constant, so it must only go through SetNowFuel and GetNowFuel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Order : MonoBehaviour
{
	Transform				m_pTransformScaleBase;

	UISprite				m_pSpriteButton;
	UISprite				m_pSpriteButton_Back;

	UISprite				m_pSpriteButton_White;
	/// <summary>
	/// The index matches m_iSkillFuel, so icon i is dimmed by the cost at position i.
	/// </summary>
	UISprite[]				m_pSpriteSkill			= new UISprite[3];

	int[]					m_iSkillFuel			= new int[3];
	int						m_iNowFuel;
	
	/// <summary>
	/// The fill animation starts from this value's share of m_iMaxFuel.
	/// </summary>
	public int				m_iBeforeFuel;
	public int				m_iMaxFuel;

	bool					m_bIsCharge;

	bool					m_bIsInit;

	Ingame_HUDManager		m_pHUDManager;
	
	Ingame_Newbie_Order		m_pIngame_Newbie_Order;
	Ingame_Manager			m_pIngameManager;

	bool					m_bIsWhiteEffect;
	bool					m_bOrderBlink;
	public void Initialize()
	{
		if (m_bIsInit)
			return;

		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		// This runs before m_iMaxFuel is read below, so the clamp uses the current cap; 0 is
		// stored either way.
		SetNowFuel(0);

		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

		Ingame_Manager pIngame_Manager;
		RUtil.GetIngameManager(transform.parent, out pIngame_Manager);

		UIAtlas	pAtlas_InGame		= pIngame_Manager.GetPreLoadAtlas("InGame_Image01");
		UIAtlas	pAtlas_Skill_InGame	= pIngame_Manager.GetPreLoadAtlas("BattleShip_Skill_Icon");

		m_pHUDManager				= pIngame_Manager.m_pHUDManager;
		m_pTransformScaleBase		= transform.Find("ScaleBase");
		m_pSpriteButton				= m_pTransformScaleBase.Find("BattleShip").GetComponent<UISprite>();
		m_pSpriteButton.atlas		= pAtlas_InGame;

		m_pSpriteButton_Back		= m_pTransformScaleBase.Find("BattleShip_Back").GetComponent<UISprite>();
		m_pSpriteButton_Back.atlas	= pAtlas_InGame;

		m_pSpriteButton_White		= m_pTransformScaleBase.Find("BattleShip_White").GetComponent<UISprite>();
		m_pSpriteButton_White.atlas	= pAtlas_InGame;

		m_pSpriteButton.MakePixelPerfect();
		m_pSpriteButton_Back.MakePixelPerfect();
		m_pSpriteButton_White.MakePixelPerfect();

		for (int i = 0; i < 3; ++i)
		{
			// The icons are siblings under the parent, at Skill/Ship_Btn_1 through
			// Skill/Ship_Btn_3.
			m_pSpriteSkill[i]			= transform.parent.Find(string.Format("Skill/Ship_Btn_{0}", i+1)).GetComponent<UISprite>();
			m_pSpriteSkill[i].atlas		= pAtlas_Skill_InGame;
				
			// Icon sprites come from InfoMyChar.Info_Ship's skill group. The costs below come from
			// the party battleship's index instead.
			int	iSkillIndex				= Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[i]).m_iIndex;

			string strSkill				= Info.GetShipSkillSpriteName(iSkillIndex);

			m_pSpriteSkill[i].spriteName		= strSkill;
			m_pSpriteSkill[i].MakePixelPerfect();
		}

		m_iMaxFuel					= Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iOrderMax;
		_TSkill						pSkill;

		pSkill						= new _TSkill();
		for (int i = 0; i < 3; ++i)
		{
			pSkill					= Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(m_pHUDManager.m_pParty.GetBattleShip().m_tRobot.m_iIndex).m_iShipSkill[i]);
			// A skill's cost is its m_iBaseTurn, compared against the current fuel in
			// SetSkillButton.
			m_iSkillFuel[i]			= pSkill.m_iBaseTurn;
		}

		// 1. Newbie_Order..
		if (InfoMyChar.Info_iLevel < 11 && InfoMyChar.m_iTutorialProcess == -1 && !PlayerPrefs.HasKey("Newbie_Order"))
		{
			GameObject			pPrefeb_Ghost	= Resources.Load("Prefeb/Game/Prefab_Newbie_OrderButton") as GameObject;
			GameObject			pGhost			= Instantiate(pPrefeb_Ghost) as GameObject;
			pGhost.transform.parent				= transform;

			pGhost.transform.localScale			= Vector3.one;
			pGhost.transform.localPosition		= new Vector3(0.0f, 517.0f, 0.0f);

			m_pIngame_Newbie_Order				= pGhost.GetComponent<Ingame_Newbie_Order>();
			m_pIngame_Newbie_Order.PlayNewbieOrderButton();
		}

		m_bIsInit					= true;
	}
	public void StopNewbieOrderButton()
	{
		if (m_pIngame_Newbie_Order != null)
		{
			m_pIngame_Newbie_Order.StopNewbieOrderButton();
			// Clearing the reference makes repeated calls do nothing and keeps the key from being
			// written twice.
			m_pIngame_Newbie_Order			= null;

			PlayerPrefs.SetInt("Newbie_Order", 1);
		}
	}
	public void SetSkillButton()
	{
		Initialize();
		// Refreshing the skill buttons also ends the newbie hint.
		StopNewbieOrderButton();

		for (int i = 0; i < 3; ++i)
		{
			// For example, with fuel 3 and costs 2, 3 and 5, the alphas become 1, 1 and 0.5.
			if (IsEnoughtFuel(m_iSkillFuel[i]))
			{
				m_pSpriteSkill[i].alpha		= 1.0f;
			}
			else
			{
				m_pSpriteSkill[i].alpha		= 0.5f;
			}
		}
	}
	public bool IsEnoughtFuel(int iFuel)
	{
		Initialize();

		bool bResult						= true;
		if (GetNowFuel() < iFuel)
			bResult							= false;

		return bResult;
	}
    public bool IsMaxFuel(int iFuel)
    {
        Initialize();

        bool bResult = true;
        // Compares the argument with the cap, not the stored fuel. It is true when iFuel is at
        // least m_iMaxFuel.
        if (m_iMaxFuel > iFuel)
            bResult = false;

        return bResult;
    }

	public int GetFuel()
	{
		Initialize();
		return GetNowFuel();
	}

	public void ChargeFuel(int addFuel, bool bInit = false)
	{
		Initialize();

		m_bIsWhiteEffect		= false;
		// Only gains are scaled by the dungeon condition's percentage, and only when bInit is
		// false; for example, 10 fuel at a value of 150 becomes 15. Gains also trigger the white
		// flash.
		if (addFuel > 0)
		{
			// 게이지상승 또는 감소 효과.
			if(!bInit && m_pIngameManager.GetDungeonHasConditionType((int)eDUNGEON_CONDITION.CHANGE_ORDERPOINT_ACH))
			{
				_TColonyCondition	pCondition = m_pIngameManager.GetDungeonConditionByType((int)eDUNGEON_CONDITION.CHANGE_ORDERPOINT_ACH);
				addFuel = Mathf.RoundToInt((float)addFuel * (float)pCondition.m_iConditionValue[0] * 0.01f);
			}
			
			StartCoroutine(_WhiteEffect());
		}

		// SetNowFuel clamps the sum, so for example a cap of 10, fuel of 8 and a gain of 5 gives
		// 10.
		SetNowFuel(GetNowFuel() + addFuel);
		StartCoroutine(_ChargeFuel());
	}
	public bool GetIsFuelMax()
	{
		return GetNowFuel() >= m_iMaxFuel;
	}
	public float GetGaugePer()
	{
		float fResult			= 0.0f;
		int iFuel				= GetNowFuel();
		// Fuel is clamped to the cap, so a positive count means a positive m_iMaxFuel and the
		// division cannot be by zero. For example, 3 of 10 gives 0.3.
		if (iFuel > 0.0f)
		{
			fResult				= (float)iFuel / (float)m_iMaxFuel;
		}
		
		return fResult;
	}
	IEnumerator _ChargeFuel()
	{
		// Both ratios are taken at call time, before the wait. A charge queued behind a running
		// one still animates to the value it saw when it was called.
		float fStartPerTemp		= (float)m_iBeforeFuel	/ (float)m_iMaxFuel;
		float fEndPerTemp		= (float)GetNowFuel()	/ (float)m_iMaxFuel;

		while (m_bIsCharge)
		{
			yield return new WaitForEndOfFrame();
		}
		m_bIsCharge				= true;

		float fDt				= 0.0f;
		float fEt				= 0.2f;
		float fPer				= 0.0f;

		float fStartPer			= fStartPerTemp;
		float fEndPer			= fEndPerTemp;

		// The fill moves by fGap toward the end value over 0.2 s. For example, from 0.2 to 0.5 it
		// sits at about 0.2 + 0.3 * 0.96875 = 0.49 halfway through.
		float fGap				= Mathf.Abs(fEndPer - fStartPer);
		while (fDt < fEt && m_bIsCharge)
		{
			fPer				= QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);
			if(fStartPer < fEndPer)
			{
				m_pSpriteButton.fillAmount = fStartPer + fGap * fPer;
			}
			else
			{
				m_pSpriteButton.fillAmount = fStartPer - fGap * fPer;
			}

			yield return new WaitForEndOfFrame();
			fDt				+= Time.deltaTime;
		}

		// The loop ends with fPer below 1, so the exact end ratio is written here.
		m_pSpriteButton.fillAmount = fEndPer;
		m_bIsCharge			= false;
	}
	IEnumerator _WhiteEffect()
	{
		float fDt				= 0.0f;
		float fEt				= 1.0f;
		float fPer				= 0.0f;

		// The button starts 20% larger under a fully opaque white overlay, then both ease back to
		// normal over one second.
		m_pTransformScaleBase.localScale = Vector3.one * 1.2f;
		m_pSpriteButton_White.alpha		= 1.0f;

		m_bIsWhiteEffect		= true;
		GameManager.Instance.m_pSoundManager.Play("Effect_Order_Blink");
		while (fDt < fEt && m_bIsWhiteEffect)
		{
			fPer							= QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

			m_pSpriteButton_White.alpha		= 1.0f - fPer;
			m_pTransformScaleBase.localScale= Vector3.one * (1.0f + (0.2f) * (1.0f - fPer));

			yield return new WaitForEndOfFrame();
			fDt								+= Time.deltaTime;
		}
		// The final reset only happens when the flag is still set after the loop.
		if (m_bIsWhiteEffect)
		{
			m_pSpriteButton_White.alpha		= 0.0f;
			m_pTransformScaleBase.localScale= Vector3.one;
		}
		m_bIsWhiteEffect		= false;
	}
	public void OrderBlink()
    {
        Initialize();
        // Blinking starts only when the fill is full. _OrderBlink just accumulates elapsed time
        // while m_bOrderBlink stays set.
        if (m_pSpriteButton.fillAmount >= 1.0f)
        {
            m_bOrderBlink = true;
            StartCoroutine(_OrderBlink());
        }
    }
    private IEnumerator _OrderBlink()
    {
        float fDt = 0.0f;
        while (m_bOrderBlink)
        {
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
    }
	public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		float	fPer	= 0.0f;

		fNowTime		= fNowTime / fEndTime;
		fPer			= EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
		return fPer;
	}
	/// <summary>
	/// Same ease-out as in Ingame_Operator: StartValue + EndValue * ((t - 1)^5 + 1) with t =
	/// fNowTime / fEndTime.
	/// </summary>
	public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		float	fPer	= 0.0f;

		fNowTime		= fNowTime / fEndTime;
		fNowTime		= fNowTime - 1;
		fPer			= EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1.0f) + StartValue;

		return fPer;
	}
	/// <summary>
	/// Both fuel accessors XOR with this value, so they must keep using the same one for the count
	/// to read back correctly.
	/// </summary>
	private int GetXORIntiger()
	{
		return 3564487;
	}
	public void SetNowFuel(int iFuel)
    {
        int iSetFuel = iFuel;
        // Clamps to 0..m_iMaxFuel; for example, with a cap of 10, -3 becomes 0 and 12 becomes 10.
        if (iSetFuel < 0)
        {
            iSetFuel = 0;
        }
        else if (iSetFuel > m_iMaxFuel)
        {
            iSetFuel = m_iMaxFuel;
        }

		m_iNowFuel			= iSetFuel ^ GetXORIntiger();
    }
	
	public int GetNowFuel()
	{
		return m_iNowFuel ^ GetXORIntiger();
	}
}
