/*
 * Animates the bonus label of the level-up panel. AniInitialize picks the bonus text from the
 * level table, and RunAnimation slides the label in from 300 units right while fading it in. It
 * then calls SetAnimationEnd on the parent Result_LevleUp, which must be the direct parent.
 */
using UnityEngine;
using System.Collections;

public class Result_BonusAnimation : MonoBehaviour {
    private UILabel m_pLabel = null;
    private Vector3 m_vLocalPosition = Vector3.zero;
    private Result_LevleUp m_pResult_LevelUp = null;
    private bool m_bHasBonus = false;
    private bool m_bInit = false;
	// Use this for initialization
    void Initialize()
    {
		// Runs on every call, before the guard; only the lookups below run once.
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        if(m_bInit)
            return;

        m_pResult_LevelUp = transform.parent.GetComponent<Result_LevleUp>();
        m_pLabel = GetComponent<UILabel>();
        m_pLabel.alpha = 0;
        m_vLocalPosition = transform.localPosition;

        m_bInit = true;
    }
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void AniInitialize()
    {
        Initialize();

        m_pLabel.alpha = 0;
        transform.localPosition = new Vector3(m_vLocalPosition.x + 300, m_vLocalPosition.y, m_vLocalPosition.z);
        m_pLabel.text = string.Empty;

        // Compares the current level's table entry with the previous one, so the table must hold
        // both Info_iLevel and Info_iLevel - 1.
        int iLevelCostGap = InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iCost - InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel-1].m_iCost;
        int iLevelFriendGap = InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iMaxFriend - InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel - 1].m_iMaxFriend;
        int iLevelEnergyGap = InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iEnergy - InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel - 1].m_iEnergy;
        m_bHasBonus = false;
        // Only the first non-zero gap in the order cost, friends, energy is shown. For example, if
        // cost goes from 10 to 12 and friends from 20 to 25, the label shows gap 2 and new value
        // 12.
        if (iLevelCostGap != 0)
        {
            m_bHasBonus = true;
            m_pLabel.text = string.Format(StringManager.GetGameString(214), iLevelCostGap, InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iCost);
        }
        else if (iLevelFriendGap != 0)
        {
            m_bHasBonus = true;
            m_pLabel.text = string.Format(StringManager.GetGameString(215), iLevelFriendGap, InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iMaxFriend);
        }
        else if (iLevelEnergyGap != 0)
        {
            m_bHasBonus = true;
            m_pLabel.text = string.Format(StringManager.GetGameString(216), iLevelEnergyGap, InfoMyChar.m_mapLevelTable[InfoMyChar.Info_iLevel].m_iEnergy);
        }
        // This closing line is appended even when no bonus was found.
        m_pLabel.text += "\n" + StringManager.GetGameString(217);
    }
    public void RunAnimation()
    {
        Initialize();
        StartCoroutine(RunBonusAnimation());
    }
    IEnumerator RunBonusAnimation()
    {
        m_pLabel.alpha = 0;

        // With no bonus the label stays invisible and the parent is told at once that the
        // animation has ended.
        if (m_bHasBonus)
        {
            StartCoroutine(SubAnimationAlpha());

            // Ten steps of 30 units undo the 300-unit offset from AniInitialize and return the
            // label to its stored position.
            for (int i = 0; i < 10; ++i)
            {
                Vector3 vTemp = transform.localPosition;
                vTemp.x -= 30;
                transform.localPosition = vTemp;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        
        m_pResult_LevelUp.SetAnimationEnd();
    }

    IEnumerator SubAnimationAlpha()
    {
        const int iMaxStep = 10;
        for (int i = 0; i < iMaxStep; ++i)
        {
            // Ten steps of 0.1 take the alpha from 0 to 1, running alongside the slide.
            m_pLabel.alpha += 1.0f / (float)(iMaxStep);
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }
}
