/*
 * Loads lobby title records from the Resources text asset Text/TitleData into a list, and
 * CheckPatchData then overlays records from the TitleData asset in the text bundle. Both loaders
 * attach a TextParser component to a temporary GameObject, skip one line, and read _TLobbyTitle
 * records until EOF. Initialize clears the list, so it has to run before CheckPatchData.
 * GetTitleStruct searches the list in order, and the two static methods turn integer codes from
 * the data into ELobbyType and ETitleType values.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------
public class Info_Title_Manager : MonoBehaviour
{
	//------------------------------------------------------------------------
	private _TLobbyTitle m_pEmptyTitle;
	/// <summary>
	/// Records in load order; GetTitleStruct returns the first one that matches, so order decides
	/// which record wins when a lobby type repeats.
	/// </summary>
	private List<_TLobbyTitle> m_InfoTitle		= new List<_TLobbyTitle>();

	//------------------------------------------------------------------------
	public void Initialize()
	{
		// m_pEmptyTitle is what GetTitleStruct returns on a miss. Calling Initialize again clears
		// the list and drops any records patched in after the first call.
		m_pEmptyTitle.m_eLobbyType = ELobbyType.eLobbyType_Size;
		m_InfoTitle.Clear();

		//>> Local
		if ( DevelopInfo.m_bTextAssetReadLog )
			Debug.LogError("Info_Title_Manager Read Text");
		TextAsset		pAsset			= Resources.Load("Text/TitleData", typeof(TextAsset)) as TextAsset;
		GameObject		pTempObj		= new GameObject("TempObj");
		// TextParser is a component, so it needs a host GameObject, which is destroyed once
		// parsing is done.
		TextParser		pParser			= pTempObj.AddComponent("TextParser") as TextParser;
		pParser.SetString( pAsset.text );
		// Skips the first line of the text before any record is read.
		pParser.JumpLine();

		if ( pParser.EOF )
			return ;

		_TLobbyTitle		pTitleData	= new _TLobbyTitle();
		pTitleData.GetFromTextParser(pParser);
		// Each pass stores the record read before it and then reads the next one; the record read
		// when the parser reaches EOF ends the loop and is not added.
		while ( !pParser.EOF )
		{
			m_InfoTitle.Add(pTitleData);
			pTitleData.GetFromTextParser(pParser);
		}
		Object.Destroy(pTempObj);
	}

	//------------------------------------------------------------------------
	public void CheckPatchData()
	{
		TextAsset pAsset = new TextAsset();
		Object pObject = new Object();
		GameObject pTempObj = new GameObject( "TempObj" );
		TextParser pParser = pTempObj.AddComponent("TextParser") as TextParser;

		// pAsset exists only so GetType() can pass the TextAsset type to the bundle lookup. If the
		// bundle has no TitleData asset, the list is left unchanged.
		if( GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), "TitleData", pAsset.GetType(), out pObject ) )
		{
			pAsset = pObject as TextAsset;
			pParser.SetString(pAsset.text);
			pParser.JumpLine();

			if ( pParser.EOF )
				return ;

			_TLobbyTitle pTitleData = new _TLobbyTitle();
			pTitleData.GetFromTextParser(pParser);

			while ( !pParser.EOF )
			{
				// Contains and Remove use the record type's equality. A patched record replaces an
				// existing entry only when the two compare equal; the new entry then goes to the
				// end of the list. A record that matches nothing is simply appended.
				if( m_InfoTitle.Contains( pTitleData ) )
					m_InfoTitle.Remove( pTitleData );

				m_InfoTitle.Add(pTitleData);
				pTitleData.GetFromTextParser(pParser);
			}
		}

		Object.Destroy( pTempObj );
	}

	//------------------------------------------------------------------------
	public _TLobbyTitle GetTitleStruct( ELobbyType eLobbyType )
	{
		for ( int i=0 ; i<m_InfoTitle.Count ; ++i )
			if ( m_InfoTitle[i].m_eLobbyType == eLobbyType )
				return m_InfoTitle[i];

		// On a miss, a message box is raised and the empty title is returned, so callers always
		// get a value back.
		Info.MessageBox("Info_Title_Manager", string.Format("GetTitleStruct returned NULL - {0}", eLobbyType.ToString()) );

		return m_pEmptyTitle;

	}
	//------------------------------------------------------------------------
	public static ELobbyType GetIntToLobbyType(int iLobbyType)
	{
		// Code 18 maps to eLobbyType_Size explicitly. Codes with no case, such as 39 to 41,
		// negatives, or anything above 62, fall through default to the same value.
		switch (iLobbyType)
		{
		case 0:
			return ELobbyType.eLobbyType_Colony_Normal;
		case 1:
			return ELobbyType.eLobbyType_Colony_Special;
		case 2:
			return ELobbyType.eLobbyType_Colony_Elite;
		case 3:
			return ELobbyType.eLobbyType_ColonySelect;
		case 4:
			return ELobbyType.eLobbyType_Robot;
		case 5:
			return ELobbyType.eLobbyType_Shop;
		case 6:
			return ELobbyType.eLobbyType_Capsule;
		case 7:
			return ELobbyType.eLobbyType_Friend;
		case 8:
			return ELobbyType.eLobbyType_ETC;
		case 9:
			return ELobbyType.eLobbyType_RobotInfo;
		case 10:
			return ELobbyType.eLobbyType_GameReady;
		case 11:
			return ELobbyType.eLobbyType_TeamSetting;
		case 12:
			return ELobbyType.eLobbyType_UnitLevelUp;
		case 13:
			return ELobbyType.eLobbyType_UnitUpgrade;
		case 14:
			return ELobbyType.eLobbyType_UnitSell;
		case 15:
			return ELobbyType.eLobbyType_Robo_Box;
		case 16:
			return ELobbyType.eLobbyType_TeamSetting_Inven;
		case 17:
			return ELobbyType.eLobbyType_GemMarket;
		case 18:
			return ELobbyType.eLobbyType_Size;
		case 19:
			return ELobbyType.eLobbyType_Help_Parent;
		case 20:
			return ELobbyType.eLobbyType_Help_Child;
		case 21:
			return ELobbyType.eLobbyType_Battle;
		case 22:
			return ELobbyType.eLobbyType_Friend_List;
		case 23:
			return ELobbyType.eLobbyType_Battle_Ready;
		case 24:
			return ELobbyType.eLobbyType_Battle_Friend;
		case 25:
			return ELobbyType.eLobbyType_Battle_Friend_Ready;
		case 26:
			return ELobbyType.eLobbyType_Friend_Select;
		case 27:
			return ELobbyType.eLobbyType_Battle_Friend_Select;
		case 28:
			return ELobbyType.eLobbyType_Battle_Matching;
		case 29:
			return ELobbyType.eLobbyType_Search_ID;
		case 30:
			return ELobbyType.eLobbyType_Check_Mail;
		case 31:
			return ELobbyType.eLobbyType_Send_Mail;
		case 32:
			return ELobbyType.eLobbyType_Operator_Select;
		case 33:
			return ELobbyType.eLobbyType_Result;
		case 34:
			return ELobbyType.eLobbyType_BattleShip;
		case 35:
			return ELobbyType.eLobbyType_RareGacha;
		case 36:
			return ELobbyType.eLobbyType_Using_Gem;
		case 37:
			return ELobbyType.eLobbyType_FriendGacha;
		case 38:
			return ELobbyType.eLobbyType_RobotBook;
		case 42:
			return ELobbyType.eLobbyType_Information;
		case 43:
			return ELobbyType.eLobbyType_Inquiry;
		case 44:
			return ELobbyType.eLobbyType_Data_Move;
		case 45:
			return ELobbyType.eLobbyType_SpecialGacha;
		case 46:
			return ELobbyType.eLobbyType_Static_Coupon;
		case 47:
			return ELobbyType.eLobbyType_Achievement;
		case 48:
			return ELobbyType.eLobbyType_TicketGacha;
		case 49:
			return ELobbyType.eLobbyType_BattleMenu;
		case 50:
			return ELobbyType.eLobbyType_LeagueMission;
		case 51:
			return ELobbyType.eLobbyType_LeagueRank;
		case 52:
			return ELobbyType.eLobbyType_Recommend;
		case 53:
			return ELobbyType.eLobbyType_VipMarket;
		case 54:
			return ELobbyType.eLobbyType_ZetaTicket;
		case 55:
			return ELobbyType.eLobbyType_BattleMenu_League;
		case 56:
			return ELobbyType.eLobbyType_BattleMenu_TimeAtk;
		case 57:
			return ELobbyType.eLobbyType_TimeAttack;
		case 58:
			return ELobbyType.eLobbyType_TimeAttackRank;
		case 59:
			return ELobbyType.eLobbyType_TimeAttackRank_Child;
		case 60:
			return ELobbyType.eLobbuType_KakaoFriend;
		case 61:
			return ELobbyType.eLobbyType_Colony_Normal2;
		case 62:
			return ELobbyType.eLobbyType_Colony_Normal3;
		default:
			return ELobbyType.eLobbyType_Size;
		}
	}

	public static ETitleType GetIntToTitleType(int iTitleType)
	{
		// Codes 0 to 4 map to title types; 5 and every other code give eTitleType_None.
		switch (iTitleType)
		{
		case 0:
			return ETitleType.eTitleType_Main;
		case 1:
			return ETitleType.eTitleType_Main_More;
		case 2:
			return ETitleType.eTitleType_Long;
		case 3:
			return ETitleType.eTitleType_Long_Back;
		case 4:
			return ETitleType.eTitleType_Long_Back_More;
		case 5:
			return ETitleType.eTitleType_None;
		default:
			return ETitleType.eTitleType_None;
		}
	}
}
