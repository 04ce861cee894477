using UnityEngine;

// PacketParser.Send_* 가 만들어 PacketLoad 로 보내는 요청 하나
public struct _TPacket
{
    public string strCommand;       // ":8181/..." 로그인 서버, ":8182/..." 게임 서버 명령
    public bool bLoginServer;       // true : Info_LoginServer, false : Info_GameServer
    public bool bUseUID;            // 명령 뒤에 UID 를 붙인다
    public string strResultPacket;  // 응답 JSON 의 결과 키
    public string strOption;        // 쿼리 (없으면 string.Empty)
    public bool bUsetoken;          // ?token= 을 붙인다

    public static _TPacket empty = new _TPacket(string.Empty, false, false, string.Empty, string.Empty, false);

    public _TPacket(string strCommand, bool bLoginServer, bool bUsetoken, string strResultPacket, string strOption, bool bUseUID)
    {
        this.strCommand = strCommand;
        this.bLoginServer = bLoginServer;
        this.bUseUID = bUseUID;
        this.strResultPacket = strResultPacket;
        this.strOption = strOption;
        this.bUsetoken = bUsetoken;
    }

    public void Set(string strCommand, bool bLoginServer, bool bUsetoken, string strResultPacket, string strOption, bool bUseUID)
    {
        this = new _TPacket(strCommand, bLoginServer, bUsetoken, strResultPacket, strOption, bUseUID);
    }
}
