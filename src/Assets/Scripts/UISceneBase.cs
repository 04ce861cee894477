using UnityEngine;
using System.Collections;

// 씬 루트 스크립트 (UI_WarmProject, UI_LobbyManager, Ingame_Manager) 의 기반
public class UISceneBase : MonoBehaviour
{
    // 씬이 시작될 때 한번
    protected void Start()
    {
        OnStart();
    }

    public virtual void OnStart()
    {
    }

    // 로비 메인 버튼 (OnLobbyButtonClick)
    public virtual void OnButtonClick(int iButtonIndex)
    {
    }

    public virtual void OnButtonDBLClick(int iButtonIndex)
    {
    }

    // 채팅 메시지 수신
    public virtual void Recv_ChattingMessage(string strNickName, string strText, int iType)
    {
    }
}
