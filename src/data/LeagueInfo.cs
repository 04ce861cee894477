/*
 * Ranking row holding a rank, a league point total and the user's friend-list record.
 */
using System.Runtime.CompilerServices;

using UnityEngine;
using AnimationOrTween;

public struct _TLeagueRanker
{
	public int m_iRanking;

	public int m_iLeaguePoint;

	public _TFriendList m_tUserInfo;
}
