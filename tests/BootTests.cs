/*
 * Boots the game and checks that level 1 is loaded, the root's game object is active, the menu
 * state is current, and startup ads wait for their timeout.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootKeepsTheRootAndOpensTheMenuThenAsksForStartupAdsAfterTheirTimeout()
		{
			TestHost.Boot();
			Assert.Equal(1, Application.loadedLevel);
			Assert.NotNull(GameRoot.instance);
			Assert.True(GameRoot.Game.gameObject.activeInHierarchy);
			Assert.IsType<MenuState>(GameRoot.instance.currentState);
			Assert.False(TestHost.Logged("ShowStartupAds"));
			Engine.Run(GameRoot.Ads.startupAdsTimeout);
			Assert.True(TestHost.Logged("ShowStartupAds"));
			TestHost.NoExceptions();
		}
	}
}
