/*
 * Shows or hides an element by multiplying its scale by 1.4 or 0.6 per step, reading the latest
 * Show request on each step. Show puts the element back at the origin.
 */
using UnityEngine;
using System.Collections;

public class NickNameSized : MonoBehaviour
{
	private bool	m_bAnimation;
	private bool	m_bShow = true;
	private Vector3 m_vSize = Vector3.one;
	
	public bool IsShow()
	{
		return m_bShow;
	}
	
	public void Show( bool bShow )
	{
		m_bShow = bShow;
		
		if( m_bAnimation == false )
		{
			m_vSize = transform.localScale;
			transform.localPosition = Vector3.zero;
			StartCoroutine( _Show() ); 
		}
	}
	
	IEnumerator _Show()
	{
		m_bAnimation = true;
		
		while( true )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			transform.localScale = m_vSize;
			
			if( m_bShow == false ) m_vSize = m_vSize*0.6f;
			else m_vSize = m_vSize*1.4f;
			
			if( m_bShow == true )
			{
				if( m_vSize.x > 1f ) 
				{
					m_vSize = Vector3.one;
					transform.localScale = m_vSize;
					break;
				}
			}
			else if( m_vSize.x < 0.02f )
			{
				// Example from scale 1: eight steps of 0.6 drop below 0.02, so the element is
				// moved to a distant fixed position instead of reaching zero.
				m_vSize = new Vector3( 0.02f, 0.02f, 0.02f );
				transform.localPosition = new Vector3( 9999f, 9999f, 8888f );
				break;
			}
		}
		
		m_bAnimation = false;
	}
}
