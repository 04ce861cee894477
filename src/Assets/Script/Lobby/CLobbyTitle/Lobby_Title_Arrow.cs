/*
 * Handles a title-bar arrow button that pages the colony list. The object named Arrow_Btn_R calls
 * UI_LobbyManager.ChangeColonyList(true), and any other object calls it with false. Initialize
 * runs once and is called from both Start and OnClick.
 */
using UnityEngine;

public class Lobby_Title_Arrow : MonoBehaviour {
	
	//-----------------------------------------------------------
	// 변수들
	//-----------------------------------------------------------
	
	private int	iType;	// 0 = left, 1 = right
	
	// 초기화 실행
	private bool m_bIsInit = false;
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	
	private void Initialize()
	{
		if( m_bIsInit == true ) return;
		
		// 로컬라이즈 처리
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		// Any other name keeps the default 0 and acts as the left arrow.
		if( gameObject.name == "Arrow_Btn_R" )
			iType	= 1;
		
		m_bIsInit = true;
	}
	
	//-----------------------------------------------------------
	// 시작하기 전 설정
	//-----------------------------------------------------------
	void Start()
	{
		Initialize();
	}
	
	//-----------------------------------------------------------
	// 매 프레임마다 실행-
	//-----------------------------------------------------------
	void Update()
	{
	
	}
	
	//-----------------------------------------------------------
	// 버튼이 클릭되었을 때
	//-----------------------------------------------------------
	
	void OnClick()
	{
		Initialize();
		
		if( iType == 0 )
			UI_LobbyManager.ChangeColonyList(false);
		else
			UI_LobbyManager.ChangeColonyList(true);
	}
}
