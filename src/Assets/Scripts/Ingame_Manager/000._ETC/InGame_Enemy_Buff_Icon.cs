/*
 * Draws one enemy buff icon with a remaining-turn label, placed in a vertical stack beside the
 * enemy. The first SetIcon call fixes the skill, sets the sprite and turn text, and starts a
 * shrink-in animation plus a per-frame turn watcher. Later calls only slide the icon to its new
 * slot. Each animation waits for the skill icon atlas, which Initialize starts loading, and
 * DestroyIcon fades the icon out before removing it. SetOwner must come before the first SetIcon,
 * because the turn count is read from the owner's skill.
 */
using UnityEngine;
using System.Collections;

public class InGame_Enemy_Buff_Icon : MonoBehaviour
{
	Ingame_Manager				m_pIngame_Manager;
	Ingame_Party_ChildScript	m_pOwner;

	UISprite					m_pSprite_Icon;
	UILabel						m_pLabel_Turn;

	/// <summary>
	/// -1 marks an icon that has not been placed yet; SetIcon uses it to tell first placement from
	/// relayout.
	/// </summary>
	int							m_iIndex	= -1;
	int							m_iLastIndex= -1;

	ESkill						m_eSkill;

	public float				m_fEnemyWidth;
	int							m_iBeforeTurn;
	int							m_iDepth;
	bool						m_bIsFadeOut;

	/// <summary>
	/// These are the vertical spacing between stacked icons and the icon's final scale after the
	/// shrink-in.
	/// </summary>
	float						m_fIconOffset		= 34.0f;
	float						m_fIconScale		= 0.7f;
	bool						m_bIsInit			= false;

	bool						m_bIsResourceLoad	= false;
	
	void Initialize()
	{
		if( m_bIsInit ) {
			return;
		}

		// Manager 가져오기
		RUtil.GetIngameManager(transform.parent, out m_pIngame_Manager);
		// 자원 가져오기
		m_pSprite_Icon		= transform.Find("Sprite_Icon").GetComponent<UISprite>();
		m_pLabel_Turn		= transform.Find("Label_Turn").GetComponent<UILabel>();
		StartCoroutine(
			_ResourceLoad()
		);

		m_bIsInit			= true;
	}

