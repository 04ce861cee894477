// 언어 번호 (StringManager.m_iLocal) : 2번 지역은 갈라벨 친구 초대, 그 밖은 카카오톡
public enum eLanguage
{
	kor = 2,
}
