/*
 * Reads one user object from a parsed server response into a _TFriendList, one key at a time. Any
 * key absent from the dictionary leaves the value set by the _TFriendList(true) constructor.
 * Timestamps are converted with RUtil.GetDateTime. The representative robot is built from
 * monster_id and filled from the experience, skill level and reinforce keys, and its level table
 * and level are refreshed at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class PacketParser : MonoBehaviour
{
    // 통신 결과 : 0 이상은 서버의 cmderr
    public enum _eMessageError
    {
        eMessageError_Fail = -1,    // 패킷 전송 실패
        eMessageError_None = 0,     // 성공
    }

    #region Friend Data

    // 유저 오브젝트 (친구 목록 45/50, 편지 보낸 사람 84, 리그/타임어택 랭킹 182/187) 읽기
    void GetFriendData(Dictionary<string, object> DicResult, out _TFriendList tFriend)
    {
        // Starts from the constructor's defaults, because every key read below is optional.
        tFriend = new _TFriendList(true);

        long lTime = 0;
        int iTemp = 0;

        if (DicResult.ContainsKey("uid"))
        {
            long.TryParse(DicResult["uid"].ToString(), out tFriend.m_lFriendIndex);
        }

        if (DicResult.ContainsKey("nick"))
        {
            tFriend.m_strFriendName = DicResult["nick"].ToString();
        }

        // int.TryParse writes 0 to its out field when it fails, so a present but unparsable rank
        // is set back to 1. An absent key leaves the default untouched.
        if (DicResult.ContainsKey("rank") && !int.TryParse(DicResult["rank"].ToString(), out tFriend.m_iLevel))
        {
            tFriend.m_iLevel = 1;
        }

        // Same rule as rank: a present but unparsable type becomes 1, and an absent key keeps the
        // default.
        if (DicResult.ContainsKey("type") && !int.TryParse(DicResult["type"].ToString(), out tFriend.m_iStarRobot))
        {
            tFriend.m_iStarRobot = 1;
        }

        if (DicResult.ContainsKey("league_tier"))
        {
            int.TryParse(DicResult["league_tier"].ToString(), out tFriend.m_iLeagueTier);
        }

        if (DicResult.ContainsKey("is_friend"))
        {
            // Lower-casing first makes both "True" and "true" count as a friend; any other text
            // gives false.
            tFriend.m_bIsFriend = DicResult["is_friend"].ToString().ToLower() == "true";
        }

        if (DicResult.ContainsKey("hashed_id"))
        {
            tFriend.SetKakaoID(DicResult["hashed_id"].ToString());
        }

        // lTime is shared by all three timestamps. A date field is written only when its key
        // exists and parses as a long.
        if (DicResult.ContainsKey("last_ts") && long.TryParse(DicResult["last_ts"].ToString(), out lTime))
        {
            RUtil.GetDateTime(lTime, out tFriend.m_TimePlay);
        }

        if (DicResult.ContainsKey("add_ts") && long.TryParse(DicResult["add_ts"].ToString(), out lTime))
        {
            RUtil.GetDateTime(lTime, out tFriend.m_TimeAdd);
        }

        if (DicResult.ContainsKey("used_ts") && long.TryParse(DicResult["used_ts"].ToString(), out lTime))
        {
            RUtil.GetDateTime(lTime, out tFriend.m_TimeUsed);
        }

        // 대표 로봇
        if (DicResult.ContainsKey("monster_id") && int.TryParse(DicResult["monster_id"].ToString(), out iTemp))
        {
            // Without a parsable monster_id the robot stays as the constructor built it, yet the
            // stat keys below still write into it.
            tFriend.m_tRobot = new _TInventoryRobot(true, iTemp);
        }

        // A present but unparsable stat field becomes 0 instead of keeping its earlier value,
        // because TryParse clears its out argument.
        if (DicResult.ContainsKey("monster_exp"))
        {
            int.TryParse(DicResult["monster_exp"].ToString(), out tFriend.m_tRobot.m_iEXP);
        }

        if (DicResult.ContainsKey("ns_level"))
        {
            int.TryParse(DicResult["ns_level"].ToString(), out tFriend.m_tRobot.m_iSkillLevel);
        }

        if (DicResult.ContainsKey("reinforce_hp"))
        {
            int.TryParse(DicResult["reinforce_hp"].ToString(), out tFriend.m_tRobot.m_iPlusHP);
        }

        if (DicResult.ContainsKey("reinforce_atk"))
        {
            int.TryParse(DicResult["reinforce_atk"].ToString(), out tFriend.m_tRobot.m_iPlusAtk);
        }

        if (DicResult.ContainsKey("reinforce_rec"))
        {
            int.TryParse(DicResult["reinforce_rec"].ToString(), out tFriend.m_tRobot.m_iPlusHeal);
        }

        // Runs after every robot field has been read, level table before level, and runs even when
        // no robot keys were present.
        tFriend.m_tRobot.RefreshLevelTable();
        tFriend.m_tRobot.RefreshLevel();
    }

    #endregion
}