	IEnumerator _ResourceLoad()
	{
		UIAtlas pAtlas	= null;
		while(GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Skill_Icon", out pAtlas) == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite_Icon.atlas	= pAtlas;

		m_bIsResourceLoad		= true;
	}

	public void SetOwner(Ingame_Party_ChildScript pOwner)
	{
		m_pOwner = pOwner;
	}

	public void SetDepth(int iDepth)
	{
		Initialize();
		m_iDepth					= iDepth;
		m_pSprite_Icon.depth		= m_iDepth;
		m_pLabel_Turn.depth			= m_iDepth;
	}

	public ESkill GetSkill()
	{
		return m_eSkill;
	}

	public void SetIcon(int iIndex, int iLastIndex, ESkill eSkill)
	{
		Initialize();
		if( m_iIndex == -1 ) {
			m_iIndex		= iIndex;
			m_iLastIndex	= iLastIndex;
			m_eSkill		= eSkill;
			MakeIcon();
		} else {
			m_iIndex		= iIndex;
			m_iLastIndex	= iLastIndex;
			StartCoroutine(
				_SetPosition()
			);
		}
	}

	public void DestroyIcon()
	{
		StartCoroutine(
			_DestroyIcon()
		);
	}

	IEnumerator _DestroyIcon()
	{
		while(m_bIsResourceLoad == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		FadeOutIcon();
		// Waits for the fade flag to clear, so the object is removed only after both alphas reach
		// 0.
		while(m_bIsFadeOut) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		DestroyImmediate(gameObject);
	}

	public void FadeOutIcon()
	{
		StartCoroutine(
			_FadeOutIcon()
		);
	}

	IEnumerator _FadeOutIcon()
	{
		while(m_bIsResourceLoad == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_bIsFadeOut			= true;
		// Drops alpha by 0.02 per 0.01-second wait, about 50 steps from full opacity.
		while(m_pSprite_Icon.alpha > 0) {
			m_pSprite_Icon.alpha	-= 0.02f;
			m_pLabel_Turn.alpha		-= 0.02f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite_Icon.alpha	= 0;
		m_pLabel_Turn.alpha		= 0;
		m_bIsFadeOut			= false;
	}

///////////////////////////
/// Private Functions

	void MakeIcon()
	{
		m_pSprite_Icon.spriteName = Info.GetEnemyBuffIconSpriteName(m_eSkill);
		m_pSprite_Icon.MakePixelPerfect();
		// A battleship owner reads turns from its currently selected skill; other owners read
		// their single active skill.
		if( ((Ingame_Party_ChildScript)m_pOwner).GetIsShip() ) {
			m_iBeforeTurn	= ((ASkill_BattleShip)(((Ingame_Party_ChildScript)m_pOwner).m_pASkill)).GetSkill(ASkill_BattleShip.m_iSelectSkill).m_iTurns;
		}
		else {
			m_iBeforeTurn	= ((Ingame_Party_ChildScript)m_pOwner).m_pASkill.m_iTurns;
		}
		m_pLabel_Turn.text	= GetTurnString(m_iBeforeTurn);
		transform.localPosition		= GetNewPosition();
		StartCoroutine(_MakeIcon());
		StartCoroutine(_CheckTurn());
	}

	string GetTurnString(int iTurn)
	{
		// Only 1 to 999 turns are shown; zero, negative values and 1000 or more leave the label
		// blank.
		if( iTurn > 0 && iTurn < 1000 ) {
			return iTurn.ToString();
		}
		return string.Empty;
	}

	IEnumerator _CheckTurn()
	{
		while(m_bIsResourceLoad == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		int		nowTurn	= 0;
		while(true) {
			if( ((Ingame_Party_ChildScript)m_pOwner).GetIsShip() ) {
				nowTurn		= ((ASkill_BattleShip)(((Ingame_Party_ChildScript)m_pOwner).m_pASkill)).GetSkill(ASkill_BattleShip.m_iSelectSkill).m_iNowTurns;
			}
			else {
				nowTurn		= ((Ingame_Party_ChildScript)m_pOwner).m_pASkill.m_iNowTurns;
			}
			if(m_iBeforeTurn != nowTurn) {
				m_iBeforeTurn	= nowTurn;
				m_pLabel_Turn.text	= GetTurnString(m_iBeforeTurn);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	Vector3 GetNewPosition()
	{
		Vector3 vNewPos	= transform.localPosition;
		// x sits 20 units past half the enemy's width; for example, a width of 100 gives x = 70.
		vNewPos.x		= m_fEnemyWidth/2.0f+20.0f;
		vNewPos.y		= GetPosition(m_iIndex);
		return vNewPos;
	}

	IEnumerator _MakeIcon()
	{
		while(m_bIsResourceLoad == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		float	fScale	= 2f;
		transform.localScale	= Vector3.one*fScale;
		// Scale drops by 0.05 per 0.01-second wait from 2 to 0.7, about 26 steps, then snaps to
		// exactly 0.7.
		while(fScale > m_fIconScale)
		{
			fScale	-= 0.05f;
			transform.localScale	= Vector3.one*fScale;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		transform.localScale	= Vector3.one*m_fIconScale;
	}

	IEnumerator _SetPosition()
	{
		while(m_bIsResourceLoad == false) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		Vector3		vStartPos	= transform.localPosition;
		Vector3		vDestPos	= GetNewPosition();
		float		fDist		= vDestPos.y - vStartPos.y;
		float		fDt			= 0.0f;
		// Moves in a straight line over 0.3 seconds of frame time, then snaps to the exact slot.
		while(fDt < 0.3f){
			Vector3	vTemp		= vStartPos;
			vTemp.y				+= fDist*fDt/0.3f;
			transform.localPosition	= vTemp;
			yield return new WaitForEndOfFrame();
			fDt					+= Time.deltaTime;
		}
		transform.localPosition	= vDestPos;
	}

	/// <summary>
	/// Centers the stack on y = 0, with lower indices placed higher. With 3 icons, indices 0, 1 and
	/// 2 get 34, 0 and -34. With 2 icons, the -17 start plus (1 - i)·34 gives 17 and -17.
	/// </summary>
	float GetPosition(int iIndex)
	{
		float		fPos	= 0;
		if( m_iLastIndex % 2 == 0) {
			fPos	= m_fIconOffset/-(2.0f);
		}
		fPos	+= (m_iLastIndex/2 - iIndex) * m_fIconOffset;
		return fPos;
	}
}
