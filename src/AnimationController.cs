/*
 * Keeps animation state for three channels (position, alpha and scale), each with a float progress
 * value and stop, pause and done flags in public fields. The class animates nothing itself: other
 * code reads and writes the fields, and the methods only set or clear groups of them, for all
 * channels at once or for one channel.
 */
using UnityEngine;
//==============================================================================================================
// アニメーションに関する制御・情報格納用クラス
// 格納する情報は
// ・進捗度
// ・アニメーションを終了させるかどうか
//
// アニメーションに関する機能としては
// ・クラスに格納されている情報（↑を参照）を初期化する機能
// 
//==============================================================================================================
public class AnimationController
{
	//-----------------------------
	// アニメーションの進捗度
	//-----------------------------
	public float m_fProgress_Pos, m_fProgress_Alpha, m_fProgress_Scale;

	//----------------------------
	// アニメーションを終了させるか
	//----------------------------
	public bool m_bStopAnimation_Scale;
	public bool m_bStopAnimation_Alpha;
	public bool m_bStopAnimation_Pos;
	/// <summary>
	/// Pause flags are separate from the stop flags. PauseAll sets them, ResumeAll clears them, and
	/// the reset methods clear them too.
	/// </summary>
	public bool m_bPauseAnimation_Scale;
	public bool m_bPauseAnimation_Alpha;
	public bool m_bPauseAnimation_Pos;
	/// <summary>
	/// StopAll sets the done flags along with the stop flags. Only Reset or the matching
	/// per-channel reset clears them.
	/// </summary>
	public bool m_bDoneAnimation_Scale;
	public bool m_bDoneAnimation_Alpha;
	public bool m_bDoneAnimation_Pos;

	//==========================================================
	// 初期化
	//==========================================================
	public void Reset()
	{
		// Returns every channel to its starting state, with progress at zero and no flag set.
		m_fProgress_Pos = 0.0f;
		m_fProgress_Alpha = 0.0f;
		m_fProgress_Scale = 0.0f;
		m_bStopAnimation_Scale = false;
		m_bStopAnimation_Alpha = false;
		m_bStopAnimation_Pos = false;
		m_bPauseAnimation_Scale = false;
		m_bPauseAnimation_Alpha = false;
		m_bPauseAnimation_Pos = false;
		m_bDoneAnimation_Scale = false;
		m_bDoneAnimation_Alpha = false;
		m_bDoneAnimation_Pos = false;
	}
	public void Reset_Scale()
	{
		m_fProgress_Scale = 0.0f;
		m_bStopAnimation_Scale = false;
		m_bPauseAnimation_Scale = false;
		m_bDoneAnimation_Scale = false;
	}
	public void Reset_Alpha()
	{
		m_fProgress_Alpha = 0.0f;
		m_bStopAnimation_Alpha = false;
		m_bPauseAnimation_Alpha = false;
		m_bDoneAnimation_Alpha = false;
	}
	public void Reset_Pos()
	{
		m_fProgress_Pos = 0.0f;
		m_bStopAnimation_Pos = false;
		m_bPauseAnimation_Pos = false;
		m_bDoneAnimation_Pos = false;
	}

	//===================================
	// アニメーションを終了する
	//===================================
	public void StopAll()
	{
		// Progress values are left unchanged.
		m_bStopAnimation_Scale = true;
		m_bStopAnimation_Alpha = true;
		m_bStopAnimation_Pos = true;
		m_bDoneAnimation_Scale = true;
		m_bDoneAnimation_Alpha = true;
		m_bDoneAnimation_Pos = true;
	}
	//===================================
	// アニメーションを一時停止する
	//===================================
	public void PauseAll()
	{
		// Only the pause flags change, so a stopped channel stays stopped after ResumeAll.
		m_bPauseAnimation_Scale = true;
		m_bPauseAnimation_Alpha = true;
		m_bPauseAnimation_Pos = true;
	}
	//=========================================
	// 一時停止中のアニメーションを再開する
	//=========================================
	public void ResumeAll()
	{
		m_bPauseAnimation_Scale = false;
		m_bPauseAnimation_Alpha = false;
		m_bPauseAnimation_Pos = false;
	}
}
