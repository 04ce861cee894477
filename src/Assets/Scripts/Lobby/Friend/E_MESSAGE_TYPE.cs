// UI_LobbyManager.CreateMessageBox 의 창 스타일 (Lobby_MessageBox : 1 확인버튼, 4 일반 확인버튼)
public enum E_MESSAGE_TYPE
{
	MSG_INFO = 1,
	MSG_WARNING = 4,
}
