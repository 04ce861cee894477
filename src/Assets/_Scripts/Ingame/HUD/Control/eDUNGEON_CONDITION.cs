// 콜로니 조건 (_TColonyCondition.m_iConditionType)
public enum eDUNGEON_CONDITION
{
	CHANGE_ORDERPOINT_ACH	= 18,	// 오더 포인트 획득량 : value[0] %
}
