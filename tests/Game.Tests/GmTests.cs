// The GM panel (SupportUsing), from the player started on its scene "GM": the title beside it sets the
// server address, then the GM fills the panel's labels and sends the notice (set_notice 500) and a mail (reward_mail 501).
using System;
using System.Collections.Generic;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class GmTests : IDisposable
	{
		const string Gm = "SupportUsing/";
		readonly GameServer.Server m_Server;
		/// <summary>
		/// Holds a copy of the shared server's notices, taken when each test instance is built,
		/// because the test overwrites notices "0" and "1" on the server that every test in the
		/// "Game" collection uses.
		/// </summary>
		readonly Dictionary<string, string> m_Notices;
		public GmTests(ServerFixture fixture) { m_Server = fixture.Server; m_Notices = new Dictionary<string, string>(m_Server.Game.Notices); }
		/// <summary>
		/// Clears first and then refills from the copy, so any notice key the test added is removed
		/// as well as the changed ones restored.
		/// </summary>
		public void Dispose() { m_Server.Game.Notices.Clear(); foreach (var kv in m_Notices) m_Server.Game.Notices[kv.Key] = kv.Value; }

		[Fact]
		public void GmPanelSetsTheNoticeAndMailsTheNamedAccount()
		{
			GameServer.Account to = Lobby.Other(m_Server, "Target");
			Game game = Flows.FirstStartToTitle(new Game(), 1, "GM");
			game.Play("click " + Gm + "MainButton/Notice");
			// Sets the label's text directly rather than typing it. The "|" in the text comes back
			// unchanged in notice "0".
			game.Play("send " + Gm + "Notice/Text0 set_text Hello commanders|New capsules");
			game.Play("send " + Gm + "Notice/Text1 set_text Maintenance at noon & more");
			game.Play("click " + Gm + "Notice/OK");
			Assert.True(game.WaitFor(() => game.Label(Gm + "MainButton/Message") == "메시지 전송 완료", 10));
			Assert.Equal("Hello commanders|New capsules", m_Server.Game.Notices["0"]);
			// Only the start is compared, because the stored notice "1" has more after a "|" than
			// the text that was entered.
			Assert.StartsWith("Maintenance at noon & more|", m_Server.Game.Notices["1"]);

			game.Play("click " + Gm + "MainButton/EMail");
			// The four mail fields are ID (the target's uid), Type, Count and Message. Type 3 and
			// Count 50 come back as the first attachment's type and number.
			foreach (string[] s in new[] { new[] { "ID", to.Uid.ToString() }, new[] { "Type", "3" }, new[] { "Count", "50" }, new[] { "Message", "Sorry for the wait" } })
				game.Play("send " + Gm + "E-Mail/" + s[0] + " set_text " + s[1]);
			game.Play("click " + Gm + "E-Mail/OK_EMail");
			Assert.True(game.WaitFor(() => game.Label(Gm + "MainButton/Log").EndsWith("메시지 전송완료 - ID :" + to.Uid), 10));
			GameServer.Mail m = Assert.Single(to.Mails);
			Assert.Equal((10, "GM", "Sorry for the wait", 3, 50), (m.Type, m.FromName, m.Content, m.Attach[0].Type, m.Attach[0].Number));
			// Reads the target's mailbox through the server's own receive/mail handler with the
			// target's token and serializes the answer to JSON, so the mail is shown to be
			// delivered through the protocol and not only stored on the account.
			string str81 = JsonSerializer.Serialize(m_Server.Game.Handle(false, "receive/mail", "", GameServer.Server.Query("token=" + to.Token)));
			Assert.Contains("\"content\":\"Sorry for the wait\"", str81);
			Assert.Empty(UnityEngine.Host.Exceptions);
		}
	}
}
