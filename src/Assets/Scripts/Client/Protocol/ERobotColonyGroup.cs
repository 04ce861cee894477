// 게릴라 콜로니 (스페셜 콜로니 인덱스)
public enum ERobotColonyGroup
{
	eRobotColonyGroup_RedGuerrilla1		= 1310,
	eRobotColonyGroup_BlueGuerrilla1	= 1320,
	eRobotColonyGroup_YellowGuerrilla1	= 1330,
}
