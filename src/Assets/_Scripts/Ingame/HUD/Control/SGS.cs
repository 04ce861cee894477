// 게임 스트링 인덱스
public enum SGS
{
	order_popup_1	= 746,
	order_popup_2	= 747,
}
