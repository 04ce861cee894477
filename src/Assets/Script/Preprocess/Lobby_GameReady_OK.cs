/*
 * Start button of the game-ready screen. It validates the selected party with GoCheck, opens the
 * confirm dialog on any error, and otherwise continues according to the current lobby type.
 */
using UnityEngine;

public class Lobby_GameReady_OK : MonoBehaviour
{

    UI_LobbyManager m_pLobbyManager;
    public bool m_bEnable = true;

    public void SetEnable()
    {
        m_bEnable = true;
    }
    private void OnClick()
    {
        if (m_bEnable == false)
            return;

        // Searches for UI_LobbyManager starting at the grandparent and caches it for later clicks.
        // If no ancestor has one, the click does nothing.
        Transform tr = transform.parent;
        while (m_pLobbyManager == null)
        {
            tr = tr.parent;
            
            if (tr == null)
                return;
            else
                m_pLobbyManager = tr.GetComponent<UI_LobbyManager>();
        }

        if (m_pLobbyManager == null)
            return;

        EGoCheckError eError = InfoMyChar.GoCheck(InfoMyChar.GetSelectParty());

        if (eError != EGoCheckError.SUCCESS)
        {
            m_pLobbyManager.GetGameReady().OpenConfirm(eError);
            return;
        }

        if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_GameReady)
        {
            // Further clicks are ignored until SetEnable is called.
            m_bEnable = false;
            m_pLobbyManager.OnStartClick();
        }
        else if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Ready)
        {
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Matching);
            m_pLobbyManager.CreateBattleMatchingPopup();
        }
        else if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Ready)
        {
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Friend);
        }
    }
}
