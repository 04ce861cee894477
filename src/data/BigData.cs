/*
 * Per-colony record holding an index and its played and completed flags.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public struct _TColonyPlayInfo
{
	public int m_iColonyIndex;

	public bool m_bPlayed;

	public bool m_bCompleted;
}
