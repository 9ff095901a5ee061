using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewUserGoesThroughThePrologueIntoBattleAndLaterStartsStraightInBattle()
	{
		AdMobManager.Requests.Clear();
		GoogleAnalyticsV3.GoogleAnalytics.Events.Clear();
		Game.NewUserInBattle();
		Assert.Contains("initializeAdMob", AdMobManager.Requests);	// the resource check's answer was read
		Assert.Equal(new[] { "GAME_ACTION/GameLogo" }, GoogleAnalyticsV3.GoogleAnalytics.Events.ToArray());
		Assert.Equal(new[] { "scene: GameLogo", "scene: GamePrologue", "scene: GameRuns" }, Game.Output.ToArray());
		Assert.Equal("1F", Game.Label("m_strFloor"));
		Assert.NotNull(Game.Label("m_strEnemyName"));
		Assert.Equal("100/100", Game.Label("m_strPlayerHP"));
		Host.Wait(30f);
		Assert.NotEqual("1F", Game.Label("m_strFloor"));

		Game.Restart();
		Assert.Equal(new[] { "scene: GameLogo", "scene: GameRuns" }, Game.Output.ToArray());
		Assert.Empty(Host.Exceptions);
	}
}
