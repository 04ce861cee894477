// 스토어 번호 (DevelopInfo.m_iStoreSelect 와 비교하는 int 상수)
public class Network_Direct
{
	public class E_STORE_SELECT
	{
		public const int STORE_SELECT_AMAZON	= (int)DevelopInfo.StoreSelect.AMAZON;
		public const int STORE_SELECT_SAMSUNG	= (int)DevelopInfo.StoreSelect.SAMSUNG;
	}
}
