/*
 * Tests the logo scene, build index 0. A tap in the first second is ignored; a later tap logs skip
 * then loaded and moves to scene 1. With no tap, scene 1 loads between 2.4 and 2.6 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests : GameTest {
	[Fact]
	public void TapIsIgnoredForASecondThenSkipsToTheGame() {
		Start(0);
		Player.Tap(GameObject.Find("Logo"));
		Player.Run(0.5f);
		// Half a second after the first tap nothing is logged, since taps before one second pass
		// are ignored.
		Assert.DoesNotContain("Analytics Logo", Output);
		Player.Run(0.6f);
		Player.Tap(GameObject.Find("Logo"));
		Player.Run(0.1f);
		Assert.Contains("Analytics Logo {action=skip}\nAnalytics Logo {action=loaded}", Output.Replace("\r", ""));
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(GameObject.Find("Main Camera"));
	}

	[Fact]
	public void WithoutATapTheEndOfTheLogoScenarioLoadsTheGame() {
		Start(0);
		Player.Run(2.4f);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Player.Run(0.2f);
		Assert.Contains("Analytics Logo {action=loaded}", Output);
		Assert.DoesNotContain("skip", Output);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}
}
