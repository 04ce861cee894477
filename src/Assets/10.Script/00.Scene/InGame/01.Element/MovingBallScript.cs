/*
 * Makes a ball follow the pointer while pressed, clamped to the rectangle of the BallGround
 * object. Start finds that object and hides the ball. SetPress shows the ball at the pointer and
 * starts a loop that repositions it every 0.01 s.
 */
using UnityEngine;
using System.Collections;
 
public class MovingBallScript : BallScript
{
    private GameObject  m_pMovingZone;

    IEnumerator UpdateMoving()
    {
        while (true) {
            Vector3 vPos = Ingame_Manager.GetScreenMousePos();
            Vector3 vPosTarget = m_pMovingZone.transform.localPosition;
            // Half the zone's scale is used as its half extent. For example, a zone at x 100 with
            // x scale 200 limits x to 0–200.
            Vector3 vSizeTarget = m_pMovingZone.transform.localScale / 2;

            if (vPos.x > vPosTarget.x + vSizeTarget.x) {
                vPos.x = vPosTarget.x + vSizeTarget.x;
            }else if(vPos.x < vPosTarget.x - vSizeTarget.x){
                vPos.x = vPosTarget.x - vSizeTarget.x;
            }

            if (vPos.y > vPosTarget.y + vSizeTarget.y) {
                vPos.y = vPosTarget.y + vSizeTarget.y;
            }
            else if (vPos.y < vPosTarget.y - vSizeTarget.y) {
                vPos.y = vPosTarget.y - vSizeTarget.y;
            }
            transform.localPosition = vPos;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    void Start()
    {
        m_pMovingZone   = GameObject.Find("BallGround");
        if (m_pMovingZone == null) {
            Info.MessageBox("MovingBallScript", "Error m_pMovingZone is null. \nMake BallGround plz");
        }
        gameObject.SetActive(false);
    }

    public void SetPress(bool isPressed)
    {
        transform.localPosition = Ingame_Manager.GetScreenMousePos();

        // Deactivating the object on release also ends the follow loop, because Unity stops
        // coroutines on inactive objects.
        gameObject.SetActive(isPressed);

        if (isPressed) {
            StartCoroutine(UpdateMoving());
        }
    }
}
