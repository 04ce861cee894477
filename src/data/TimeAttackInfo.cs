/*
 * Time attack ranking row holding a rank, a clear time and user info.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public struct _TTimeAttackRanker
{
	public int m_iRanking;

	public TimeSpan m_pTimeSpanClearTime;

	public _TFriendList m_tUserInfo;
}
