/*
 * Saves and restores game state as files under Application.persistentDataPath. The main save file
 * stores one "key,value" line per entry: first the free-form entries kept in m_pData, then fixed
 * fields read from InfoMyChar, Lobby_Result and GameManager. SaveData URL-escapes that text and
 * passes it through RUtil.EncodingString. LoadData applies EncodingString and then unescapes,
 * routing known keys back to those globals and all other keys into m_pData. SaveData alternates
 * between IngameData and IngameData_bak, and CheckTrustData compares the loaded TrustCheck line
 * with a token kept in PlayerPrefs. Separate small files hold the game step, the friend ids and
 * the inventory ids.
 */
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SaveManager : MonoBehaviour
{
	/// <summary>
	/// Filled only by LoadData from the "start_ts" line; SaveData writes that line from
	/// InfoMyChar.Info_PlayingDungeonStartTS instead.
	/// </summary>
	public long m_lStart_ts;
	/// <summary>
	/// Free-form entries written at the top of the save file; filled by the setters below and by
	/// LoadData for any key it does not route elsewhere.
	/// </summary>
	Dictionary<string, string> m_pData = new Dictionary<string, string>();

	/// <summary>
	/// SaveData only refreshes "Version" when the key already exists. So unless Initialize ran or a
	/// Version line was loaded, no Version line is written and CheckTrustData skips its version
	/// test.
	/// </summary>
	public void Initialize()
	{
		m_pData.Clear();
		m_pData.Add("Version", "3");
	}

	public void SaveString(string strLog)
	{
		string strFilePath = "C:/AAAA.txt";
		// AppendText creates the file if it is missing and adds one line per call.
		StreamWriter sr = File.AppendText(strFilePath);
		sr.WriteLine(strLog);
		sr.Close();
	}

	public void SaveCurrentStep(GameManager.eGameStep eStep)
	{
		string strStep;
		// Only the Game step is stored by name; every other step is written as "None", which
		// LoadCurrentStep reads back as WarmUp.
		switch(eStep)
		{
			case GameManager.eGameStep.Game:
				strStep = "Game";
				break;
			default:
				strStep = "None";
				break;
		}

		// 게임중 저장
		string strFilePath = Application.persistentDataPath + "/GameStep";
		// CreateText truncates, so the file holds only the latest step.
		StreamWriter sw = File.CreateText(strFilePath);
		sw.Write(strStep);
		sw.Close();
	}

	public GameManager.eGameStep LoadCurrentStep()
	{
		// A missing file or read error ends in the empty catch below, so WarmUp is returned unless
		// a "Game" line was already handled.
		GameManager.eGameStep eResult = GameManager.eGameStep.WarmUp;
		try
		{
			string strFilePath = Application.persistentDataPath + "/GameStep";

			using (StreamReader sr = new StreamReader(strFilePath))
			{
				string strLine = string.Empty;
				// Later lines overwrite eResult, so the last line decides, and the server setup
				// below runs once for every "Game" line.
				while((strLine = sr.ReadLine()) != null)
				{
					switch(strLine)
					{
						case "Game":
							eResult = GameManager.eGameStep.Game;
							// 테스트 서버
							int iServerIndex = 0;
							if (PlayerPrefs.HasKey("Server"))
							{
								iServerIndex = PlayerPrefs.GetInt("Server");
							}
							// A new SelectServer component is added each time this branch runs;
							// here it only fills arrServer.
							SelectServer comp = gameObject.AddComponent<SelectServer>();
							string[] arrServer;
							comp.GetServerInfo(iServerIndex, out arrServer);
							// The test version switches to the test server and leaves the
							// addresses untouched; otherwise arrServer entries 0, 1 and 2 become
							// the login, game and patch servers.
							if (DevelopInfo.m_bTestVersion)
							{
								RUtil.SetUseTestServer();
								Debug.Log(">>>>>>>>> Use Test Server" );
							}
							else
							{
								InfoMyChar.Info_LoginServer = arrServer[0];
								InfoMyChar.Info_GameServer = arrServer[1];
								InfoMyChar.Info_PatchServer = arrServer[2];
							}
							// Runs after either branch so the packet parser takes up whichever
							// server setting was just made.
							GameManager.Instance.m_pPacketParser.SetAddress();
							break;
						default:
							eResult = GameManager.eGameStep.WarmUp;
							break;
					}
				}
			}
		}
		catch(Exception)
		{
		}
		return eResult;
	}

	public bool LoadData(bool bIsBackup = false)
	{
		bool bResult = true;
		try
		{
			string strBeck = string.Empty;
			// 평소에는 본 파일을 읽어들이고 데이터가 깨졌을 때 깨지지 않은 데이터가 남아있는 백파일을 씁니다
			if (bIsBackup)
				strBeck = "_bak";

			string strFilePath = Application.persistentDataPath + "/IngameData" + strBeck;
			using (StreamReader sr = new StreamReader(strFilePath))
			{
				// Reverses SaveData: EncodingString on the raw text, then URL-unescape, then split
				// into lines.
				string strLine = sr.ReadToEnd();
				string strGetData = RUtil.EncodingString(strLine);
				string strResult = WWW.UnEscapeURL(strGetData, Encoding.UTF8);
				char[] cArrDataSplit = new char[1]{'\n'};
				string[] arrString = strResult.Split(cArrDataSplit);
				foreach (string strData in arrString)
				{
					// Each line is split at its first comma only, because the break below stops
					// the scan, so the value keeps any further commas (drop_list depends on this).
					// A line with no comma is ignored.
					for (int i=0; i<strData.Length; ++i)
					{
						if (strData.Substring(i,1) == ",")
						{
							string strTitle = strData.Substring(0, i);
							string strValue = strData.Substring(i+1);

							if (strTitle == "FriendID")
							{
								// TryParse writes its out target even when it fails, so a
								// malformed number stores 0 (MinValue for FriendTime) instead of
								// keeping the previous value.
								long.TryParse(strValue, out InfoMyChar.Info_Friend_Data.m_lFriendIndex);
							}
							else if (strTitle == "FriendName")
							{
								InfoMyChar.Info_Friend_Data.m_strFriendName = strValue;
							}
							else if (strTitle == "IsFriend")
							{
								if (strValue != null)
								{
									int iFriendUse = 0;
									int.TryParse(strValue, out iFriendUse);
									// Any value other than 1, including text that does not parse,
									// turns the friend off.
									if (iFriendUse == 1)
									{
										InfoMyChar.Info_UseFriend = true;
									}
									else
									{
										InfoMyChar.Info_UseFriend = false;
									}
								}
							}
							else if (strTitle == "GetFriendPoint")
							{
								if (strValue == "1")
									InfoMyChar.Info_bGetFriendPoint = true;
								else
									InfoMyChar.Info_bGetFriendPoint = false;
							}
							else if (strTitle == "FriendRank")
							{
								int.TryParse(strValue, out InfoMyChar.Info_Friend_Data.m_iLevel);
							}
							else if (strTitle == "FriendTime")
							{
								DateTime.TryParse(strValue, out InfoMyChar.Info_Friend_Data.m_TimePlay);
							}
							else if (strTitle == "dungeon_id")
							{
								int iDungeonIndex = 0;
								int.TryParse(strValue, out iDungeonIndex);
								// The same index becomes both the selected dungeon and the last
								// entered colony.
								InfoMyChar.SetSelectDungeonIndex(iDungeonIndex);
								InfoMyChar.Info_LastEntranceColony = iDungeonIndex;
							}
							else if (strTitle == "dungeon_cleared")
							{
								int iDungeonCleared = 0;
								int.TryParse(strValue, out iDungeonCleared);
								InfoMyChar.Info_IsThisColonyCleared = iDungeonCleared==1?true:false;
							}
							else if (strTitle == "SelectParty")
							{
								int iSelectParty = 0;
								int.TryParse(strValue, out iSelectParty);
								InfoMyChar.SetSelectParty(iSelectParty);
							}
							else if (strTitle == "exp")
							{
								int.TryParse(strValue, out Lobby_Result.m_iExp);
							}
							else if (strTitle == "gold")
							{
								int.TryParse(strValue, out Lobby_Result.m_iCoin);
							}
							else if (strTitle == "gem")
							{
								int.TryParse(strValue, out InfoMyChar.Info_iGem);
							}
							else if (strTitle == "FriendPointAdd")
							{
								int.TryParse(strValue, out InfoMyChar.Info_Friend_AddPointDungeon);
							}
							else if (strTitle == "start_ts")
							{
								long.TryParse(strValue, out m_lStart_ts);
							}
							else if (strTitle == "monster_list")
							{
								int iData = 0;
								// The split array is reused: '_' separates ten groups and ';'
								// separates the ints inside a group. Changing it here is harmless
								// because the line split already happened. The trailing '_' yields
								// an eleventh, empty piece whose only element fails TryParse, so
								// index 10 is never touched.
								cArrDataSplit[0] = '_' ;
								string[] arrKey = strValue.Split(cArrDataSplit);
								cArrDataSplit[0] = ';' ;
								// Called before any Add below, so the lists are filled only after
								// the reset.
								GameManager.Instance.ResetDungeonData();
								for(iData=0; iData<arrKey.Length; iData++)
								{
									string[] strMonsterList = arrKey[iData].Split(cArrDataSplit);
									for(int i2=0; i2<strMonsterList.Length; ++i2)
									{
										int iValue;
										if (int.TryParse(strMonsterList[i2], out iValue))
											GameManager.m_listDungeonMonster[iData].Add(iValue);
									}
								}
							}
							else if (strTitle == "drop_list")
							{
								int iData = 0;
								// Entries are separated by ';' and fields by ','. Entries with
								// fewer than three fields are skipped, which includes the empty
								// piece after the final ';'.
								cArrDataSplit[0] = ';' ;
								string[] arrKey = strValue.Split(cArrDataSplit);
								cArrDataSplit[0] = ',' ;
								for(iData=0; iData<arrKey.Length; iData++)
								{
									string[] strDropList = arrKey[iData].Split(cArrDataSplit);
									if (strDropList.Length < 3)
										continue;

									int iValue = 0;
									for(int i2=0; i2<strDropList.Length; ++i2)
									{
										if (int.TryParse(strDropList[i2], out iValue))
										{
											// For example, entry 0 "12,0,3,4,1,1" sets
											// m_iDrop[0]=12, m_iDropPlus[0]=0, m_iDropItem[0]=3,
											// m_iDropIndex[0]=4, m_iDropLevel[0]=1 and
											// m_bDropBox[0]=true. A field that fails to parse
											// leaves its slot unchanged.
											switch(i2)
											{
												case 0: GameManager.m_iDrop[iData] = iValue; break;
												case 1: GameManager.m_iDropPlus[iData] = iValue; break;
												case 2: GameManager.m_iDropItem[iData] = iValue; break;
												case 3: GameManager.m_iDropIndex[iData] = iValue; break;
												case 4: GameManager.m_iDropLevel[iData] = iValue; break;
												case 5: if(iValue == 1) GameManager.m_bDropBox[iData] = true; else GameManager.m_bDropBox[iData] = false; break;
											}
										}
									}
								}
							}
							else
							{
								// Unrouted keys shorter than 20 characters, such as Version,
								// TrustCheck, Party{n} or Bubble, go into m_pData; longer keys are
								// dropped. m_pData is not cleared here, so keys absent from the
								// file keep their earlier values.
								if (strTitle.Length<20)
								{
									if (m_pData.ContainsKey(strTitle))
									{
										m_pData[strTitle] = strValue;
									}
									else
									{
										m_pData.Add(strTitle, strValue);
									}
								}
							}
							break;
						}
					}
				}
			}
		}
		catch(Exception)
		{
			// 파일이 없을때 처리
			bResult = false;
		}
		// Cleared on success and failure alike.
		GameManager.Instance.m_bDataLoadingProcess = false;
		return bResult;
	}

	public void SaveData()
	{
		// Nothing is written until GameManager reports it is initialized.
		if (GameManager.Instance.CheckInitialize() == false)
			return;

		StringBuilder sSave = new StringBuilder();
		if (m_pData.ContainsKey("Version"))
		{
			m_pData["Version"] = "3";
		}

		// Dictionary entries come first, in enumeration order, followed by the fixed fields.
		foreach (string strKey in m_pData.Keys)
		{
			string strValue = m_pData[strKey];
			sSave.AppendFormat("{0},{1}", strKey, strValue);
			sSave.AppendLine();
		}

		// 친구 ID
		sSave.AppendFormat("{0},{1}", "FriendID", InfoMyChar.Info_Friend_Data.m_lFriendIndex);
		sSave.AppendLine();

		// 친구 이름
		sSave.AppendFormat("{0},{1}", "FriendName", InfoMyChar.Info_Friend_Data.m_strFriendName);
		sSave.AppendLine();

		// 친구 등록 정보
		if (InfoMyChar.Info_UseFriend)
			sSave.AppendFormat("{0},{1}", "IsFriend", 1);
		else
			sSave.AppendFormat("{0},{1}", "IsFriend", 0);
		sSave.AppendLine();

		// 친구 포인트
		if (InfoMyChar.Info_bGetFriendPoint)
			sSave.AppendFormat("{0},{1}", "GetFriendPoint", 1);
		else
			sSave.AppendFormat("{0},{1}", "GetFriendPoint", 0);
		sSave.AppendLine();

		// 친구 등급
		sSave.AppendFormat("{0},{1}", "FriendRank", InfoMyChar.Info_Friend_Data.m_iLevel);
		sSave.AppendLine();

		// 친구 게임 접속 시간
		sSave.AppendFormat("{0},{1}", "FriendTime", InfoMyChar.Info_Friend_Data.m_TimePlay);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "SelectParty", InfoMyChar.GetSelectParty());
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "dungeon_id", InfoMyChar.GetSelectDungeonIndex());
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "dungeon_cleared", InfoMyChar.Info_IsThisColonyCleared?1:0);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "exp", Lobby_Result.m_iExp);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "gold", Lobby_Result.m_iCoin);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "gem", InfoMyChar.Info_iGem);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "FriendPointAdd", InfoMyChar.Info_Friend_AddPointDungeon);
		sSave.AppendLine();

		sSave.AppendFormat("{0},{1}", "start_ts", InfoMyChar.Info_PlayingDungeonStartTS);
		sSave.AppendLine();

		string strResult = string.Empty;
		// Ten groups, each ending in '_', with every int followed by ';', matching the
		// monster_list parse in LoadData.
		for(int i=0; i<10; ++i)
		{
			for(int i2=0; i2<GameManager.m_listDungeonMonster[i].Count; ++i2)
			{
				strResult += GameManager.m_listDungeonMonster[i][i2] + ";";
			}
			strResult += "_";
		}
		sSave.AppendFormat("{0},{1}", "monster_list", strResult);
		sSave.AppendLine();

		strResult = string.Empty;
		// Ten slots of six comma-separated fields, each ending in ';', with the box flag written
		// as 1 or 0.
		for(int i=0; i<10; ++i)
		{
			if (GameManager.m_bDropBox[i])
				strResult += GameManager.m_iDrop[i] + "," + GameManager.m_iDropPlus[i] + "," + GameManager.m_iDropItem[i] + "," + GameManager.m_iDropIndex[i] + "," + GameManager.m_iDropLevel[i] + ",1;";
			else
				strResult += GameManager.m_iDrop[i] + "," + GameManager.m_iDropPlus[i] + "," + GameManager.m_iDropItem[i] + "," + GameManager.m_iDropIndex[i] + "," + GameManager.m_iDropLevel[i] + ",0;";
		}
		sSave.AppendFormat("{0},{1}", "drop_list", strResult);
		sSave.AppendLine();

		string strSaveFile = string.Empty;
		// Writes over the older of the two files, so the other keeps the previous save. With
		// neither file present, both times are MinValue and the normal file is written; the next
		// save goes to _bak, and after that they alternate.
		if (GetLastSaveFile() == false)
			strSaveFile = "_bak";

		// 검증코드 생성
		string strRandom = PlayerPrefs.GetString("TestLocation");
		// A stored token of "empty", in any case, is replaced by a new random string; otherwise
		// the stored token is reused. Either way it is saved back to PlayerPrefs and written as
		// the TrustCheck line.
		if (strRandom.ToLower() == "empty")
		{
			strResult = RUtil.CreateRandomString();
		}
		else
		{
			strResult = strRandom;
		}
		// No AppendLine follows, so TrustCheck is always the last line.
		sSave.AppendFormat("{0},{1}", "TrustCheck", strResult );
		PlayerPrefs.SetString("TestLocation", strResult);

		// 완성된 스트링을 다이렉트 암호화 한다
		if (DevelopInfo.m_bTestVersion)
			Debug.Log(sSave.ToString());
		string strFilePath = Application.persistentDataPath + "/IngameData" + strSaveFile;
		StreamWriter sw = File.CreateText(strFilePath);
		strResult = WWW.EscapeURL(sSave.ToString(), Encoding.UTF8);
		sw.Write(RUtil.EncodingString(strResult));
		sw.Close();
	}

	// 말풍선
	public void SetBubble(string strBubbleList)
	{
		if (m_pData.ContainsKey("Bubble"))
		{
			m_pData["Bubble"] = strBubbleList;
		}
		else
		{
			m_pData.Add("Bubble", strBubbleList);
		}
	}
	/// <summary>
	/// The Bubble getters and setters share one rule: the setter inserts or overwrites, and the
	/// getter returns false with an empty string when the key is missing.
	/// </summary>
	public bool GetBubble(out string strBubbleList)
	{
		if (m_pData.ContainsKey("Bubble"))
		{
			strBubbleList = m_pData["Bubble"];
			return true;
		}
		strBubbleList = string.Empty;
		return false;
	}
	// 스택차례 정보
	public void SetBubbleStack(string strBubbleStack)
	{
		if (m_pData.ContainsKey("BubbleStack"))
		{
			m_pData["BubbleStack"] = strBubbleStack;
		}
		else
		{
			m_pData.Add("BubbleStack", strBubbleStack);
		}
	}
	public bool GetBubbleStack(out string strBubbleStack)
	{
		if (m_pData.ContainsKey("BubbleStack"))
		{
			strBubbleStack = m_pData["BubbleStack"];
			return true;
		}
		strBubbleStack = string.Empty;
		return false;
	}
	// 방해차례 정보
	public void SetBubbleDisturbCount(string strBubbleDisturbCount)
	{
		if (m_pData.ContainsKey("BubbleDisturbCount"))
		{
			m_pData["BubbleDisturbCount"] = strBubbleDisturbCount;
		}
		else
		{
			m_pData.Add("BubbleDisturbCount", strBubbleDisturbCount);
		}
	}
	public bool GetBubbleDisturbCount(out string strBubbleDisturbCount)
	{
		if (m_pData.ContainsKey("BubbleDisturbCount"))
		{
			strBubbleDisturbCount = m_pData["BubbleDisturbCount"];
			return true;
		}
		strBubbleDisturbCount = string.Empty;
		return false;
	}
	// 감염 전 원래 언어 정보
	public void SetBubbleBefore(string strBubbleBefore)
	{
		if (m_pData.ContainsKey("BubbleBefore"))
		{
			m_pData["BubbleBefore"] = strBubbleBefore;
		}
		else
		{
			m_pData.Add("BubbleBefore", strBubbleBefore);
		}
	}
	public bool GetBubbleBefore(out string strBubbleBefore)
	{
		if (m_pData.ContainsKey("BubbleBefore"))
		{
			strBubbleBefore = m_pData["BubbleBefore"];
			return true;
		}
		strBubbleBefore = string.Empty;
		return false;
	}

	// 로봇 정보
	public void SetRobot(int iIndex, bool bEnemy, string strRobot)
	{
		// Dictionary.Add throws ArgumentException when the key already exists, so the same index
		// and flag can be set only once until Initialize clears m_pData.
		if (bEnemy)
		{
			m_pData.Add(string.Format("Robot_Enemy{0}", iIndex), strRobot);
		}
		else
		{
			m_pData.Add(string.Format("Robot{0}", iIndex), strRobot);
		}
		return;
	}

	// 파트정보
	public void SetParty(int iIndex, string strPartyData)
	{
		string strTitle = string.Format("Party{0}", iIndex);
		if (m_pData.ContainsKey(strTitle))
		{
			m_pData[strTitle] = strPartyData;
		}
		else
		{
			m_pData.Add(strTitle, strPartyData);
		}
	}
	public bool GetParty(int iIndex, out string strPartyData)
	{
		bool bResult = false;
		string strTitle = string.Format("Party{0}", iIndex);
		if (m_pData.ContainsKey(strTitle))
		{
			strPartyData = m_pData[strTitle];
			bResult = true;
		}
		else
		{
			strPartyData = string.Empty;
		}
		return bResult;
	}

	// 배틀쉽
	public void SetShipInfo(string strShipInfo)
	{
		if (m_pData.ContainsKey("Ship"))
		{
			m_pData["Ship"] = strShipInfo;
		}
		else
		{
			m_pData.Add("Ship", strShipInfo);
		}
	}

	/// <summary>
	/// Returns false when the entry is missing or is not an integer, leaving iShipInfo at 0; the
	/// Order and Captin getters follow the same rule.
	/// </summary>
	public bool GetShipInfo(out int iShipInfo)
	{
		bool bResult = false;
		iShipInfo = 0;
		if (m_pData.ContainsKey("Ship"))
		{
			if (int.TryParse(m_pData["Ship"], out iShipInfo))
			{
				bResult = true;
			}
		}
		return bResult;
	}

	// Order
	public void SetOrderInfo(string strOrderInfo)
	{
		if (m_pData.ContainsKey("Order"))
		{
			m_pData["Order"] = strOrderInfo;
		}
		else
		{
			m_pData.Add("Order", strOrderInfo);
		}
	}
	public bool GetOrderInfo(out int iOrderInfo)
	{
		bool bResult = false;
		iOrderInfo = 0;
		if (m_pData.ContainsKey("Order"))
		{
			if (int.TryParse(m_pData["Order"], out iOrderInfo))
			{
				bResult = true;
			}
		}
		return bResult;
	}

	// 캡틴정보
	public void SetCaptinInfo(string strCaptinInfo)
	{
		if (m_pData.ContainsKey("Captin"))
		{
			m_pData["Captin"] = strCaptinInfo;
		}
		else
		{
			m_pData.Add("Captin", strCaptinInfo);
		}
	}

	public bool GetCaptinInfo(out int iCaptinInfo)
	{
		bool bResult = false;
		iCaptinInfo = 0;
		if (m_pData.ContainsKey("Captin"))
		{
			if (int.TryParse(m_pData["Captin"], out iCaptinInfo))
			{
				bResult = true;
			}
		}
		return bResult;
	}

	// HP정보
	public void SetHP(int iHP)
	{
		if (m_pData.ContainsKey("HP"))
		{
			m_pData["HP"] = iHP.ToString();
		}
		else
		{
			m_pData.Add("HP", iHP.ToString());
		}
	}
	public bool GetHP(out int iHP)
	{
		bool bResult = false;
		if (m_pData.ContainsKey("HP"))
		{
			// int.Parse throws FormatException on non-integer text, unlike the TryParse getters.
			iHP = int.Parse(m_pData["HP"]);
			bResult = true;
		}
		else
		{
			iHP = 0;
		}
		return bResult;
	}

	public void SetData(string strKey, string strData)
	{
		if (m_pData.ContainsKey(strKey))
		{
			m_pData[strKey] = strData;
		}
		else
		{
			m_pData.Add(strKey, strData);
		}
	}

	public bool GetData(string strKey, out string strData)
	{
		bool bResult = false;
		if (m_pData.ContainsKey(strKey))
		{
			strData = m_pData[strKey];
			bResult = true;
		}
		else
		{
			strData = string.Empty;
		}
		return bResult;
	}

	/// <summary>
	/// Returns false with iData at 0 both when the key is missing and when its text is not an
	/// integer.
	/// </summary>
	public bool GetDataInt(string strKey, out int iData)
	{
		bool bResult = false;
		if (m_pData.ContainsKey(strKey))
		{
			if (int.TryParse(m_pData[strKey], out iData))
				bResult = true;
			else
				iData = 0;
		}
		else
		{
			iData = 0;
		}
		return bResult;
	}

	// 스크린 로봇
	public void SetRobotInfo(int iIndex, int iIndex2)
	{
		// Stored as text under "ScreenMyRobot{n}" and read back through GetDataInt.
		SetData(string.Format("ScreenMyRobot{0}", iIndex), iIndex2.ToString());
	}
	public bool GetRobotInfo(int iIndex, out int iRobotData)
	{
		return GetDataInt(string.Format("ScreenMyRobot{0}", iIndex), out iRobotData);
	}

	// 정상데이터인지 확인하는 기능
	public bool CheckTrustData()
	{
		int iVersion = 0;
		// A Version below 3 is rejected; a missing or non-numeric Version skips this test.
		if (GetDataInt("Version", out iVersion))
		{
			if (iVersion < 3)	// 이전데이터로부터 연속성을 보장할 필요가 없을때
			{
				return false;
			}
		}

		if (m_pData.ContainsKey("TrustCheck") == false)
		{
			Debug.Log("TrustCheck in none");
			return false;
		}
		// Fails when the PlayerPrefs token has changed since the file was written.
		if (m_pData["TrustCheck"] != PlayerPrefs.GetString("TestLocation"))
			return false;
		return true;
	}

	// 친구 리스트
	public void SaveFriendData(List<_TFriendList> listFriend)
	{
		string strResult = string.Empty;
		for (int i=0; i<listFriend.Count; ++i)
		{
			// One id per line, written as plain text.
			strResult += listFriend[i].m_lFriendIndex + "\n";
		}
		string writePath = Application.persistentDataPath + "/FriendList";
		StreamWriter sw = File.CreateText (writePath);
		sw.Write( strResult );
		sw.Close();

		InfoMyChar.LoadFriendList();
	}
	public void LoadFriendData(List<long> listFriend)
	{
		try
		{
			string strFilePath = Application.persistentDataPath + "/FriendList";

			using (StreamReader sr = new StreamReader(strFilePath))
			{
				string strLine = string.Empty;
				// Runs only after the file opens, so when the file is missing the exception fires
				// first and the list keeps its old contents. Lines that do not parse as long are
				// skipped.
				listFriend.Clear();
				while((strLine = sr.ReadLine()) != null)
				{
					long lIndex;
					if (long.TryParse(strLine, out lIndex))
					{
						listFriend.Add(lIndex);
					}
				}
			}
		}
		catch(Exception)
		{
		}
	}

	// 인벤토리 리스트
	public void SaveInventoryData(Dictionary<int, _TInventoryRobot> m_tRobotList)
	{
		string strResult = string.Empty;
		foreach (_TInventoryRobot value in m_tRobotList.Values)
		{
			strResult += value.m_lServerIndex + "\n";
		}
		string writePath = Application.persistentDataPath + "/InventoryList";
		StreamWriter sw = File.CreateText (writePath);
		// The inventory file goes through EncodingString, unlike the friend list.
		sw.Write( RUtil.EncodingString(strResult) );
		sw.Close();

		InfoMyChar.LoadFriendList();
	}
	public void LoadInventoryData(List<long> listInventory)
	{
		try
		{
			// Cleared before the file is opened, so a missing file leaves the list empty.
			listInventory.Clear();
			string strFilePath = Application.persistentDataPath + "/InventoryList";

			using (StreamReader sr = new StreamReader(strFilePath))
			{
				string strLine = sr.ReadToEnd();
				string strString = RUtil.EncodingString(strLine);
				char[] cArrDataSplit = new char[1]{'\n'};
				string[] strList = strString.Split(cArrDataSplit);
				for(int i=0; i<strList.Length; ++i)
				{
					long lServerIndex;
					if (long.TryParse(strList[i], out lServerIndex))
					{
						listInventory.Add(lServerIndex);
					}
				}
			}
		}
		catch(Exception)
		{
		}
	}

	DateTime GetFileDateTime(bool bIsBackup = false)
	{
		string strBeck = string.Empty;
		if (bIsBackup)
			strBeck = "_bak";
		string FilePath = Application.persistentDataPath + "/IngameData" + strBeck;
		// 파일이 존재할때만
		if (File.Exists(FilePath) == false)
			return DateTime.MinValue;

		FileInfo info = new FileInfo(FilePath);
		return info.LastWriteTime;
	}
	public bool GetLastSaveFile() // false : backup file
	{
		DateTime m_tNormal = GetFileDateTime();
		DateTime m_tBackup = GetFileDateTime(true);
		// Equal times, as when both files are missing, return true.
		if (m_tNormal.Ticks > m_tBackup.Ticks)
		{
			return false;
		}
		return true;
	}
}
