/*
 * Forwards each click name, with an empty option string, to the CharacterManager five levels up,
 * which is looked up on the first click.
 */
using UnityEngine;

public class Char_MessageBox : OnClick_Parent
{
	private CharacterManager m_pParent;
	
	public override void OnChildClick (string ObjectName)
	{
		if( m_pParent == null )
		{
			m_pParent = transform.parent.parent.parent.parent.parent.GetComponent<CharacterManager>();
		}
		
		m_pParent.OnChildClick( ObjectName, string.Empty );
	}
}
