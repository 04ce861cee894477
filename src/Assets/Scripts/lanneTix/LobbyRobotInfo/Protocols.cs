// Lobby_RoboInfo 의 using Protocols; 가 가리키는 이름공간 (내용 없음)
namespace Protocols
{
}
