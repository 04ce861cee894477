// 서버 cmderr
public enum ERROR_MSG
{
    SUCCESS = 0,
    ERROR_MSG_PLAYER_NOT_FOUND = 104,   // 해당 유저 없음 (카카오 check_user : 가입 전)
}
