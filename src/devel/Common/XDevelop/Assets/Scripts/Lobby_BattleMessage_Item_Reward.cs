/*
 * Shows up to five reward icons, each with a value label, in a row centred on a base transform.
 * SetReward stores the reward, starts a coroutine that loads each icon's atlas, and then positions
 * and activates the item slots straight away. The base itself is switched on only after every icon
 * has loaded. Initialize caches the child transforms once, so each public method calls it first.
 */
using UnityEngine;
using System.Collections;

public class Lobby_BattleMessage_Item_Reward : MonoBehaviour
{
    private bool m_bInit = false;
    private _TLeagueReward m_tLeagueReward;

    private Transform m_pTransform_Item_Base = null;
    /// <summary>
    /// The five slots match the children "Item_0" to "Item_4". GetRewardCount must not exceed five,
    /// since SetItemPos and _Load_Icon index these arrays directly.
    /// </summary>
    private Transform[] m_pTransform_Item = new Transform[5];
    private UISprite[] m_pSprite_Item = new UISprite[5];
    private UILabel[] m_pLabel_Item = new UILabel[5];

    private float m_fItemOffset = 5.0f;
    private float m_fItemWidth = 110.0f;

    private void Initialize()
    {
        if (m_bInit) return;
        m_bInit = true;

        m_pTransform_Item_Base = transform.Find("Base");

        for (int i = 0; i < 5; i++)
        {
            m_pTransform_Item[i] = m_pTransform_Item_Base.Find(string.Format("Item_{0}", i));
            m_pSprite_Item[i] = m_pTransform_Item[i].Find("Sprite_Item").GetComponent<UISprite>();
            m_pLabel_Item[i] = m_pTransform_Item[i].Find("Label_Item").GetComponent<UILabel>();
        }
    }

    public void HideReward()
    {
        Initialize();
        m_pTransform_Item_Base.gameObject.SetActive(false);
    }

    public void SetReward(_TLeagueReward tLeagueReward)
    {
        Initialize();
        m_tLeagueReward = tLeagueReward;
        StartCoroutine(_LoadResource());
        SetItemPos();
    }

    public void SetBasePosition( Vector3 vPos )
    {
        Initialize();
        m_pTransform_Item_Base.localPosition = vPos;
    }

    private void SetItemPos()
    {
        int iItemCount = m_tLeagueReward.GetRewardCount();

        float fXpos = 0.0f;
        // Items are spaced by width plus offset, which is 115 units, and the start x is chosen so
        // the row centres on zero. For 3 items one step of -115 gives -115, 0, 115. For 4 items
        // the even shift of -57.5 plus one step gives -172.5, -57.5, 57.5, 172.5. For 1 item x
        // stays at 0.
        int iLoopCount = (iItemCount - (iItemCount % 2)) / 2;

        if (iItemCount % 2 == 0)
        {
            fXpos -= (m_fItemWidth + m_fItemOffset) / 2;
        }

        for (int i = 1; i < iLoopCount + (iItemCount % 2); i++)
        {
            fXpos -= (m_fItemWidth + m_fItemOffset);
        }

        for (int i = 0; i < iItemCount; i++)
        {
            m_pTransform_Item[i].localPosition = new Vector3(fXpos + i * (m_fItemWidth + m_fItemOffset), 0.0f, 0.0f);
            m_pTransform_Item[i].gameObject.SetActive(true);
        }

        // Slots beyond the count are hidden, so a count of zero hides all five.
        for (int i = iItemCount; i < 5; i++)
        {
            m_pTransform_Item[i].gameObject.SetActive(false);
        }
    }

    private IEnumerator _LoadResource()
    {
        for (int i = 0; i < m_tLeagueReward.GetRewardCount(); i++)
        {
            // Each icon load is awaited before the next one starts, so the atlases are fetched
            // strictly one at a time.
            yield return StartCoroutine(_Load_Icon(i));
        }

        m_pTransform_Item_Base.gameObject.SetActive(true);
    }

    private IEnumerator _Load_Icon(int iRewardIndex)
    {
        string strBundleName = "lobby_image";
        string strSpriteName = string.Empty;
        string strAtlasName = "Lobby_06";
        string strLabelText = string.Empty;
        UIAtlas pAtlas = null;

        bool bIsZMReward = false;

        bool bIsNeedLoadResource = true;

        // The reward type picks the sprite. Every listed type except 5 uses the default bundle and
        // atlas, while type 5 switches to a robot's own icon atlas in another bundle. A type not
        // listed keeps an empty sprite name.
        switch(m_tLeagueReward.m_iReward_Type[iRewardIndex])
        {
            case 1 :    //Boss
                strSpriteName = "Stamp_06";
                break;
            case 2 :    //Cash
                strSpriteName = "Stamp_09";
                break;
            case 3 :    //SST
                strSpriteName = "Stamp_07";
                break;
            case 4 :    //Time
                strSpriteName = "Stamp_08";
                break;
            case 5 :
                bIsZMReward = true;
                _TSpriteRobot tSpriteRobot = Info.GetRobotManager().GetSpriteRobot( m_tLeagueReward.m_iReward_Val[iRewardIndex] );
                // The label shows the robot's m_iOtherIndex, looked up through the sprite robot's
                // m_iIndex.
                strLabelText = string.Format( "No. {0}",  Info.GetRobotManager().GetRobot( tSpriteRobot.m_iIndex ).m_iOtherIndex);
                strSpriteName = tSpriteRobot.m_strIconName;
                strAtlasName = tSpriteRobot.m_strIconAtlas;
                
                strBundleName = "public_roboticon";

                break;
            case 6 :    //ZM 캐쉬
                bIsZMReward = true;
                strSpriteName = "Stamp_12";
                strLabelText = string.Format(StringManager.GetGameString(320, -1), m_tLeagueReward.m_iReward_Val[iRewardIndex]);
                break;
            case 7 :    //ZM 타임
                bIsZMReward = true;
                strSpriteName = "Stamp_13";
                strLabelText = string.Format(StringManager.GetGameString(320, -1), m_tLeagueReward.m_iReward_Val[iRewardIndex]);
                break;
            case 8 :    //Random Card
                strSpriteName = "Stamp_14";
                break;
            case 9 :    //ZM RobotPoint
                strSpriteName = "Stamp_15";
                break;
        }

        // Types 5, 6 and 7 already have their text. Every other type shows the raw value with
        // thousands separators, so 12345 becomes "12,345"; with the "#,#" pattern a value of 0
        // formats as an empty string.
        if( !bIsZMReward )
        	strLabelText = string.Format("{0:#,#}", m_tLeagueReward.m_iReward_Val[iRewardIndex]);

        // Polls the asset bundle manager every 0.01 s until the atlas is available, with no time
        // limit.
        while (!GameManager.Instance.m_pABManager.GetAtlas(strBundleName, strAtlasName, out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSprite_Item[iRewardIndex].atlas = pAtlas;
        m_pSprite_Item[iRewardIndex].spriteName = strSpriteName;
        m_pSprite_Item[iRewardIndex].localSize.Set( 110.0f, 110.0f );

        m_pLabel_Item[iRewardIndex].text = strLabelText;
    }
}
