using UnityEngine;
using System;
using System.Collections;

// PacketParser.Send_* 가 PacketLoad 를 시작한 패킷을 받아, 응답이 처리될 때까지 m_bOK 를 false 로 둔다.
public class NetworkManager : MonoBehaviour
{
    public bool m_bOK = true;   // 마지막으로 보낸 패킷의 응답 처리가 끝났는가

    bool m_bServerPopup = false;

    #region Send

    public void SendWork(_TPacket tPacket)
    {
        m_bOK = false;

        if (DevelopInfo.IsPacketLogShow())
        {
            Debug.Log("SendWork : " + tPacket.strCommand + " (" + tPacket.strResultPacket + ")");
        }

        StartCoroutine(_SendWork(tPacket));
    }

    IEnumerator _SendWork(_TPacket tPacket)
    {
        // PacketLoad 가 응답을 다 처리하면 m_bMessageSend 가 false 가 된다.
        while (PacketParser.m_bMessageSend)
        {
            yield return null;
        }

        m_bOK = true;
    }

    #endregion

    #region Server Popup

    // 서버 점검 : 확인 후 앱 종료
    public void OpenServer_Maintenance(string strTitle, string strContext)
    {
        if (m_bServerPopup)
        {
            return;
        }
        m_bServerPopup = true;

        StartCoroutine(_OpenServerPopup(strTitle, strContext));
    }

    // 서버 점검 ("888") : 점검 시간 표시
    public void OpenServer_Maintenance(DateTime tStartTime, DateTime tEndTime, int iType)
    {
        string strContext = string.Format("{0}\n{1:yyyy.MM.dd HH:mm} ~ {2:yyyy.MM.dd HH:mm}",
            StringManager.GetGameString(304), tStartTime, tEndTime);

        if (DevelopInfo.IsPacketLogShow())
        {
            Debug.Log("Server Maintenance type " + iType + " : " + tStartTime + " ~ " + tEndTime);
        }

        OpenServer_Maintenance(StringManager.GetGameString(303), strContext);
    }

    // 다른 곳에서 접속했거나 세션이 끝남 (syserr 3, 4, 11) : 확인 후 앱 종료
    public void OpenServer_NoUserOnline()
    {
        if (m_bServerPopup)
        {
            return;
        }
        m_bServerPopup = true;

        StartCoroutine(_OpenServerPopup("Disconnected", "Your session has ended.\nPlease start the game again."));
    }

    IEnumerator _OpenServerPopup(string strTitle, string strContext)
    {
        GameManager.Instance.HideLoadingCicle(true);
        GameManager.Instance.OpenDialog(strTitle, strContext, StringManager.GetGameString(50003), string.Empty);

        yield return null;

        while (GameManager.Instance.GetIsDialogOpen())
        {
            yield return null;
        }

        GameManager.Instance.DestroyDialogBox();
        Application.Quit();
    }

    #endregion
}
