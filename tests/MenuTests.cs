/*
 * Plays the game by typed click commands from a launch and checks the text Commands.Look prints
 * for each panel. Play.Launch gives each test a new prefs file, so a run starts at 0 coins with
 * only the Ninja open unless the test first sets values on scene.gameManager. Paused walks to the
 * open pause menu, and ChestRewardedMinutesAgo backdates the chest time in PlayerPrefs. The save
 * tests relaunch on the same file through Play.Prefs to read back what the first run kept.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Launch, fighter choice, pause menu, rate prompt and saving, played from the start.</summary>
public class MenuTests
{
	/// <summary>
	/// Finds the look line starting with "panel &lt;name&gt;:", or returns an empty string when
	/// that panel is not shown.
	/// </summary>
	static string Panel(string name)
	{
		return Commands.Look().Split('\n').FirstOrDefault(l => l.StartsWith("panel " + name + ":")) ?? "";
	}

	/// <summary>A fresh launch, a chosen Ninja, the instructions closed, the pause menu open with the first rate prompt answered no.</summary>
	static Scene Paused()
	{
		Scene scene = Play.Launch();
		// RateNo answers the rate prompt that the first pause after a fresh launch shows.
		Play.Do("click Play", "click Ninja", "click InstructionsOK", "click Pause", "click RateNo");
		return scene;
	}

	static void ChestRewardedMinutesAgo(double minutes)
	{
		// Stored as DateTime.ToBinary text; 29 minutes back keeps MoreCoins off, and 31 turns it
		// on.
		PlayerPrefs.SetString("chestRewardTime", DateTime.Now.AddMinutes(-minutes).ToBinary().ToString());
	}

	[Fact]
	public void FirstLaunchShowsWelcomeThenTheRosterWithOnlyNinjaOpen()
	{
		Play.Launch();
		Assert.Contains("panel WelcomePanel: \"Duel\" [Play]", Commands.Look());
		Play.Do("click Play");
		// Locked fighters list their price: Samurai 100, Spartan 150.
		Assert.Equal("panel CharacterSelect: \"coins: 0\" [Ninja] [Samurai: Samurai (locked, 100 coins)] [Spartan: Spartan (locked, 150 coins)]",
			Panel("CharacterSelect"));
	}

	[Fact]
	public void LockedFighterIsBoughtWhenAffordableAndAnUnlockedOneStartsTheDuel()
	{
		Scene scene = Play.Launch();
		// 120 covers the Samurai's 100 but not the Spartan's 150.
		scene.gameManager.Coins = 120;
		Play.Do("click Play", "click Spartan");
		// Too few coins only adds a price note to the coin line.
		Assert.Contains("\"coins: 120, Spartan costs 150\" [Ninja] [Samurai: Samurai (locked, 100 coins)] [Spartan: Spartan (locked", Panel("CharacterSelect"));
		Play.Do("click Samurai");
		// The first click buys the Samurai: 120 - 100 leaves 20 and no sound plays. The second
		// click on the now open Samurai starts the duel.
		Assert.Contains("\"coins: 20\" [Ninja] [Samurai] [Spartan: Spartan (locked", Panel("CharacterSelect"));
		Assert.Empty(Engine.Sounds);
		Play.Do("click Samurai");
		Assert.Equal(new[] { "Decision" }, Engine.Sounds);
		Assert.Contains("fighter Samurai Player", Commands.Look());
		Assert.Contains("\"coins: 20\"", Panel("InGamePanel"));
	}

	[Fact]
	public void PauseMenuGivesAdCoinsOnceContinuesSignsInAndOutAndChangesFighter()
	{
		Paused();
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("[MoreCoins] [Achievements] [Leaderboard] [GoogleSignIn] \"coins: 0\"", Panel("PausePanel"));
		// The reward closes the menu, adds 35 coins and puts timeScale back to 1.
		Play.Do("click MoreCoins");
		Assert.Contains("\"coins: 35\"", Panel("InGamePanel"));
		Assert.Equal(1f, Time.timeScale);
		Play.Do("click Pause");
		// After the reward, MoreCoins shows as off.
		Assert.Contains("[MoreCoins (off)] [Achievements] [Leaderboard] [GoogleSignIn] \"coins: 35\"", Panel("PausePanel"));
		Play.Do("click Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("[Attack] [Skill] [Pause]", Panel("InGamePanel"));
		Play.Do("click Pause", "click GoogleSignIn");
		Assert.True(Social.localUser.authenticated);
		Assert.Contains("[GoogleSignOut]", Panel("PausePanel"));
		Play.Do("click GoogleSignOut");
		Assert.False(Social.localUser.authenticated);
		// Signing out also turns Achievements and Leaderboard off.
		Assert.Contains("[Achievements (off)] [Leaderboard (off)] [GoogleSignIn]", Panel("PausePanel"));
		Play.Do("click ChangeCharacter");
		Assert.DoesNotContain("fighter", Commands.Look());
		Assert.StartsWith("panel CharacterSelect:", Panel("CharacterSelect"));
	}

	[Fact]
	public void ChestIsReadyHalfAnHourAfterItsRewardAndAFailedAdGivesNothing()
	{
		Play.Launch();
		ChestRewardedMinutesAgo(29);
		Play.Do("click Play", "click Ninja", "click InstructionsOK", "click Pause", "click RateNo");
		Assert.Contains("[MoreCoins (off)]", Panel("PausePanel"));
		// This is past the half hour; Continue and Pause reopen the menu so it shows the new
		// state.
		ChestRewardedMinutesAgo(31);
		Play.Do("click Continue", "click Pause");
		// The finally clears ADS_FAIL even if the click throws, so later tests get working ads.
		Environment.SetEnvironmentVariable("ADS_FAIL", "1");
		try { Play.Do("click MoreCoins"); }
		finally { Environment.SetEnvironmentVariable("ADS_FAIL", null); }
		// A failed ad gives no coins and leaves MoreCoins on for another try.
		Assert.Contains("\"coins: 0\" \"level: 0\" \"xp: 0/50\" \"streak: 0\" \"The ad could not be played.\" [FailedAdOK: OK]", Panel("InGamePanel"));
		Play.Do("click FailedAdOK", "click Pause");
		Assert.Contains("[MoreCoins] [Achievements]", Panel("PausePanel"));
	}

	[Fact]
	public void RatePromptYesGivesTheSamuraiOnceAndItsOkOpensTheStorePage()
	{
		Play.Launch();
		Play.Do("click Play", "click Ninja", "click InstructionsOK", "click Pause");
		Assert.Contains("[RateYes: Yes] [RateNo: No]", Panel("PausePanel"));
		Play.Do("click RateYes");
		// While the Samurai is locked, Yes gives it as the gift.
		Assert.Contains("\"Thanks! The Samurai is yours.\" [CharGiftOK: OK]", Panel("PausePanel"));
		Play.Do("click CharGiftOK");
		// OK opens one https link, and the prompt stays gone on later pauses.
		Assert.Single(Engine.Log, l => l.StartsWith("OpenURL https://"));
		Assert.DoesNotContain("Rate", Panel("PausePanel"));
		Play.Do("click Continue", "click Pause");
		Assert.DoesNotContain("Rate", Panel("PausePanel"));
		Play.Do("click ChangeCharacter");
		Assert.Contains("\"coins: 0\" [Ninja] [Samurai] [Spartan: Spartan (locked", Panel("CharacterSelect"));
	}

	/// <summary>
	/// The prompt shows with both values at 1 and not when either is 0.
	/// </summary>
	[Theory]
	[InlineData(1, 1, true)]
	[InlineData(0, 1, false)]
	[InlineData(1, 0, false)]
	public void RatePromptShowsOnPauseOnlyAfterAPlayWhileItsFlagIsOne(int timesPlayed, int showRatingDialog, bool shown)
	{
		Scene scene = Play.Launch();
		scene.gameManager.TimesPlayed = timesPlayed;
		scene.gameManager.ShowRatingDialog = showRatingDialog;
		Play.Do("click Play", "click Ninja", "click InstructionsOK", "click Pause");
		Assert.Equal(shown, Panel("PausePanel").Contains("[RateYes: Yes]"));
	}

	[Fact]
	public void RatePromptNoClosesAndYesOnceTheSamuraiIsFreeGivesFiftyCoins()
	{
		Scene scene = Paused();
		Assert.DoesNotContain("Rate", Panel("PausePanel"));
		Assert.Equal(0, scene.gameManager.Coins);
		scene.gameManager.ShowRatingDialog = 1;
		// With FreeCharacter set to "yes", Yes pays 50 coins instead of the Samurai.
		scene.gameManager.FreeCharacter = "yes";
		Play.Do("click Continue", "click Pause", "click RateYes");
		Assert.Equal(50, scene.gameManager.Coins);
		Assert.Contains("\"Thanks! Here are 50 coins.\" [CoinGiftOK: OK]", Panel("PausePanel"));
	}

	[Fact]
	public void EscapeSavesAndARelaunchFindsCoinsLevelXpAndUnlocks()
	{
		Scene scene = Play.Launch();
		scene.gameManager.Coins = 130;
		// From 130 coins, the first Samurai click buys it for 100, leaving 30; the second click
		// starts the duel.
		Play.Do("click Play", "click Samurai", "click Samurai", "click InstructionsOK");
		// 60 XP, past the 50 of level 0, gives level 1 with 10 of 100.
		XPManager.Instance.GrantXp(60);
		Play.Do("key Escape");
		Assert.True(Engine.QuitRequested);
		Play.Quit();

		Scene again = Play.Launch(Play.Prefs);
		// The Escape run counted as a play, so TimesPlayed is 2.
		Assert.Equal(2, again.gameManager.TimesPlayed);
		Play.Do("click Play");
		Assert.Contains("\"coins: 30\" [Ninja] [Samurai] [Spartan: Spartan (locked", Panel("CharacterSelect"));
		Play.Do("click Samurai");
		Assert.Contains("\"coins: 30\" \"level: 1\" \"xp: 10/100\"", Panel("InGamePanel"));
		Assert.DoesNotContain("InstructionsOK", Commands.Look());
	}

	[Fact]
	public void RelaunchWithoutASaveKeepsSpentCoinsAndUnlocksButNotThePlayOrTheInstructionsDone()
	{
		Scene scene = Play.Launch();
		scene.gameManager.Coins = 130;
		Play.Do("click Play", "click Samurai", "click Samurai");
		Assert.Contains("InstructionsOK", Commands.Look());

		// Relaunched with no Escape or Quit, while the instructions are still open.
		Scene again = Play.Launch(Play.Prefs);
		// The play count and finished instructions were not kept, but the spent coins and the
		// unlock were.
		Assert.Equal(1, again.gameManager.TimesPlayed);
		Play.Do("click Play");
		Assert.Contains("\"coins: 30\" [Ninja] [Samurai] [Spartan", Panel("CharacterSelect"));
		Play.Do("click Samurai");
		Assert.Contains("InstructionsOK", Commands.Look());
	}
}
