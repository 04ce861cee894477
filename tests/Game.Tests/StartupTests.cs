// Start-up jobs (notes A): the title scene from a fresh data folder, as the player starts it.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class StartupTests
	{
		readonly ServerFixture m_Fixture;
		public StartupTests(ServerFixture fixture) { m_Fixture = fixture; }

		[Fact]
		public void FirstStartMakesTheManagersAndAsksTheLanguage()
		{
			var game = new Game().Start();
			Assert.True(game.WaitFor(() => game.Find("WarmingUp/UIMain/Camera/Anchor/LangaugeOption(Clone)") != null, 30));

			GameObject network = game.Find("GameManager/Network");
			Assert.NotNull(network.GetComponent<PacketParser>());
			Assert.NotNull(network.GetComponent<NetworkManager>());
			Assert.Equal("1.0.0", DevelopInfo.Version);
			Assert.False(PlayerPrefs.HasKey("Langauge"));
			Assert.Empty(Host.Exceptions);
		}
	}
}
