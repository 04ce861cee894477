/*
 * Holds the value-type records that mirror rows of the game's data tables, plus a few event
 * records. Most structs fill themselves through GetFromTextParser, which reads fields from a
 * TextParser in a fixed column order, so any field order change must match the table layout.
 * Several records mark an unused slot with a sentinel field, tested by IsEmpty and set by Clear.
 * The dungeon monster group links to the per-monster records by ID and uses their rates for a
 * weighted random pick. The event structs check whether the current time lies inside their
 * start/end window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region GameData
public struct _TOperatorSkill
{
    public int m_iIndex;
    public int m_iType;
    public int[] m_iValue;

    /// <summary>
    /// Default instance: the ints are zero and m_iValue is null, because no parser has filled it.
    /// </summary>
    public static _TOperatorSkill empty = new _TOperatorSkill();


    /// <summary>
    /// Reads index and type, then exactly six values, so a row must supply eight integer columns in
    /// this order.
    /// </summary>
    public void GetFromTextParser(TextParser pParser)
    {
        m_iIndex = pParser.ReadBlockInt();
        m_iType = pParser.ReadBlockInt();
        m_iValue = new int[6];
        for (int i = 0; i < 6; ++i)
            m_iValue[i] = pParser.ReadBlockInt();
    }


    public string GetSkillContext()
    {
        string strReturn = string.Empty;
        // The format string key is 1740000 plus the type, e.g. type 4 looks up 1740004.
        string strFormat = StringManager.GetGameString(1740000 + m_iType, -1);

        switch (m_iType)
        {
            case 1: // Chance Dmg
            case 2: // Base Dmg
                strReturn = string.Format(strFormat, m_iValue[0]);
                break;
            case 3: // Atk Chance ( 0 ~ 90 | Value = 100 ~ 190 => value - 100)
            case 4: // Atk
                // Example: a stored 150 is shown as 50.
                strReturn = string.Format(strFormat, m_iValue[0] - 100);
                break;
            case 6: // Mass DmgEtc Up
            case 8: // Target DmgEtc Up
                strReturn = string.Format(strFormat, m_iValue[0]);
                break;
            // This is the only type that passes two values to its format string.
            case 5: // DoubleSkill
                strReturn = string.Format(strFormat, m_iValue[0], m_iValue[1]);
                break;
            case 7: // Decrease Damage
                // Shows the reduction rather than the stored multiplier, e.g. a stored 80 is shown
                // as 20. Any type not listed here, such as 0 or 9, leaves the result as an empty
                // string.
                strReturn = string.Format(strFormat, 100 - m_iValue[0]);
                break;
        }

        return strReturn;
    }
};

public struct _TBattleShip
{
    public int m_iIndex;
    
    // 이름
    public string m_strName;
    // 잠금 해제에 필요한 캡틴 레벨
    public int m_iRequireLevel;
    public int m_iRequireCost;
    

    public int m_iAttribute;

    public int m_iHP;
    public int m_iAttack;
    public int m_iHeal;
    public int m_iDefence;

    // 기함 스킬 지정
    public string m_strBattleShipSkill;
	public string m_strBattleShipSkill_Exp;

    public string m_strSkill1;
    public string m_strSkill1_Exp;

    public string m_strSkill2;
    public string m_strSkill2_Exp;

    public string m_strSkill3;
    public string m_strSkill3_Exp;


    /// <summary>
    /// Reads the index, name, both requirements, attribute and the four stats, then the four skill
    /// name/explanation string pairs, in column order.
    /// </summary>
    public void GetFromTextParser(TextParser pParser)
    {
        m_iIndex = pParser.ReadBlockInt();
        
        m_strName = pParser.ReadBlockString();
        m_iRequireLevel = pParser.ReadBlockInt();
        m_iRequireCost = pParser.ReadBlockInt();

        m_iAttribute = pParser.ReadBlockInt();
        m_iHP = pParser.ReadBlockInt();
        m_iAttack = pParser.ReadBlockInt();
        m_iHeal = pParser.ReadBlockInt();
        m_iDefence = pParser.ReadBlockInt();

        m_strBattleShipSkill = pParser.ReadBlockString();
        m_strBattleShipSkill_Exp = pParser.ReadBlockString();

        m_strSkill1 = pParser.ReadBlockString();
        m_strSkill1_Exp = pParser.ReadBlockString();
        m_strSkill2 = pParser.ReadBlockString();
        m_strSkill2_Exp = pParser.ReadBlockString();
        m_strSkill3 = pParser.ReadBlockString();
        m_strSkill3_Exp = pParser.ReadBlockString();
    }
};

public struct _TBattleShip_Unlock
{
    // 기함 Index
    public int m_iIndex;
    // 언락 캡틴 레벨
    public int m_iUnlockLevel;
    // 사용하기위한 캡틴 레벨
    public int m_iRequireCaptinLevel;
    // 총 생산 개수
    public int m_iOrderMax;
    // 가지고 있는 스킬
    public int[] m_iShipSkill;
    /// <summary>
    /// An index of 0 is the empty marker, which also holds for a default-constructed value.
    /// </summary>
    public bool IsEmpty()
    {
        if (m_iIndex == 0)
            return true;
        return false;
    }

    public void Clear()
    {
        // Only the index is reset; the other fields keep their old values but are ignored once
        // IsEmpty is true.
        m_iIndex = 0;
    }

    public void GetFromTextParser(TextParser pParser)
    {
        // A new array is made on each parse, so copies taken earlier keep their own array.
        m_iShipSkill = new int[3];

        m_iIndex = pParser.ReadBlockInt();
        m_iUnlockLevel = pParser.ReadBlockInt();
        m_iRequireCaptinLevel = pParser.ReadBlockInt();
        m_iOrderMax = pParser.ReadBlockInt();
        for (int i = 0; i < 3; ++i)
        {
            m_iShipSkill[i] = pParser.ReadBlockInt();
        }

        // When the development flags and the all-battleship-open option are all on, the table's
        // level requirements are replaced by 1 after reading.
        if(DevelopInfo.m_bDevVersion && DevelopInfo.m_bTestVersion && Info.AllBattleShipOpen())
        {
            m_iUnlockLevel = 1;
            m_iRequireCaptinLevel = 1;
        }
    }
};

public struct _TDungeon_MonsterGroup
{
    /// <summary>
    /// A total of -1 marks the group as empty. A default-constructed group has 0 here, so it only
    /// counts as empty after Clear.
    /// </summary>
    public int m_iTotalRate;
    public int[] m_iMonster;
    public int[] m_iRate;
    public int m_iMonsterCount;

    public bool IsEmpty()
    {
        return (m_iTotalRate == -1);
    }
    public void Clear()
    {
        m_iTotalRate = -1;
    }

    public void GetFromTextParser(TextParser pParser)
    {
        m_iMonster = new int[22];
        m_iRate = new int[22];

        for (int i = 0; i < 22; ++i)
        {
            m_iMonster[i] = 0;
            m_iRate[i] = 0;
        }

        m_iTotalRate = 0;
        m_iMonsterCount = 0;

        // Reads up to 22 monster/rate pairs. A pair with monster ID 0, or one read at EOF, ends
        // the list; it is stored but not counted and its rate is not added.
        for (int i = 0; i < 22; ++i)
        {
            m_iMonster[i] = pParser.ReadBlockInt();
            m_iRate[i] = pParser.ReadBlockInt();

            if (pParser.EOF || m_iMonster[i] == 0)
                break;

            ++m_iMonsterCount;
            m_iTotalRate += m_iRate[i];
        }

        // Called whether the loop stopped early or read all 22 pairs.
        pParser.JumpLine();
    }

    /// <summary>
    /// Weighted pick over the first m_iMonsterCount entries. The integer Range excludes its
    /// maximum, so the roll is 0 to total-1. Example: rates 50, 30 and 20 with a roll of 65: 50
    /// &gt; 65 fails and the roll drops to 15; then 30 &gt; 15 holds, so the second monster is
    /// returned.
    /// </summary>
    public int GetRandomMonster()
    {
        int iTempTurn = UnityEngine.Random.Range(0, m_iTotalRate);

        for (int i = 0; i < m_iMonsterCount; ++i)
        {

            if (m_iRate[i] > iTempTurn)
            {
                return m_iMonster[i];
            }


            iTempTurn -= m_iRate[i];
        }
        Debug.Log(iTempTurn + "    " + m_iTotalRate);

        // Reached only when no entry wins. For example, with a total of 0 the roll is 0, no rate
        // is above 0, and the first monster is returned.
        return m_iMonster[0];
    }

    /// <summary>
    /// Builds a tab-separated report with one row per counted monster, followed by a summary.
    /// iMonsterCount only scales the exp and gold totals in the summary.
    /// </summary>
    public string GetMonsterLogString(int iMonsterCount)
    {
        string strReturn = "TotalRate : " + m_iTotalRate.ToString() + "\n";
        float fTotalRateF = (float)m_iTotalRate;

        // Max starts at 1 and min at 99999999. A max below 1 is therefore never reported, and with
        // no monsters the min stays at 99999999.
        int iMaxE = 1;
        int iMinE = 99999999;

        int iMaxG = 1;
        int iMinG = 99999999;

        strReturn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\n"
            , "ID"
            , "Sprite"
            , "Name"
            , "Rate"
            , "Per"
            , "DropID"
            , "Name"
            , "Drop Level"
            , "Drop Rate"
            , "Gold Per"
            , "Box Gold"
            , "Exp"
            , "Gold"
            , "Skill ID"
            , "Skill Name"
            , "Skill Per"
            , "Replay Count");
        for (int i = 0; i < m_iMonsterCount; ++i)
        {
            // Each row needs the monster record and the robot entries for both its sprite and its
            // drop item.
            _TInfo_Dungeon_Monster pTempMonster = Info.GetInGameManager().GetDungeon_MonsterInfo(m_iMonster[i]);
            string strMonster = Info.GetRobotManager().GetRobot(pTempMonster.m_iSpriteIndex).GetRobotName();

            string strDrop = Info.GetRobotManager().GetRobot(pTempMonster.m_iDropItem).GetRobotName();

            // Per is the share of the total as a fraction, e.g. 30 of 100 gives 0.3. The item and
            // box drop chances are multiplied by 100 to show percentages.
            strReturn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\tlv.{7}\t{8}\t{9}\t{10}\t{11}\t{12}"
                , m_iMonster[i]
                , pTempMonster.m_iSpriteIndex
                , strMonster
                , m_iRate[i]
                , m_iRate[i] / fTotalRateF
                , pTempMonster.m_iDropItem
                , strDrop
                , pTempMonster.m_iDropItemLv
                , pTempMonster.m_fItemDrop * 100
                , pTempMonster.m_fBoxDrop * 100
                , pTempMonster.m_iBoxValue
                , pTempMonster.m_iExp
                , pTempMonster.m_iGold);

            if (iMaxE < pTempMonster.m_iExp)
                iMaxE = pTempMonster.m_iExp;
            if (iMinE > pTempMonster.m_iExp)
                iMinE = pTempMonster.m_iExp;

            if (iMaxG < pTempMonster.m_iGold)
                iMaxG = pTempMonster.m_iGold;
            if (iMinG > pTempMonster.m_iGold)
                iMinG = pTempMonster.m_iGold;

            // A null list and an empty list both print the same placeholder. Otherwise each skill
            // appends five columns, including its position j in the list.
            if (pTempMonster.m_iSkill == null)
            {
                strReturn += string.Format("\tNo Skill Have");
            }
            else
            {
                if (pTempMonster.m_iSkill.Count == 0)
                {
                    strReturn += string.Format("\tNo Skill Have");
                }
                for (int j = 0; j < pTempMonster.m_iSkill.Count; ++j)
                {
                    _TMonsterSkill pSkill = Info.GetSkillManager().GetMonsterSkill((int)pTempMonster.m_iSkill[j]);
                    strReturn += string.Format("\t{0} ({1})\t{2}\t{3}\t{4}"
                        , pSkill.m_iIndex
                        , j
                        , pSkill.GetText()
                        , pSkill.m_fPer
                        , pSkill.m_iReplay);
                }
            }

            strReturn += "\n";
        }

        // Each figure is shown as product(value*count). Example: a max exp of 40 with count 5
        // prints MaxE - 200(40*5).
        strReturn += string.Format("MaxE - {0}({1}*{2})\t\t\tMinE - {3}({4}*{5})\t\t\tMaxG - {6}({7}*{8})\t\t\tMinG - {9}({10}*{11})\n"
            , iMaxE * iMonsterCount, iMaxE, iMonsterCount
            , iMinE * iMonsterCount, iMinE, iMonsterCount
            , iMaxG * iMonsterCount, iMaxG, iMonsterCount
            , iMinG * iMonsterCount, iMinG, iMonsterCount);
        return strReturn;
    }
}

public struct _TInfo_Dungeon_Monster
{
    public int m_iSize;
    public int m_iSpriteIndex;
    public EBubble m_eColor;

    public int m_iHP;
    public int m_iAtk;
    public int m_iDef;
    public int m_iTurn;

    public float m_fItemDrop;
    public int m_iPartsDrop;
    public int m_iDropItem;
    public int m_iDropItemLv;

    public float m_fBoxDrop;
    public int m_iBoxValue;

    public int m_iExp;
    public int m_iGold;

    public List<int> m_iSkill;

    public bool IsEmpty()
    {
        // A size of 0 is the empty marker.
        return (m_iSize == 0);
    }

    public void Clear()
    {
        // m_iPartsDrop and m_iSkill are not reset here.
        m_iSize = 0;
        m_iSpriteIndex = 0;
        m_eColor = EBubble.eBubble_None;
        m_iHP = 0;
        m_iAtk = 0;
        m_iDef = 0;
        m_iTurn = 0;

        m_fItemDrop = 0.0f;
        m_iDropItem = 0;
        m_iDropItemLv = 0;

        m_fBoxDrop = 0.0f;
        m_iBoxValue = 0;

        m_iExp = 0;
        m_iGold = 0;
    }

    public void GetFromTextParser(TextParser pParser)
    {
        // Each parse starts a new skill list, so a previously copied record keeps its own list.
        m_iSkill = new List<int>();
        m_iSkill.Clear();

        m_iSize = pParser.ReadBlockInt();
        m_iSpriteIndex = pParser.ReadBlockInt();
        m_eColor = Info.GetIntToBubble(pParser.ReadBlockInt());
        m_iHP = pParser.ReadBlockInt();
        m_iAtk = pParser.ReadBlockInt();
        m_iDef = pParser.ReadBlockInt();
        m_iTurn = pParser.ReadBlockInt();

        m_fItemDrop = pParser.ReadBlockFloat();
        m_iPartsDrop = pParser.ReadBlockInt();
        m_iDropItem = pParser.ReadBlockInt();
        m_iDropItemLv = pParser.ReadBlockInt();

        m_fBoxDrop = pParser.ReadBlockFloat();
        m_iBoxValue = pParser.ReadBlockInt();

        m_iExp = pParser.ReadBlockInt();
        m_iGold = pParser.ReadBlockInt();

        // Reads up to ten skill IDs and stops at the first 0, calling JumpLine only in that case.
        // If all ten are nonzero, JumpLine is not called.
        for (int i = 0; i < 10; ++i)
        {
            int iTempMonster = pParser.ReadBlockInt();

            if (iTempMonster == 0)
            {
                pParser.JumpLine();
                break;
            }

            m_iSkill.Add(iTempMonster);
        }
    }

}

#endregion


#region ContentData
public struct _TGacha
{
    public int m_iIndex;
    public float m_fLareRate;
    public float m_fNormalRate;
    public float m_fLareBonus;
    public float m_fNormalBonus;

    /// <summary>
    /// Reads only the index and the two base rates. The bonus fields are filled separately by
    /// GetFromTextParser_Bonus, which must run afterwards so that m_iIndex is set.
    /// </summary>
    public void GetFromTextParser(TextParser pParser)
    {
        m_iIndex = pParser.ReadBlockInt();
        m_fLareRate = pParser.ReadBlockFloat();
        m_fNormalRate = pParser.ReadBlockFloat();
    }

    /// <summary>
    /// On an index mismatch it logs an error and returns without reading, so the parser is not
    /// advanced past the bonus columns and the bonuses keep their previous values.
    /// </summary>
    public void GetFromTextParser_Bonus(int iIndex ,TextParser pParser)
    {
        if (m_iIndex != iIndex)
        {
            Debug.LogError(" GetFromTextParser_Bonus Index Error ");
            return;
        }
        
        m_fLareBonus = pParser.ReadBlockFloat();
        m_fNormalBonus = pParser.ReadBlockFloat();
    }
};

public struct _TTutorialData
{
    // 인덱스
    public int m_iIndex;
    // 튜토리얼 타입 ( 인게임, 메뉴 )
    public int m_iType;
    // 튜토리얼 메세지 박스 위치
    public Vector2 m_vBoxPos;
    // 캐릭터 종류
    public int m_iGirlType;
    // 지시방향
    public int m_iArrowDirection;
    // 지시 위치
    public Vector2 m_vArrowPos;
    // 지시자 ( 박스, 가이드_직선, 가이드_사각 )
    public int m_iIndicatorType;
    // 지시 데이터 ( 위치, 크기, 회전 )
    public Quaternion m_qIndicatorData;
    /// <summary>
    /// Like m_qIndicatorData, a Quaternion is used here as a holder for four floats read from the
    /// table.
    /// </summary>
    public Quaternion m_qClickZone;
    // 가상메뉴를 조작
    public int m_iChangeMenuTo;

    /// <summary>
    /// Each Vector2 and Quaternion is filled component by component: two floats for each position
    /// and four for each Quaternion, in x, y, z, w order.
    /// </summary>
    public void GetFromTextParser(TextParser pParser)
    {
        m_vBoxPos = Vector2.zero;
        m_vArrowPos = Vector2.zero;
        m_qClickZone = Quaternion.identity;
                
        m_iIndex = pParser.ReadBlockInt();
        m_iType = pParser.ReadBlockInt();
        m_vBoxPos.x = pParser.ReadBlockFloat();
        m_vBoxPos.y = pParser.ReadBlockFloat();
        m_iGirlType = pParser.ReadBlockInt();
        m_iArrowDirection = pParser.ReadBlockInt();
        m_vArrowPos.x = pParser.ReadBlockFloat();
        m_vArrowPos.y = pParser.ReadBlockFloat();
        m_iIndicatorType = pParser.ReadBlockInt();
        m_qIndicatorData.x = pParser.ReadBlockFloat();
        m_qIndicatorData.y = pParser.ReadBlockFloat();
        m_qIndicatorData.z = pParser.ReadBlockFloat();
        m_qIndicatorData.w = pParser.ReadBlockFloat();
        m_qClickZone.x = pParser.ReadBlockFloat();
        m_qClickZone.y = pParser.ReadBlockFloat();
        m_qClickZone.z = pParser.ReadBlockFloat();
        m_qClickZone.w = pParser.ReadBlockFloat();
        m_iChangeMenuTo = pParser.ReadBlockInt();
    }

    public string GetMessage()
    {
        // The message key is 1800000 plus the index, e.g. index 12 looks up 1800012.
        return StringManager.GetGameString(1800000 + m_iIndex, -1);
    }
};

public struct _TNormalColonyBonus
{
    // 콜로니 Index
    public int m_iColonyIndex;
    // 콜로니 보너스 Index
    public int m_iBonusType;
    // 공급가능한 요일
    public int m_iDayOfWeek;
    // 공급가능한 시간
    public int m_iTimeTable;

    public void GetFromTextParser(TextParser pParser)
    {
        m_iColonyIndex = pParser.ReadBlockInt();
        m_iBonusType = pParser.ReadBlockInt();
        m_iDayOfWeek = pParser.ReadBlockInt();
        m_iTimeTable = pParser.ReadBlockInt();
    }

    public DayOfWeek GetDayOfWeek()
    {
        // Converts the stored integer via Info.GetDayOfWeek.
        return Info.GetDayOfWeek(m_iDayOfWeek);
    }
};

public struct _TColonyCondition
{
    // 콜로니 Index
    public int m_iColonyIndex;
    // 조건 타입 ( 0 : 전사, 1 : 강철, 2 : 나무, 3 : 바위, 4 : 강철_나무, 5 : 강철_바위, 6 : 나무_바위 )
    public int m_iConditionType;
    // 조건 Value
    public int[] m_iConditionValue;

    public void GetFromTextParser(TextParser pParser)
    {
        m_iColonyIndex = pParser.ReadBlockInt();
        m_iConditionType = pParser.ReadBlockInt();
        // Always reads ten values, whatever the condition type.
        m_iConditionValue = new int[10];

        for (int i = 0; i < 10; ++i)
        {
            m_iConditionValue[i] = pParser.ReadBlockInt();
        }
    }
};
#endregion

#region Event
public struct _TSkillUpEvent
{
    public DateTime m_pDateTime_Start;
    public DateTime m_pDateTime_End;

    public int m_iBonusPer;

    /// <summary>
    /// Both ends are inclusive: it is true when start &lt;= now &lt;= end. If start is later than
    /// end, it is never true.
    /// </summary>
    public bool IsAvailable()
    {
        DateTime iNow = RUtil.GetTimeNow();
        TimeSpan pStartTimeSpan = m_pDateTime_Start - iNow;
        TimeSpan pEndTimeSpan = m_pDateTime_End - iNow;

        if (pStartTimeSpan.Ticks <= 0 && pEndTimeSpan.Ticks >= 0)
            return true;
        return false;
    }
}

// 가챠 이벤트
public struct _TGachaEvent
{
    // 가챠 타입
    public int m_iGachaType;
    // 이벤트 타입
    public int m_iEventType;
    // 이벤트 포멧의 타입
    public int m_iEventSubType;

    public DateTime m_pDateTime_Start;
    public DateTime m_pDateTime_End;

    /// <summary>
    /// Uses the same inclusive window test as the skill-up event.
    /// </summary>
    public bool IsAvailable()
    {
        DateTime iNow = RUtil.GetTimeNow();
        TimeSpan pStartTimeSpan = m_pDateTime_Start - iNow;
        TimeSpan pEndTimeSpan = m_pDateTime_End - iNow;

        if (pStartTimeSpan.Ticks <= 0 && pEndTimeSpan.Ticks >= 0)
            return true;
        return false;
    }
};

// 젬스톤 이벤트
public struct _TGemStoneEvent
{
    public DateTime m_pDateTime_Start;
    public DateTime m_pDateTime_End;
    // 지급 개수 (min max)
    public int[] m_iBonusVal;

    /// <summary>
    /// Uses the same inclusive window test as the other events.
    /// </summary>
    public bool IsAvailable()
    {
        DateTime iNow = RUtil.GetTimeNow();
        TimeSpan pStartTimeSpan = m_pDateTime_Start - iNow;
        TimeSpan pEndTimeSpan = m_pDateTime_End - iNow;

        if (pStartTimeSpan.Ticks <= 0 && pEndTimeSpan.Ticks >= 0)
            return true;
        return false;
    }

    public void SetBonusVal(int[] iBonusVal)
    {
        // Keeps the caller's array reference, so later changes to that array show up here.
        m_iBonusVal = iBonusVal;
    }
};
#endregion
