/*
 * Keeps a label updated with the robot count against the maximum inventory size, built from a
 * localized format string on every frame. It shows or hides that label and its title according to
 * the inventory mode and the selected party member. Initialization runs in whichever of Awake,
 * Start or Update comes first, and a flag keeps it from running twice.
 */
using UnityEngine;

public class Lobby_Inventory_HaveNum : MonoBehaviour {
    /// <summary>
    /// These start with values that force SetLabel to run on the first Update, whenever the current
    /// mode is not Dummy or the party member is not -1.
    /// </summary>
    private EInventoryMode eInvenMode = EInventoryMode.eInventoryMode_Dummy;
    private int m_iPartyIndex = -1;

    private UILabel m_pLabel_Data;
    private UILabel m_pLabel_Title;

    private bool m_bIsInit;

    private UI_LobbyManager m_pLobbyManager;
//===========================================================

    private void Initialize() {
        GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

        m_pLabel_Data = this.transform.Find("Label_Num").GetComponent<UILabel>();
        m_pLabel_Title = this.transform.Find("Label_Title").GetComponent<UILabel>();

        RUtil.GetLobbyManager( this.transform.parent, out m_pLobbyManager );

        m_bIsInit = true;
    }

    private void Start() {
        if( !m_bIsInit ) {
            Initialize();
        }
    }

    private void Awake() {
        if(!m_bIsInit) {
            Initialize();
        }
    }

    private void Update() {
        if(!m_bIsInit) {
            Initialize();
        }

        string strHaveNum = string.Format( "{0}/{1}", InfoMyChar.GetInventoryRobotCount(), InfoMyChar.GetMaxInventorySize() );

        m_pLabel_Data.text = string.Format( StringManager.GetGameString( 10001 ), strHaveNum );

        // Only a change is acted on. Because this is an else-if, a party member change in the same
        // frame as a mode change is picked up on the next frame.
        if( eInvenMode != Lobby_Inventory.GetMode() ) {
            eInvenMode = Lobby_Inventory.GetMode();
            SetLabel();
        } else if( m_iPartyIndex != m_pLobbyManager.GetTeamSetting().GetSelectPartyMember() ) {
            m_iPartyIndex = m_pLobbyManager.GetTeamSetting().GetSelectPartyMember();
            SetLabel();
        }
    }

    /// <summary>
    /// Storage, PowerUp and Upgrade always show the labels. TeamSelect shows them only while party
    /// member 0 is selected, and every other mode hides them.
    /// </summary>
    private void SetLabel() {
        switch (eInvenMode) {
        case EInventoryMode.eInventoryMode_Storage:
            m_pLabel_Data.alpha = 1f;
            m_pLabel_Title.alpha = 1f;
            break;
        case EInventoryMode.eInventoryMode_PowerUp:
        case EInventoryMode.eInventoryMode_Upgrade:
            m_pLabel_Data.alpha = 1f;
            m_pLabel_Title.alpha = 1f;
            break;
        case EInventoryMode.eInventoryMode_TeamSelect:
            if( m_pLobbyManager.GetTeamSetting().GetSelectPartyMember() == 0 ) {
                m_pLabel_Data.alpha = 1f;
                m_pLabel_Title .alpha = 1f;
            } else {
                m_pLabel_Data.alpha = 0f;
                m_pLabel_Title .alpha = 0f;
            }
            break;
        default:
            m_pLabel_Data.alpha = 0f;
            m_pLabel_Title .alpha = 0f;
            break;
        }
    }
}
