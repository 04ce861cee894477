// 저장되는 버블 상태 (한 자리 숫자)
public enum EIngameBubbleState
{
	Normal_Core		= 0,
	Enhance_Core	= 1,
}
