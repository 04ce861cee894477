using UnityEngine;

// UI_WarmingUp에 떠있는 시작하기 버튼을 통해 UI_WarmProject 스크립트 함수를 호출함.
public class StartButtonClick : MonoBehaviour 
{
    private UI_WarmProject m_pMain;
    private bool bClicked = false;

    /// <summary>
    /// bClicked and disabling the collider both block repeat presses. The target is looked up once,
    /// on the first click.
    /// </summary>
    void OnClick()
    {
        if (bClicked == true)
            return;
        
        if(m_pMain == null) m_pMain = GameObject.Find("WarmingUp").GetComponent<UI_WarmProject>();
        
        m_pMain.StartClick();
        bClicked = true;
        collider.enabled = false;
    }
}
