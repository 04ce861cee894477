using UnityEngine;
using System.Collections;

public class Define
{
	// Lobby_Achieve_Popup.ShowAchievement 의 창 종류
	public enum Achievement_PopupShowType
	{
		ePopupShow_Starts				= 0,	// 업적 첫 달성
		ePopupShow_ClickItemBox			= 1,	// 보상 받음 : 아이템 박스
		ePopupShow_Continue				= 2,	// 진행도 / 보상 받기
		ePopupShow_IsTakeRewardError	= 3,	// 보상 받기 실패
		ePopupShow_IsCompleteError		= 4,	// 달성 실패
	}

	// Text/Achievement 의 보상 종류 (Lobby_BattleMessage_Item_Reward 와 같은 번호, 같은 Stamp)
	public enum Achievement_RewardType
	{
		ePlatinum		= 1,	// Stamp_06
		eEnergy			= 2,	// Stamp_09
		eGold			= 3,	// Stamp_07
		eEmerald		= 4,	// Stamp_08
		eRobot			= 5,	// 로봇 아이콘
		eItem			= 6,	// Stamp_12
		ePower			= 7,	// Stamp_13
		eItem_Ship		= 8,	// Stamp_14
		eItem_Planet	= 9,	// Stamp_15
	}
}
