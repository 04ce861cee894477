using UnityEngine;

// Info.NewMoveToEaseOut 이 "CustonScript" 밑에 만들어 붙이는 스크립트
public class MoveToEaseOut : MonoBehaviour
{
}
