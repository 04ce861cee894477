/*
 * Moves one small robot icon along a shrinking path around the centre for the inventory power-up
 * and upgrade animations. Set chooses the icon's starting angle from its slot. Each Animation
 * method starts a coroutine that steps angle, radius, alpha and scale until the radius reaches
 * zero, and IsAnimation reports whether that coroutine is still running.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Inventory_Animation_Child : MonoBehaviour
{
	private bool m_bAnimate = false;
	private UISprite m_pSprite = null;

	public float fRadian = 0f, fAdd = 0.1f;
	
	//===================================================
	public void Set( int iRobotIconIndex, float fCount, float fPos )
	{
		// An index of 0 or below leaves both the angle and the icon unchanged.
		if ( iRobotIconIndex <= 0 ) return;
		
		// Spreads icons evenly round the circle: slot 1 of 4 starts at 1/4 × 2π = π/2.
		fRadian = fPos / fCount * 3.1415927f * 2f;
		
		if ( m_pSprite == null )
		{
			m_pSprite = GetComponent< UISprite >();
		}
		
		GameManager.Instance.m_pABManager.SetRobotIcon( iRobotIconIndex, m_pSprite );
	}
	
	//===================================================
	public void AnimationPowerUp()
	{
		m_bAnimate =  true;
		
		fAdd = 0.17f;
		
		StartCoroutine(_AnimationPowerUp());
	}
	
	//===================================================
	private IEnumerator _AnimationPowerUp()
	{
		Vector3 vScale = transform.localScale;
            		
		Vector3 vPos = transform.localPosition;
		
		float fRange = 300f;
						
		// Radius falls from 300 by 7 per step, 43 steps about 0.04 s apart, while angular speed
		// grows 3% per step, so the icon spirals inward ever faster.
		while( fRange > 0f )
		{
			fAdd *= 1.03f;
			fRadian += fAdd;
			
			vPos.x = Mathf.Cos( fRadian ) * fRange;
			
			if ( fRadian > 3.1415927f * 2f ) fRadian -= 3.1415927f * 2f;

			
			// The y sign runs against sin, so the icon effectively sits at (r·cos, −r·sin).
			if ( 3.1415927f < fRadian ) vPos.y = ( Mathf.Sqrt( ( fRange * fRange - vPos.x * vPos.x ) ) );
			else vPos.y = -( Mathf.Sqrt( ( fRange * fRange - vPos.x * vPos.x ) ) );
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.04f ) );
			
			// Alpha stays above 1 until the radius drops below 150, then fades; below radius 100
			// the scale also shrinks linearly.
			m_pSprite.alpha = fRange / 150f;
			
			transform.localPosition = vPos;
            
			if ( fRange < 100f ) transform.localScale = ( vScale * fRange / 100.0f );
			
			fRange -= 7;
		}
		
		m_pSprite.alpha = 0f;
		
		m_bAnimate = false;
	}
	
	//===================================================
	public void AnimationUpgrade()
	{
		m_bAnimate =  true;
		 
		// Angles past π are mirrored into 0..π and given a negative step.
		if ( fRadian > 3.1415927f )
		{			
			fRadian = 3.1415927f * 2f - fRadian;
			fAdd = -0.1f;
		}
		else
		{
			fAdd = 0.1f;
		}
		
		StartCoroutine(_AnimationUpgrade());
	}

	//===================================================
	private IEnumerator _AnimationUpgrade()
	{		
		Vector3 vScale = transform.localScale;
            		
		Vector3 vPos = transform.localPosition;
		
		float fRange = 300f;
						
		while( fRange > 0f )
		{
			fAdd *= 1.032f;
			fRadian += fAdd;
			
			vPos.x = Mathf.Cos( fRadian ) * fRange;
			
			// The step reverses whenever the angle leaves 0..π, so the icon swings back and forth
			// along a half ellipse instead of circling.
			if ( fAdd < 0 )
			{
				if ( fRadian < 0.0f ) fAdd = -fAdd;
				
				vPos.y = ( Mathf.Sqrt( ( fRange * fRange - vPos.x * vPos.x ) ) / 2 );
			}
			else
			{
				if ( fRadian > 3.1415927f ) fAdd = -fAdd;
				
				vPos.y = ( Mathf.Sqrt( ( fRange * fRange - vPos.x * vPos.x ) ) / 2 * -1 );
			}
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.02f ) );

			// Squashes the swing again and lifts it by 200 × r / 300, so the path's centre slides
			// from y 200 down to 0 as r runs from 300 to 0 in 60 steps of 5.
			vPos.y = vPos.y / 2 + 200 * fRange / 300.0f;
			
			m_pSprite.alpha = 1f;
			
			transform.localPosition = vPos;
            
			if ( fRange < 100f ) transform.localScale = ( vScale * fRange / 100.0f );
			
			fRange -= 5;
		}
		
		m_pSprite.alpha = 0f;
		
		m_bAnimate = false;
	}
	
	//===================================================
	public bool IsAnimation()
	{
		return m_bAnimate;
	}
}
