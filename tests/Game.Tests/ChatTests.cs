// Lobby chat: the game's Chat_Manager and a second client on the chat stand-in's socket.
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class ChatTests
	{
		const string Window = "GameManager/Chatting(Clone)/Root/Camera/Anchor/Chatting/MessageBox_Base/";
		readonly ServerFixture m_Fixture;
		GameServer.Server Server { get { return m_Fixture.Server; } }
		public ChatTests(ServerFixture fixture) { m_Fixture = fixture; }

		// Another player's chat client: the join message Chat_Manager sends (key, uid int64, channel uint16, nick; big-endian).
		static TcpClient Join(GameServer.Account a, int iChannel)
		{
			var c = new TcpClient("127.0.0.1", 6060) { ReceiveTimeout = 5000 };
			byte[] nick = Encoding.UTF8.GetBytes(a.Nick);
			byte[] join = new byte[14 + nick.Length];
			for (int i = 0; i < 8; i++) join[4 + i] = (byte)(a.Uid >> (56 - 8 * i));
			join[12] = (byte)(iChannel >> 8); join[13] = (byte)iChannel;
			nick.CopyTo(join, 14);
			c.GetStream().Write(join, 0, join.Length);
			return c;
		}

		// The chat socket works in real time: frames run until the condition holds, for 5 s of real time at most.
		static bool Until(Game game, Func<bool> f)
		{
			var sw = Stopwatch.StartNew();
			while (!f() && sw.ElapsedMilliseconds < 5000) { game.Wait(0.05f); Thread.Sleep(5); }
			return f();
		}

		// One chat line (type 1: h2, uid uint32, nickLen, nick, msgLen, msg) as "nick : msg".
		static string Line(TcpClient c)
		{
			byte[] b = new byte[1024];
			int n = c.GetStream().Read(b, 0, b.Length);
			Assert.True(n > 8 && b[0] == 1);
			int iNick = b[7];
			return Encoding.UTF8.GetString(b, 8, iNick) + " : " + Encoding.UTF8.GetString(b, 9 + iNick, b[8 + iNick]);
		}

		[Fact]
		public void ALineTypedInTheLobbyReachesEveryClientOfTheChannel()
		{
			GameServer.Account bob = Lobby.Other(Server, "Bob");
			Game game = Lobby.Enter(Server, "Alice");
			long lMe = long.Parse(InfoMyChar.Info_UID);
			Assert.True(Until(game, () => Server.Chat.Connections.Any(c => c.Uid == lMe && c.Channel == 10 && c.Nick == "Alice")));
			using (TcpClient pBob = Join(bob, 10))
			{
				Assert.True(Until(game, () => Server.Chat.Connections.Any(c => c.Uid == bob.Uid)));
				game.Play("click " + Lobby.Base + "Panel_AlwaysTop/MyInfo(Clone)/Chatting_Open_Button");
				game.Wait(1);
				game.Play("click " + Window + "Panel_Input/InputBase/Sprite_InputBack");
				game.Play("type Hello all");
				game.Play("click " + Window + "Panel_Back/Sprite_Send");
				Assert.True(Until(game, () => game.Label(Window + "Panel_Text/MessageBase/Label_Context").EndsWith("Alice : Hello all")));
				Assert.Equal("Alice : Hello all", Line(pBob));

				Server.Game.Handle(false, "send_chat/chat", "", GameServer.Server.Query("token=" + bob.Token + "&msg=Hi+Alice"));
				Assert.Equal("Bob : Hi Alice", Line(pBob));
				Assert.True(Until(game, () => game.Label(Window + "Panel_Text/MessageBase/Label_Context").EndsWith("\nBob : Hi Alice")));

				// two lines and a capsule ticker in one read, then the last line over two reads: each is shown once, whole
				byte[] nick = Encoding.UTF8.GetBytes("Bob");
				Func<string, byte[]> Say = m => new byte[] { 1, 0, (byte)(9 + m.Length), 0, 0, 0, 1, 3 }.Concat(nick).Concat(new[] { (byte)m.Length }).Concat(Encoding.UTF8.GetBytes(m)).ToArray();
				byte[] ticker = new byte[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 3 }.Concat(nick).Concat(new byte[] { 0, 1 }).ToArray();   // uid, 0 s, one entry: nick, robot 1
				byte[] b = Say("One").Concat(ticker).Concat(Say("Two")).Concat(Say("Three")).ToArray();
				NetworkStream s = Server.Chat.Connections.Single(c => c.Uid == lMe).Client.GetStream();
				s.Write(b, 0, b.Length - 4);
				game.Wait(0.5f);
				s.Write(b, b.Length - 4, 4);
				string strTicker = "System : " + string.Format(StringManager.GetGameString(534), "Bob", Info.GetRobotManager().GetRobot(1).m_iRare, Info.GetRobotManager().GetRobot(1).GetRobotName());
				Assert.True(Until(game, () => game.Label(Window + "Panel_Text/MessageBase/Label_Context").Contains("\nBob : Three") && game.Label(Window + "Panel_Text/MessageBase/Label_Context").Contains(strTicker)));
				var lines = game.Label(Window + "Panel_Text/MessageBase/Label_Context").Split('\n').SkipWhile(l => l != "Bob : Hi Alice").Skip(1).ToList();
				Assert.Equal(new[] { "Bob : One", "Bob : Two", "Bob : Three" }, lines.Where(l => l != strTicker));
				Assert.Single(lines, strTicker);

				// channel 7: the server moves the socket; lines in channel 10 no longer reach it
				game.Play("click " + Window + "Panel_Back/ChangeChannelBase/Sprite_InputChannel");
				game.Play("type 7");
				game.Play("click " + Window + "Panel_Back/ChangeChannelBase/Sprite_MoveChannel");
				Assert.True(Until(game, () => game.Label(Window + "Panel_Back/Label_MyChannel") == "Channel 7"));
				Assert.True(Until(game, () => game.Label(Window + "Panel_Text/MessageBase/Label_Context").EndsWith("\nSystem : Joined channel 7.")));
				Assert.Equal(7, Server.Chat.Connections.Single(c => c.Uid == lMe).Channel);
				Server.Game.Handle(false, "send_chat/chat", "", GameServer.Server.Query("token=" + bob.Token + "&msg=Anyone"));
				Assert.Equal("Bob : Anyone", Line(pBob));
				game.Wait(2);
				Assert.DoesNotContain("Anyone", game.Label(Window + "Panel_Text/MessageBase/Label_Context"));
			}
			Assert.Empty(Host.Exceptions);
		}
	}
}
