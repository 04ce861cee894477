/*
 * Shows an optional icon on a lobby list row. The first public call finds the Base child and its
 * Sprite_Icon, and SetIcon makes Base visible only when the index picks a sprite.
 */
using UnityEngine;

public class Lobby_ListIcon : MonoBehaviour
{
	Transform	m_pTransformBase = null;
	UISprite	m_pSprite = null;
	bool		m_bIsInit = false;
	void Initialize()
	{
		if(m_bIsInit) return;
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

		m_bIsInit = true;
		m_pTransformBase = this.transform.Find("Base");
		m_pSprite = m_pTransformBase.Find("Sprite_Icon").GetComponent<UISprite>();
	}

	public void SetPosition( Vector3 vPos )
	{
		Initialize();
		m_pTransformBase.localPosition = vPos;
	}

	public void SetIcon( int iButtonIndex )
	{
		Initialize();

		// Unmatched indices, and 210003 when the VIP level is not 2, leave the active state of
		// Base as it was.
		bool	bIsAdjusted = true;
		bool	bMakePixel = true;
		switch( iButtonIndex )
		{
		case 310007://facebook
			m_pSprite.spriteName = "facebook_zeta";
			break;
		case 310008:
			m_pSprite.spriteName = "Twitter_zeta";
			break;
		case 310009:
			m_pSprite.spriteName = "youtube_zeta";
			break;
		case 210003://VIP
			{
				if( 2 == Lobby_VIP_Info.m_iVIP_Level )
				{
					m_pSprite.spriteName = "icon_vvip_77";
				}
				else
				{
					bIsAdjusted = false;
				}
			}break;
		case 510001://친구초청하기
			// This sprite gets a fixed 80x80 size, so pixel-perfect resizing is skipped for it.
			bMakePixel = false;
			m_pSprite.spriteName = "icon_add_friends";
			m_pSprite.width		= 80;
			m_pSprite.height	= 80;
			break;
		default:
			bIsAdjusted = false;
			break;
		}

		if( bIsAdjusted )
		{
			if( bMakePixel ) m_pSprite.MakePixelPerfect();
			m_pTransformBase.gameObject.SetActive(true);
		}
	}
}
