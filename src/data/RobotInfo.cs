/*
 * Robot icon data: a type, its info widgets and text. Robot book entry: an index and an open
 * state.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;

public struct _TRobotIconInfo
{
	public int m_iType;

	public List<UIWidget> m_listInfoWidget;

	public string m_strInfo;
}

public struct _TRobotBook
{
	public int m_iIndex;

	public int m_iOpenState;
}
