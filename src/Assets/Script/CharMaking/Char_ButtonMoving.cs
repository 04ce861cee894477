/*
 * Slides a UI element sideways between a shown and a hidden position, and MoveUp shifts it
 * vertically in ten steps. Both motions run as coroutines that step the local position, pausing
 * through RUtil._WaitForSecound between steps, and then snap to a fixed end point.
 */
using UnityEngine;
using System.Collections;

public class Char_ButtonMoving : MonoBehaviour
{
	public Vector3 m_vBasePos;
	
	private bool	m_bShow = false;
	private Vector3 m_vAddPos = Vector3.zero;
	private Vector3 m_vAddPos2 = Vector3.zero;
	
	private bool	m_bAnimated;
	private bool	bLoop = true;
	
	public bool		m_bMoveLeft;
	
	public void Show( bool bShow )
	{
		m_bShow = bShow;
		
		if( m_bMoveLeft ) m_vAddPos.x = -72f;
		else m_vAddPos.x = 72f;
		
		if( m_bAnimated == false )
		{
			StartCoroutine( _Animation() );
		}
	}
	
	IEnumerator _Animation()
	{
		m_bAnimated = true;
		bLoop = true;
		
		Vector3 vPos = transform.localPosition;
		
		// m_bShow is read again on each pass, so a Show call in the middle of a slide reverses it.
		// Example, m_bMoveLeft shown from x -720: steps of +72 reach 0, the next value of 72 ends
		// the loop, and the element then snaps to m_vBasePos.
		while( bLoop )
		{
			transform.localPosition = vPos;
			
			if( m_bShow ) vPos -= m_vAddPos;
			else vPos += m_vAddPos;
			
			if( m_bShow )
			{
				if( m_bMoveLeft ){ if( vPos.x > 0 ) bLoop = false; }
				else { if( vPos.x < 0 ) bLoop = false; } 
			}
			else
			{
				if( m_bMoveLeft ){ if( vPos.x < -720 ) bLoop = false; }
				else { if( vPos.x > 720 ) bLoop = false; }
			}
				
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		m_bAnimated = false;
		
		if( m_bShow ) transform.localPosition = m_vBasePos;
		else
		{
			if( m_bMoveLeft ) transform.localPosition = m_vBasePos - new Vector3( 720f, 0f, 0f );
			else transform.localPosition = m_vBasePos - new Vector3( -720f, 0f, 0f );
		}
	}
	
	
	public void MoveUp( bool bUp )
	{
		if( bUp ) m_vAddPos2.y = -m_vBasePos.y/10;
		else m_vAddPos2.y = m_vBasePos.y/10;
		
		StartCoroutine( _AnimationMoveUp() );
	}
	
	IEnumerator _AnimationMoveUp()
	{
		for( int i=0; i<10; i++ )
		{
			transform.localPosition += m_vAddPos2;
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		if( m_vAddPos2.y > 0 ) transform.localPosition = Vector3.zero;
		else transform.localPosition = m_vBasePos;
	}
}
