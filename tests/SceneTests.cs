/*
 * Checks, from a launch, what is built around the camera and the UI screens: tiles and stages that
 * follow the camera, sky and haze sized to the view, GiftCoins times on quit, and screens and
 * popups driven by clicks. Waits run frames so that following and fades finish before a look.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Screens, scenery and GiftCoins, played from the start.</summary>
public class SceneTests
{
	/// <summary>
	/// Gives the x positions of sprites whose names start with the prefix, sorted so object order
	/// doesn't matter.
	/// </summary>
	static float[] Shown(string name)
	{
		return Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name.StartsWith(name))
			.Select(s => s.transform.position.x).OrderBy(x => x).ToArray();
	}

	[Fact]
	public void TilesAndStagesFollowTheCameraAndAReturnShowsTheSameTilesAgain()
	{
		Scene scene = Play.Launch();
		Assert.Equal(new[] { -10f, 0f, 10f }, Shown("BackgroundTile"));
		for (int x = 0; x <= 60; x += 5)
		{
			// Steps of 5 with a short wait each let the tiles move along as the camera passes.
			scene.camera.transform.position = new Vector3(x, 0, -10);
			Play.Do("wait 0.1");
		}
		// At x 60 the tiles are 50, 60 and 70, one on each side, and the Backyard and Temple
		// stages stand at 40 and 60.
		Assert.Equal(new[] { 50f, 60f, 70f }, Shown("BackgroundTile"));
		Assert.Equal(new[] { 40f, 60f }, Shown("Backyard").Concat(Shown("Temple")).OrderBy(x => x));
		for (int x = 60; x >= 0; x -= 5)
		{
			scene.camera.transform.position = new Vector3(x, 0, -10);
			Play.Do("wait 0.1");
		}
		Assert.Equal(new[] { -10f, 0f, 10f }, Shown("BackgroundTile"));
	}

	[Fact]
	public void SkyFillsTheViewAndHazeSitsBeforeTheCamera()
	{
		Scene scene = Play.Launch();
		Transform sky = scene.camera.transform.Find("Sky");
		// The sky is 10 high and 10 × 1920 / 1080, about 17.78, wide.
		Assert.Equal(new Vector3(10f * 1920 / 1080, 10f, 1f), sky.localScale);
		Transform haze = Object.FindObjectOfType<PlaneFillCamera>().transform;
		float dist = scene.camera.nearClipPlane + 0.01f;
		Assert.Equal(scene.camera.transform.position.z + dist, haze.position.z, 3);
		// This is the view height at the haze's distance, 2 × d × tan(fov / 2); a Unity plane is
		// 10 units across, hence the factor 10.
		float height = 2 * dist * Mathf.Tan(scene.camera.fieldOfView * Mathf.Deg2Rad / 2);
		Assert.Equal(height * 1920 / 1080, haze.localScale.x * 10, 4);
		Assert.Equal(height, haze.localScale.z * 10, 4);
	}

	[Fact]
	public void GiftCoinsKeepsTheStartAndTheCurrentTimeLoggedOnQuit()
	{
		Play.Launch();
		Play.Do("wait 0.5");
		Play.Quit();
		Assert.Contains("current date:" + GiftCoins.CurrentDate, Engine.Log);
		// Now holds ToBinary text that is not earlier than the start date.
		Assert.True(System.DateTime.FromBinary(long.Parse(GiftCoins.Now)) >= GiftCoins.CurrentDate);
	}

	[Fact]
	public void ScreensShowOverThePanelAPopupOpensOnClickAndEachClosesWithItsFade()
	{
		Play.Launch();
		Play.Do("click Online");
		Assert.Contains("screen Screen [SignIn]: \"Sign in to play online\"", Play.Do("look"));
		Play.Do("click Help");
		string look = Play.Do("look");
		Assert.Contains("panel WelcomePanel", look);
		Assert.Contains("screen Screen [SignIn]", look);
		Assert.Contains("screen Screen [Popup]: \"Online duel\" \"Sign in, find a rival, choose your fighter.\" [PopupOK: OK]\n", look);
		Play.Do("click PopupOK", "wait 0.4");
		look = Play.Do("look");
		Assert.DoesNotContain("[Popup]", look);
		Assert.Contains("[SignIn]", look);
		Play.Do("click Close", "wait 0.4");
		Assert.DoesNotContain("screen", Play.Do("look"));
		Play.Do("click Online");
		Assert.Contains("[SignIn]", Play.Do("look"));
		// A hide still fading when SignIn is shown again must not take the new screen down when it
		// ends.
		UIScreen.current.Hide(0.2f);
		UIScreen.Show("SignIn");
		Play.Do("wait 0.6");
		Assert.Contains("[SignIn]", Play.Do("look"));
	}

	[Fact]
	public void ConfirmationAnswersByItsButtonsAndAMismatchedPasswordAsksToRetry()
	{
		Play.Launch();
		string answer = null;
		Popup.ShowConfirmation("Leave the match?", () => answer = "ok", () => answer = "cancel");
		Play.Do("click PopupCancel", "wait 0.4");
		Assert.Equal("cancel", answer);
		Assert.DoesNotContain("[Popup]", Play.Do("look"));
		// With false, the OK leads to the retry popup, and its OK shows the password popup again.
		Popup.ShowPasswordConfirmation("Password", false, () => answer = "match");
		Assert.Contains("screen Screen [Popup]: \"Password\" [PopupOK: OK] [PopupCancel: Cancel]\n", Play.Do("look"));
		Play.Do("click PopupOK", "wait 0.4");
		Assert.Contains("screen Screen [Popup]: \"\" \"Password doesn't match. / Try again?\" [PopupOK: OK] [PopupCancel: Cancel]", Play.Do("look"));
		Play.Do("click PopupOK", "wait 0.4");
		Assert.Contains("screen Screen [Popup]: \"Password\" [PopupOK", Play.Do("look"));
		// The match callback never ran, so answer keeps the earlier cancel.
		Assert.Equal("cancel", answer);
	}
}
