/*
 * Shows a drawn robot's rarity on a child label, spins this object, and moves it through three
 * sibling waypoints named 01, 02 and 03. When the moves end, the spin loop stops, the position
 * resets to zero and the object deactivates.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Gacha_Item : MonoBehaviour
{
	public bool	m_bAnimation	= false;
	
	Vector3[]	m_vPosTarget	= new Vector3[3];
	
	public void StartMove(int iIndex = -1)
	{
		_TInfoRobot	tInfo;

		// -1 reads the single draw result; any other value reads the multi-draw result at that
		// index, with negatives clamped to 0, so -2 reads index 0.
		int	iItemIndex	= iIndex;

		if (iItemIndex < 0) 
			iItemIndex = 0;

		if( iIndex == -1)
			tInfo	= Info.GetRobotManager().GetRobot( InfoMyChar.GetGachaGetItem() );
		else
			tInfo	= Info.GetRobotManager().GetRobot( InfoMyChar.GetGachaGetItem2(iItemIndex) );

		UILabel		pLabel		= transform.Find("Label").GetComponent<UILabel>();
		
		pLabel.text				= tInfo.m_iRare.ToString();
		
		pLabel.transform.localScale	= Vector3.one * 2.0f;
		
		m_bAnimation			= true;
		
		m_vPosTarget[0]			= transform.parent.Find("01").localPosition;
		m_vPosTarget[1]			= transform.parent.Find("02").localPosition;
		m_vPosTarget[2]			= transform.parent.Find("03").localPosition;
		
		StartCoroutine( Animiiiiii() );
		StartCoroutine( AnimMove() );
	} 
	
	IEnumerator Animiiiiii()
	{
		while( m_bAnimation )
		{
			transform.Rotate( 0f, 0f, 35f );
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.02f ) );
		}
		
		gameObject.SetActive( false );
	}
	
	IEnumerator AnimMove()
	{
		yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
		
		for( int j = 0; j < 3; ++j)
		{
			// Each leg moves one fifth of the remaining x and y distance per step, so after five
			// steps the object lands on the waypoint: 100 units away means steps of 20.
			Vector3 vPosAdd	= m_vPosTarget[j] - transform.localPosition;
			vPosAdd			*= 0.2f;
			vPosAdd.z		= 0.0f;
			
			for( int i = 0; i < 5; ++i)
			{
				transform.localPosition	+= vPosAdd;
				
				yield return StartCoroutine( RUtil._WaitForSecound(0.025f ));
			}
		}
		
		// Clearing the flag ends the Animiiiiii loop, which then deactivates the object.
		m_bAnimation			= false;
		
		transform.localPosition = Vector3.zero;
	}
}
