/*
 * Builds the menus under the canvas: a character list from a generated item prefab, an in-game
 * panel and a pause panel, a rate-app dialog with two gift confirmations, and hidden pop-ups from
 * MenuPanel. Buttons and texts are set into their components by field name. One failed-ad pop-up
 * and one GUICoins object are shared between panels.
 */
using UnityEngine;
using UnityEngine.UI;

// The menus part of the scene: fighter choice, in-game panel, pause menu and its pop-ups.
public partial class Scene
{
	void BuildMenus()
	{
		// Made first: the pause panel asks the chest when it wakes.
		Obj("AdTimer", null, typeof(AdTimer));
		Obj("GiftCoins", null, typeof(GiftCoins));

		// Each list item is a button with an image, a SelectableItem and an empty Label text; the
		// CharacterSelect object is its own content parent.
		GameObject item = Engine.Prefab("CharacterItem");
		item.AddComponent<Image>().sprite = Blank("CharacterItem");
		item.AddComponent<Button>();
		item.AddComponent<SelectableItem>();
		MakeText("Label", item.transform, "");
		Transform select = Obj("CharacterSelect", canvas, typeof(CharacterSelect)).transform;
		characterSelect = Set(select.GetComponent<CharacterSelect>(), "itemPrefab", item.GetComponent<SelectableItem>());
		Set(characterSelect, "content", select);
		Set(characterSelect, "info", MakeText("Info", select, ""));

		Transform inGame = Obj("InGamePanel", canvas, typeof(InGamePanel)).transform;
		inGamePanel = inGame.GetComponent<InGamePanel>();
		// Each string serves as the object name, the component's field name and the button's
		// label, so renaming one changes all three.
		foreach (string name in new[] { "Attack", "Skill", "Pause" })
			Set(inGamePanel, name, MakeButton(name, inGame, name));
		foreach (string name in new[] { "Coins", "Level", "Xp", "Streak" })
			Set(inGamePanel, name, MakeText(name, inGame, ""));
		// The failed-ad pop-up is a child of the in-game panel but is also handed to the pause
		// panel below.
		GameObject failedAd = MenuPanel<FailedAd>("FailedAd", inGame, "OkButton", "FailedAdOK", "The ad could not be played.");
		Set(inGamePanel, "failedAd", failedAd);

		Transform pause = Obj("PausePanel", canvas, typeof(PausePanel)).transform;
		pausePanel = pause.GetComponent<PausePanel>();
		foreach (string name in new[] { "Continue", "ChangeCharacter", "ExitGame", "MoreCoins", "Achievements", "Leaderboard", "GoogleSignIn", "GoogleSignOut" })
			Set(pausePanel, name, MakeButton(name, pause, name));
		GameObject guiCoins = Obj("GUICoins", pause);
		Set(pausePanel, "GUICoins", guiCoins);
		Set(pausePanel, "Coins", MakeText("Coins", guiCoins.transform, ""));
		Set(pausePanel, "failedAd", failedAd);
		Set(pausePanel, "GoogleErrorPanel", MenuPanel<GoogleErrorPanel>("GoogleErrorPanel", pause, "OkBtn", "GoogleErrorOK", "Google sign-in failed."));

		GameObject rate = Obj("RateApp", pause, typeof(RateApp));
		MakeText("Text", rate.transform, "Do you like the game? Rate it!");
		RateApp rateApp = Set(rate.GetComponent<RateApp>(), "yesBtn", MakeButton("RateYes", rate.transform, "Yes"));
		Set(rateApp, "noBtn", MakeButton("RateNo", rate.transform, "No"));
		Set(rateApp, "FreeCharGift", MenuPanel<FreeGiftConfirmation>("FreeCharGift", rate.transform, "ok", "CharGiftOK", "Thanks! The Samurai is yours.").GetComponent<FreeGiftConfirmation>());
		Set(rateApp, "FreeCoinGift", MenuPanel<FreeGiftConfirmation>("FreeCoinGift", rate.transform, "ok", "CoinGiftOK", "Thanks! Here are 50 coins.").GetComponent<FreeGiftConfirmation>());
		Set(rateApp, "GUICoins", guiCoins);
		rate.SetActive(false);
		Set(pausePanel, "rateApp", rate);

		// The death panel is an empty object with no component of its own.
		Obj("DeathPanel", canvas);
	}

	// A pop-up with a text and an OK button, hidden until the game shows it.
	static GameObject MenuPanel<T>(string name, Transform parent, string field, string ok, string text) where T : MonoBehaviour
	{
		// field names the member of T that receives the OK button, such as OkButton on FailedAd.
		GameObject panel = Obj(name, parent, typeof(T));
		MakeText("Text", panel.transform, text);
		Set(panel.GetComponent<T>(), field, MakeButton(ok, panel.transform, "OK"));
		panel.SetActive(false);
		return panel;
	}
}
