/*
 * Talks to the login and game HTTP servers. Each Send_ method fills a _TPacket, starts PacketLoad
 * as a coroutine and returns the packet at once. PacketLoad reads the packet's server choice,
 * command path, UID and token use, query option and expected result key; it builds the URL, waits
 * for the WWW reply, parses it with MiniJSON, records the outcome in shared flags and hands each
 * numeric key to CheckPacket. CheckPacket maps numbered sections to Recv_ handlers that copy
 * fields into InfoMyChar, GameManager and the other managers, and Recv_MoreInfo and
 * Recv_InitPlayer feed nested "info" maps back into it. The static scratch dictionaries, the
 * token, m_tTime and the favourite flag set by the power-up and upgrade senders are shared across
 * these calls, and TimeCounter pings the server when no request has finished for a long time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using MiniJSON;

public partial class PacketParser : MonoBehaviour
{
    private static bool bIntChange = false;

    /// <summary>
    /// False from the moment PacketLoad starts until a JSON object has been parsed, and it stays
    /// false after a network error or an unparsable body. True does not mean the command succeeded:
    /// a reply that carries syserr also sets it, so m_bServerResult and m_iErrorMessage must be
    /// checked as well.
    /// </summary>
    public static bool m_bRecvSuccess = true;
    /// <summary>
    /// Raised at the start of PacketLoad and lowered at its very last step, so it marks a request
    /// in flight. The branches that park the coroutine in an endless wait (the server-check latch,
    /// syserr 3, 11 or 4, and the 888 reply) never reach that step, so it stays true after them.
    /// </summary>
    public static bool m_bMessageSend = false;
    /// <summary>
    /// True while the ping from PacketTimeCounter is in flight. TimeCounter waits on it before and
    /// after starting a ping, so only one ping is outstanding at a time.
    /// </summary>
    public static bool m_bCheckMessage = false;

    public static string m_strLoginID = "0";
    /// <summary>
    /// Session token. PacketLoad appends it as ?token= for packets flagged bUsetoken, and
    /// PacketTimeCounter always appends it. It is replaced only through SetToken, which CheckPacket
    /// calls when a reply holds a packet 3 section with a token field.
    /// </summary>
    public static string m_strToken = "0";
    /// <summary>
    /// The whole parsed JSON object of the latest reply. It is replaced only when parsing succeeds,
    /// so after a failed request it still holds the previous reply. ServerCheck reads its "888"
    /// entry.
    /// </summary>
    public static Dictionary<string, object> m_DicResult = new Dictionary<string, object>();
    /// <summary>
    /// The object under the expected result key of the latest reply that had one. Besides
    /// PacketLoad's own dispatch, CheckPacket case 190 reads its info.friend_num, and ServerCheck
    /// overwrites it with the "888" object.
    /// </summary>
    public static Dictionary<string, object> m_DicFirstData = new Dictionary<string, object>();
    /// <summary>
    /// Scratch reference to the "info" map being walked by Recv_MoreInfo or Recv_InitPlayer. Nested
    /// calls reassign it, but each foreach has already captured its own dictionary, so an outer
    /// loop keeps walking the map it started with.
    /// </summary>
    public static Dictionary<string, object> m_DicTemp = new Dictionary<string, object>();

    public static Dictionary<string, object> m_DicInfo = new Dictionary<string, object>(); 
    /// <summary>
    /// Scratch slot for the list entry or nested map currently being parsed. Nearly every Recv_
    /// handler reassigns it at the top of each loop pass and reads it only within that pass.
    /// </summary>
    public static Dictionary<string, object> m_DicInfo_2 = new Dictionary<string, object>();
    /// <summary>
    /// Second-level scratch map for objects nested inside an entry, such as mail senders and
    /// attachments, login rewards, achievement conditions and the server-check payload.
    /// </summary>
    public static Dictionary<string, object> m_DicInfo_3 = new Dictionary<string, object>();

    /// <summary>
    /// Error code of the latest reply. It holds the syserr value when one is present, otherwise the
    /// cmderr value of the result object, and 0 when cmderr is "0" or a new request starts. A code
    /// that does not parse also reads as 0, because TryParse writes 0 on failure.
    /// </summary>
    public int m_iErrorMessage = 0;
    /// <summary>
    /// True only when the reply held the expected result key and that object had no cmderr or a
    /// cmderr of "0". PacketLoad resets it before parsing, so network errors, syserr replies and a
    /// missing result key all leave it false.
    /// </summary>
    public bool m_bServerResult = false;

    /// <summary>
    /// Latched to true by ServerCheck and not reset anywhere in this class. Once it is set, every
    /// later PacketLoad call loops forever right after raising m_bMessageSend.
    /// </summary>
    bool m_bServerCheck = false;

    /// <summary>
    /// All state comes from the field initialisers; the constructor adds nothing.
    /// </summary>
    public PacketParser()
    {

    }


    /// <summary>
    /// Stores the token used by every later request URL, including the ping's.
    /// </summary>
    public static void SetToken(string strToken)
    {
        m_strToken = strToken;
    }

    /// <summary>
    /// Time at which the last PacketLoad finished or the last successful ping returned. TimeCounter
    /// measures idle time from it, so each completed request postpones both the keep-alive ping and
    /// the time-over logout.
    /// </summary>
    DateTime m_tTime = new DateTime();

    /// <summary>
    /// Both server bases are copied from InfoMyChar when the component is created. If those
    /// addresses change afterwards, SetAddress must run, or requests keep going to the old bases.
    /// </summary>
    string strServerLogin = InfoMyChar.Info_LoginServer;
    string strServerGame = InfoMyChar.Info_GameServer;

    /// <summary>
    /// Debug trace of the packet keys handled for the current request. PacketLoad resets it at each
    /// send and CheckPacket appends each key, but only while DevelopInfo.IsPacketLogShow() is true;
    /// PacketLoad prints it with the elapsed time when it finishes.
    /// </summary>
    string strPacket = null;
    /// <summary>
    /// Re-reads both server bases. PacketLoad and PacketTimeCounter use whatever is stored here at
    /// the moment they build a URL.
    /// </summary>
    public void SetAddress()
    {
        strServerLogin = InfoMyChar.Info_LoginServer;
        strServerGame = InfoMyChar.Info_GameServer;
    }

    #region Common Recv

    /// <summary>
    /// Set by Send_PowerUpRobot and Send_UpgradeRobot to whether the base robot is a favourite. The
    /// next Recv_Gacha or Recv_RareGacha copies it onto the first robot it adds, marks that robot
    /// in the favourite manager and clears it, so the flag is consumed once.
    /// </summary>
    bool m_bIsFavoriteRobot = false;

    /// <summary>
    /// Dispatches one numbered section of a reply to its handler. Keys arrive from PacketLoad's
    /// first-level loop, from the result key itself, or from nested info maps through Recv_MoreInfo
    /// and Recv_InitPlayer. Numbers with no case fall through and are ignored. The section arrives
    /// as the JSON value cast to a dictionary, so a value that is not a JSON object is passed on as
    /// null.
    /// </summary>
    void CheckPacket(int iRecvData, Dictionary<string, object> DicResult)
    {
        // Only the debug trace depends on the log setting; the dispatch below always runs.
        if(DevelopInfo.IsPacketLogShow())
        {
            strPacket += iRecvData.ToString() + ", ";
        }

        switch (iRecvData)
        {
            // Packets 2 and 3 are handled inline. They only update the UID and the token from
            // which later URLs are built.
            case 2:
                if (DicResult.ContainsKey("uid"))
                {
                    InfoMyChar.Info_UID = DicResult["uid"].ToString();
                }
                break;
            case 3:
                if (DicResult.ContainsKey("token"))
                {
                    SetToken(DicResult["token"].ToString());
                }
                break;
            // Packet 10 is itself a wrapper; Recv_InitPlayer walks its info map and re-enters this
            // method for each numbered section.
            case 10:
                Recv_InitPlayer(DicResult);
                break;
            case 15:
                Recv_TutorialInfo(DicResult);
                break;
            case 25:
                Recv_GetEnergy(DicResult);
                break;
            case 22:
                Recv_GetGem(DicResult);
                break;
            case 23:
                Recv_GetGold(DicResult);
                break;
            case 27:
                Recv_GetFriendPoint(DicResult);
                break;
            case 28:
                Recv_GetFriendUse(DicResult);
                break;
            case 29:
                Recv_Ticket(DicResult);
                break;

            case 30:
                Recv_ZetaTicketInfo(DicResult);
                break;

            case 26:
                Recv_Gacha(DicResult);
                break;
            case 31:
                Recv_RareGacha(DicResult);
                break;
            case 40:
                Recv_MyInfo(DicResult);
                break;
            case 41:
                Recv_GetInventoryData(DicResult);
                break;
            case 42:
                Recv_MaxInventory(DicResult);
                break;
            case 43:
                Recv_GetTeamData(DicResult);
                break;

            // Packets 45 and 50 share one parser. The flag decides whether the list replaces the
            // friend list (true) or the list of other players (false).
            case 45:
                Recv_GetFriendList(DicResult, true);
                break;
            case 46:
                Recv_GetMaxFriendCount(DicResult);
                break;
            case 50:
                Recv_GetFriendList(DicResult, false);
                break;
            case 51:
                Recv_GetPlayDungeonList(DicResult);
                break;
            // Packets 52, 57 and 81 wrap further numbered sections in their info map.
            // Recv_MoreInfo dispatches those back into this method.
            case 52:
                Recv_MoreInfo(DicResult);
                break;
            // For packet 53 the nested 40 and 23 sections are skipped. This matches PacketLoad,
            // which skips the same two keys at the first level when the result key is 53.
            case 53:
                Recv_MoreInfo(DicResult, "40", "23");
                break;

            case 56:
                Recv_PlayDungeonInfo(DicResult);
                break;
            case 57:
                Recv_MoreInfo(DicResult);
                break;
            // Packet 59 re-dispatches its info map except for the 41 section.
            case 59:
                Recv_MoreInfo(DicResult, "41", string.Empty);
                break;
            case 72:
                Recv_GetRepresentZM(DicResult);
                break;
            case 75:
                Recv_GetEventDungeonList(DicResult);
                break;
            case 81:
                Recv_MoreInfo(DicResult);
                break;
            case 84:
                Recv_GetMail(DicResult);
                break;
            case 91:
                Recv_Payed_Info(DicResult);
                break;
            case 95:
                Recv_ShipInfo(DicResult);
                break;
            case 140:
                Recv_GetBonus(DicResult);
                break;
            case 150:
                Recv_DataMove(DicResult);
                break;
            case 160:
                Recv_GetAchievementList(DicResult);
                break;
            case 181:
                Recv_Get_My_League_Info(DicResult);
                break;
            case 182:
                Recv_Get_League_Ranking(DicResult);
                break;
            case 183:
                Recv_Get_League_Reward(DicResult);
                break;
            case 186:
                Recv_GetMyTimeAttackInfo(DicResult);
                break;
            case 187:
                Recv_GetTimeAttackRanking(DicResult);
                break;
            case 188:
                Recv_Get_TimeAttack_Reward(DicResult);
                break;
            case 189:
                Recv_DungeonClearTime(DicResult);
                break;

            // Packet 190 also needs the player's own friend count. It takes that count from
            // info.friend_num of the result object that PacketLoad stored in m_DicFirstData, so it
            // only gives the right count during PacketLoad's dispatch of the same reply. A missing
            // or unparsable count stays 0.
            case 190:
                int iFriendCount = 0;
                if (m_DicFirstData.ContainsKey("info"))
                {
                    m_DicInfo_2 = m_DicFirstData["info"] as Dictionary<string, object>;

                    if (m_DicInfo_2 != null)
                    {
                        if (m_DicInfo_2.ContainsKey("friend_num"))
                        {
                            int.TryParse(m_DicInfo_2["friend_num"].ToString(), out iFriendCount);
                        }
                    }
                }
                Recv_FindUser(DicResult, iFriendCount);
                break;

            case 200:
                Recv_GetServerTime(DicResult);
                break;
            case 201:
                Recv_GetNotice(DicResult);
                break;
            case 202:
                Recv_GetServerVersion(DicResult);
                break;
            case 204:
                Recv_GetEventDungeonTime(DicResult);
                break;
            case 205:
                Recv_GetGachaEventInputTime(DicResult);
                break;
            case 206:
                Recv_GetDungeonEventList_InputTime(DicResult);
                break;
            case 207:
                Recv_GetLoginEventUpdateTime(DicResult);
                break;
            case 208:
                Recv_GetSkillUpEventInputTime(DicResult);
                break;
            case 209:
                Recv_GetClientVersion(DicResult);
                break;
            case 211:
                Recv_GetMonetizeTime(DicResult); 
                break;
            case 212:
                Recv_GetTicketTime(DicResult); 
                break;
            case 213:
                Recv_GetCouponTime(DicResult); 
                break;
            case 215:
                Recv_GetDirectTapTime(DicResult); 
                break;

            case 216:
                Recv_Get_ImageNotice_XML(DicResult); 
                break;
            
            case 217:
                Recv_GetGemStoneEventTime(DicResult);
                break;

            case 240:
                Recv_Get_VIP_Info(DicResult); 
                break;
            case 250:
                Recv_Get_Recommend_Info(DicResult); 
                break;

            case 300:
                Recv_LoginData(DicResult);
                break;
            case 301:
                Recv_GetGachaEventList(DicResult);
                break;
            case 302:
                Recv_GetDungeonEventList(DicResult);
                break;
            case 303:
                Recv_GetLoginEventList(DicResult);
                break;
            case 304:
                Recv_GetSkillUpEventList(DicResult);
                break;

            case 309:
                Recv_BeginnerLoginData(DicResult);
                break;    
            case 310:
                Recv_GetGemStoneEventList(DicResult);
                break;

            case 401:
                Recv_ChangeChannel(DicResult);
                break;
            case 700:
                Recv_Static_Coupon(DicResult);
                break;
            case 811:
                Recv_KakaoInvite(DicResult); 
                break;
            case 820:
                Recv_KakaoGift(DicResult); 
                break;
            case 840:
                Rcv_KakaoMessageBlock(DicResult); 
                break;
        }
    }

    /// <summary>
    /// Walks the info map of a section and sends every key that parses as an integer back to
    /// CheckPacket, skipping the keys named by the caller; non-numeric keys are ignored. Example:
    /// info {"22":{…},"23":{…},"note":"x"} with strIgnore1 "23" dispatches only section 22. A
    /// missing info key, or an info value that is not an object, does nothing.
    /// </summary>
    public void Recv_MoreInfo(Dictionary<string, object> DicResult, string strIgnore1 = "", string strIgnore2 = "")
    {
        if (DicResult.ContainsKey("info"))
        {
            m_DicTemp = DicResult["info"] as Dictionary<string, object>;
            if (m_DicTemp != null)
            {
                foreach (string strKey in m_DicTemp.Keys)
                {
                    if (strIgnore1 == strKey || strIgnore2 == strKey) { continue; }

                    int iPacket = 0;
                    // The section is cast again at each dispatch, so a numeric key whose value is
                    // not an object reaches its handler as null.
                    if (int.TryParse(strKey, out iPacket))
                    {
                        CheckPacket(iPacket, m_DicTemp[strKey] as Dictionary<string, object>);
                    }
                }
            }
        }
    }

    #endregion

    #region Common Send

    /// <summary>
    /// Coroutine that performs one request and dispatches its reply. Send_ methods start it and
    /// return at once, so results exist only after the WWW request completes. The outcome is
    /// reported through m_bMessageSend, m_bRecvSuccess, m_bServerResult and m_iErrorMessage, and
    /// the data itself through CheckPacket's handlers. These flags are shared, so if a second
    /// request starts before the first finishes, they describe whichever request wrote last.
    /// </summary>
    public IEnumerator PacketLoad(_TPacket tPacket)
    {
        // RealTime.time is used only for the elapsed time printed at the end of the debug trace.
        float fStart = RealTime.time;

        // These flags are reset before anything can yield, so a caller checking right after the
        // Send_ call sees the request as pending.
        m_bMessageSend = true;
        m_bRecvSuccess = false;
        m_iErrorMessage = 0;

        // After ServerCheck has latched m_bServerCheck, every new request parks here forever.
        // m_bMessageSend stays true, m_bRecvSuccess stays false and no URL is sent.
        if (m_bServerCheck)
        {
            Debug.Log("서버점검중인데 또 메시지를 보냈다.");
            while (true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(1000.0f));
            }
        }

        // The URL is the server base, then the command path, then the UID, then the query. Example
        // with game base G, command C, UID 123, token T and option a=1: G + C + "123?token=T&a=1".
        // The same packet without token use gives G + C + "123?a=1", and one with a token but no
        // option gives G + C + "123?token=T".
        StringBuilder strUrl = new StringBuilder();
        if (tPacket.bLoginServer)
        {
            strUrl.Append(strServerLogin);
        }
        else
        {
            strUrl.Append(strServerGame);
        }
        strUrl.Append(tPacket.strCommand);

        if (tPacket.bUseUID)
        {
            // Before the UID is known the path uses a fixed run of nine zeros in its place, so the
            // URL keeps the same shape.
            if (string.IsNullOrEmpty(InfoMyChar.Info_UID))
            {
                strUrl.Append("000000000");
            }
            else
            {
                strUrl.Append(InfoMyChar.Info_UID);    
            }
            
        }

        if (tPacket.bUsetoken)
        {
            strUrl.Append("?token=");
            strUrl.Append(m_strToken);

            // The option is joined with & after the token, or introduced with ? when no token is
            // sent, so the URL holds a single ? as long as the option itself contains none.
            if (tPacket.strOption != string.Empty)
            {
                strUrl.Append("&");
                strUrl.Append(tPacket.strOption);
            }
        }
        else
        {
            if (tPacket.strOption != string.Empty)
            {
                strUrl.Append("?");
                strUrl.Append(tPacket.strOption);
            }
        }

        if(DevelopInfo.IsPacketLogShow())
        {
            strPacket = " ------ Packet : ";
        }
        if(DevelopInfo.IsPacketLogShow())
        {
            Debug.Log("......................URL Send : " + strUrl.ToString());
        }

        // Unity's WWW issues a GET for the URL; yielding it suspends the coroutine until the
        // download finishes or fails.
        WWW www = new WWW(strUrl.ToString());

        yield return www;

        if(DevelopInfo.IsPacketLogShow())
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("*********************** Connect Error");
            }
            else
            {
                Debug.Log("***********************Recv : " + www.text);
            }
        }

        // Cleared before parsing so every failure path below leaves it false.
        m_bServerResult = false;

        // The body is parsed only when WWW reports no error. A network error, or JSON whose top
        // level is not an object, gives null and takes the failure branch.
        Dictionary<string, object> DicParsed = string.IsNullOrEmpty(www.error) ? Json.Deserialize(www.text) as Dictionary<string, object> : null;
        if (DicParsed == null)
        {
            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log(www.error);    
            }
            m_bRecvSuccess = false;
        }
        else
        {
            m_DicResult = DicParsed;

            // syserr is a server-wide error. Codes 3 and 11, and code 4 unless the result key is
            // 151, open the NetworkManager's no-user-online popup and then wait forever. In those
            // cases this coroutine never finishes, m_bMessageSend never returns to false and
            // m_tTime is not refreshed.
            if (m_DicResult.ContainsKey("syserr"))
            {
                int iSyserr = 0;

                int.TryParse(m_DicResult["syserr"].ToString(), out iSyserr);

                if (iSyserr == 3 || iSyserr == 11)
                {
                    GameManager.Instance.m_pNetworkManager.OpenServer_NoUserOnline();

                    while (true)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                }


                // Packet 151 (Send_ChangeData) is exempt from the code-4 handling. For it, code 4
                // reaches the generic branch below and is reported through m_iErrorMessage
                // instead.
                if(tPacket.strResultPacket != "151" && iSyserr == 4)
                {
                    GameManager.Instance.m_pNetworkManager.OpenServer_NoUserOnline();

                    while(true)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                }
            }

            // Any syserr that did not park the coroutine is reported to the caller. The code goes
            // into m_iErrorMessage, m_bRecvSuccess becomes true because a reply did arrive, and
            // m_bServerResult stays false; no handler runs.
            if (m_DicResult.ContainsKey("syserr"))
            {
                if(DevelopInfo.IsPacketLogShow())
                {
                    Debug.Log("Error " + m_DicResult["syserr"].ToString()); 
                }
                int.TryParse(m_DicResult["syserr"].ToString(), out m_iErrorMessage);
                m_bRecvSuccess = true;
            }
            else
            {
                if(DevelopInfo.IsPacketLogShow())
                {
                    strPacket += "(" + tPacket.strResultPacket + ")";
                }
                m_bRecvSuccess = true;
                // Without the expected result key no handler runs and m_bServerResult stays false.
                // The exception is a reply that carries 888, which starts the maintenance flow.
                if (m_DicResult.ContainsKey(tPacket.strResultPacket))
                {
                    m_DicFirstData = m_DicResult[tPacket.strResultPacket] as Dictionary<string, object>;

                    // cmderr is the per-command error. "0" or its absence means success; any other
                    // value is parsed into m_iErrorMessage and blocks all dispatch for this reply.
                    if (m_DicFirstData.ContainsKey("cmderr"))
                    {
                        if (m_DicFirstData["cmderr"].ToString() == "0")
                        {
                            m_iErrorMessage = 0;
                            m_bServerResult = true;
                        }
                        else
                        {
                            m_bServerResult = false;
                            int.TryParse(m_DicFirstData["cmderr"].ToString(), out m_iErrorMessage);
                        }
                    }
                    else
                    {
                        m_bServerResult = true;
                    }

                    // Dispatch happens in two stages. First every numeric key of the result object
                    // goes to CheckPacket, and a key named gem goes to the packet 22 handler. Then
                    // the object's info map is dispatched if there is one; otherwise the result
                    // object itself is handled under its own key. Example: for a reply
                    // {"40":{"cmderr":0,"nick":"A"}} with result key 40, the loop finds no numeric
                    // key and Recv_MyInfo then receives the whole object.
                    if (m_bServerResult)
                    {
                        int iRecvData;
                        foreach (string strRecv in m_DicFirstData.Keys)
                        {
                            // The 53 reply also carries 40 and 23 sections. Both are skipped here
                            // and in CheckPacket's case 53, so neither is applied from this reply.
                            if (tPacket.strResultPacket == "53" && (strRecv == "40" || strRecv == "23"))
                            {
                                continue;
                            }

                            if (int.TryParse(strRecv, out iRecvData))
                            {
                                CheckPacket(iRecvData, m_DicFirstData[strRecv] as Dictionary<string, object>);
                            }
                            else if ("gem" == strRecv)
                            {
                                CheckPacket(22, m_DicFirstData["gem"] as Dictionary<string, object>);
                            }
                        }

                        // With an info map, the result key itself is not dispatched. A result
                        // object that holds both data fields and info therefore has only its info
                        // sections applied.
                        if (m_DicFirstData.ContainsKey("info"))
                        {
                            Recv_MoreInfo(m_DicFirstData);
                        }
                        else if (int.TryParse(tPacket.strResultPacket, out iRecvData))
                        {
                            CheckPacket(iRecvData, m_DicFirstData);
                        }
                    }
                }
                else if (m_DicResult.ContainsKey("888"))
                {
                    // The server-check coroutine never finishes, so this request never reaches the
                    // end; m_bMessageSend stays true and m_tTime is not refreshed.
                    yield return StartCoroutine(ServerCheck());
                }
            }
        }

        if(DevelopInfo.IsPacketLogShow())
        {
            Debug.Log(strPacket + " " + (RealTime.time - fStart));
        }

        // Reached on every path that does not park in an endless wait, including failed requests,
        // so any finished request resets TimeCounter's idle period.
        m_tTime = DateTime.Now;
        m_bMessageSend = false;
    }

    #endregion

    #region Kakao Packet

    /// <summary>
    /// Asks the login server about a hashed platform user ID. Key 801 has no case in CheckPacket,
    /// so only numbered sections inside the reply reach a handler, and callers see the outcome
    /// through the result flags and m_DicFirstData.
    /// </summary>
    public _TPacket Send_KakaoCheckUID(string hashedKakaoUserID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8181/kakao/check_user/murodel/", true, false, "801", string.Format("k_uid={0}", hashedKakaoUserID), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }
    /// <summary>
    /// Links a hashed platform ID to a game UID. Both values go into the query without URL
    /// escaping, so they must already be query-safe. Key 800 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_KakaoSetUID(string hashedKakaoUserID, string UID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8181/kakao/set_user/murodel/", true, false, "800", string.Format("k_uid={0}&uid={1}", hashedKakaoUserID, UID), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reverse of Send_KakaoSetUID with the same query shape. Key 802 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_KakaoUnSetUID(string hashedKakaoUserID, string UID)
    {
        string strItem = string.Format("k_uid={0}&uid={1}",hashedKakaoUserID,UID);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8181/kakao/unset_user/murodel/", true, false, "802", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }


    #endregion

    #region Information Packet

    /// <summary>
    /// Saves the password in PlayerPrefs before the request is sent, so SendGetToken and the
    /// data-transfer requests can read it back later whether or not this request succeeds. The
    /// phone number is added only when InfoMyChar holds one. The language index comes from the
    /// "Langauge" preference and is 0 when that key was never set.
    /// </summary>
    public _TPacket SendNewAcount(string strPassWord)
    {
        PlayerPrefs.SetString("Player_PrivateKey", strPassWord);
        int iLang = PlayerPrefs.GetInt("Langauge");

        _TPacket tPacket;
        tPacket = new _TPacket();

        if (InfoMyChar.Info_PhoneNumber == string.Empty)
        {
            tPacket.Set(":8181/new/murodel/", true, false, "101", string.Format("password={0}&udid={1}&lang_index={2}", strPassWord, Info.GetUDID(), iLang), false);
        }
        else
        {
            tPacket.Set(":8181/new/murodel/", true, false, "101", string.Format("password={0}&udid={1}&phone_number={2}&lang_index={3}", strPassWord, Info.GetUDID(), InfoMyChar.Info_PhoneNumber, iLang), false);
        }

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }
    
    /// <summary>
    /// Logs in on the login server with the stored password, with the UID written into the path by
    /// hand. Key 102 has no case in CheckPacket, so the UID and token are applied only through
    /// numbered 2 and 3 sections in the reply.
    /// </summary>
    public _TPacket SendGetToken()
    {
        string strPass = PlayerPrefs.GetString("Player_PrivateKey");

        _TPacket tPacket;
        tPacket = new _TPacket();

        if (InfoMyChar.Info_PhoneNumber == string.Empty)
        {
            tPacket.Set(":8181/login/murodel/" + InfoMyChar.Info_UID, true, false, "102", string.Format("password={0}&udid={1}", strPass, Info.GetUDID()), false);
        }
        else
        {
            tPacket.Set(":8181/login/murodel/" + InfoMyChar.Info_UID, true, false, "102", string.Format("password={0}&udid={1}&phone_number={2}", strPass, Info.GetUDID(), InfoMyChar.Info_PhoneNumber), false);
        }
        
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The platform value is chosen from the build flags: the m_bKakao build first, then paid and
    /// unpaid builds, each split on whether the store is AMAZON. InAppManager.m_strGCMRegistID is
    /// sent as key. Key 103 has no case in CheckPacket, so only nested sections of the reply are
    /// applied.
    /// </summary>
    public _TPacket SendLogin()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        if (DevelopInfo.m_bKakao)
        {
            tPacket.Set(":8182/login/murodem/", false, true, "103", string.Format("key={0}&platform=android_kakao", InAppManager.m_strGCMRegistID), false);
        }
        else if (DevelopInfo.m_bPayedBuild)
        {
            if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.AMAZON)
            {
                tPacket.Set(":8182/login/murodem/", false, true, "103", string.Format("key={0}&platform=amazon", InAppManager.m_strGCMRegistID), false);
            }
            else
            {
                tPacket.Set(":8182/login/murodem/", false, true, "103", string.Format("key={0}&platform=android_frontier", InAppManager.m_strGCMRegistID), false);
            }
        }
        else
        {
            if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.AMAZON)
            {
                tPacket.Set(":8182/login/murodem/", false, true, "103", string.Format("key={0}&platform=amazon_frontier", InAppManager.m_strGCMRegistID), false);
            }
            else
            {
                tPacket.Set(":8182/login/murodem/", false, true, "103", string.Format("key={0}&platform=android", InAppManager.m_strGCMRegistID), false);
            }
        }

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 40 goes to Recv_MyInfo.
    /// </summary>
    public _TPacket Send_GetMyInfo()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/user/murodem/", false, true, "40", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 601 has no case in CheckPacket, so this request takes effect only through the numbered
    /// sections or the info map inside its reply, each routed to its own handler.
    /// </summary>
    public _TPacket Send_GetMyInfo_All()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info_all/united/murodem/", false, true, "601", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Copies whichever fields are present. exp replaces the total experience and the level is
    /// recomputed right after, so the two stay in step. A type that fails to parse leaves Info_Type
    /// 0, because TryParse writes its out argument even on failure.
    /// </summary>
    public void Recv_MyInfo(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("exp"))
        {
            int iExp;
            int.TryParse(DicResult["exp"].ToString(), out iExp);
            InfoMyChar.SetTotalEXP(iExp);
            InfoMyChar.RefreshLevel();
        }

        if (DicResult.ContainsKey("nick"))
        {
            InfoMyChar.Info_Name = DicResult["nick"].ToString();
        }

        if (DicResult.ContainsKey("type"))
        {
            int.TryParse(DicResult["type"].ToString(), out InfoMyChar.Info_Type);
        }
    }

    /// <summary>
    /// Reply 25 goes to Recv_GetEnergy.
    /// </summary>
    public _TPacket Send_GetEnergy()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/energy/murodem/", false, true, "25", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Each field is applied only when it is present and numeric, so a partial reply leaves the
    /// other values unchanged.
    /// </summary>
    public void Recv_GetEnergy(Dictionary<string, object> DicResult)
    {
        int iEnergy;
        if (DicResult.ContainsKey("energy") && int.TryParse(DicResult["energy"].ToString(), out iEnergy))
        {
            InfoMyChar.Info_iEnergy = iEnergy;
        }

        int iMaxEnergy;
        if (DicResult.ContainsKey("energy_max") && int.TryParse(DicResult["energy_max"].ToString(), out iMaxEnergy))
        {
            InfoMyChar.Info_iMaxEnergy = iMaxEnergy;
        }

        // last_ts is a server timestamp; RUtil.GetDateTime converts it into Info_EnergyUpTime. A
        // value that does not parse as a long leaves the old time in place.
        if (DicResult.ContainsKey("last_ts"))
        {
            Debug.Log("Last TS!!!");
            long lIndex;
            if (long.TryParse(DicResult["last_ts"].ToString(), out lIndex))
            {
                RUtil.GetDateTime((long)lIndex, out InfoMyChar.Info_EnergyUpTime);
            }
        }
    }

    /// <summary>
    /// Reply 23 goes to Recv_GetGold.
    /// </summary>
    public _TPacket Send_GetGold()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/gold/murodem/", false, true, "23", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Gold is replaced only when the field is present and numeric.
    /// </summary>
    public void Recv_GetGold(Dictionary<string, object> DicResult)
    {
        int iGold;
        if (DicResult.ContainsKey("gold") && int.TryParse(DicResult["gold"].ToString(), out iGold))
        {
            InfoMyChar.Info_iGold = iGold;
        }
    }

    /// <summary>
    /// Reply 22 goes to Recv_GetGem.
    /// </summary>
    public _TPacket Send_GetGem()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/gem/murodem/", false, true, "22", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Also reached when a result object carries a gem key, which PacketLoad routes here as packet
    /// 22; that section must itself contain a gem field.
    /// </summary>
    public void Recv_GetGem(Dictionary<string, object> DicResult)
    {
        int iGem;
        if (DicResult.ContainsKey("gem") && int.TryParse(DicResult["gem"].ToString(), out iGem))
        {
            InfoMyChar.Info_iGem = iGem;
        }
    }

    /// <summary>
    /// Reply 72 goes to Recv_GetRepresentZM.
    /// </summary>
    public _TPacket Send_GetRepresentZM()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/get/leader/murodem/", false, true, "72", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// slot_index is the server ID of the robot, stored as a long; a missing or non-numeric value
    /// leaves the current one.
    /// </summary>
    public void Recv_GetRepresentZM(Dictionary<string, object> DicResult)
    {
        long lIndex;
        if (DicResult.ContainsKey("slot_index") && long.TryParse(DicResult["slot_index"].ToString(), out lIndex))
        {
            InfoMyChar.Info_RepresentZM = lIndex;
        }
    }

    /// <summary>
    /// Reply 41 goes to Recv_GetInventoryData.
    /// </summary>
    public _TPacket Send_GetInventoryData()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/inven/murodem/", false, true, "41", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Rebuilds the inventory from the list. The inventory is cleared first and refilled entry by
    /// entry; after all entries are written, favourites, sort order, parties and the new-item count
    /// are refreshed in that order. A reply without a list only updates the capacity.
    /// </summary>
    public void Recv_GetInventoryData(Dictionary<string, object> DicResult)
    {
        int iMaxInventory;
        if (DicResult.ContainsKey("inven_max") && int.TryParse(DicResult["inven_max"].ToString(), out iMaxInventory))
        {
            InfoMyChar.SetMaxInventorySize(iMaxInventory);
        }

        if (DicResult.ContainsKey("list"))
        {
            // Cleared only when a list arrived, so a reply that carries just inven_max keeps the
            // current robots.
            InfoMyChar.ClearInventory();

            List<object> lstList = DicResult["list"] as List<object>;
            // One robot record is reused for every entry and reset by Clear at the start of each
            // pass.
            _TInventoryRobot tRobot = new _TInventoryRobot(true);
            for (int i = 0; i < lstList.Count; ++i)
            {
                tRobot.Clear();

                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                // slot_index is the server's ID for the robot, while m_iSlotIndex is the entry's
                // position in the reply list, which also counts entries skipped later. An entry
                // without slot_index is skipped.
                if (m_DicInfo_2.ContainsKey("slot_index"))
                {
                    long.TryParse(m_DicInfo_2["slot_index"].ToString(), out tRobot.m_lServerIndex);
                    tRobot.m_iSlotIndex = i;
                }
                else
                {
                    continue;
                }

                // Each stat is optional, but a value that is present and fails to parse drops the
                // whole entry.
                if (m_DicInfo_2.ContainsKey("mon_index") && !int.TryParse(m_DicInfo_2["mon_index"].ToString(), out tRobot.m_iRobotIndex))
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("total_exp") && !int.TryParse(m_DicInfo_2["total_exp"].ToString(), out tRobot.m_iEXP))
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("ns_level") && !int.TryParse(m_DicInfo_2["ns_level"].ToString(), out tRobot.m_iSkillLevel))
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_hp") && !int.TryParse(m_DicInfo_2["reinforce_hp"].ToString(), out tRobot.m_iPlusHP))
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_atk") && !int.TryParse(m_DicInfo_2["reinforce_atk"].ToString(), out tRobot.m_iPlusAtk))
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_rec") && !int.TryParse(m_DicInfo_2["reinforce_rec"].ToString(), out tRobot.m_iPlusHeal))
                {
                    continue;
                }

                // like is compared as lower-case text, so both a JSON true and the string "True"
                // mark a favourite; any other value clears it.
                if (m_DicInfo_2.ContainsKey("like"))
                {
                    if (m_DicInfo_2["like"].ToString().ToLower() == "true")
                    {
                        tRobot.m_bIsFavorite = true;
                    }
                    else
                    {
                        tRobot.m_bIsFavorite = false;
                    }
                }

                // Derived values are recomputed from the parsed stats before the robot is stored.
                tRobot.GetAllPlus();
                tRobot.RefreshLevelTable();
                tRobot.RefreshLevel();

                InfoMyChar.ChangeInventoryData(tRobot);
            }

            // Favourites are reapplied only after every robot has been written, and before sorting
            // and the party refresh.
            GameManager.Instance.m_pFavorite_Manager.RefreshFavorite();
            InfoMyChar.SortInventory();
            InfoMyChar.RefreshParty();
            InfoMyChar.RefreshInventoryNewCount();
        }
    }

    /// <summary>
    /// Key 69 has no case in CheckPacket, so only numbered sections inside the reply are applied.
    /// </summary>
    public _TPacket Send_TicketGacha()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/gacha/ticket/murodem/", false, true, "69", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// A non-numeric ticket value is forced to 0; an absent field leaves the count unchanged.
    /// </summary>
    public void Recv_Ticket(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("ticket"))
        {
            if (!int.TryParse(DicResult["ticket"].ToString(), out InfoMyChar.Info_iTicket))
            {
                InfoMyChar.Info_iTicket = 0;
            }
        }
    }

    /// <summary>
    /// Builds one robot from a single section and adds it to the inventory. A missing slot_index,
    /// or any present stat that fails to parse, stops the method before anything is stored. If
    /// m_bIsFavoriteRobot was set by the last power-up or upgrade send, the robot is marked
    /// favourite both on the record and in the favourite manager, and the flag is cleared.
    /// </summary>
    public void Recv_Gacha(Dictionary<string, object> DicResult)
    {
        _TInventoryRobot tRobot = new _TInventoryRobot(true);
        tRobot.Clear();

        if (DicResult.ContainsKey("slot_index"))
        {
            long.TryParse(DicResult["slot_index"].ToString(), out tRobot.m_lServerIndex);
        }
        else
        {
            Debug.Log("Error - DicResult[slot_index] Is Null");
            return;
        }

        Debug.Log(tRobot.m_lServerIndex);
        if (DicResult.ContainsKey("mon_index") && !int.TryParse(DicResult["mon_index"].ToString(), out tRobot.m_iRobotIndex))
        {
            return;
        }
        Debug.Log(tRobot.m_iRobotIndex);
        if (DicResult.ContainsKey("total_exp") && !int.TryParse(DicResult["total_exp"].ToString(), out tRobot.m_iEXP))
        {
            return;
        }

        Debug.Log(tRobot.m_iEXP);

        if (DicResult.ContainsKey("ns_level") && !int.TryParse(DicResult["ns_level"].ToString(), out tRobot.m_iSkillLevel))
        {
            return;
        }

        if (DicResult.ContainsKey("reinforce_hp") && !int.TryParse(DicResult["reinforce_hp"].ToString(), out tRobot.m_iPlusHP))
        {
            return;
        }

        if (DicResult.ContainsKey("reinforce_atk") && !int.TryParse(DicResult["reinforce_atk"].ToString(), out tRobot.m_iPlusAtk))
        {
            return;
        }

        if (DicResult.ContainsKey("reinforce_rec") && !int.TryParse(DicResult["reinforce_rec"].ToString(), out tRobot.m_iPlusHeal))
        {
            return;
        }

        if (DicResult.ContainsKey("like"))
        {
            if (DicResult["like"].ToString().ToLower() == "true")
            {
                tRobot.m_bIsFavorite = true;
            }
            else
            {
                tRobot.m_bIsFavorite = false;
            }
        }

        // The skill level is also published through Info_PowerUpItemSkillLv; a section without
        // ns_level leaves that value untouched.
        if (DicResult.ContainsKey("ns_level"))
        {
            InfoMyChar.Info_PowerUpItemSkillLv = 0;
            if (!int.TryParse(DicResult["ns_level"].ToString(), out tRobot.m_iSkillLevel))
            {
                return;
            }
            
            InfoMyChar.Info_PowerUpItemSkillLv = tRobot.m_iSkillLevel;
        }

        tRobot.RefreshLevelTable();
        tRobot.RefreshLevel();

        if (m_bIsFavoriteRobot)
        {
            tRobot.m_bIsFavorite = true;
        }

        // The favourite-manager call below runs after the add and uses the record's m_iSlotIndex.
        InfoMyChar.AddInventoryBoxItem_CheckDuplication(tRobot);

        if (m_bIsFavoriteRobot)
        {
            m_bIsFavoriteRobot = false;
            GameManager.Instance.m_pFavorite_Manager.SetRobotFavoriteByInventoryIndex(tRobot.m_iSlotIndex, true);
        }

        // SetGachaGetItem records the robot index of this result; sorting and the new-item count
        // follow.
        InfoMyChar.SetGachaGetItem(tRobot.m_iRobotIndex);

        InfoMyChar.SortInventory();
        InfoMyChar.RefreshInventoryNewCount();
    }

    /// <summary>
    /// Multi-result version of Recv_Gacha. The queue Info_GachaInventoryItem11 is emptied, then
    /// every list entry is added to the inventory and enqueued in list order, and SetGachaGetItem2
    /// receives its position. A bad entry returns from the whole method, so the entries before it
    /// stay added and queued while the entries after it are dropped. m_bIsFavoriteRobot is cleared
    /// after the first entry, so only that robot inherits the favourite mark.
    /// </summary>
    public void Recv_RareGacha(Dictionary<string, object> DicResult)
    {
        _TInventoryRobot tRobot = new _TInventoryRobot(true);

        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;
            InfoMyChar.Info_GachaInventoryItem11.Clear();
            for (int i = 0; i < lstList.Count; ++i)
            {
                tRobot.Clear();

                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("slot_index"))
                {
                    long.TryParse(m_DicInfo_2["slot_index"].ToString(), out tRobot.m_lServerIndex);
                }
                else
                {
                    Debug.Log("Error - DicResult[slot_index] Is Null");
                    return;
                }

                if (m_DicInfo_2.ContainsKey("mon_index") && !int.TryParse(m_DicInfo_2["mon_index"].ToString(), out tRobot.m_iRobotIndex))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("total_exp") && !int.TryParse(m_DicInfo_2["total_exp"].ToString(), out tRobot.m_iEXP))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("ns_level") && !int.TryParse(m_DicInfo_2["ns_level"].ToString(), out tRobot.m_iSkillLevel))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_hp") && !int.TryParse(m_DicInfo_2["reinforce_hp"].ToString(), out tRobot.m_iPlusHP))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_atk") && !int.TryParse(m_DicInfo_2["reinforce_atk"].ToString(), out tRobot.m_iPlusAtk))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("reinforce_rec") && !int.TryParse(m_DicInfo_2["reinforce_rec"].ToString(), out tRobot.m_iPlusHeal))
                {
                    return;
                }

                if (m_DicInfo_2.ContainsKey("like"))
                {
                    if (m_DicInfo_2["like"].ToString().ToLower() == "true")
                    {
                        tRobot.m_bIsFavorite = true;
                    }
                    else
                    {
                        tRobot.m_bIsFavorite = false;
                    }
                }

                if (m_DicInfo_2.ContainsKey("ns_level"))
                {
                    InfoMyChar.Info_PowerUpItemSkillLv = 0;
                    if (!int.TryParse(m_DicInfo_2["ns_level"].ToString(), out tRobot.m_iSkillLevel))
                    {
                        return;
                    }
                    
                    InfoMyChar.Info_PowerUpItemSkillLv = tRobot.m_iSkillLevel;
                }

                tRobot.RefreshLevelTable();
                tRobot.RefreshLevel();

                if (m_bIsFavoriteRobot)
                {
                    tRobot.m_bIsFavorite = true;
                }

                // Each robot is added to the inventory before it is queued for display.
                InfoMyChar.AddInventoryBoxItem_CheckDuplication(tRobot);

                InfoMyChar.Info_GachaInventoryItem11.Enqueue(tRobot);

                if (m_bIsFavoriteRobot)
                {
                    m_bIsFavoriteRobot = false;
                    GameManager.Instance.m_pFavorite_Manager.SetRobotFavoriteByInventoryIndex(tRobot.m_iSlotIndex, true);
                }

                InfoMyChar.SetGachaGetItem(tRobot.m_iRobotIndex);
                InfoMyChar.SetGachaGetItem2(tRobot.m_iRobotIndex, i);
                // Sorting and the new-item count run once per entry, so the inventory is
                // consistent after each addition.
                InfoMyChar.SortInventory();
                InfoMyChar.RefreshInventoryNewCount();
            }
        }
    }
    /// <summary>
    /// Reset to 0 first, so a reply without bonus_type, or with one that does not parse, reports no
    /// bonus.
    /// </summary>
    public void Recv_GetBonus(Dictionary<string, object> DicResult)
    {
        InfoMyChar.Info_PowerUp_BonusType = 0;
        if (DicResult.ContainsKey("bonus_type"))
        {
            if (!int.TryParse(DicResult["bonus_type"].ToString(), out InfoMyChar.Info_PowerUp_BonusType))
            {
                return;
            }
        }
        
    }

    /// <summary>
    /// Reply 42 goes to Recv_MaxInventory.
    /// </summary>
    public _TPacket Send_GetMaxInventory()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/inven_max/murodem/", false, true, "42", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Capacity is changed only for a present, numeric inven_max.
    /// </summary>
    public void Recv_MaxInventory(Dictionary<string, object> DicResult)
    {
        int iMaxInventory;
        if (DicResult.ContainsKey("inven_max") && int.TryParse(DicResult["inven_max"].ToString(), out iMaxInventory))
        {
            InfoMyChar.SetMaxInventorySize(iMaxInventory);
        }
    }

    /// <summary>
    /// Sends the server ID of the robot that becomes leader. Key 70 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_SetTeamLeader(long lServerIndex)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set/leader/murodem/", false, true, "70", "slot_index=" + lServerIndex, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 43 goes to Recv_GetTeamData.
    /// </summary>
    public _TPacket Send_GetTeamData()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/team/murodem/", false, true, "43", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Serialises five parties of five robots: column 0 is the leader and columns 1–4 are the subs,
    /// and parties are numbered from 1 in the query. lTeam must be at least 5×5. A row 0 of {100,
    /// 101, 0, 0, 0} gives
    /// "&amp;leader_1=100&amp;sub_1_1=101&amp;sub_1_2=0&amp;sub_1_3=0&amp;sub_1_4=0", followed by
    /// the same pattern for parties 2–5. A nonzero tutorial index is appended last. Key 49 has no
    /// case in CheckPacket.
    /// </summary>
    public _TPacket Send_SetTeamData(long[,] lTeam, int iTutorialIndex = 0)
    {
        StringBuilder strItem = new StringBuilder();

        for (int i = 0; i < 5; i++)
        {
            strItem.AppendFormat("&leader_{0}={1}", i + 1, lTeam[i, 0]);
            for (int j = 1; j < 5; j++)
            {
                strItem.AppendFormat("&sub_{0}_{1}={2}", i + 1, j, lTeam[i, j]);
            }
        }


        if (iTutorialIndex != 0)
        {
            strItem.AppendFormat("&tutorial_index={0}", iTutorialIndex);
        }

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set/team/murodem/", false, true, "49", strItem.ToString(), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Writes each listed party into InfoMyChar slot by slot. The server numbers parties from 1, so
    /// index 1 fills party 0; entries without a numeric index are skipped. A leader that fails to
    /// parse becomes 0, and a sub that fails to parse becomes -1.
    /// </summary>
    public void Recv_GetTeamData(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;
            int iTeam = 0;

            long[] lTeam = new long[5];

            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;
                if (m_DicInfo_2.ContainsKey("index"))
                {
                    if (!int.TryParse(m_DicInfo_2["index"].ToString(), out iTeam))
                    {
                        continue;
                    }
                    --iTeam;
                }
                else
                {
                    continue;
                }

                if (m_DicInfo_2.ContainsKey("leader"))
                {
                    if (!long.TryParse(m_DicInfo_2["leader"].ToString(), out lTeam[0]))
                    {
                        lTeam[0] = 0;
                    }
                }

                if (m_DicInfo_2.ContainsKey("sub_1"))
                {
                    if (!long.TryParse(m_DicInfo_2["sub_1"].ToString(), out lTeam[1]))
                    {
                        lTeam[1] = -1;
                    }
                }

                if (m_DicInfo_2.ContainsKey("sub_2"))
                {
                    if (!long.TryParse(m_DicInfo_2["sub_2"].ToString(), out lTeam[2]))
                    {
                        lTeam[2] = -1;
                    }
                }

                if (m_DicInfo_2.ContainsKey("sub_3"))
                {
                    if (!long.TryParse(m_DicInfo_2["sub_3"].ToString(), out lTeam[3]))
                    {
                        lTeam[3] = -1;
                    }
                }

                if (m_DicInfo_2.ContainsKey("sub_4"))
                {
                    if (!long.TryParse(m_DicInfo_2["sub_4"].ToString(), out lTeam[4]))
                    {
                        lTeam[4] = -1;
                    }
                }

                // All five slots are written for every listed party.
                for (int j = 0; j < 5; j++)
                {
                    InfoMyChar.SetParty(iTeam, j, lTeam[j]);
                }
            }
        }
    }
    /// <summary>
    /// Reply 45 goes to Recv_GetFriendList with the friend flag set.
    /// </summary>
    public _TPacket Send_GetFriendList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/friend/murodem/", false, true, "45", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// A friend_max that is present but non-numeric falls back to 20.
    /// </summary>
    public void Recv_GetMaxFriendCount(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("friend_max"))
        {
            if (!int.TryParse(DicResult["friend_max"].ToString(), out InfoMyChar.Info_iMaxFriend))
            {
                InfoMyChar.Info_iMaxFriend = 20;
            }
        }
    }

    /// <summary>
    /// Shared by packet 45 (friends, bFriend true) and packet 50 (other players, false). A list
    /// clears the target collections and refills them through GetFriendData. Every entry is stamped
    /// with its list position and a cleared favourite flag, then the favourite manager reapplies
    /// friend favourites and the friend list is sorted. For the player list, users who are already
    /// friends are left out, so the filter depends on the friend list being current.
    /// </summary>
    public void Recv_GetFriendList(Dictionary<string, object> DicResult, bool bFriend)
    {
        if (DicResult.ContainsKey("friend_max"))
        {
            if (!int.TryParse(DicResult["friend_max"].ToString(), out InfoMyChar.Info_iMaxFriend))
            {
                InfoMyChar.Info_iMaxFriend = 20;
            }
        }

        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;

            _TFriendList tFriend;
            tFriend = new _TFriendList();

            if (bFriend)
            {
                InfoMyChar.Info_FriendList.Clear();
                InfoMyChar.Info_Friend_MonsterList.Clear();
            }
            else
            {
                InfoMyChar.Info_PlayPlayerList.Clear();
            }

            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                GetFriendData(m_DicInfo_2, out tFriend);

                tFriend.m_bIsFriend = bFriend;
                tFriend.m_tRobot.m_iSlotIndex = i;
                tFriend.m_tRobot.m_bIsFavorite = false;
                if (bFriend)
                {
                    if (InfoMyChar.Info_FriendList.Count > i)
                    {
                        InfoMyChar.Info_FriendList[i] = tFriend;
                        InfoMyChar.Info_Friend_MonsterList[i] = tFriend.m_tRobot;
                    }
                    else
                    {
                        InfoMyChar.Info_FriendList.Add(tFriend);
                        InfoMyChar.Info_Friend_MonsterList.Add(i, tFriend.m_tRobot);    
                    }
                    
                }
                else
                {
                    if (!InfoMyChar.IsMyFriend(tFriend.m_lFriendIndex))
                        InfoMyChar.Info_PlayPlayerList.Add(tFriend);
                }
            }

            GameManager.Instance.m_pFavorite_Manager.RefreshFavorite_Friend();
            InfoMyChar.SortFriendList();
        }
    }

    /// <summary>
    /// The result key "None" is not numeric, so PacketLoad never dispatches the result object
    /// itself; only numbered sections inside it reach handlers.
    /// </summary>
    public _TPacket Send_AddFriend(long lID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/add_friend/mail/murodem/", false, true, "None", "to_uid=" + lID, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Sends a friend request by hashed platform ID. Key 830 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_AddFriend(string kakaoHashedID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();
        string strUrl = string.Format("k_uid={0}", kakaoHashedID);
        tPacket.Set(":8182/kakao/add_friend_mail/murodem/", false, true, "830", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 47 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_AcceptFriend(long lID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/add/friend/murodem/", false, true, "47", "friend_id=" + lID, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The string is sent as friend_id exactly as given, without URL escaping. Key 48 has no case
    /// in CheckPacket.
    /// </summary>
    public _TPacket Send_RemoveFriend(string strFriendName)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/remove/friend/murodem/", false, true, "48", "friend_id=" + strFriendName, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Adds a robot at the given slot with a fixed level of 1 and total_exp of 1. The reply is read
    /// under 42, whose handler only updates inventory capacity.
    /// </summary>
    public _TPacket Send_StartChar(int iSlot, int iID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/add/user_monster/test/murodem/", false, true, "42", "slot_index=" + iSlot + "&mon_index=" + iID + "&level=1&total_exp=1", false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The nickname is UTF-8 URL-escaped so non-ASCII names survive the query. Reply 40 goes to
    /// Recv_MyInfo, which stores the nick the server returns.
    /// </summary>
    public _TPacket Send_ChangeNickName(string strNickName)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set/nick/murodem/", false, true, "40", "nick=" + WWW.EscapeURL(strNickName, Encoding.UTF8), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Creates the player with an escaped nickname and a base_type. Reply 10 goes to
    /// Recv_InitPlayer, which dispatches the sections nested in it.
    /// </summary>
    public _TPacket Send_InitPlayer(string strNickName, int iTarget)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/init/user/murodem/", false, true, "10", string.Format("nick={0}&base_type={1}", WWW.EscapeURL(strNickName, Encoding.UTF8), iTarget), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Dispatches every numeric key of the info map to CheckPacket, like Recv_MoreInfo but with no
    /// keys excluded. Keys are logged when packet logging is on.
    /// </summary>
    public void Recv_InitPlayer(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("info"))
        {
            m_DicTemp = DicResult["info"] as Dictionary<string, object>;
            foreach (string strRecv in m_DicTemp.Keys)
            {
                if(DevelopInfo.IsPacketLogShow())
                {
                    Debug.Log(strRecv);    
                }

                int iRecvData;
                if (int.TryParse(strRecv, out iRecvData))
                {
                    CheckPacket(iRecvData, m_DicTemp[strRecv] as Dictionary<string, object>);
                }
            }
        }
    }
    #endregion

    #region Play Relation Packet
	
	    /// <summary>
	    /// Reply 51 goes to Recv_GetPlayDungeonList.
	    /// </summary>
	    public _TPacket Send_GetPlayDungeonList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/dungeon/murodem/", false, true, "51", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Derives the last played and last completed stages for the normal and technical tracks, then
    /// merges the per-dungeon play state from the list.
    /// </summary>
    public void Recv_GetPlayDungeonList(Dictionary<string, object> DicResult)
    {
        int iState = 0;

        int iNormalDungeon = 0;
        // normal is bucketed by value. Below 5000 it is the first slot's stage and the other two
        // slots are zeroed. From 5000 to 5999 it fills the second slot and the first is pinned to
        // 375. From 6000 up it fills the third slot, with the first two pinned to 375 and 5375.
        // For 5123 the result is (375, 5123, 0).
        if (DicResult.ContainsKey("normal")
            && int.TryParse(DicResult["normal"].ToString(), out iNormalDungeon))
        {
            if (iNormalDungeon < 5000)
            {
                InfoMyChar.Info_LastPlayColony = iNormalDungeon;
                InfoMyChar.Info_LastPlayColony2 = 0;
                InfoMyChar.Info_LastPlayColony3 = 0;
            }
            else if (iNormalDungeon < 6000)
            {
                InfoMyChar.Info_LastPlayColony = 375;
                InfoMyChar.Info_LastPlayColony2 = iNormalDungeon;
                InfoMyChar.Info_LastPlayColony3 = 0;
            }
            else
            {
                InfoMyChar.Info_LastPlayColony = 375;
                InfoMyChar.Info_LastPlayColony2 = 5375;

                InfoMyChar.Info_LastPlayColony3 = iNormalDungeon;
            }
            
        }

        // State 2 stores n itself as the last completed stage. Otherwise the stage before it is
        // used: n − 1 in general, but for an n ending in 0 or 1 the code searches backwards from
        // ((n / 10) − 1) × 10 + 1. For n = 130 the search starts at 121 and probes 129 down to
        // 122; the first slot with colony data wins, and 121 is kept if none has data.
        if (DicResult.ContainsKey("normal_state")
            && int.TryParse(DicResult["normal_state"].ToString(), out iState))
        {
            if (iState == 2)
            {
                InfoMyChar.SetLastCompleteColony(iNormalDungeon);
            }
            else if (iNormalDungeon % 10 == 0 || iNormalDungeon % 10 == 1)
            {
                int iNormal = ((iNormalDungeon / 10) - 1) * 10 + 1;

                for (int i = (8); i > 0; --i)
                {
                    if (Info.GetColonyManager().GetColonyData_Data(iNormal + i).m_iColonyIndex != -1)
                    {
                        iNormal += i;
                        break;
                    }
                }

                InfoMyChar.SetLastCompleteColony(iNormal);
            }
            else
            {
                int iNormal = iNormalDungeon - 1;
                InfoMyChar.SetLastCompleteColony(iNormal);
            }
        }

        // iState is reused as a scratch int; here it carries the last played technical stage.
        if (DicResult.ContainsKey("technical") && int.TryParse(DicResult["technical"].ToString(), out iState))
        {
            InfoMyChar.Info_LastPlayOperationColony = iState;
        }

        // Same rule as the normal track, with one extra case: if the last played technical stage
        // has no colony data, the completed stage becomes 0. State 2 copies the played stage, an n
        // ending in 0 or 1 probes back from ((n / 10) − 1) × 10 + 1, and any other n gives n − 1.
        if (DicResult.ContainsKey("technical_state") && int.TryParse(DicResult["technical_state"].ToString(), out iState))
        {
            if (iState == 2)
            {
                InfoMyChar.Info_LastCompleteOperationColony = InfoMyChar.Info_LastPlayOperationColony;
            }
            else if (Info.GetColonyManager().GetColonyData_Data(InfoMyChar.Info_LastPlayOperationColony).m_iColonyIndex == -1)
            {
                InfoMyChar.Info_LastCompleteOperationColony = 0;
            }
            else if (InfoMyChar.Info_LastPlayOperationColony % 10 == 0 || InfoMyChar.Info_LastPlayOperationColony % 10 == 1)
            {
                int iOperation = ((InfoMyChar.Info_LastPlayOperationColony / 10) - 1) * 10 + 1;

                for (int i = (8); i > 0; --i)
                {
                    if (Info.GetColonyManager().GetColonyData_Data(iOperation + i).m_iColonyIndex != -1)
                    {
                        iOperation += i;
                        break;
                    }
                }

                InfoMyChar.Info_LastCompleteOperationColony = iOperation;
            }
            else
            {
                InfoMyChar.Info_LastCompleteOperationColony = InfoMyChar.Info_LastPlayOperationColony - 1;
            }
        }

        // Each entry needs a numeric dungeon_id. clear_state 1 marks it played, 2 marks it played
        // and completed, and any other value leaves both false. The entry is then passed to
        // InfoMyChar.RefreshColonyPlay.
        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;

            _TColonyPlayInfo tColonyPlayInfo;
            tColonyPlayInfo = new _TColonyPlayInfo();

            _TColonyPlayInfo tTempColonyPlayInfo;
            tTempColonyPlayInfo = new _TColonyPlayInfo();

            tTempColonyPlayInfo.m_bPlayed = false;
            tTempColonyPlayInfo.m_bCompleted = false;

            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("dungeon_id"))
                {
                    if (!int.TryParse(m_DicInfo_2["dungeon_id"].ToString(), out tColonyPlayInfo.m_iColonyIndex))
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                // Both flags are reset per entry because the record is shared across the loop.
                tColonyPlayInfo.m_bPlayed = false;
                tColonyPlayInfo.m_bCompleted = false;
                int iClearState = 0;

                if (m_DicInfo_2.ContainsKey("clear_state") && int.TryParse(m_DicInfo_2["clear_state"].ToString(), out iClearState))
                {
                    switch (iClearState)
                    {
                        case 1:
                            tColonyPlayInfo.m_bPlayed = true;
                            break;
                        case 2:
                            tColonyPlayInfo.m_bPlayed = true;
                            tColonyPlayInfo.m_bCompleted = true;
                            break;
                    }
                }


                InfoMyChar.GetColonyPlayData((tColonyPlayInfo.m_iColonyIndex / 10) * 10, out tTempColonyPlayInfo);

                tTempColonyPlayInfo.m_iColonyIndex = (tColonyPlayInfo.m_iColonyIndex / 10) * 10;

                tTempColonyPlayInfo.m_bPlayed = tTempColonyPlayInfo.m_bPlayed || tColonyPlayInfo.m_bPlayed;
                InfoMyChar.RefreshColonyPlay(tColonyPlayInfo);
                if(DevelopInfo.IsPacketLogShow())
                {
                    Debug.Log(" Dungeon Info - " + tColonyPlayInfo.m_iColonyIndex + " Clear - " + tColonyPlayInfo.m_bCompleted);
                }
            }
        }
    }

    /// <summary>
    /// Starts a dungeon with the chosen party and helper. Reply 52 goes through Recv_MoreInfo, so
    /// whatever numbered sections its info map holds are applied.
    /// </summary>
    public _TPacket Send_PlayDungeon(int iDungeonIndex, int iTeamID, long FriendIndex)
    {
        string strItem = string.Format("dungeon_id={0}&team_id={1}&friend_id={2}", iDungeonIndex, iTeamID, FriendIndex);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/start/dungeon/murodem/", false, true, "52", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reports a finished dungeon. Seven key=value fields are joined in shuffled order, passed
    /// through DevelopInfo.EncodingString and URL-escaped into a single data parameter. Reply 53 is
    /// dispatched without its 40 and 23 sections.
    /// </summary>
    public _TPacket Send_CompelteDungeon(int iDungeonIndex, int iTeamID, long FriendIndex, int iTotalTurn, bool bUseHack)
    {
        string strItem;
        string[] Temp = new string[7];
        // Field 0 has a random key prefix and is always placed first. Field 6 is a random key with
        // a random value from 1111 to 9998, because Random.Range with int bounds excludes the
        // upper bound.
        Temp[0] = string.Format("pass{0}=se", (RUtil.CreateRandomString().ToLower()));
        Temp[1] = string.Format("dungeon={0}", (iDungeonIndex));
        Temp[2] = string.Format("team={0}", (iTeamID));
        Temp[3] = string.Format("friend={0}", (FriendIndex));
        Temp[4] = string.Format("turn={0}", (iTotalTurn));
        Temp[5] = string.Format("hack={0}", (bUseHack ? 1 : 0));
        Temp[6] = string.Format("{0}={1}", (RUtil.CreateRandomString().ToLower()), (UnityEngine.Random.Range(1111,9999)));

        // iCheck becomes a permutation. Slot 0 is fixed to 0, and slots 1–6 draw from 1–6 (upper
        // bound excluded) until they hold a value no earlier slot has. On a repeat, i-- together
        // with the loop's ++i redraws the same slot. A result such as {0, 3, 1, 6, 2, 5, 4} joins
        // Temp[0], Temp[3], Temp[1] and so on in that order.
        int[] iCheck = new int[7];
        iCheck[0] = 0;
        for (int i = 1; i < 7; ++i)
        {
            iCheck[i] = UnityEngine.Random.Range(1, 7);
            for (int j = 1; j < i; ++j)
            {
                if (iCheck[i] == iCheck[j])
                {
                    i--;
                    break;
                }
            }
        }
        Debug.Log(iCheck[0] + ", " + iCheck[1] + ", " + iCheck[2] + ", " + iCheck[3] + ", " + iCheck[4] + ", " + iCheck[5] + ", " + iCheck[6]);
        strItem = string.Format("{0}&{1}&{2}&{3}&{4}&{5}&{6}",Temp[iCheck[0]],Temp[iCheck[1]],Temp[iCheck[2]],Temp[iCheck[3]],Temp[iCheck[4]],Temp[iCheck[5]],Temp[iCheck[6]]);

        // The encoding is applied to the whole joined string, and the result is escaped before it
        // goes into the query.
        string strEncode = DevelopInfo.EncodingString(strItem);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/done/dungeon/murodem/", false, true, "53", "data=" + WWW.EscapeURL(strEncode, Encoding.UTF8), false);
        StartCoroutine(PacketLoad(tPacket));

        // With m_bPatchLog set, the plain and escaped forms are printed after the request has
        // already been started.
        if (DevelopInfo.m_bPatchLog)
        {
            Debug.Log("Option : " + strItem + "\t\t" +
                      "  Encoding : " + WWW.EscapeURL(strEncode, Encoding.UTF8));
        }

        return tPacket;
    }

    /// <summary>
    /// Key 110 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_RestartDungeon()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/restart/dungeon/murodem/", false, true, "110", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Uses the same three fields as Send_PlayDungeon. Key 54 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_ExitDungeon(int iDungeonIndex, int iTeamID, long FriendIndex)
    {
        string strItem = string.Format("dungeon_id={0}&team_id={1}&friend_id={2}", iDungeonIndex, iTeamID, FriendIndex);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/cancel/dungeon/murodem/", false, true, "54", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Loads a dungeon session. It resets the result screen and play state, reads whether a run is
    /// in progress along with its stage, party and helper, then rebuilds the per-wave monster and
    /// drop tables in GameManager. The drop data is read in order: index and level lists,
    /// drop_list, chestbox_list, plus_list. Chestbox handling reads the drop positions set just
    /// before it.
    /// </summary>
    public void Recv_PlayDungeonInfo(Dictionary<string, object> DicResult)
    {
        Lobby_Result.ClearData();

        InfoMyChar.Info_IsDungeonPlaying = false;
        InfoMyChar.Info_PlayingDungeonStartTS = 0;
        InfoMyChar.Info_PlayingDungeonFriend = 0;

        // playing_state is compared as lower-case text, so both a JSON true and "True" count as
        // playing.
        if (DicResult.ContainsKey("playing_state") && DicResult["playing_state"].ToString().ToLower() == "true")
        {
            InfoMyChar.Info_IsDungeonPlaying = true;
        }

        if (DicResult.ContainsKey("start_ts"))
        {
            long.TryParse(DicResult["start_ts"].ToString(), out InfoMyChar.Info_PlayingDungeonStartTS);
        }

        // team_id is 1-based on the server and stored 0-based; a value that fails to parse becomes
        // 0 and then −1.
        if (DicResult.ContainsKey("team_id"))
        {
            int.TryParse(DicResult["team_id"].ToString(), out InfoMyChar.Info_PlayingDungeonParty);
            InfoMyChar.Info_PlayingDungeonParty--;
        }


        int iInfo;
        if (DicResult.ContainsKey("friend_id") && int.TryParse(DicResult["friend_id"].ToString(), out iInfo))
        {
            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log(" friend_id - " + DicResult["friend_id"].ToString());
            }
            InfoMyChar.Info_PlayingDungeonFriend = iInfo;
        }

        // The dungeon index is stored both as the selection, which Send_GameContinue reads, and as
        // the playing dungeon.
        if (DicResult.ContainsKey("dungeon_id") && int.TryParse(DicResult["dungeon_id"].ToString(), out iInfo))
        {
            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log(" dungeon_id - " + DicResult["dungeon_id"].ToString());
            }
            InfoMyChar.SetSelectDungeonIndex(iInfo);
            InfoMyChar.Info_PlayingDungeonIndex = iInfo;
        }

        if (DicResult.ContainsKey("exp") && int.TryParse(DicResult["exp"].ToString(), out iInfo))
        {
            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log(" exp - " + DicResult["exp"].ToString());
            }
            Lobby_Result.m_iExp = iInfo;
        }

        if (DicResult.ContainsKey("gold") && int.TryParse(DicResult["gold"].ToString(), out iInfo))
        {
            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log(" gold - " + DicResult["gold"].ToString());
            }
            Lobby_Result.m_iCoin = iInfo;
        }

        // monster_list is a list of waves, each a list of monster IDs. ResetDungeonData runs
        // first, then wave i is appended to m_listDungeonMonster[i]; non-numeric IDs are skipped.
        if (DicResult.ContainsKey("monster_list"))
        {
            List<object> lstList = DicResult["monster_list"] as List<object>;

            GameManager.Instance.ResetDungeonData();

            for (int i = 0; i < lstList.Count; ++i)
            {
                List<object> lstList2 = lstList[i] as List<object>;
                for (int j = 0; j < lstList2.Count; j++ )
                {
                    if (int.TryParse(lstList2[j].ToString(), out iInfo))
                    {
                        GameManager.m_listDungeonMonster[i].Add(iInfo);
                    }
                }
                if(DevelopInfo.IsPacketLogShow())
                {
                    Debug.Log("-------------Monster - " + GameManager.m_listDungeonMonster[i].Count);    
                }
            }
        }


        // monster_index_list and monster_level_list are read without a presence check, and the
        // level list is indexed by the index list's count, so both must be present and of equal
        // length.
        List<object> lstList3 = DicResult["monster_index_list"] as List<object>;
        List<object> lstList4 = DicResult["monster_level_list"] as List<object>;

        for (int i = 0; i < lstList3.Count; ++i)
        {
            int iIndex2 = 0;
            int iLevel = 0;
            if (int.TryParse(lstList3[i].ToString(), out iIndex2))
            {
                GameManager.m_iDropIndex[i] = iIndex2;
            }

            if (int.TryParse(lstList4[i].ToString(), out iLevel))
            {
                GameManager.m_iDropLevel[i] = iLevel;
            }
        }

        _TInfo_Dungeon_Monster tDungeonMonster;
        tDungeonMonster = new _TInfo_Dungeon_Monster();

        // drop_list holds, for each wave, 0 for no drop or a 1-based position in that wave's
        // monster list. A value of 3 for wave 2 sets m_iDrop[2] = 2 and copies m_iDropIndex[2]
        // into m_iDropItem[2]; a 0 sets −1 and item 0.
        if (DicResult.ContainsKey("drop_list"))
        {
            List<object> lstList = DicResult["drop_list"] as List<object>;

            for (int i = 0; i < lstList.Count; ++i)
            {
                if (int.TryParse(lstList[i].ToString(), out iInfo))
                {
                    if (iInfo == 0)
                    {
                        GameManager.m_iDrop[i] = -1;
                        GameManager.m_iDropItem[i] = 0;
                    }
                    else
                    {
                        GameManager.m_iDrop[i] = iInfo - 1;
                        GameManager.m_iDropItem[i] = GameManager.m_iDropIndex[i];
                    }
                }
            }
        }

        // chestbox_list decides how a wave's drop is paid out. When the wave has a drop and the
        // value is 1, the dropping monster m_listDungeonMonster[i][m_iDrop[i]] is looked up, its
        // m_iBoxValue becomes the drop item and the box flag is set. Any other value adds the
        // index and level from the lists above to Lobby_Result. Waves without a drop only get
        // their box flag cleared.
        if (DicResult.ContainsKey("chestbox_list"))
        {
            List<object> lstList = DicResult["chestbox_list"] as List<object>;

            for (int i = 0; i < lstList.Count; ++i)
            {
                GameManager.m_bDropBox[i] = false;    

                if (int.TryParse(lstList[i].ToString(), out iInfo))
                {
                    if (GameManager.m_iDrop[i] != -1)
                    {
                        if (iInfo == 1)
                        {
                            tDungeonMonster = Info.GetInGameManager().GetDungeon_MonsterInfo(GameManager.m_listDungeonMonster[i][GameManager.m_iDrop[i]]);
                            if(DevelopInfo.IsPacketLogShow())
                            {
                                Debug.Log(i + " BoxDrop " + GameManager.m_listDungeonMonster[i][GameManager.m_iDrop[i]]);    
                            }
                            GameManager.m_iDropItem[i] = tDungeonMonster.m_iBoxValue;
                            GameManager.m_bDropBox[i] = true;
                        }
                        else
                        {
                            Lobby_Result.AddDropItem(GameManager.m_iDropIndex[i], GameManager.m_iDropLevel[i]);
                        }
                    }
                }
            }
        }

        // Each wave's plus value is reset to 0 and replaced only by a numeric entry.
        if (DicResult.ContainsKey("plus_list"))
        {
            List<object> lstList = DicResult["plus_list"] as List<object>;

            for (int i = 0; i < lstList.Count; ++i)
            {
                GameManager.m_iDropPlus[i] = 0;
                if (int.TryParse(lstList[i].ToString(), out iInfo))
                {
                    GameManager.m_iDropPlus[i] = iInfo;
                }
            }
        }

        string strMonterList = string.Empty;
        for (int l = 0; l < 10; l++)
        {
            if (GameManager.m_listDungeonMonster[l].Count <= 0)
            {
                break;
            }
            strMonterList += "   " + l.ToString() + ":";
            for (int m = 0; m < GameManager.m_listDungeonMonster[l].Count; m++)
            {
                strMonterList += GameManager.m_listDungeonMonster[l][m].ToString() + ",";
            }
        }

        // Debug dump of the first ten drop slots: position, item and box flag.
        if(DevelopInfo.IsPacketLogShow())
        {
            for (int n = 0; n < 10; n++)
            {
                Debug.Log(GameManager.m_iDrop[n] + "   " + GameManager.m_iDropItem[n] + "   " + GameManager.m_bDropBox[n] + "   " );
            }
        }
    }

    /// <summary>
    /// Calls the consume_gem/inven_max endpoint. Key 60 has no case in CheckPacket, so new values
    /// arrive only through nested sections.
    /// </summary>
    public _TPacket Send_InventoryBuy()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/inven_max/murodem/", false, true, "60", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Calls the consume_gem/energy endpoint. Key 61 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_EnergyRecovery()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/energy/murodem/", false, true, "61", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Calls the consume_gem/friend_max endpoint. Key 62 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_FriendBuy()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/friend_max/murodem/", false, true, "62", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The caller supplies the whole query. Reply 57 is re-dispatched through Recv_MoreInfo.
    /// </summary>
    public _TPacket Send_UnitSell(string strOption)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/sell/user_monster/murodem/", false, true, "57", strOption, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Single helper gacha. Key 68 has no case in CheckPacket, so results arrive only through
    /// nested sections.
    /// </summary>
    public _TPacket Send_FriendCapsule()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/gacha/helper/murodem/", false, true, "68", "&gacha_num=1", false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Differs from Send_FriendCapsule only in asking for 10 results.
    /// </summary>
    public _TPacket Send_FriendCapsule2()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/gacha/helper/murodem/", false, true, "68", "&gacha_num=10", false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Sends the gacha type with a count of 1. Key 63 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_RareCapsule(int iGachaType)
    {
        string strItem = string.Format("gacha_type={0}&gacha_num=1", iGachaType);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/gacha/murodem/", false, true, "63", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Same request as Send_RareCapsule with a count of 10.
    /// </summary>
    public _TPacket Send_RareCapsule2(int iGachaType)
    {
        string strItem = string.Format("gacha_type={0}&gacha_num=10", iGachaType);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/gacha/murodem/", false, true, "63", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Builds the power-up request: the base robot's server ID, the materials joined by ';', then
    /// gold, exp, skill_max and leader, with an optional tutorial index at the end. An empty
    /// material list returns _TPacket.empty without sending anything. The base robot's favourite
    /// state is saved in m_bIsFavoriteRobot for the next Recv_Gacha or Recv_RareGacha. Key 58 has
    /// no case in CheckPacket.
    /// </summary>
    public _TPacket Send_PowerUpRobot(long lBase, long[] lUsed, int iExp, int iGold, int iSkillMax, int iLeader = 0, int iTutorialIndex = 0)
    {
        m_bIsFavoriteRobot = false;

        if (lUsed.Length <= 0)
        {
            return _TPacket.empty;
        }

        StringBuilder strItem = new StringBuilder();

        strItem.Append("base_monster=");
        strItem.Append(lBase.ToString());

        // The first material is always written; later ones are written only when their ID is
        // positive, so zero or negative padding is dropped. lBase = 7 with lUsed = {11, 0, 13}
        // gives "base_monster=7&used_monster=11;13&gold=…".
        strItem.Append("&used_monster=");
        strItem.Append(lUsed[0].ToString());

        m_bIsFavoriteRobot = GameManager.Instance.m_pFavorite_Manager.GetIsRobotFavoriteByServerIndex(lBase);

        for (int i = 1; i < lUsed.Length; ++i)
        {
            if (lUsed[i] > 0)
            {
                strItem.Append(";");
                strItem.Append(lUsed[i].ToString());
            }
        }

        strItem.AppendFormat("&gold={0}&exp={1}&skill_max={2}&leader={3}", iGold, iExp, iSkillMax, iLeader);

        if (iTutorialIndex != 0)
        {
            strItem.AppendFormat("&tutorial_index={0}", iTutorialIndex);
        }

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/reinforce/user_monster/murodem/", false, true, "58", strItem.ToString(), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Same material encoding as Send_PowerUpRobot, followed by the target robot index as
    /// evolved_monster, then gold and leader. Key 59 has no case in CheckPacket, so only nested
    /// sections of the reply are applied.
    /// </summary>
    public _TPacket Send_UpgradeRobot(long lBase, long[] lUsed, int iTargetUnit, int iGold, int iLeader = 0)
    {
        m_bIsFavoriteRobot = false;
        if (lUsed.Length <= 0)
        {
            return _TPacket.empty;
        }

        StringBuilder strItem = new StringBuilder();

        strItem.Append("base_monster=");
        strItem.Append(lBase.ToString());

        strItem.Append("&used_monster=");
        strItem.Append(lUsed[0].ToString());

        m_bIsFavoriteRobot = GameManager.Instance.m_pFavorite_Manager.GetIsRobotFavoriteByServerIndex(lBase);

        for (int i = 1; i < lUsed.Length; ++i)
        {
            if (lUsed[i] > 0)
            {
                strItem.Append(";");
                strItem.Append(lUsed[i].ToString());
            }
        }

        strItem.AppendFormat("&evolved_monster={0}&gold={1}&leader={2}", iTargetUnit, iGold, iLeader);

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/evolve/user_monster/murodem/", false, true, "59", strItem.ToString(), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 50 goes to Recv_GetFriendList with the friend flag cleared, filling the list of other
    /// players.
    /// </summary>
    public _TPacket Send_PlayUserList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list/adventurer/murodem/", false, true, "50", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    /// <summary>
    /// Reply 27 goes to Recv_GetFriendPoint.
    /// </summary>
    public _TPacket Send_GetFriendPoint()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/helper/murodem/", false, true, "27", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reset to 0 first. TryParse also writes 0 on failure, so an absent point and an unparsable
    /// one both read as 0.
    /// </summary>
    public void Recv_GetFriendPoint(Dictionary<string, object> DicResult)
    {
        InfoMyChar.Info_iFriendPoint = 0;
        if (DicResult.ContainsKey("point")
            && !int.TryParse(DicResult["point"].ToString(), out InfoMyChar.Info_iFriendPoint))
        {

        }
    }

    /// <summary>
    /// All three counters are reset first, so any field missing from the reply reads as 0
    /// afterwards.
    /// </summary>
    public void Recv_GetFriendUse(Dictionary<string, object> DicResult)
    {
        InfoMyChar.Info_iUseFriendNum = 0;
        InfoMyChar.Info_iUsePlayerNum = 0;
        InfoMyChar.Info_iGetHelperPoint = 0;

        if (DicResult.ContainsKey("friend_num")
            && !int.TryParse(DicResult["friend_num"].ToString(), out InfoMyChar.Info_iUseFriendNum))
        {

        }

        if (DicResult.ContainsKey("adventurer_num")
            && !int.TryParse(DicResult["adventurer_num"].ToString(), out InfoMyChar.Info_iUsePlayerNum))
        {

        }

        if (DicResult.ContainsKey("helper_point")
            && !int.TryParse(DicResult["helper_point"].ToString(), out InfoMyChar.Info_iGetHelperPoint))
        {

        }

        if (DevelopInfo.IsPacketLogShow())
        {
            Debug.Log("Info_iUseFriendNum - " + InfoMyChar.Info_iUseFriendNum + "   Info_iUsePlayerNum - " + InfoMyChar.Info_iUsePlayerNum + "   Info_iGetHelperPoint - " + InfoMyChar.Info_iGetHelperPoint);
        }
    }

    #region Notice Packet

    /// <summary>
    /// Locales ES and BR request the EN notice; every other locale sends its own index.
    /// </summary>
    public _TPacket Send_GetNotice()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        int iLang = StringManager.m_iLocal;

        if (StringManager.m_iLocal == (int)StringManager.LocalDef.ES || StringManager.m_iLocal == (int)StringManager.LocalDef.BR)
        {
            iLang = (int)StringManager.LocalDef.EN;
        }

        tPacket.Set(":8182/notice/common/murodem/", false, true, "201", string.Format("lang_index={0}", iLang), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The notice holds two '|'-separated parts: the first becomes the general notice and the
    /// second the capsule notice. "A|B|C" keeps A and B. A value without '|' leaves both unchanged.
    /// </summary>
    void Recv_GetNotice(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("notice"))
        {
            char[] s = { '|' };
            string[] Temp = DicResult["notice"].ToString().Split(s);
            if (Temp.Length >= 2)
            {
                InfoMyChar.Info_Notice = Temp[0];
                InfoMyChar.Info_Notice_Capsule = Temp[1];
            }
        }
    }

    #endregion

    #region Mail Packet

    /// <summary>
    /// Only content is URL-escaped; subject goes in as given. The key "None" is not numeric, so
    /// only numbered sections of the reply are dispatched.
    /// </summary>
    public _TPacket Send_SendMail(long lFriendID, string strTitle, string strContext)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/send/mail/murodem/", false, true, "None", string.Format("subject={0}&content={1}&fid={2}", strTitle, WWW.EscapeURL(strContext, Encoding.UTF8), lFriendID), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 81 goes through Recv_MoreInfo, so the mailbox is parsed when the info map carries an
    /// 84 section.
    /// </summary>
    public _TPacket Send_GetMail()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/receive/mail/murodem/", false, true, "81", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 85 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_GetMail(string strMailID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/read/mail/murodem/", false, true, "85", "mail_id=" + strMailID, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 83 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_DeleteMail(string strMailID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/remove/mail/murodem/", false, true, "83", "mail_id=" + strMailID, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Rebuilds the mailbox from the list. Each entry is parsed into one reused _TMail record, its
    /// display text is chosen by mail type, and it is passed to InfoMyChar.AddMail. Several fields
    /// of tMail.m_pFriend carry mail data: m_lFriendIndex holds the attachment type, m_iLevel the
    /// attachment amount or level, m_iStarRobot the attached robot ID, and m_bIsFriend the read
    /// flag.
    /// </summary>
    public void Recv_GetMail(Dictionary<string, object> DicResult)
    {
        _TMail tMail;
        tMail = new _TMail();

        long lTemp;
        string strName = string.Empty;
        int iLv = 0;
        int iStarRobot = 0;
        int iGetGem = 0;
        int iGetGemType = 0;
        string strTemp = string.Empty;

        if (DicResult.ContainsKey("list"))
        {
            // The stored mail is cleared only when a list arrived.
            InfoMyChar.ClearMail();

            List<object> lstTemp = DicResult["list"] as List<object>;
            for (int i = 0; i < lstTemp.Count; i++)
            {
                tMail.Clear();
                m_DicInfo_2 = lstTemp[i] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("id"))
                {
                    tMail.m_strUniqueID = m_DicInfo_2["id"].ToString();
                }

                if (m_DicInfo_2.ContainsKey("send_ts") && long.TryParse(m_DicInfo_2["send_ts"].ToString(), out lTemp))
                {
                    RUtil.GetDateTime(lTemp, out tMail.m_TimeAdd);
                }

                // When content is a list of integer codes, it is turned into a string with one
                // char per code, so [65, 66] becomes "AB"; non-numeric codes are dropped. The
                // result in strTemp feeds mail types 9 and 101.
                if (m_DicInfo_2.ContainsKey("content"))
                {
                    strTemp = string.Empty;

                    List<object> lstList = m_DicInfo_2["content"] as List<object>;

                    if (lstList != null)
                    {
                        for (int j = 0; j < lstList.Count; j++)
                        {
                            int iIndex = 0;
                            if (int.TryParse(lstList[j].ToString(), out iIndex))
                            {
                                char c = (char)iIndex;
                                strTemp += c.ToString();
                            }
                        }
                    }
                }

                if (m_DicInfo_2.ContainsKey("type") && int.TryParse(m_DicInfo_2["type"].ToString(), out tMail.m_iType))
                {

                }

                // from_user is either a plain name or a user object. For a plain name on a type
                // above 2, the sender's robot index is set to 9999 and its star to 0, and type 7
                // takes its sender name from game string 9510. A user object is parsed by
                // GetFriendData, and its name and level are kept in strName and iLv.
                if (m_DicInfo_2.ContainsKey("from_user"))
                {
                    m_DicInfo_3 = m_DicInfo_2["from_user"] as Dictionary<string, object>;
                    if (m_DicInfo_3 == null)
                    {
                        tMail.m_pFriend.m_strFriendName = m_DicInfo_2["from_user"].ToString();
                        if (tMail.m_iType > 2)
                        {
                            tMail.m_pFriend.m_tRobot.m_iRobotIndex = 9999;
                            tMail.m_pFriend.m_iStarRobot = 0;
                            if (tMail.m_iType == 7)
                            {
                                tMail.m_pFriend.m_strFriendName = StringManager.GetGameString(9510);
                            }
                        }
                    }
                    else
                    {
                        GetFriendData(m_DicInfo_3, out tMail.m_pFriend);

                        strName = tMail.m_pFriend.m_strFriendName;
                        iLv = tMail.m_pFriend.m_iLevel;
                    }
                }

                // Every attachment with a numeric type writes the same fields, so the last one in
                // the list is the one shown. Type 5 reads level and id, used below as a robot and
                // its level; every other type reads number into m_iLevel and also keeps it in
                // iGetGemType.
                if (m_DicInfo_2.ContainsKey("attach_list"))
                {
                    List<object> lstAttList = m_DicInfo_2["attach_list"] as List<object>;

                    for (int j = 0; j < lstAttList.Count; ++j)
                    {
                        m_DicInfo_3 = lstAttList[j] as Dictionary<string, object>;

                        if (m_DicInfo_3 != null && m_DicInfo_3.ContainsKey("type") && long.TryParse(m_DicInfo_3["type"].ToString(), out tMail.m_pFriend.m_lFriendIndex))
                        {
                            iGetGem = (int)tMail.m_pFriend.m_lFriendIndex;

                            tMail.m_bHasItem = true;

                            switch (tMail.m_pFriend.m_lFriendIndex)
                            {
                                case 5:
                                    tMail.m_pFriend.m_iLevel = 0;
                                    tMail.m_pFriend.m_iLevel = 0;
                                    int.TryParse(m_DicInfo_3["level"].ToString(), out tMail.m_pFriend.m_iLevel);
                                    tMail.m_pFriend.m_iStarRobot = 0;
                                    int.TryParse(m_DicInfo_3["id"].ToString(), out tMail.m_pFriend.m_iStarRobot);
                                    break;
                                default:
                                    tMail.m_pFriend.m_iLevel = 0;
                                    tMail.m_pFriend.m_iLevel = 0;
                                    int.TryParse(m_DicInfo_3["number"].ToString(), out tMail.m_pFriend.m_iLevel);
                                    iGetGemType = tMail.m_pFriend.m_iLevel;
                                    break;
                            }
                        }
                    }
                }

                // read is compared as lower-case text and stored in m_bIsFriend, which the text
                // selection below uses as the read flag.
                if (m_DicInfo_2.ContainsKey("read"))
                {
                    if (m_DicInfo_2["read"].ToString().ToLower() == "true")
                    {
                        tMail.m_pFriend.m_bIsFriend = true;
                    }
                    else
                    {
                        tMail.m_pFriend.m_bIsFriend = false;
                    }
                }

                // Types up to 2 show the raw content; higher types build their text from game
                // strings.
                if (tMail.m_iType > 2)
                {
                    int iCURTemp = 0;
                    switch (tMail.m_iType)
                    {
                        // Type 4 uses string ID attachment type + 99990 when unread and 10 less
                        // when read, so attachment type 2 gives 99992 or 99982. Attachment type 5
                        // formats the robot name and level; other types format only the amount.
                        case 4:
                            iCURTemp = (int)tMail.m_pFriend.m_lFriendIndex + 99990;
                            if (tMail.m_pFriend.m_lFriendIndex == 5)
                            {
                                if (!tMail.m_pFriend.m_bIsFriend)
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp), Info.GetRobotManager().GetRobot(tMail.m_pFriend.m_iStarRobot).GetRobotName(), tMail.m_pFriend.m_iLevel);
                                }
                                else
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp - 10), Info.GetRobotManager().GetRobot(tMail.m_pFriend.m_iStarRobot).GetRobotName(), tMail.m_pFriend.m_iLevel);
                                }
                            }
                            else
                            {
                                if (!tMail.m_pFriend.m_bIsFriend)
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp), tMail.m_pFriend.m_iLevel);
                                }
                                else
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp - 10), tMail.m_pFriend.m_iLevel);
                                }
                            }

                            break;
                        // Type 6 shows one of two fixed strings depending on the read state.
                        case 6:
                            iCURTemp = (int)tMail.m_pFriend.m_lFriendIndex + 99990;
                            if (!tMail.m_pFriend.m_bIsFriend)
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9504));
                            }
                            else
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9505));
                            }

                            break;
                        // Type 7 formats the attachment amount into string 306.
                        case 7:
                            tMail.m_strContext = string.Format(StringManager.GetGameString(306), tMail.m_pFriend.m_iLevel);
                            break;
                        // Type 9 is shown as sent by GM and formats the sender name, the decoded
                        // content and the attachment amount.
                        case 9:
                            tMail.m_pFriend.m_strFriendName = "GM";
                            tMail.m_strContext = string.Format(StringManager.GetGameString(312), strName, strTemp, iGetGemType);
                            break;
                        // Types 3 and 10 carry '|'-separated translations. The part at the current
                        // locale index is used; if the text has too few parts, the part at index 1
                        // is used, and a text with no '|' is shown whole. With locale 2 and "a|b"
                        // the fallback picks "b".
                        case 3:
                        case 10:
                            if (m_DicInfo_2.ContainsKey("content"))
                            {
                                string strContextTemp = m_DicInfo_2["content"].ToString();

                                char[] s = { '|' };

                                string[] contextSplit = strContextTemp.Split(s);
                                if (contextSplit.Length > StringManager.m_iLocal)
                                {
                                    tMail.m_strContext = contextSplit[StringManager.m_iLocal];
                                }
                                else
                                {
                                    if (contextSplit.Length > 1)
                                    {
                                        tMail.m_strContext = contextSplit[1];
                                    }
                                    else
                                    {
                                        tMail.m_strContext = strContextTemp;
                                    }
                                }
                            }
                            break;
                        // Type 12 works like type 4 with a different base: attachment type + 1341
                        // when unread and 8 more when read, so attachment type 2 gives 1343 or
                        // 1351.
                        case 12:
                            iCURTemp = (int)tMail.m_pFriend.m_lFriendIndex + 1341;
                            if (tMail.m_pFriend.m_lFriendIndex == 5)
                            {
                                if (!tMail.m_pFriend.m_bIsFriend)
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp), Info.GetRobotManager().GetRobot(tMail.m_pFriend.m_iStarRobot).GetRobotName(), tMail.m_pFriend.m_iLevel);
                                }
                                else
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp + 8), Info.GetRobotManager().GetRobot(tMail.m_pFriend.m_iStarRobot).GetRobotName(), tMail.m_pFriend.m_iLevel);
                                }
                            }
                            else
                            {
                                if (!tMail.m_pFriend.m_bIsFriend)
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp), tMail.m_pFriend.m_iLevel);
                                }
                                else
                                {
                                    tMail.m_strContext = string.Format(StringManager.GetGameString(iCURTemp + 8), tMail.m_pFriend.m_iLevel);
                                }
                            }

                            break;
                        // Type 50 shows one of two fixed strings depending on the read state.
                        case 50:
                            iCURTemp = (int)tMail.m_pFriend.m_lFriendIndex + 99990;
                            if (!tMail.m_pFriend.m_bIsFriend)
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9700));
                            }
                            else
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9701));
                            }
                            break;
                        // Types 100 to 102 are shown as sent by GM; once read, all three show
                        // string 9509.
                        case 100:
                            tMail.m_pFriend.m_strFriendName = "GM";

                            if (!tMail.m_pFriend.m_bIsFriend)
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(40060));
                            }
                            else
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9509));
                            }
                            break;
                        // Type 101 chooses its unread text from the number in the decoded content.
                        // 3, 5, 10, 20, 30 and 40 map to strings 40062 to 40067 in that order;
                        // anything else, including content that does not parse, maps to 40061.
                        case 101:
                            tMail.m_pFriend.m_strFriendName = "GM";
                            int iType = 0;
                            int.TryParse(strTemp, out iType);
                            if (!tMail.m_pFriend.m_bIsFriend)
                            {
                                switch (iType)
                                {
                                    case 3:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40062));
                                        break;
                                    case 5:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40063));
                                        break;
                                    case 10:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40064));
                                        break;
                                    case 20:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40065));
                                        break;
                                    case 30:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40066));
                                        break;
                                    case 40:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40067));
                                        break;
                                    default:
                                        tMail.m_strContext = string.Format(StringManager.GetGameString(40061));
                                        break;
                                }
                            }
                            else
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9509));
                            }
                            break;
                        case 102:
                            tMail.m_pFriend.m_strFriendName = "GM";

                            if (!tMail.m_pFriend.m_bIsFriend)
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(40068));
                            }
                            else
                            {
                                tMail.m_strContext = string.Format(StringManager.GetGameString(9509));
                            }
                            break;
                        // Types without their own case show the raw content.
                        default:

                            if (m_DicInfo_2.ContainsKey("content"))
                            {
                                tMail.m_strContext = m_DicInfo_2["content"].ToString();
                            }
                            break;
                    }
                }
                else
                {
                    if (m_DicInfo_2.ContainsKey("content"))
                    {
                        tMail.m_strContext = m_DicInfo_2["content"].ToString();
                    }
                }

                // Each mail is added as soon as it is parsed, and the mailbox refresh time is
                // updated after every addition.
                InfoMyChar.AddMail(tMail);

                InfoMyChar.SetMailBoxRefreshTime();
            }
        }
    }

    #endregion

    /// <summary>
    /// A pilot that fails to parse selects pilot 0, and a ship value that fails to parse falls back
    /// to 10000. Each numeric ID in list is added as an operator; non-numeric IDs are skipped.
    /// </summary>
    public void Recv_ShipInfo(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("pilot"))
        {
            int iIndex = 0;
            if (!int.TryParse(DicResult["pilot"].ToString(), out iIndex))
            {
                InfoMyChar.SetSelectCaptine(0);
            }
            else
            {
                InfoMyChar.SetSelectCaptine(iIndex);
            }
        }

        if (DicResult.ContainsKey("ship") && !int.TryParse(DicResult["ship"].ToString(), out InfoMyChar.Info_Ship))
        {
            InfoMyChar.Info_Ship = 10000;
        }

        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;
            for (int i = 0; i < lstList.Count; ++i)
            {
                int iInfo = 0;
                if (!int.TryParse(lstList[i].ToString(), out iInfo))
                {
                    continue;
                }

                InfoMyChar.AddOperator(iInfo);
            }
        }

    }

    #region Dock Packet

    /// <summary>
    /// Reply 95 goes to Recv_ShipInfo.
    /// </summary>
    public _TPacket Send_GetPilotInfo()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/pilot/murodem/", false, true, "95", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 96 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_SetPilot(int iPilotIndex)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set_pilot/pilot/murodem/", false, true, "96", "index=" + iPilotIndex, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 97 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_SetBattleShip(int iBattleShipIndex)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set_ship/pilot/murodem/", false, true, "97", "index=" + iBattleShipIndex, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Calls the consume_gem/pilot endpoint. Key 64 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_BuyPilot(int iPilotIndex)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/consume_gem/pilot/murodem/", false, true, "64", "index=" + iPilotIndex, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    /// <summary>
    /// Uses the dungeon index currently selected in InfoMyChar, which Recv_PlayDungeonInfo sets
    /// from dungeon_id. Key 55 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_GameContinue()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/continue/dungeon/murodem/", false, true, "55", "dungeon_id=" + InfoMyChar.GetSelectDungeonIndex(), false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 16 has no case in CheckPacket; the tutorial state is updated only when the reply nests a
    /// 15 section.
    /// </summary>
    public _TPacket SendSkipTutorial()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/skip/tutorial/murodem/", false, true, "16", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reset to 0 first, so a reply without tutorial_index reports index 0.
    /// </summary>
    void Recv_TutorialInfo(Dictionary<string, object> DicResult)
    {
        InfoMyChar.m_iServerTutorialIndex = 0;

        if (DicResult.ContainsKey("tutorial_index"))
        {
            int.TryParse(DicResult["tutorial_index"].ToString(), out InfoMyChar.m_iServerTutorialIndex);
        }
    }

    /// <summary>
    /// Adds gems through a test endpoint. Key 999 has no case in CheckPacket.
    /// </summary>
    public _TPacket Test_GemstoneBuy(int iGemCount)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/add/gem/test/murodem/", false, true, "999", "gem=" + iGemCount, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// The reply is expected under 210, but the version handler sits under case 202, so it runs
    /// only when the reply nests a 202 section.
    /// </summary>
    public _TPacket Send_GetServerVersion()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/version_info/common/murodem/", false, false, "210", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Store select 2 reads the _ios keys, and every other store reads the _android keys. If
    /// neither sets the flag, the generic version key is used. m_bIsServerVersionGet is only ever
    /// set to true here, so once an earlier reply has set it, the generic fallback is skipped.
    /// </summary>
    void Recv_GetServerVersion(Dictionary<string, object> DicResult)
    {
        switch (DevelopInfo.m_iStoreSelect)
        {
            case 2:
                if (DicResult.ContainsKey("version_ios"))
                {
                    DevelopInfo.SetServerVersion(DicResult["version_ios"].ToString());
                    GameManager.m_bIsServerVersionGet = true;
                }

                if (DicResult.ContainsKey("test_ios"))
                {
                    DevelopInfo.SetTestVersion(DicResult["test_ios"].ToString());
                }
                break;
            default:
                if (DicResult.ContainsKey("version_android"))
                {
                    DevelopInfo.SetServerVersion(DicResult["version_android"].ToString());
                    GameManager.m_bIsServerVersionGet = true;
                }

                if (DicResult.ContainsKey("test_android"))
                {
                    DevelopInfo.SetTestVersion(DicResult["test_android"].ToString());
                }
                break;
        }

        if (!GameManager.m_bIsServerVersionGet)
        {
            if (DicResult.ContainsKey("version"))
            {
                DevelopInfo.SetServerVersion(DicResult["version"].ToString());
                GameManager.m_bIsServerVersionGet = true;
            }
        }
    }

    /// <summary>
    /// The flag is raised only when a version field is present.
    /// </summary>
    void Recv_GetClientVersion(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("version"))
        {
            GameManager.m_bIsClientVersionGet = true;
            DevelopInfo.SetClientVersion(DicResult["version"].ToString());
        }
    }

    /// <summary>
    /// Reply 200 goes to Recv_GetServerTime.
    /// </summary>
    public _TPacket Send_GetServerTime()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/server_time/common/murodem/", false, true, "200", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Converts the server timestamp with RUtil.GetDateTime and passes the result to
    /// RUtil.SetServerTimeGap. The log compares it with RUtil.GetTimeNow() and the device clock.
    /// </summary>
    void Recv_GetServerTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            DateTime pDateTime;
            pDateTime = new DateTime();

            RUtil.GetDateTime(lTime, out pDateTime);
            RUtil.SetServerTimeGap(pDateTime);

            if(DevelopInfo.IsPacketLogShow())
            {
                Debug.Log("------------" + pDateTime + " RUtil.GetTimeNow() " + RUtil.GetTimeNow() + "  // " + System.DateTime.Now);    
            }
        }
    }

    /// <summary>
    /// Reply 300 goes to Recv_LoginData.
    /// </summary>
    public _TPacket Send_LoginData()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/login_info/event/murodem/", false, true, "300", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// sum is the login count; a missing field leaves the old count.
    /// </summary>
    void Recv_LoginData(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("sum"))
        {
            int.TryParse(DicResult["sum"].ToString(), out InfoMyChar.Info_iLoginCount);
        }
    }

    /// <summary>
    /// The beginner login count is stored and passed to RUtil.SetShowBeginnerLoginBonus. join_date
    /// is passed as text to RUtil.SetLoginSince.
    /// </summary>
    void Recv_BeginnerLoginData(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("sum"))
        {
            int.TryParse(DicResult["sum"].ToString(), out InfoMyChar.Info_iBeginnerLoginCount);
            RUtil.SetShowBeginnerLoginBonus(InfoMyChar.Info_iBeginnerLoginCount);
        }

        if (DicResult.ContainsKey("join_date"))
        {
            RUtil.SetLoginSince(DicResult["join_date"].ToString());
        }
    }

    /// <summary>
    /// The reply is expected under 71, but the search handler sits under case 190, so results are
    /// applied only from a nested 190 section. That handler also reads the player's friend count
    /// from this reply's info map.
    /// </summary>
    public _TPacket Send_FindUser(string strUID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/search/friend/murodem/", false, true, "71", "friend_id=" + strUID, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Fills Info_FindFriend from a search result after clearing it. A uid that is present but not
    /// numeric aborts with index 0. An unparsable type or rank falls back to 1. monster_id builds a
    /// fresh robot record, and monster_exp sets its experience before the level is recomputed.
    /// </summary>
    void Recv_FindUser(Dictionary<string, object> DicResult, int iFriendCount)
    {
        InfoMyChar.Info_FindFriend.Clear();

        if (DicResult.ContainsKey("uid") && !long.TryParse(DicResult["uid"].ToString(), out InfoMyChar.Info_FindFriend.m_lFriendIndex))
        {
            InfoMyChar.Info_FindFriend.m_lFriendIndex = 0;
            return;
        }

        if (DicResult.ContainsKey("nick"))
        {
            InfoMyChar.Info_FindFriend.m_strFriendName = DicResult["nick"].ToString();
        }

        if (DicResult.ContainsKey("type") && !int.TryParse(DicResult["type"].ToString(), out InfoMyChar.Info_FindFriend.m_iStarRobot))
        {
            InfoMyChar.Info_FindFriend.m_iStarRobot = 1;
        }

        if (DicResult.ContainsKey("rank") && !int.TryParse(DicResult["rank"].ToString(), out InfoMyChar.Info_FindFriend.m_iLevel))
        {
            InfoMyChar.Info_FindFriend.m_iLevel = 1;
        }

        int iTemp = 0;
        if (DicResult.ContainsKey("monster_id") && int.TryParse(DicResult["monster_id"].ToString(), out iTemp))
        {
            InfoMyChar.Info_FindFriend.m_tRobot = new _TInventoryRobot(true, iTemp);
        }

        if (DicResult.ContainsKey("monster_exp") && int.TryParse(DicResult["monster_exp"].ToString(), out iTemp))
        {
            InfoMyChar.Info_FindFriend.m_tRobot.m_iEXP = iTemp;
        }

        InfoMyChar.Info_FindFriend.m_tRobot.RefreshLevelTable();
        InfoMyChar.Info_FindFriend.m_tRobot.RefreshLevel();

        // The record's robot fields carry the friend counts: m_iSkillLevel gets the caller's
        // friend count and m_iLeaderSkillLevel gets iTemp, which holds friend_max when it parses.
        // m_bIsFriend becomes true when the count is below that value.
        InfoMyChar.Info_FindFriend.m_bIsFriend = false;

        if (DicResult.ContainsKey("friend_max") && !int.TryParse(DicResult["friend_max"].ToString(), out iTemp))
        {
            InfoMyChar.Info_FindFriend.m_bIsFriend = false;
        }
        if (iFriendCount < iTemp)
            InfoMyChar.Info_FindFriend.m_bIsFriend = true;

        InfoMyChar.Info_FindFriend.m_tRobot.m_iSkillLevel = iFriendCount;
        InfoMyChar.Info_FindFriend.m_tRobot.m_iLeaderSkillLevel = iTemp;
    }

    #region Event Packet

    /// <summary>
    /// Reply 208 goes to Recv_GetSkillUpEventInputTime.
    /// </summary>
    public _TPacket Send_GetSkillUpEventInputTime()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/skillup_event_ts/common/murodem/", false, true, "208", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Stores the raw timestamp, not a converted DateTime, in Info_Event_Manager.
    /// </summary>
    void Recv_GetSkillUpEventInputTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            Info_Event_Manager.m_lSkillUpEventLastInput = lTime;
        }
    }

    /// <summary>
    /// Stores the raw timestamp of the gem-stone event list in Info_Event_Manager.
    /// </summary>
    void Recv_GetGemStoneEventTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            Info_Event_Manager.m_lGemStoneEventLastInput = lTime;
        }
    }

    void Recv_GetMonetizeTime(Dictionary<string, object> DicResult)
    {

    }

    /// <summary>
    /// enabled can only switch the flag on here; a false or missing value leaves the current
    /// setting. Start and end timestamps are stored raw when they are numeric.
    /// </summary>
    void Recv_GetDirectTapTime(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("enabled"))
        {
            if (DicResult["enabled"].ToString().ToLower() == "true")
            {
                InfoMyChar.Info_DirectTap_Enable = true;
            }
        }

        long lTS_Start;
        if (DicResult.ContainsKey("start_ts") && long.TryParse(DicResult["start_ts"].ToString(), out lTS_Start))
        {
            InfoMyChar.Info_DirectTap_Ts_Start = lTS_Start;
        }

        long lTS_End;
        if (DicResult.ContainsKey("end_ts") && long.TryParse(DicResult["end_ts"].ToString(), out lTS_End))
        {
            InfoMyChar.Info_DirectTap_Ts_End = lTS_End;
        }
    }

    /// <summary>
    /// Same pattern as the direct-tap handler: enabled only turns the ticket flag on, and the
    /// timestamps are stored raw.
    /// </summary>
    void Recv_GetTicketTime(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("enabled"))
        {
            if (DicResult["enabled"].ToString().ToLower() == "true")
            {
                InfoMyChar.Info_Ticket_Enable = true;
            }
        }

        long lTS_Start;
        if (DicResult.ContainsKey("start_ts") && long.TryParse(DicResult["start_ts"].ToString(), out lTS_Start))
        {
            InfoMyChar.Info_Ticket_Ts_Start = lTS_Start;
        }

        long lTS_End;
        if (DicResult.ContainsKey("end_ts") && long.TryParse(DicResult["end_ts"].ToString(), out lTS_End))
        {
            InfoMyChar.Info_Ticket_Ts_End = lTS_End;
        }
    }

    /// <summary>
    /// Same pattern again, with a second pair of timestamps under the _jp keys stored separately.
    /// </summary>
    void Recv_GetCouponTime(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("enabled"))
        {
            if (DicResult["enabled"].ToString().ToLower() == "true")
            {
                InfoMyChar.Info_IsShowCouponMenu = true;
            }
        }

        long lTS_Start;
        if (DicResult.ContainsKey("start_ts") && long.TryParse(DicResult["start_ts"].ToString(), out lTS_Start))
        {
            InfoMyChar.Info_Coupon_Ts_Start = lTS_Start;
        }

        long lTS_End;
        if (DicResult.ContainsKey("end_ts") && long.TryParse(DicResult["end_ts"].ToString(), out lTS_End))
        {
            InfoMyChar.Info_Coupon_Ts_End = lTS_End;
        }

        long lTS_Start_JP;
        if (DicResult.ContainsKey("start_ts_jp") && long.TryParse(DicResult["start_ts_jp"].ToString(), out lTS_Start_JP))
        {
            InfoMyChar.Info_Coupon_Ts_Start_JP = lTS_Start_JP;
        }

        long lTS_End_JP;
        if (DicResult.ContainsKey("end_ts_jp") && long.TryParse(DicResult["end_ts_jp"].ToString(), out lTS_End_JP))
        {
            InfoMyChar.Info_Coupon_Ts_End_JP = lTS_End_JP;
        }
    }

    /// <summary>
    /// Reply 304 goes to Recv_GetSkillUpEventList.
    /// </summary>
    public _TPacket Send_GetSkillUpEventList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_skillup_event/event/murodem/", false, true, "304", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Replaces the skill-up event list and saves it through the event manager. Start and end
    /// timestamps are converted to DateTime, and event_value goes into m_iBonusPer. The list is
    /// cleared only when a list arrived.
    /// </summary>
    void Recv_GetSkillUpEventList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            Info.GetEventManager().m_listSkillUpEventList.Clear();
            _TSkillUpEvent tSkillUpEvent;
            tSkillUpEvent = new _TSkillUpEvent();

            long lTempTime = 0;

            List<object> lstList = DicResult["list"] as List<object>;

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("start_ts") && long.TryParse(m_DicInfo_2["start_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tSkillUpEvent.m_pDateTime_Start);
                }

                if (m_DicInfo_2.ContainsKey("end_ts") && long.TryParse(m_DicInfo_2["end_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tSkillUpEvent.m_pDateTime_End);
                }

                if (m_DicInfo_2.ContainsKey("event_value"))
                {
                    int.TryParse(m_DicInfo_2["event_value"].ToString(), out tSkillUpEvent.m_iBonusPer);
                }

                Info.GetEventManager().m_listSkillUpEventList.Add(tSkillUpEvent);
            }

            Info.GetEventManager().SaveSkillUpEventListData();
        }
    }

    /// <summary>
    /// Reply 310 goes to Recv_GetGemStoneEventList.
    /// </summary>
    public _TPacket Send_GetGemStoneEventList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_payback_event/event/murodem/", false, true, "310", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Replaces the gem-stone event list and saves it once after the loop.
    /// </summary>
    void Recv_GetGemStoneEventList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            Info.GetEventManager().m_listGemStoneEventList.Clear();
            _TGemStoneEvent tGemStoneEvent;
            tGemStoneEvent = new _TGemStoneEvent();

            long lTempTime = 0;

            List<object> lstList = DicResult["list"] as List<object>;

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("start_ts") && long.TryParse(m_DicInfo_2["start_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tGemStoneEvent.m_pDateTime_Start);
                }

                if (m_DicInfo_2.ContainsKey("end_ts") && long.TryParse(m_DicInfo_2["end_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tGemStoneEvent.m_pDateTime_End);
                }

                // bonus_list is copied into an int array of the same length, with 0 wherever a
                // value does not parse, and handed to SetBonusVal.
                if (m_DicInfo_2.ContainsKey("bonus_list"))
                {
                    List<object> lstTemp = m_DicInfo_2["bonus_list"] as List<object>;

                    int[] iTemp = new int[lstTemp.Count];

                    for (int i = 0; i < lstTemp.Count; i++)
                    {
                        int.TryParse(lstTemp[i].ToString(), out iTemp[i]);
                    }
                    tGemStoneEvent.SetBonusVal(iTemp);
                }

                Info.GetEventManager().m_listGemStoneEventList.Add(tGemStoneEvent);
            }

            Info.GetEventManager().SaveGemStoneEventListData();

        }
    }

    #endregion

    /// <summary>
    /// Key 602 has no case in CheckPacket, so only the numbered timestamp sections inside the reply
    /// (such as 204 to 217) are applied.
    /// </summary>
    public _TPacket Send_GetAllEventTime()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/event_ts_all/united/murodem/", false, true, "602", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #region Period Dungeon Packet

    /// <summary>
    /// Stores the raw timestamp of the special-dungeon list in Info_Colony_Manager.
    /// </summary>
    void Recv_GetEventDungeonTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            Info_Colony_Manager.m_lSpecialColonyAvailableLastInput = lTime;
        }
    }

    /// <summary>
    /// Reply 75 goes to Recv_GetEventDungeonList.
    /// </summary>
    public _TPacket Send_GetEventDungeonList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_period_dungeon/dungeon/murodem/", false, true, "75", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Rebuilds the available special-dungeon list from a fresh record per entry; fields missing
    /// from an entry keep the record's defaults. Each record is logged and added, and the list is
    /// saved once after the loop. The list is cleared only when a list arrived.
    /// </summary>
    void Recv_GetEventDungeonList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            Info.GetColonyManager().ClearAvailableSpecialColonyList();
            long lTempTime = 0;
            List<object> lstList = DicResult["list"] as List<object>;

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                _TSpecialColony tSpecialColony;
                tSpecialColony = new _TSpecialColony();

                if (m_DicInfo_2.ContainsKey("dungeon_id"))
                {
                    int.TryParse(m_DicInfo_2["dungeon_id"].ToString(), out tSpecialColony.m_iColonyIndex);
                }

                if (m_DicInfo_2.ContainsKey("start_ts") && long.TryParse(m_DicInfo_2["start_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tSpecialColony.m_pDateTime_Start);
                }

                if (m_DicInfo_2.ContainsKey("end_ts") && long.TryParse(m_DicInfo_2["end_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tSpecialColony.m_pDateTime_End);
                }

                if (m_DicInfo_2.ContainsKey("user_sort"))
                {
                    int.TryParse(m_DicInfo_2["user_sort"].ToString(), out tSpecialColony.m_iUserSort);
                }

                if (m_DicInfo_2.ContainsKey("event_type"))
                {
                    int.TryParse(m_DicInfo_2["event_type"].ToString(), out tSpecialColony.m_iBonusType);
                }

                tSpecialColony.Log();
                Info.GetColonyManager().AddSpecialColony(tSpecialColony);
            }

            Info.GetColonyManager().SaveSpecialColonyListData();
        }
    }

    #endregion

    #region Gacha Event Packet

    /// <summary>
    /// Stores the raw timestamp of the gacha event list in Info_Event_Manager.
    /// </summary>
    void Recv_GetGachaEventInputTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            Info_Event_Manager.m_lGachaEventListLastInput = lTime;
        }
    }

    /// <summary>
    /// Reply 301 goes to Recv_GetGachaEventList.
    /// </summary>
    public _TPacket Send_GetGachaEventList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_gacha_event/event/murodem/", false, true, "301", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Replaces the gacha event list with the gacha type, event type, subtype and converted start
    /// and end times of each entry, then saves it once after the loop.
    /// </summary>
    void Recv_GetGachaEventList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            Info.GetEventManager().m_listGachaEventList.Clear();

            _TGachaEvent tGachaEvent;
            tGachaEvent = new _TGachaEvent();

            long lTempTime = 0;
            List<object> lstList = DicResult["list"] as List<object>;

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("gacha_type"))
                {
                    int.TryParse(m_DicInfo_2["gacha_type"].ToString(), out tGachaEvent.m_iGachaType);
                }

                if (m_DicInfo_2.ContainsKey("event_type"))
                {
                    int.TryParse(m_DicInfo_2["event_type"].ToString(), out tGachaEvent.m_iEventType);
                }

                if (m_DicInfo_2.ContainsKey("event_sub_type"))
                {
                    int.TryParse(m_DicInfo_2["event_sub_type"].ToString(), out tGachaEvent.m_iEventSubType);
                }

                if (m_DicInfo_2.ContainsKey("start_ts") && long.TryParse(m_DicInfo_2["start_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tGachaEvent.m_pDateTime_Start);
                }

                if (m_DicInfo_2.ContainsKey("end_ts") && long.TryParse(m_DicInfo_2["end_ts"].ToString(), out lTempTime))
                {
                    RUtil.GetDateTime(lTempTime, out tGachaEvent.m_pDateTime_End);
                }

                Info.GetEventManager().m_listGachaEventList.Add(tGachaEvent);
            }

            Info.GetEventManager().SaveGachaEventListData();
        }
    }

    #endregion

    #region InApp Packet

    /// <summary>
    /// Builds the query for the buy_gem endpoint from the build flags and the store. The TSTORE
    /// shape sends the purchase data as txid, the item as appid and the escaped signature. The
    /// AMAZON shape sends the purchase data as userID and the signature as purchaseToken. The other
    /// shapes send base64 purchase data and the signature, both escaped. Reply 90 has no case in
    /// CheckPacket.
    /// </summary>
    public _TPacket Send_GemBuy(string strItem, string strPurchaseData, string strDataSignature)
    {
        // Computed for every store, but only the data= variants send it.
        string strEncodedPurchase64 = RUtil.Get64BitString(strPurchaseData);

        string strMarket;
        if (DevelopInfo.m_bPayedBuild)
        {
            if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.TSTORE)
            {
                strMarket = string.Format("market=tstore&txid={0}&appid={1}&signdata={2}",
                    strPurchaseData, strItem, WWW.EscapeURL(strDataSignature, Encoding.UTF8));
            }
            else if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.AMAZON)
            {
                strMarket = string.Format("market=amazon_frontier&userID={0}&purchaseToken={1}", 
                    strPurchaseData, strDataSignature);
            }
            else
            {
                strMarket = string.Format("market=android_frontier&data={0}&sign={1}", 
                    WWW.EscapeURL(strEncodedPurchase64, Encoding.UTF8), WWW.EscapeURL(strDataSignature, Encoding.UTF8));
            }
        }
        else
        {
            if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.TSTORE)
            {
                strMarket = string.Format("market=tstore&txid={0}&appid={1}&signdata={2}", 
                    strPurchaseData, strItem, WWW.EscapeURL(strDataSignature, Encoding.UTF8));
            }
            else if (DevelopInfo.m_iStoreSelect == (int)DevelopInfo.StoreSelect.AMAZON)
            {
                strMarket = string.Format("market=amazon&userID={0}&purchaseToken={1}", 
                    strPurchaseData, strDataSignature);
            }
            else if (DevelopInfo.m_bKakao)
            {
                // Only unpaid builds with the m_bKakao flag reach this branch, which also sends
                // the platform user ID from the Kakao manager.
                strMarket = string.Format("market=android_kakao&data={0}&sign={1}&k_uid={2}",
                    WWW.EscapeURL(strEncodedPurchase64, Encoding.UTF8),
                    WWW.EscapeURL(strDataSignature, Encoding.UTF8),
                    GameManager.Instance.m_pKakao_Manager.m_strKakao_UserID);
            }
            else
            {
                strMarket = string.Format("market=android&data={0}&sign={1}", 
                    WWW.EscapeURL(strEncodedPurchase64, Encoding.UTF8), WWW.EscapeURL(strDataSignature, Encoding.UTF8));
            }
        }

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/buy_gem/pay/murodem/", false, true, "90", strMarket, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region Notice Packet

    /// <summary>
    /// Sends three notice texts tagged with language indices 0, 1 and 2. strNotice needs at least
    /// three elements, and the texts are not URL-escaped. Key 500 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_Notice(string[] strNotice)
    {
        string strItem = string.Format("lang_cnt=3&lang1=0&text1={0}&lang2=1&text2={1}&lang3=2&text3={2}&gm_id=GM_ID_PLACEHOLDER&gm_password=GM_PASSWORD_PLACEHOLDER", strNotice[0], strNotice[1], strNotice[2]);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/set_notice/gm/murodem/gm", false, false, "500", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region GM Packet

    /// <summary>
    /// Sends a mail of type 10, which Recv_GetMail displays by splitting its content on '|' per
    /// locale, along with an attachment type and count. The content goes in unescaped. Key 501 has
    /// no case in CheckPacket.
    /// </summary>
    public _TPacket Send_GMMail(string strID, string strMessage, string strType, string strCount)
    {
        string strItem = string.Format("gm_id=GM_ID_PLACEHOLDER&gm_password=GM_PASSWORD_PLACEHOLDER&to_uid={0}&mail_type=10&content={1}&attach_type={2}&attach_num={3}", strID, strMessage, strType, strCount);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/reward_mail/gm/murodem/gm", false, false, "501", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region Chatting Packet

    /// <summary>
    /// The message is UTF-8 URL-escaped before it is placed in the query. Key 400 has no case in
    /// CheckPacket.
    /// </summary>
    public _TPacket SendChattingMessage(string strMsg)
    {
        strMsg = WWW.EscapeURL(strMsg, Encoding.UTF8);
        string strItem = string.Format("msg={0}", strMsg);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/send_chat/chat/murodem/", false, true, "400", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 401 goes to Recv_ChangeChannel.
    /// </summary>
    public _TPacket SendChangeChannel(int iChannel)
    {
        string strItem = string.Format("channel={0}", iChannel);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/update_channel/chat/murodem/", false, true, "401", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// A numeric channel is applied with a success flag and cast to ushort. A non-numeric value
    /// reports failure with channel 0. A missing field does nothing.
    /// </summary>
    void Recv_ChangeChannel(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("channel"))
        {
            int iChannel;
            if (int.TryParse(DicResult["channel"].ToString(), out iChannel))
            {
                GameManager.Instance.m_pChatManager.SetChannel(true, (ushort)iChannel);
            }
            else
            {
                GameManager.Instance.m_pChatManager.SetChannel(false, 0);
            }
        }
    }

    #endregion

    /// <summary>
    /// Stores the Ticks of the converted timestamp. A timestamp that does not parse stores 0,
    /// because pDateTime keeps its DateTime(0) starting value.
    /// </summary>
    void Recv_GetLoginEventUpdateTime(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("timestamp"))
        {
            long lTime = 0;
            DateTime pDateTime = new DateTime(0);

            if (long.TryParse(DicResult["timestamp"].ToString(), out lTime))
            {
                RUtil.GetDateTime(lTime, out pDateTime);
            }
            Lobby_Login_Bonus.m_lLastModify = pDateTime.Ticks;
        }
    }

    /// <summary>
    /// Paid builds add type=frontier to the query; unpaid builds send none. Key 305 has no case in
    /// CheckPacket.
    /// </summary>
    public _TPacket Send_ReviewEventUse()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string str = "type=frontier";

        if (!DevelopInfo.m_bPayedBuild)
        {
            tPacket.Set(":8182/review_event/event/murodem/", false, true, "305", string.Empty, false);
        }
        else
        {
            tPacket.Set(":8182/review_event/event/murodem/", false, true, "305", str, false);
        }
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 306 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_FacebookLikeEventUse()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/facebook_event/event/murodem/", false, true, "306", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 307 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_TwitterFollowEventUse()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/twitter_event/event/murodem/", false, true, "307", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 308 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_YouTubeEventUse()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/youtube_event/event/murodem/", false, true, "308", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 303 goes to Recv_GetLoginEventList.
    /// </summary>
    public _TPacket Send_GetLoginEventList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_login_event/event/murodem/", false, true, "303", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Adds one daily bonus for each reward of each listed event to Info_DayBonusList, keyed by the
    /// day that SetData stores in the bonus. Events missing added_ts, year or month are skipped,
    /// and so are rewards missing date or type. The list is not cleared here, so repeated replies
    /// add to it.
    /// </summary>
    void Recv_GetLoginEventList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                int iYear = 0;
                int iMonth = 0;
                long lTempTime = 0;
                DateTime dateTime = new DateTime(0);
                if (m_DicInfo_2.ContainsKey("added_ts"))
                {
                    long.TryParse(m_DicInfo_2["added_ts"].ToString(), out lTempTime);
                    RUtil.GetDateTime(lTempTime, out dateTime);
                }
                else continue;

                if (m_DicInfo_2.ContainsKey("year"))
                {
                    int.TryParse(m_DicInfo_2["year"].ToString(), out iYear);
                }
                else continue;

                if (m_DicInfo_2.ContainsKey("month"))
                {
                    int.TryParse(m_DicInfo_2["month"].ToString(), out iMonth);
                }
                else continue;

                if (m_DicInfo_2.ContainsKey("reward_list"))
                {
                    List<object> lstAttList = m_DicInfo_2["reward_list"] as List<object>;

                    for (int i = 0; i < lstAttList.Count; i++)
                    {
                        m_DicInfo_3 = lstAttList[i] as Dictionary<string, object>;

                        int iDate = 0;
                        int iType = 0;
                        int iNumber = 0;
                        int iID = 0;
                        int iLevel = 0;

                        if (m_DicInfo_3.ContainsKey("date"))
                        {
                            int.TryParse(m_DicInfo_3["date"].ToString(), out iDate);
                        }
                        else continue;

                        if (m_DicInfo_3.ContainsKey("type"))
                        {
                            int.TryParse(m_DicInfo_3["type"].ToString(), out iType);
                        }
                        else continue;

                        if (m_DicInfo_3.ContainsKey("number"))
                        {
                            int.TryParse(m_DicInfo_3["number"].ToString(), out iNumber);
                        }

                        if (m_DicInfo_3.ContainsKey("id"))
                        {
                            int.TryParse(m_DicInfo_3["id"].ToString(), out iID);
                        }

                        if (m_DicInfo_3.ContainsKey("level"))
                        {
                            int.TryParse(m_DicInfo_3["level"].ToString(), out iLevel);
                        }

                        _DailyBonus tBonus;
                        tBonus = new _DailyBonus();

                        tBonus.SetData(iDate, iType, iNumber);

                        InfoMyChar.Info_DayBonusList.Add(tBonus.m_iDay, tBonus);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the raw timestamp of the dungeon event list in Info_Colony_Manager.
    /// </summary>
    void Recv_GetDungeonEventList_InputTime(Dictionary<string, object> DicResult)
    {
        long lTime;
        if (DicResult.ContainsKey("timestamp") && long.TryParse(DicResult["timestamp"].ToString(), out lTime))
        {
            Info_Colony_Manager.m_lSpecialColonyEventLastInput = lTime;
        }
    }

    /// <summary>
    /// Reply 302 goes to Recv_GetDungeonEventList.
    /// </summary>
    public _TPacket Send_GetDungeonEventList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/list_dungeon_event/event/murodem/", false, true, "302", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Entries need a dungeon_id. An absent start or end time stays DateTime(0), and one that is
    /// present but unparsable converts timestamp 0. Each event is handed to AddSpecialColonyEvent,
    /// and the list is saved once after the loop; it is not cleared here.
    /// </summary>
    void Recv_GetDungeonEventList(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;

            _TSpecialColonyEvent tRewardEvent;
            tRewardEvent = new _TSpecialColonyEvent();

            for (int k = 0; k < lstList.Count; k++)
            {
                m_DicInfo_2 = lstList[k] as Dictionary<string, object>;

                long lTempTime = 0;
                int iID = 0;
                int iEventType = 0;
                int iEventValue = 0;
                DateTime dateTimeStart = new DateTime(0);
                DateTime dateTimeEnd = new DateTime(0);
                if (m_DicInfo_2.ContainsKey("dungeon_id"))
                {
                    int.TryParse(m_DicInfo_2["dungeon_id"].ToString(), out iID);
                }
                else
                    continue;

                if (m_DicInfo_2.ContainsKey("start_ts"))
                {
                    long.TryParse(m_DicInfo_2["start_ts"].ToString(), out lTempTime);
                    RUtil.GetDateTime(lTempTime, out dateTimeStart);
                }

                if (m_DicInfo_2.ContainsKey("end_ts"))
                {
                    long.TryParse(m_DicInfo_2["end_ts"].ToString(), out lTempTime);
                    RUtil.GetDateTime(lTempTime, out dateTimeEnd);
                }

                if (m_DicInfo_2.ContainsKey("event_type"))
                {
                    int.TryParse(m_DicInfo_2["event_type"].ToString(), out iEventType);
                }

                if (m_DicInfo_2.ContainsKey("event_value"))
                {
                    int.TryParse(m_DicInfo_2["event_value"].ToString(), out iEventValue);
                }

                tRewardEvent.m_iColonyIndex = iID;
                tRewardEvent.m_pDateTime_Start = dateTimeStart;
                tRewardEvent.m_pDateTime_End = dateTimeEnd;
                tRewardEvent.m_iBonusType = iEventType;
                tRewardEvent.m_iBonusPer = iEventValue;

                Info.GetColonyManager().AddSpecialColonyEvent(tRewardEvent);
            }

            Info.GetColonyManager().SaveSpecialColonyEventListData();
        }
    }
    #region Achievement

    /// <summary>
    /// Reply 160 goes to Recv_GetAchievementList.
    /// </summary>
    public _TPacket Send_GetAchievementList()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/achievement/murodem/", false, true, "160", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 161 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_SetAchievementComplete(int iIndex)
    {
        string strItem = string.Format("index={0}", iIndex);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/complete/achievement/murodem/", false, true, "161", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 162 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_SetAchievementRewarded(int iIndex)
    {
        string strItem = string.Format("index={0}", iIndex);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/get_reward/achievement/murodem/", false, true, "162", strItem, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Runs only when both list and cond_list are present. A positive achv_ts marks the achievement
    /// complete, and a positive get_ts marks its reward received, each with its timestamp.
    /// Condition types 7, 8, 11 and 13 copy count into the matching Achieve_Manager counter; other
    /// types are ignored.
    /// </summary>
    void Recv_GetAchievementList(Dictionary<string, object> DicResult)
    {
        Debug.Log("Recv_GetAchievementList");
        if (DicResult.ContainsKey("list") && DicResult.ContainsKey("cond_list"))
        {
            List<object> lstList = DicResult["list"] as List<object>;
            for (int i = 0; i < lstList.Count; i++)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                int iID = 0;
                long lTemp_1 = 0;
                long lTemp_2 = 0;

                if (m_DicInfo_2.ContainsKey("index"))
                {
                    int.TryParse(m_DicInfo_2["index"].ToString(), out iID);
                }

                if (m_DicInfo_2.ContainsKey("achv_ts"))
                {
                    long.TryParse(m_DicInfo_2["achv_ts"].ToString(), out lTemp_1);
                }

                if (m_DicInfo_2.ContainsKey("get_ts"))
                {
                    long.TryParse(m_DicInfo_2["get_ts"].ToString(), out lTemp_2);
                }

                if (lTemp_1 > 0)
                {
                    GameManager.Instance.m_pAchieve_Manager.SetAchieveComplete(iID, true, lTemp_1);
                }

                if (lTemp_2 > 0)
                {
                    GameManager.Instance.m_pAchieve_Manager.SetAchieveReceive(iID, true, lTemp_2);
                }
            }

            List<object> lstList_2 = DicResult["cond_list"] as List<object>;

            for (int i = 0; i < lstList_2.Count; i++)
            {
                m_DicInfo_3 = lstList_2[i] as Dictionary<string, object>;

                int iCondition = 0;

                if (m_DicInfo_3.ContainsKey("type") 
                    && int.TryParse(m_DicInfo_3["type"].ToString(), out iCondition))
                {
                    switch (iCondition)
                    {
                        case 7:
                            int.TryParse(m_DicInfo_3["count"].ToString(), out Achieve_Manager.m_iCount_Capsule_Helper);
                            break;
                        case 8:
                            int.TryParse(m_DicInfo_3["count"].ToString(), out Achieve_Manager.m_iCount_Capsule_Rare);
                            break;
                        case 11:
                            int.TryParse(m_DicInfo_3["count"].ToString(), out Achieve_Manager.m_iCount_Total_Login);
                            break;
                        case 13:
                            int.TryParse(m_DicInfo_3["count"].ToString(), out Achieve_Manager.m_iCount_Capsule_Special);
                            break;
                    }
                }
            }
        }
    }

    #endregion

    #region Dataー移動

    /// <summary>
    /// Toggles the data-transfer state: set=0 when InfoMyChar already reports it on, set=1
    /// otherwise, using the stored password and the device ID. Reply 150 goes to Recv_DataMove.
    /// </summary>
    public _TPacket Send_DataMove()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strPassWD = PlayerPrefs.GetString("Player_PrivateKey");
        Debug.Log(InfoMyChar.IsDataTranse());
        if (InfoMyChar.IsDataTranse())
        {
            tPacket.Set(":8181/set_relocate/data_relocate/murodel/", true, true, "150", string.Format("password={0}&udid={1}&set=0", strPassWD, Info.GetUDID()), true);
        }
        else
        {
            tPacket.Set(":8181/set_relocate/data_relocate/murodel/", true, true, "150", string.Format("password={0}&udid={1}&set=1", strPassWD, Info.GetUDID()), true);
        }

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// set is compared as lower-case text; any value other than true turns the state off, and a
    /// missing field leaves it unchanged.
    /// </summary>
    void Recv_DataMove(Dictionary<string, object> DicResult)
    {
        Debug.Log(DicResult.ContainsKey("set"));
        if (DicResult.ContainsKey("set"))
        {
            if (DicResult["set"].ToString().ToLower() == "true")
            {
                InfoMyChar.SetDataTranse(true);
            }
            else
            {
                InfoMyChar.SetDataTranse(false);
            }
        }
    }

    /// <summary>
    /// The new password replaces the stored one before the request is sent, so PlayerPrefs holds it
    /// whatever the server answers. Reply 151 is exempt from PacketLoad's code-4 handling.
    /// </summary>
    public _TPacket Send_ChangeData(string strPassWD, string strNewPassWD)
    {
        PlayerPrefs.SetString("Player_PrivateKey", strNewPassWD);

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8181/relocate/data_relocate/murodel/", true, false, "151"
            , string.Format("password={0}&udid={1}&new_password={2}", strPassWD, Info.GetUDID(), strNewPassWD), true);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }
    #endregion

    /// <summary>
    /// Sends the coupon code as given, without URL escaping. Reply 700 goes to Recv_Static_Coupon.
    /// </summary>
    public _TPacket Send_Static_Coupon(string strCoupon)
    {
        string strItem = string.Format("code={0}", strCoupon);
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/static_coupon/coupon/murodem/", false, true, "700", strItem, true);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    void Recv_Static_Coupon(Dictionary<string, object> DicResult)
    {
        int iType = -1;
        int iNum = -1;
        int iID = -1;
        int iLevel = -1;
        if (DicResult.ContainsKey("type"))
        {
            int.TryParse(DicResult["type"].ToString(), out iType);
        }
        if (DicResult.ContainsKey("num"))
        {
            int.TryParse(DicResult["num"].ToString(), out iNum);
        }
        if (DicResult.ContainsKey("id"))
        {
            int.TryParse(DicResult["id"].ToString(), out iID);
        }
        if (DicResult.ContainsKey("level"))
        {
            int.TryParse(DicResult["level"].ToString(), out iLevel);
        }
    }

    /// <summary>
    /// Starts the idle watchdog once. m_bCheckStart blocks a second start until TimeCounter exits
    /// after the time-over logout.
    /// </summary>
    public void StartTimeCounter()
    {
        if (!m_bCheckStart)
        {
            m_bCheckStart = true;
            StartCoroutine(TimeCounter());
        }
    }

    /// <summary>
    /// True while a TimeCounter coroutine is running; cleared when it exits.
    /// </summary>
    bool m_bCheckStart = false;
    /// <summary>
    /// Checks the idle time since m_tTime on each pass. Past 45 minutes it sends a ping through
    /// PacketTimeCounter and waits for it; a successful ping moves m_tTime forward and ends the
    /// warning phase. Past 50 minutes it calls GameManager.PacketTimeOver and exits. With the last
    /// reply at minute 0, pings start at minute 45 and repeat while they fail, and the logout
    /// happens after minute 50.
    /// </summary>
    IEnumerator TimeCounter()
    {
        m_tTime = DateTime.Now;
        _TPacket tPacket;
        tPacket = new _TPacket();

        // The ping packet is built once and reused for every ping.
        tPacket.Set(":8182/ping/common/murodem/", false, true, "203", string.Empty, false);

        while (true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(1.0f));

            TimeSpan tTimeCheck = DateTime.Now.Subtract(m_tTime);

            if (tTimeCheck.TotalMinutes > 45)
            {
                Debug.LogError(" TimeChecker......   TimeOver " + tTimeCheck.TotalMinutes);
                if (tTimeCheck.TotalMinutes > 50)
                {
                    Debug.LogError(" TimeChecker......     LogOut");
                    GameManager.Instance.PacketTimeOver();
                    // m_tTime is reset so a restarted watchdog begins a fresh idle period.
                    m_tTime = DateTime.Now;
                    break;
                }
                else
                {
                    while (m_bCheckMessage)
                    {

                    }

                    // The ping runs as its own coroutine; the loop below polls m_bCheckMessage
                    // until it finishes.
                    StartCoroutine(PacketTimeCounter(tPacket));

                    while (m_bCheckMessage)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                    }
                }
            }
        }

        m_bCheckStart = false;
    }

    /// <summary>
    /// Sends the ping without PacketLoad, so it touches none of the shared result flags or
    /// dictionaries and dispatches nothing. The UID and token are always appended. Success means a
    /// JSON object without syserr_str that holds the result key, with cmderr absent or "0"; only
    /// then is m_tTime refreshed. m_bCheckMessage is cleared on every path.
    /// </summary>
    IEnumerator PacketTimeCounter(_TPacket tPacket)
    {
        m_bCheckMessage = true;
        StringBuilder strUrl = new StringBuilder();
        if (tPacket.bLoginServer)
        {
            strUrl.Append(strServerLogin);
        }
        else
        {
            strUrl.Append(strServerGame);
        }
        strUrl.Append(tPacket.strCommand);
        strUrl.Append(InfoMyChar.Info_UID);

        strUrl.Append("?token=");
        strUrl.Append(m_strToken);

        WWW www = new WWW(strUrl.ToString());

        yield return www;

        bool bServerResult = false;

        if (string.IsNullOrEmpty(www.error))
        {
            Dictionary<string, object> DicResult = Json.Deserialize(www.text) as Dictionary<string, object>;

            if (DicResult != null && !DicResult.ContainsKey("syserr_str") && DicResult.ContainsKey(tPacket.strResultPacket))
            {
                Dictionary<string, object> DicFirstData = DicResult[tPacket.strResultPacket] as Dictionary<string, object>;
                if (DicFirstData.ContainsKey("cmderr"))
                {
                    if (DicFirstData["cmderr"].ToString() == "0")
                    {
                        bServerResult = true;
                    }
                    else
                    {
                        bServerResult = false;
                    }
                }
                else
                {
                    bServerResult = true;
                }
            }
        }

        if (bServerResult)
        {
            m_tTime = DateTime.Now;
        }
        m_bCheckMessage = false;
    }


    /// <summary>
    /// Shows the maintenance popup for a reply that carries 888, then holds forever. Start and end
    /// default to now and type defaults to 1; they are read from 888.info.888 when present, and a
    /// non-numeric type is forced back to 1. m_bServerCheck is set first, so every later PacketLoad
    /// parks before sending.
    /// </summary>
    IEnumerator ServerCheck()
    {
        m_bServerCheck = true;
        DateTime tStartTime = DateTime.Now;
        DateTime tEndTime = DateTime.Now;
        int iType = 1;

        long lTempData = 0;
        if (m_DicResult.ContainsKey("888"))
        {
            m_DicFirstData = m_DicResult["888"] as Dictionary<string, object>;

            if (m_DicFirstData.ContainsKey("info"))
            {
                m_DicInfo_2 = m_DicFirstData["info"] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("888"))
                {
                    m_DicInfo_3 = m_DicInfo_2["888"] as Dictionary<string, object>;

                    if (m_DicInfo_3.ContainsKey("start_ts") && long.TryParse(m_DicInfo_3["start_ts"].ToString(), out lTempData))
                    {
                        RUtil.GetDateTime(lTempData, out tStartTime);
                    }

                    if (m_DicInfo_3.ContainsKey("end_ts") && long.TryParse(m_DicInfo_3["end_ts"].ToString(), out lTempData))
                    {
                        RUtil.GetDateTime(lTempData, out tEndTime);
                    }

                    if (m_DicInfo_3.ContainsKey("type") && !int.TryParse(m_DicInfo_3["type"].ToString(), out iType))
                    {
                        iType = 1;
                    }
                }
            }
        }

        GameManager.Instance.CreatePopup_ServerCheck(tStartTime, tEndTime, iType);

        while (true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(10000.0f));
        }
    }

    #region Direct Tap Test

    /// <summary>
    /// Sends the same request as Send_GetMyInfo: the info/user endpoint with reply 40 handled by
    /// Recv_MyInfo.
    /// </summary>
    public _TPacket Send_CheckDirectLap()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/user/murodem/", false, true, "40", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region League Packet

    /// <summary>
    /// Reply 181 goes to Recv_Get_My_League_Info.
    /// </summary>
    public _TPacket Send_Get_My_League_Info()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/get_rank/league/murodem/", false, true, "181", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// All four league values are overwritten on every call, so a missing field stores 0 or false
    /// instead of keeping the old value.
    /// </summary>
    void Recv_Get_My_League_Info(Dictionary<string, object> DicResult)
    {
        int iTier = 0;
        int iRank = 0;
        int iPoint = 0;
        bool bHasReward = false;

        if (DicResult.ContainsKey("tier"))
        {
            int.TryParse(DicResult["tier"].ToString(), out iTier);
        }

        if (DicResult.ContainsKey("rank"))
        {
            int.TryParse(DicResult["rank"].ToString(), out iRank);
        }

        if (DicResult.ContainsKey("point"))
        {
            int.TryParse(DicResult["point"].ToString(), out iPoint);
        }

        if (DicResult.ContainsKey("has_reward"))
        {
            string strTemp = DicResult["has_reward"].ToString().ToLower();
            if (strTemp == "true")
            {
                bHasReward = true;
            }
        }

        InfoMyChar.Info_iLeagueTier = iTier;
        InfoMyChar.Info_iLeagueRanking = iRank;
        InfoMyChar.Info_iLeaguePoint = iPoint;
        InfoMyChar.Info_bLeagueReward = bHasReward;
        
    }

    /// <summary>
    /// Clears the ranking list before sending, so it stays empty until the reply arrives and
    /// remains empty if the request fails.
    /// </summary>
    public _TPacket Send_Get_League_Ranking()
    {
        InfoMyChar.Info_LeagueRankingList.Clear();

        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/get_top_rank/league/murodem/", false, true, "182", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Appends each top_rank entry: point and ranking are parsed, and the user data goes through
    /// GetFriendData. One ranker record is reused across entries.
    /// </summary>
    public void Recv_Get_League_Ranking(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("top_rank"))
        {
            List<object> lstList = DicResult["top_rank"] as List<object>;
            _TLeagueRanker tLeagueRanker;
            tLeagueRanker = new _TLeagueRanker();

            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;
                if (m_DicInfo_2.ContainsKey("point"))
                {
                    int.TryParse(m_DicInfo_2["point"].ToString(), out tLeagueRanker.m_iLeaguePoint);
                }
                if (m_DicInfo_2.ContainsKey("ranking"))
                {
                    int.TryParse(m_DicInfo_2["ranking"].ToString(), out tLeagueRanker.m_iRanking);
                }

                GetFriendData(m_DicInfo_2, out tLeagueRanker.m_tUserInfo);

                InfoMyChar.Info_LeagueRankingList.Add(tLeagueRanker);
            }
        }
    }

    /// <summary>
    /// Reply 183 goes to Recv_Get_League_Reward.
    /// </summary>
    public _TPacket Send_Get_League_Reward()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/get_reward/league/murodem/", false, true, "183", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Records the point and rank of the season just ended as the before values; tier is only
    /// logged.
    /// </summary>
    void Recv_Get_League_Reward(Dictionary<string, object> DicResult)
    {
        int iTier = 0;
        int iRank = 0;
        int iPoint = 0;

        if (DicResult.ContainsKey("tier"))
        {
            int.TryParse(DicResult["tier"].ToString(), out iTier);
        }

        if (DicResult.ContainsKey("rank"))
        {
            int.TryParse(DicResult["rank"].ToString(), out iRank);
        }

        if (DicResult.ContainsKey("point"))
        {
            int.TryParse(DicResult["point"].ToString(), out iPoint);
        }

        InfoMyChar.Info_iBeforeLeaguePoint = iPoint;
        InfoMyChar.Info_iBeforeLeagueRanking = iRank;

        if (DevelopInfo.m_bPacketLogShow)
        {
            Debug.Log(string.Format("*** last season tier : {0}, rank : {1}, point{2}", iTier, iRank, iPoint));
        }
    }

    #endregion

    #region ImageNotice Packet

    /// <summary>
    /// Sends the current locale index as it is, without the ES and BR remapping Send_GetNotice
    /// applies.
    /// </summary>
    public _TPacket Send_Get_ImageNotice_XML()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strUrl = string.Format("lang_index={0}", (StringManager.m_iLocal));

        tPacket.Set(":8182/notice_xml/common/murodem/", false, true, "216", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Cleared first, so a reply without notice_xml leaves the stored XML empty.
    /// </summary>
    void Recv_Get_ImageNotice_XML(Dictionary<string, object> DicResult)
    {
        InfoMyChar.m_strImage_Notice_XML = string.Empty;
        if (DicResult.ContainsKey("notice_xml"))
        {
            InfoMyChar.m_strImage_Notice_XML = DicResult["notice_xml"].ToString();
        }
    }

    #endregion

    #region VIP Packet

    /// <summary>
    /// Reply 240 goes to Recv_Get_VIP_Info.
    /// </summary>
    public _TPacket Send_Get_VIP_Info()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/vip/murodem/", false, true, "240", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Both end times are stored as raw timestamps in Lobby_VIP_Info; a missing key leaves the old
    /// value, and an unparsable one stores 0.
    /// </summary>
    void Recv_Get_VIP_Info(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("vip_end_ts"))
        {
            long.TryParse(DicResult["vip_end_ts"].ToString(), out Lobby_VIP_Info.m_lEndTime_VIP);
        }

        if (DicResult.ContainsKey("vvip_end_ts"))
        {
            long.TryParse(DicResult["vvip_end_ts"].ToString(), out Lobby_VIP_Info.m_lEndTime_VVIP);
        }
    }

    /// <summary>
    /// Sends the VIP type and its period in days. Key 65 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_Buy_VIP(int iType, int iDays)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strItem = string.Format("type={0}&period={1}", iType, iDays);

        tPacket.Set(":8182/consume_gem/vip/murodem/", false, true, "65", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }
    #endregion

    #region Recommend Packet

    /// <summary>
    /// Reply 250 goes to Recv_Get_Recommend_Info.
    /// </summary>
    public _TPacket Send_Get_Recommend_Info()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/recommend/murodem/", false, true, "250", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// did_recommend is compared as lower-case text. get_recommend_count falls back to 0 when it
    /// does not parse. get_reward_list rebuilds the map of reward numbers already claimed, skipping
    /// non-numeric entries.
    /// </summary>
    void Recv_Get_Recommend_Info(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("did_recommend"))
        {
            string strTemp = DicResult["did_recommend"].ToString().ToLower();
            if (strTemp == "true")
            {
                InfoMyChar.Info_bRecommended = true;
            }
            else
            {
                InfoMyChar.Info_bRecommended = false;
            }
        }
        if (DicResult.ContainsKey("get_recommend_count"))
        {
            if (!int.TryParse(DicResult["get_recommend_count"].ToString(), out InfoMyChar.Info_iRecommendCount))
            {
                InfoMyChar.Info_iRecommendCount = 0;
            }
        }

        if (DicResult.ContainsKey("get_reward_list"))
        {
            List<object> lstTemp = DicResult["get_reward_list"] as List<object>;
            Lobby_Recommendation.m_map_Recommend_Reward_Get.Clear();
            for (int i = 0; i < lstTemp.Count; ++i)
            {
                int iTemp = -1;
                if (int.TryParse(lstTemp[i].ToString(), out iTemp))
                {
                    Lobby_Recommendation.m_map_Recommend_Reward_Get.Add(iTemp, true);
                }
            }
        }
    }

    /// <summary>
    /// Key 251 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_Recommend_User(long iRecommendID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strItem = string.Format("to_uid={0}", iRecommendID);

        tPacket.Set(":8182/recommend_user/recommend/murodem/", false, true, "251", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Key 252 has no case in CheckPacket; the result flags carry the outcome.
    /// </summary>
    public _TPacket Send_Get_Recommend_Reward(int iReward)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strItem = string.Format("num={0}", iReward);

        tPacket.Set(":8182/get_user_reward/recommend/murodem/", false, true, "252", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region ZetaTicket

    /// <summary>
    /// Reply 30 goes to Recv_ZetaTicketInfo.
    /// </summary>
    public _TPacket Send_Get_ZetaTicketInfo()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/zeta_ticket/murodem/", false, true, "30", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// A non-numeric count is forced to 0; a missing field leaves the old count.
    /// </summary>
    void Recv_ZetaTicketInfo(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("zeta_ticket"))
        {
            if (!int.TryParse(DicResult["zeta_ticket"].ToString(), out InfoMyChar.Info_iZetaTicket))
            {
                InfoMyChar.Info_iZetaTicket = 0;
            }
        }
    }

    /// <summary>
    /// Key 67 has no case in CheckPacket, so only nested sections of the reply are applied.
    /// </summary>
    public _TPacket Send_ZetaTicketGacha()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/gacha/zeta_ticket/murodem/", false, true, "67", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    #endregion

    #region GemShop Packet

    /// <summary>
    /// Reply 91 goes to Recv_Payed_Info.
    /// </summary>
    public _TPacket Send_Get_Payed_Info()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/info/pay/murodem/", false, true, "91", string.Empty, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Info_bIsGotPayedInfo is set even when the reply holds none of the fields. A last_ts that
    /// fails to parse converts timestamp 0.
    /// </summary>
    void Recv_Payed_Info(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("sum"))
        {
            int.TryParse(DicResult["sum"].ToString(), out InfoMyChar.Info_iPayedGemCount);
        }

        if (DicResult.ContainsKey("count"))
        {
            int.TryParse(DicResult["count"].ToString(), out InfoMyChar.Info_iPayedCount);
        }

        if (DicResult.ContainsKey("last_ts"))
        {
            long lTime = 0;
            long.TryParse(DicResult["last_ts"].ToString(), out lTime);

            RUtil.GetDateTime(lTime, out InfoMyChar.Info_dateTimeLastPay);
        }

        InfoMyChar.Info_bIsGotPayedInfo = true;
    }

    #endregion

    /// <summary>
    /// iType is the 1-based time-attack index, which the reply echoes back as index. Reply 186 goes
    /// to Recv_GetMyTimeAttackInfo.
    /// </summary>
    public _TPacket Send_GetMyTimeAttackInfo(int iType)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strItem = string.Format("index={0}", iType);

        tPacket.Set(":8182/get_rank/time_attack/murodem/", false, true, "186", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Needs a numeric index; the 1-based index selects slot index − 1 in the per-type arrays.
    /// clear_time is in hundredths of a second: 1234 gives 1234 / 100 = 12 seconds and (1234 % 100)
    /// × 10 = 340 ms, that is 12.34 s.
    /// </summary>
    void Recv_GetMyTimeAttackInfo(Dictionary<string, object> DicResult)
    {
        int iIndex = -1;

        if (DicResult.ContainsKey("index"))
        {
            if (!int.TryParse(DicResult["index"].ToString(), out iIndex))
            {
                return;
            }
        }
        else
        {
            return;
        }

        if (DicResult.ContainsKey("clear_time"))
        {
            int iTemp = 0;
            int.TryParse(DicResult["clear_time"].ToString(), out iTemp);
            int iSeconds = iTemp / 100;
            int iMillseconds = (iTemp % 100) * 10;
            InfoMyChar.Info_pClearTime[iIndex - 1] = new TimeSpan(0, 0, 0, iSeconds, iMillseconds);
        }

        if (DicResult.ContainsKey("rank"))
        {
            InfoMyChar.Info_iTimeAttackRanking[iIndex - 1] = 0;
            int.TryParse(DicResult["rank"].ToString(), out InfoMyChar.Info_iTimeAttackRanking[iIndex - 1]);
        }

        if (DicResult.ContainsKey("has_reward"))
        {
            if (DicResult["has_reward"].ToString().ToLower() == "true")
            {
                InfoMyChar.Info_bTimeAttackReward[iIndex - 1] = true;
            }
            else
            {
                InfoMyChar.Info_bTimeAttackReward[iIndex - 1] = false;
            }
        }
    }

    /// <summary>
    /// Replaces the ranking list for slot iType − 1 with a new empty one before sending.
    /// Recv_GetTimeAttackRanking appends into that list, so this send has to precede the reply for
    /// the same index.
    /// </summary>
    public _TPacket Send_GetTimeAttackRanking(int iType)
    {
        if (InfoMyChar.Info_TimeAttackRankingList[iType - 1] != null)
        {
            InfoMyChar.Info_TimeAttackRankingList[iType - 1].Clear();
            InfoMyChar.Info_TimeAttackRankingList[iType - 1] = null;
        }
        InfoMyChar.Info_TimeAttackRankingList[iType - 1] = new List<_TTimeAttackRanker>();

        _TPacket tPacket;
        tPacket = new _TPacket();

        string strItem = string.Format("index={0}", iType);

        tPacket.Set(":8182/get_top_rank/time_attack/murodem/", false, true, "187", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Appends each top_rank entry to the list for slot index − 1, using the same hundredths
    /// conversion for clear_time: 5007 gives 50 s and 70 ms.
    /// </summary>
    public void Recv_GetTimeAttackRanking(Dictionary<string, object> DicResult)
    {
        int iIndex = -1;

        if (DicResult.ContainsKey("index"))
        {
            int.TryParse(DicResult["index"].ToString(), out iIndex);

            if (iIndex == -1)
            {
                return;
            }
        }

        if (DicResult.ContainsKey("top_rank"))
        {
            List<object> lstList = DicResult["top_rank"] as List<object>;
            _TTimeAttackRanker tRanker;
            tRanker = new _TTimeAttackRanker();

            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("clear_time"))
                {
                    int iTemp = 0;
                    int.TryParse(m_DicInfo_2["clear_time"].ToString(), out iTemp);

                    int iSeconds = iTemp / 100;
                    int iMillseconds = (iTemp % 100) * 10;
                    tRanker.m_pTimeSpanClearTime = new TimeSpan(0, 0, 0, iSeconds, iMillseconds);
                }

                if (m_DicInfo_2.ContainsKey("ranking"))
                {
                    int.TryParse(m_DicInfo_2["ranking"].ToString(), out tRanker.m_iRanking);
                }

                GetFriendData(m_DicInfo_2, out tRanker.m_tUserInfo);

                InfoMyChar.Info_TimeAttackRankingList[iIndex - 1].Add(tRanker);
            }
        }
    }

    /// <summary>
    /// Reply 188 goes to Recv_Get_TimeAttack_Reward.
    /// </summary>
    public _TPacket Send_Get_TimeAttack_Reward(int iType)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();
        string strItem = string.Format("index={0}", iType);

        tPacket.Set(":8182/get_reward/time_attack/murodem/", false, true, "188", strItem, false);

        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// clear_time is multiplied by 10 into milliseconds, the same hundredths scale: 1234 gives
    /// 12340 ms. The log prints minutes, seconds and hundredths.
    /// </summary>
    void Recv_Get_TimeAttack_Reward(Dictionary<string, object> DicResult)
    {
        int iIndex = 0;
        int iRank = 0;
        int iClearTime = 0;

        if (DicResult.ContainsKey("index"))
        {
            int.TryParse(DicResult["index"].ToString(), out iIndex);
        }

        if (DicResult.ContainsKey("rank"))
        {
            int.TryParse(DicResult["rank"].ToString(), out iRank);
        }

        if (DicResult.ContainsKey("clear_time"))
        {
            int.TryParse(DicResult["clear_time"].ToString(), out iClearTime);
        }

        InfoMyChar.Info_iBeforeTimeAttackRanking[iIndex - 1] = iRank;
        InfoMyChar.Info_pBeforeClearTime[iIndex - 1] = new TimeSpan(0, 0, 0, 0, iClearTime * 10);

        if (DevelopInfo.m_bPacketLogShow)
        {
            Debug.Log(string.Format("*** last season rank : {0}, clear_time : {1:00}\"{2:00}'{3:00}", iRank,
                InfoMyChar.Info_pBeforeClearTime[iIndex - 1].Minutes, InfoMyChar.Info_pBeforeClearTime[iIndex - 1].Seconds, (InfoMyChar.Info_pBeforeClearTime[iIndex - 1].Milliseconds / 10)));
        }
    }

    /// <summary>
    /// Same hundredths conversion as the time-attack handlers: 6005 gives 60 s and 50 ms.
    /// </summary>
    public void Recv_DungeonClearTime(Dictionary<string, object> DicResult)
    {
        if (DicResult.ContainsKey("clear_time"))
        {
            int iTemp = 0;
            int.TryParse(DicResult["clear_time"].ToString(), out iTemp);

            int iSeconds = iTemp / 100;
            int iMillseconds = (iTemp % 100) * 10;
            InfoMyChar.Info_LastDungeonClearTime = new TimeSpan(0, 0, 0, iSeconds, iMillseconds);
        }
    }

    #region KakaoInvite

    /// <summary>
    /// The reply is expected under 810, which has no case in CheckPacket; the invite-list handler
    /// sits under 811.
    /// </summary>
    public _TPacket Send_KakaoInvite(string strHashedID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strUrl = string.Format("k_uid={0}", strHashedID);

        tPacket.Set(":8182/kakao/invite/murodem/", false, true, "810", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 811 goes to Recv_KakaoInvite.
    /// </summary>
    public _TPacket Send_GetKakaoInviteInfo()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/kakao/info_invite/murodem/", false, true, "811", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Ignored unless DevelopInfo.m_bKakao is set. The invite count and the list of invited IDs are
    /// reset before parsing, so a reply without them leaves both empty. Each entry with a kakao_id
    /// is added.
    /// </summary>
    void Recv_KakaoInvite(Dictionary<string, object> DicResult)
    {
        if (!DevelopInfo.m_bKakao)
        {
            return;
        }

        GameManager.Instance.m_pKakao_Manager.m_iKakaoInviteCount = 0;
        GameManager.Instance.m_pKakao_Manager.ClearInvite();

        if (DicResult.ContainsKey("count"))
        {
            int.TryParse(DicResult["count"].ToString(), out GameManager.Instance.m_pKakao_Manager.m_iKakaoInviteCount);
        }

        if (DicResult.ContainsKey("invite_list"))
        {
            List<object> lstList = DicResult["invite_list"] as List<object>;
            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                if (m_DicInfo_2.ContainsKey("kakao_id"))
                {
                    GameManager.Instance.m_pKakao_Manager.AddSendInviteID(m_DicInfo_2["kakao_id"].ToString());
                }
            }
        }
    }
    #endregion

    #region KakaoGift

    /// <summary>
    /// Key 821 has no case in CheckPacket; the gift list handler sits under 820.
    /// </summary>
    public _TPacket Send_KakaoGift(string strHashedID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strUrl = string.Format("k_uid={0}", strHashedID);

        tPacket.Set(":8182/kakao/send_gift/murodem/", false, true, "821", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 820 goes to Recv_KakaoGift.
    /// </summary>
    public _TPacket Send_GetKakaoGiftInfo()
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        tPacket.Set(":8182/kakao/info_gift/murodem/", false, true, "820", string.Empty, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Ignored unless m_bKakao is set. Clears the sent-present list and adds one record per
    /// send_list entry. uid is read only when kakao_id is present, and entries without kakao_id are
    /// still added with default fields. send_ts is converted into the send time.
    /// </summary>
    void Recv_KakaoGift(Dictionary<string, object> DicResult)
    {
        if(!DevelopInfo.m_bKakao)
        {
            return;
        }

        GameManager.Instance.m_pKakao_Manager.ClearPresent();

        if (DicResult.ContainsKey("send_list"))
        {
            List<object> lstList = DicResult["send_list"] as List<object>;
            for (int i = 0; i < lstList.Count; ++i)
            {
                m_DicInfo_2 = lstList[i] as Dictionary<string, object>;

                _TKakaoPresent tPresent;
                tPresent = new _TKakaoPresent();
                if (m_DicInfo_2.ContainsKey("kakao_id"))
                {
                    if (m_DicInfo_2.ContainsKey("uid"))
                    {
                        long.TryParse(m_DicInfo_2["uid"].ToString(), out tPresent.m_lUID);
                    }
                    tPresent.m_strHashedID = m_DicInfo_2["kakao_id"].ToString();
                }

                if (m_DicInfo_2.ContainsKey("send_ts"))
                {
                    long lTimeTemp = 0;
                    long.TryParse(m_DicInfo_2["send_ts"].ToString(), out lTimeTemp);
                    RUtil.GetDateTime(lTimeTemp, out tPresent.m_pDateTimeSendTime);

                } 
                GameManager.Instance.m_pKakao_Manager.AddSendPresentID(tPresent);
            }
        }
    }
    #endregion

    #region Block KakaoMessage

    /// <summary>
    /// block is sent as 1 or 0. Key 841 has no case in CheckPacket.
    /// </summary>
    public _TPacket Send_KakaoMessageBlock(string strHashedID, bool bBlock)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strUrl = string.Format("k_uid={0}&block={1}", strHashedID, bBlock == true ? 1 : 0);

        tPacket.Set(":8182/kakao/block_message/murodem/", false, true, "841", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Reply 840 goes to Rcv_KakaoMessageBlock.
    /// </summary>
    public _TPacket Send_KakaoMessageBlockInfo(string strHashedID)
    {
        _TPacket tPacket;
        tPacket = new _TPacket();

        string strUrl = string.Format("k_uid={0}", strHashedID);

        tPacket.Set(":8182/kakao/info_block_message/murodem/", false, true, "840", strUrl, false);
        StartCoroutine(PacketLoad(tPacket));
        return tPacket;
    }

    /// <summary>
    /// Ignored unless m_bKakao is set. Any nonzero block value marks messages as blocked, while 0
    /// or an unparsable value marks them unblocked; a missing field leaves the flag unchanged.
    /// </summary>
    void Rcv_KakaoMessageBlock(Dictionary<string, object> DicResult)
    {
        if (!DevelopInfo.m_bKakao)
        {
            return;
        }

        if (DicResult.ContainsKey("block"))
        {
            int iTemp = 0;
            int.TryParse(DicResult["block"].ToString(), out iTemp);
            GameManager.Instance.m_pKakao_Manager.m_bIsMessageBlocked = iTemp == 0 ? false : true;
        }
    }
    #endregion
}
