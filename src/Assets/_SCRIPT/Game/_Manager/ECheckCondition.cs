// 인게임에서 보는 콜로니 조건 (_TColonyCondition.m_iConditionType)
public enum ECheckCondition
{
	Ingame_Core		= 1,	// 나오지 않는 코어 : value[0] 버블 그룹
	Ingame_Disturb	= 14,	// 방해 코어 : value[0] 확률, value[1]~[2] 횟수
}
