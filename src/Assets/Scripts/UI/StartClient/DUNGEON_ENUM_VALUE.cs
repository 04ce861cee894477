// 특수 던전 번호 범위 : 이어하기 대신 나가기로 처리
public enum DUNGEON_ENUM_VALUE
{
    SPECIAL_DUNGEON_CODE_START = 9000,
    SPECIAL_DUNGEON_CODE_END = 10000,
}
