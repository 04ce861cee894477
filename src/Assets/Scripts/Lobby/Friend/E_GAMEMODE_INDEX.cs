// Battle_WaitForAccept.SetMode : 0 대기모드, 1 친구의 수락을 기다림
public enum E_GAMEMODE_INDEX
{
	GAMEMODE_FRIEND = 1,
}
