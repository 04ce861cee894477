// The server stand-in (issue 4) through PacketParser's own requests, sent as the game sends them, and what the
// answers leave in InfoMyChar.
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class ServerTests
	{
		readonly ServerFixture m_Fixture;
		Game m_Game;
		public ServerTests(ServerFixture fixture) { m_Fixture = fixture; }

		// The managers as the program makes them, pointed at server 0 of Text/ServerList as UI_WarmProject does.
		GameManager Start(string strDataPath = null)
		{
			m_Game = new Game(strDataPath);
			GameManager gm = GameManager.Instance;
			string[] strServer;
			gm.gameObject.AddComponent<SelectServer>().GetServerInfo(0, out strServer);
			InfoMyChar.Info_LoginServer = strServer[0];
			InfoMyChar.Info_GameServer = strServer[1];
			gm.m_pPacketParser.SetAddress();
			return gm;
		}

		// NetworkManager.SendWork, then frames until m_bOK, as the game's coroutines wait.
		PacketParser Send(Func<PacketParser, _TPacket> pSend)
		{
			GameManager gm = GameManager.Instance;
			gm.m_pNetworkManager.SendWork(pSend(gm.m_pPacketParser));
			Assert.True(m_Game.WaitFor(() => gm.m_pNetworkManager.m_bOK, 10));
			return gm.m_pPacketParser;
		}

		[Fact]
		public void NewAccountThenLaterStartLogsInAndInfoAllFillsMyInfo()
		{
			// first start: new account (101), token (102), login (103), the new character (10), as _CreateNewChar sends them
			Start();
			Send(p => p.SendNewAcount(RUtil.CreatePassword()));
			RUtil.SaveUserNumber();
			string strUid = InfoMyChar.Info_UID;
			Assert.Equal(0, Send(p => p.SendGetToken()).m_iErrorMessage);
			string strToken = PacketParser.m_strToken;
			Send(p => p.SendLogin());
			Send(p => p.Send_InitPlayer("Ace", 5));
			GameServer.Account a = m_Fixture.Server.Account(long.Parse(strUid));
			Assert.Equal(strToken, a.Token);

			// a later start from the same data folder: uid and password from PlayerPrefs, then GetPlayerInfo's 102, 103, 601
			Start(m_Game.DataPath);
			Assert.True(RUtil.LoadUserNumber());
			Send(p => p.SendGetToken());
			Assert.NotEqual(strToken, PacketParser.m_strToken);
			Send(p => p.SendLogin());
			Assert.True(Send(p => p.Send_GetMyInfo_All()).m_bServerResult);

			Assert.Equal(strUid, InfoMyChar.Info_UID);
			Assert.Equal("Ace", InfoMyChar.Info_Name);
			Assert.Equal(a.Gold, InfoMyChar.Info_iGold);
			Assert.Equal(a.Energy, InfoMyChar.Info_iEnergy);
			Assert.Equal(a.Robots.Count, InfoMyChar.Info_MonsterList.Count);
			Assert.Equal(5, InfoMyChar.Info_MonsterList[InfoMyChar.Info_Party[0, 0]].m_iRobotIndex);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			Start();
			Send(p => p.SendNewAcount("right"));
			PlayerPrefs.SetString("Player_PrivateKey", "wrong");
			PacketParser pParser = Send(p => p.SendGetToken());
			Assert.False(pParser.m_bServerResult);
			Assert.Equal(GameServer.Game.WrongPassword, pParser.m_iErrorMessage);
			Assert.Equal("0", PacketParser.m_strToken);
		}
	}
}
