// PlayerPrefs "Langauge" : 2번 언어는 _J / j 이미지를 쓴다
public enum eLANGUAGE
{
	JAPANESE = 2,
}
