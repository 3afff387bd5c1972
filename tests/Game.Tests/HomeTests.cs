/*
 * Checks Home start-up: a launch sets Game.gameCount and Game.gameSession to 1 and hides the
 * splash. After Host.Reset and a reload, the splash is still opaque at 1.5 seconds and hidden one
 * second later, and the session count rises to 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
	[Fact]
	public void StartCountsTheLaunchAndHidesTheSplashAfterTwoSeconds()
	{
		Play.Fresh();
		Assert.Equal("Home", Play.Do("scene"));
		Assert.Equal(1, PlayerPrefs.GetInt("Game.gameCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("Game.gameSession"));
		Assert.Equal(0f, Play.Find<CanvasGroup>("Canvas/Splash").alpha);
		Assert.Empty(Host.Exceptions);

		Host.Reset();
		SceneManager.LoadScene("Home");
		Host.Run(1.5f);
		Assert.Equal(1f, Play.Find<CanvasGroup>("Canvas/Splash").alpha);
		Host.Run(1f);
		Assert.Equal(0f, Play.Find<CanvasGroup>("Canvas/Splash").alpha);
		Assert.Equal(2, PlayerPrefs.GetInt("Game.gameSession"));
	}
}
