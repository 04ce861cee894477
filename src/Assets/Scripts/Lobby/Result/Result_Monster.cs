/*
 * Lays out and reveals the captured-monster slots. Initialize instantiates one DropItem prefab per
 * Info.GetMaxResult() into a grid of six per row, and the array has room for 12. ResultAnimation
 * counts the nonzero entries in Lobby_Result.m_iAddMonster and recentres fewer than six into one
 * row. It then activates and fills them 0.1 s apart. AnimateCapsule later opens each active
 * capsule in turn, waiting for the slot's m_bIsShowEnd and for the result panel to return to full
 * alpha.
 */
using UnityEngine;
using System.Collections;

public class Result_Monster : Result_AnimationClass
{
	bool m_bInitialize = false;
	Result_DropItem[] pDropItem = new Result_DropItem[12];

	public bool	m_bHaveCapsule = false;
	UI_LobbyManager m_pLobbyManager;

	void Initialize()
	{
		GameObject pObject = Resources.Load("Prefeb/Lobby/DropItem") as GameObject;
        for (int i = 0; i < Info.GetMaxResult(); ++i)
        {
            GameObject pBuf = Instantiate(pObject) as GameObject;
            pBuf.transform.parent = transform;
            pBuf.transform.localScale = Vector3.one;
            // Grid position: x = -300 + 120·(i mod 6), y = -100 - 120·(i / 6); for example, slot 7
            // lands at (-180, -220).
            pBuf.transform.localPosition = new Vector3(-300 + (120 * (i % 6)), (-100) - ((int)(i / 6) * 120), 0);
            pDropItem[i] = pBuf.GetComponent<Result_DropItem>();
        }

		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        m_bInitialize = true;
	}

	public override IEnumerator ResultAnimation () 
	{
		// 부모 GameObject에서 Lobby Manager 받아오기
		if(!m_bInitialize) { Initialize(); }

        float m_fMonsterIconOffset = 120.0f;

        int i_GetCount = 0;
        for (int i = 0; i < Info.GetMaxResult(); ++i)
        {
            if (Lobby_Result.m_iAddMonster[i] != 0)
            {
                i_GetCount++;
            }
        }

        // 6칸 이하면 위치를 다시 잡는다
        if (i_GetCount < 6)
        {
            for (int i = 0; i < i_GetCount; ++i)
            {
                pDropItem[i_GetCount - 1 - i].transform.localPosition = new Vector3(-300, -100, 0);
                Vector3 vTemp = pDropItem[i_GetCount - 1 - i].transform.localPosition;

                float fStartX = 0.0f;
                if (i_GetCount % 2 == 0) { fStartX = m_fMonsterIconOffset / -2.0f; }

                vTemp.x = fStartX + ((int)(i_GetCount / 2) - i) * m_fMonsterIconOffset;
                pDropItem[i_GetCount - 1 - i].transform.localPosition = vTemp;
            }
        }

        m_bHaveCapsule = false;
        for (int i = 0; i < Info.GetMaxResult(); ++i)
        {
            pDropItem[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < Info.GetMaxResult(); ++i)
        {

            // Reveal stops at the first zero entry, so this assumes captured monsters are packed
            // from index 0.
            if (Lobby_Result.m_iAddMonster[i] == 0) { break; }

            // 대기 시간
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            m_bHaveCapsule = true;

            pDropItem[i].gameObject.SetActive(true);
            pDropItem[i].SetRobot(i, Lobby_Result.m_bIsNewMonster[i], Lobby_Result.m_iAddMonster[i]);
        }

		m_bAnimate = false;
	}

	public void AnimateCapsule()
	{
		// Ignored while an animation is running; _AnimateCapsule sets the flag itself, so repeated
		// calls do not start a second pass.
		if(m_bAnimate) return;
		if(m_bHaveCapsule)
		{
			StartCoroutine( _AnimateCapsule() );
		}
	}

	IEnumerator _AnimateCapsule()
	{
		m_bAnimate = true;
        // 드랍된 애니메이션
        for( int i=0; i< Info.GetMaxResult(); ++i )
		{
			if(pDropItem[i].gameObject.activeSelf)
			{
				pDropItem[i].StartAnimation();
				//대기 : 로봇이 팡 하고 나타나는 애니메이션동안
				while(!pDropItem[i].m_bIsShowEnd)
				{
					//애니메이션 끝나면 m_bIsShowEnd Flag 를 true 로
					yield return new WaitForEndOfFrame();
				}
				//대기 : 보상 결과창에서 경험치 바 애니메이션이 시작될때까지 기다리고
				while(m_pLobbyManager.m_pLobby_Result.GetPanelAlpha() < 1.0f)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
		m_bAnimate = false;
		// Clearing m_bHaveCapsule makes further AnimateCapsule calls do nothing until
		// ResultAnimation runs again.
		m_bHaveCapsule = false;
	}
}
