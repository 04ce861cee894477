/*
 * Marker showing which of five parties is selected. Initialize gives the five back sprites and the
 * front marker the lobby manager's Lobby_01 atlas, OnDestroy releases it, and SetPartyPosition
 * moves the marker along x.
 */
using UnityEngine;

public class Lobby_GameReady_Party_Position : MonoBehaviour
{
    UI_LobbyManager m_pLobbyManager;
    UISprite[] m_pSpriteBack = new UISprite[5];
    UISprite m_pSpriteFront;
    Vector3 m_vFirstPosition;
    bool m_bIsInit = false;
    /// <summary>
    /// Set by the first OnDestroy call, so the atlas release runs at most once.
    /// </summary>
    bool m_bDestroying;

    void OnDestroy()
    {
        if (m_bDestroying == true)
            return;


        m_bDestroying = true;
        
        for (int i = 0; i < 5; i++)
        {
            m_pSpriteBack[i].atlas = null;
        }
        m_pSpriteFront.atlas = null;
    }

    void Initialize()
    {
        if (m_bIsInit)
            return;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        for (int i = 0; i < 5; i++)
        {
            m_pSpriteBack[i] = transform.Find("Sprite_Party_Back" + i.ToString()).GetComponent<UISprite>();
        }
        m_pSpriteFront = transform.Find("Sprite_Party_Position").GetComponent<UISprite>();

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        // A UI_LobbyManager must be found above this object, because its atlas is used
        // immediately.
        UIAtlas pAtlas = m_pLobbyManager.GetAtlas("Lobby_01");
        for (int i = 0; i < 5; i++)
        {
            m_pSpriteBack[i].atlas = pAtlas;
        }
        m_pSpriteFront.atlas = pAtlas;

        m_bIsInit = true;
    }

	// Use this for initialization
	void Start ()
    {
        Initialize();
        m_vFirstPosition = m_pSpriteFront.transform.localPosition;

	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Places the marker at x = -80 + 40 * index, keeping y and z unchanged; index 0 sits at -80
    /// and index 4 at 80.
    /// </summary>
    public void SetPartyPosition(int iPartyIndex)
    {
        Initialize();
        Vector3 vPos = m_pSpriteFront.transform.localPosition;
        vPos.x = -80f;
        vPos.x += iPartyIndex * 40f;
        m_pSpriteFront.transform.localPosition = vPos;
    }
}
