/*
 * Loads build settings once from the DEVELOP_INFO text resource into the static DevelopInfo
 * fields, then adjusts them. Store 1 or the m_bKakao flag turns off the paid build flag, and a
 * non-test build turns off the test and log flags.
 */
using UnityEngine;

public class DevelopInfoManager : MonoBehaviour {
	
	private bool bIsRead = false;
	
	public void ReadDevelopInfo()
	{
		// Later calls return at once, so each instance parses the file only once.
		if( bIsRead ) return;
		bIsRead = true;
		
		TextAsset pAsset = Resources.Load( "Text/DEVELOP_INFO", typeof(TextAsset) ) as TextAsset;
		GameObject pObj = new GameObject("TempObj");
		TextParser pParser = pObj.AddComponent( "TextParser" ) as TextParser;
		pParser.SetString( pAsset.text );
		
		// Fields are read in this fixed order. For each flag, only the value 1 means true.
		DevelopInfo.m_bTestVersion		= pParser.ReadBlockInt()	== 1 ? true : false;
		DevelopInfo.Version	  			= pParser.ReadBlockString();
		DevelopInfo.m_iStoreSelect 		= pParser.ReadBlockInt();
		DevelopInfo.m_bKakao 		 	= pParser.ReadBlockInt()	== 1 ? true : false;
		DevelopInfo.m_bPayedBuild 		= pParser.ReadBlockInt()	== 1 ? true : false;
		
		// 카카오 전용.
		if( DevelopInfo.m_iStoreSelect == 1 || DevelopInfo.m_bKakao ) {
			DevelopInfo.m_bPayedBuild = false;
		}
		
		// 테스트 버전이 아니면 테스트용 정보들 false.
		if( !DevelopInfo.m_bTestVersion ) {
			DevelopInfo.m_bSuperMonster				= false;
			DevelopInfo.m_bSuperDefenceMonster		= false;
			DevelopInfo.m_bPacketLogShow			= false;
			DevelopInfo.m_bSocketLogShow			= false;
			DevelopInfo.m_bPatchLog					= false;
			DevelopInfo.m_bTextAssetReadLog			= false;
		}
		
		Destroy(pObj);
	}
}
