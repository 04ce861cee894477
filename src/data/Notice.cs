/*
 * Image notice entry made of an index, a link string and a texture link string.
 */
using System.Runtime.CompilerServices;

public struct _TImageNotice

{

	public int m_iIndex;

	public string m_strLink;

	public string m_strTextureLink;

}
