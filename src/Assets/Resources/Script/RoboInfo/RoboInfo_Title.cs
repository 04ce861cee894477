/*
 * Slides a title object horizontally toward m_vTargetPos.x, which Show sets to 0 to show it or to
 * -650 to hide it. A single endless AnimateObject loop started in Awake does the moving.
 */
using UnityEngine;
using System.Collections;

public class RoboInfo_Title : MonoBehaviour
{
    public Vector3 m_vTargetPos;
    /// <summary>
    /// True while the AnimateObject loop runs, so at most one loop runs at a time. OnDisable clears
    /// it because deactivating the GameObject stops its coroutines, and a later Show(true) can then
    /// start a fresh loop.
    /// </summary>
    bool        m_bAnimate = false;

    private void Awake()
    {        
        // The starting target is the placed position, so the loop idles until Show changes it.
        m_vTargetPos = this.transform.localPosition;
        StartCoroutine( this.AnimateObject() );
    }
    private void OnDisable()
    {
        m_bAnimate = false;
    }
    public void Show( bool bShow )
    {
        if( bShow ) {
            m_vTargetPos.x = 0.0f;
            StartCoroutine( this.AnimateObject() );
        } else {
            // Hiding relies on the already running loop to pick up the new target.
            m_vTargetPos.x = -650.0f;
        }
    }
    /// <summary>
    /// Every 0.05 s this compares x with the target. When they differ, it moves by a fixed tenth of
    /// the starting gap each 0.01 s tick until it reaches or passes the target, then snaps; for
    /// example, going from -650 to 0 takes about ten steps of 65.
    /// </summary>
    IEnumerator AnimateObject()
    {
        if( m_bAnimate == false ) {
            m_bAnimate = true;
            Vector3 vPosTemp = this.transform.localPosition;
            while ( true )
            {
                if( this.transform.localPosition.x > m_vTargetPos.x ) {
                    vPosTemp = this.transform.localPosition;
                    float fSpeed = ( m_vTargetPos.x - this.transform.localPosition.x ) * 0.1f;
                    while( this.transform.localPosition.x > m_vTargetPos.x ) {
                        
                        vPosTemp.x += fSpeed;
                        this.transform.localPosition = vPosTemp;
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                    this.transform.localPosition = m_vTargetPos;
                } else if( this.transform.localPosition.x < m_vTargetPos.x ) {
                    vPosTemp = this.transform.localPosition;
                    float fSpeed = ( m_vTargetPos.x - this.transform.localPosition.x ) * 0.1f;
                    while( this.transform.localPosition.x < m_vTargetPos.x ) {
                        vPosTemp.x += fSpeed;
                        this.transform.localPosition = vPosTemp;
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                    this.transform.localPosition = m_vTargetPos;
                }
                yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
            }
        }        
    }
}
