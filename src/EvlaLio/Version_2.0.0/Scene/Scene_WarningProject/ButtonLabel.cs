using UnityEngine;
using System.Collections;

// 문자열 번호로 글자를 채우는 라벨 (번호는 프리펩에서 지정)
public class ButtonLabel : MonoBehaviour
{
    public int m_iStringIndex = 0;

    UILabel m_pLabel = null;

    void Start()
    {
        Refresh();
    }

    // 현재 언어로 다시 채우기
    public void Refresh()
    {
        if (m_pLabel == null)
            m_pLabel = GetComponent<UILabel>();

        m_pLabel.text = StringManager.GetGameString(m_iStringIndex);
    }
}
