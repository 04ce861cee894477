/*
 * Holds the data behind each lobby list row. The base class keeps shared fields, and its SetData
 * turns the new and clear flags into m_iClearType. The subclasses add a mail record, a friend
 * record with a friend-point flag, or a messenger-friend record. Their own SetData overloads fill
 * only the button index, background atlas and that record.
 */
using UnityEngine;

public class Lobby_List_DataBase
{
    public GameObject m_pGameObject_ListItem;
    public int m_iIndex;
    public int m_iButtonIndex;
    public int m_iStyle;
    public int m_iClearType;            //1 new 2 clear
    public string m_strTitle;
    public UIAtlas m_pRobot_Atlas;
    public UIAtlas m_pBackground_Atlas;

    public Lobby_List_DataBase() { }

    /// <summary>
    /// New wins over clear: with bIsNew and bIsClear both true the type is 1, and with both false
    /// it is 0.
    /// </summary>
    public void SetData(int iButtonIndex, string strTitle, int iStyle, UIAtlas pAtlas, bool bIsClear = false, bool bIsNew = false )
    {
        m_iButtonIndex = iButtonIndex;
        m_strTitle = strTitle;
        m_iStyle = iStyle;
        m_pBackground_Atlas = pAtlas;

        if (bIsNew)
        { 
            m_iClearType = 1; 
        }
        else if (bIsClear)
        { 
            m_iClearType = 2;
        }
        else 
        { 
            m_iClearType = 0; 
        }
    }
}

//메일
public class Lobby_List_DataMail : Lobby_List_DataBase
{
    public _TMail m_tMail;

    public Lobby_List_DataMail() { }

    /// <summary>
    /// Overloads the base SetData: title, style, clear type and m_iIndex keep whatever they already
    /// held.
    /// </summary>
    public void SetData(int iButtonIndex, _TMail tMail, UIAtlas pAtlas)
    {
        m_iButtonIndex = iButtonIndex;
        m_pBackground_Atlas = pAtlas;
        m_tMail = tMail;
    }
}

//친구
public class Lobby_List_DataFriend : Lobby_List_DataBase
{
    public _TFriendList m_tFriendData;
    public bool m_bFriendPoint;
    public Lobby_List_DataFriend() { }

    public void SetData(int iButtonIndex, _TFriendList tFriendData, UIAtlas pAtlas, bool bFriendPoint)
    {
        m_iButtonIndex = iButtonIndex;
        m_bFriendPoint = bFriendPoint;
        m_pBackground_Atlas = pAtlas;
        m_tFriendData = tFriendData;
    }
}

//카카오톡 친구
public class Lobby_List_DataKakaoFriend : Lobby_List_DataBase
{
    public _TKakaoFriend m_tFriendData;

    public Lobby_List_DataKakaoFriend() { }

    public void SetData(int iButtonIndex, _TKakaoFriend tFriendData, UIAtlas pAtlas)
    {
        m_iButtonIndex = iButtonIndex;
        m_pBackground_Atlas = pAtlas;
        m_tFriendData = tFriendData;
    }
}
