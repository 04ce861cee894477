/*
 * Scrolls an announcement label across a fixed band and loops it. SetText sets the text, measures
 * its scaled width and starts the scrolling coroutine. The m_bPlay flag lets only one scrolling
 * loop run at a time. Empty text sets m_bStop, which ends the loop and hides the background.
 */
using UnityEngine;
using System.Collections;

public class RollingScript : MonoBehaviour 
{
	public UISprite m_pRollingBackGround;
	
	private UIPanel			m_pPanel_RollingText;
	
	private UILabel			m_pLabel;
	
	private float			fFontWidth;
	
	private Vector3			vPos;
	
	/// <summary>
	/// Half-width of the band: the text re-enters at +350 and rests at -350.
	/// </summary>
	private float			fBasePos = 350f;
	
	public float			fSpeed = 150.0f;
	
	private bool			m_bInit;
	private bool			m_bPlay;
	
	private bool			m_bStop;
	
	void Initialize()
	{	
		if(true == m_bInit)
		{
			return;
		}
		
		m_bInit					= true;
		
		m_pPanel_RollingText	= GetComponent<UIPanel>();
		
		m_pLabel				= transform.Find("Announcement").GetComponent<UILabel>();
		
		if(null == m_pRollingBackGround)
		{
			m_pRollingBackGround	= transform.Find("BackGround").GetComponent<UISprite>();
		}
		
		vPos					= m_pLabel.transform.localPosition;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		RefreshFontWidth();
	}
	
	void RefreshFontWidth()
	{
		Initialize();
		
		// Scaled by the object's x scale so it matches the units of localPosition.
		fFontWidth = transform.localScale.x*m_pLabel.width;	
	}
	
	public void SetVisible(bool bVisible)
	{
		Initialize();
		
		if(true == bVisible)
		{
			m_pPanel_RollingText.alpha = 1.0f;
			m_pRollingBackGround.alpha = 1.0f;
		}
		else
		{
			m_pPanel_RollingText.alpha = 0f;
			m_pRollingBackGround.alpha = 0f;
		}
	}
	
	public void SetText(string strText)
	{
		Initialize();
		
		// Only an empty string stops scrolling; null takes the other branch.
		if(string.Empty == strText)
		{
			m_bStop = true;
			
			if(null != m_pRollingBackGround)
			{
				m_pRollingBackGround.gameObject.SetActive(false);
			}
		}
		else
		{
			m_bStop = false;
			
			if(null != m_pRollingBackGround)
			{
				m_pRollingBackGround.gameObject.SetActive(true);	
			}
		}
		
		
		
		m_pLabel.text = strText;

		RefreshFontWidth();
		
		// Places the label already past the left end, so the first loop step wraps it to the right
		// edge.
		vPos.x = -fBasePos-fFontWidth;
		
		m_pLabel.transform.localPosition = vPos;
		
		StartCoroutine(_UpdatePos());
	}
	
	/// <summary>
	/// Moves left at fSpeed per second, or three times that while right of -350. Entering at 350 it
	/// snaps to -350 and waits 2 seconds, then scrolls out and wraps. With width 200 and speed 150,
	/// entering takes about 1.6 seconds and leaving about 1.3.
	/// </summary>
	IEnumerator _UpdatePos()
	{
		// A second SetText while this runs starts no new loop; the running loop picks up the new
		// vPos.
		if(false == m_bPlay)
		{
			m_bPlay	= true;
		
			float fStartTime		= RealTime.time;
			
			bool  bWaitting			= false;
			
			while(false == m_bStop)
			{	
				fStartTime		= RealTime.time;
				
				yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
				
				vPos.x -= fSpeed*(RealTime.time - fStartTime);
				
				if(vPos.x < -fBasePos)
				{
					if(true == bWaitting)
					{
						vPos.x = -fBasePos;
						
						m_pLabel.transform.localPosition = vPos;
						
						yield return StartCoroutine( RUtil._WaitForSecound(2) );
		
						bWaitting = false;
					}
				}
				else
				{
					vPos.x -= fSpeed*(RealTime.time - fStartTime)*2;
				}
				
				m_pLabel.transform.localPosition = vPos;
				
				if(vPos.x < -fBasePos-fFontWidth)
				{
					bWaitting	= true;
					vPos.x		= fBasePos;
				}
			}
			
			m_bPlay	= false;
		}
	}
}
