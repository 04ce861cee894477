/*
 * Forwards press and click events from child objects to the Lobby_GameReady on the same object,
 * but only while enabled.
 */
using UnityEngine;

public class Lobby_GameReady_Drag : OnClick_Parent
{
    Lobby_GameReady m_pMain;
    bool m_bEnable = true;


    public void SetEnable()
    {
        m_bEnable = true;
    }

    public void SetDisable()
    {
        m_bEnable = false;
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        if (m_pMain == null)
            m_pMain = GetComponent<Lobby_GameReady>();
        if (m_bEnable == false)
            return;
        // The slot index is the last character of the object name, so only one digit is read; for
        // example, a name ending in 3 gives 3, and a non-digit ending passes -1.
        string strLast = ObjectName.Substring(ObjectName.Length - 1, 1);
        int iIndex = 0;
        if (int.TryParse(strLast, out iIndex))
        {
            m_pMain.OnChildPress(iIndex,  bPressed);
        }
        else
        {
            m_pMain.OnChildPress(-1, bPressed);
        }
    }
    public override void OnChildClick(string ObjectName)
    {
        if (m_pMain == null)
            m_pMain = GetComponent<Lobby_GameReady>();
        if (m_bEnable == false)
            return;
        m_pMain.OnChildClick(ObjectName);
    }
}
