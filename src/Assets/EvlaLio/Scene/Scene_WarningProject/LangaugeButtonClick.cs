using UnityEngine;

public class LangaugeButtonClick : MonoBehaviour {

	UI_WarmProject m_pMain;
	bool bClicked = false;

	void OnClick()
	{
		if( bClicked )
			return;

		// The main component is looked up once, through the "WarmingUp" object, and cached for
		// later clicks.
		if( m_pMain == null )
			m_pMain = GameObject.Find("WarmingUp").GetComponent< UI_WarmProject >();
		m_pMain.ShowOptionClick();
	}
}
