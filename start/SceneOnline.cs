using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The online part of the scene: the GameSparksManager's settings, the screens in the ScreenManager asset
// (popup, sign-in, matchmaker, session left, signed out), the welcome panel's way in and the
// waiting-for-the-rival popup. The player's name comes from PLAYER_NAME (default one per start),
// the password from PLAYER_PASSWORD.
public partial class Scene
{
	void BuildOnline()
	{
		// The asset outlives a scene, as in Unity: a scene built again in the same process refills it.
		ScreenManager screens = ScreenManager.instance ?? ScriptableObject.CreateInstance<ScreenManager>();
		screens.list.Clear();
		screens.screens = null;
		Resources.Register("ScreenManager", screens);

		Popup popup = Screen<Popup>(screens, "Popup");
		popup.titleText = MakeText("Title", popup.transform, "");
		popup.contentText = MakeText("Content", popup.transform, "");
		popup.okButtton = MakeButton("PopupOK", popup.transform, "OK");
		popup.cancelButtton = MakeButton("PopupCancel", popup.transform, "Cancel");

		string user = Environment.GetEnvironmentVariable("PLAYER_NAME") ?? "Player" + Environment.ProcessId;
		string password = Environment.GetEnvironmentVariable("PLAYER_PASSWORD") ?? "duel";
		foreach (string id in new[] { "SignIn", "Disconnected" })
		{
			UIScreen signIn = Screen<UIScreen>(screens, id);
			MakeText("Title", signIn.transform, id == "SignIn" ? "Sign in to play online" : "Signed out.");
			MakeText("UserName", signIn.transform, "Player: " + user);
			MakeButton("Login", signIn.transform, "Sign in").onClick.AddListener(() => GameSparksManager.Instance.Login(user, password));
			MakeButton("Close", signIn.transform, "Close").gameObject.AddComponent<HideScreen>().screenID = id;
			ShowPopup help = MakeButton("Help", signIn.transform, "?").gameObject.AddComponent<ShowPopup>();
			help.showType = ShowPopup.ShowType.OnClick;
			help.title = "Online duel";
			help.content = "Sign in, find a rival, choose your fighter.";
			help.showCancelButton = false;
		}

		Matchmaker matchmaker = Screen<Matchmaker>(screens, "Matchmaker");
		matchmaker.statusText = MakeText("Status", matchmaker.transform, "");
		matchmaker.findButton = MakeButton("Find", matchmaker.transform, "Find a rival");
		matchmaker.startButton = MakeButton("StartMatch", matchmaker.transform, "Start");
		matchmaker.logoutButton = MakeButton("Logout", matchmaker.transform, "Sign out");
		GoBackScreen back = MakeButton("Back", matchmaker.transform, "Back").gameObject.AddComponent<GoBackScreen>();
		back.showType = GoBackScreen.ShowType.OnClick;
		back.fallBackID = "SignIn";

		UIScreen left = Screen<UIScreen>(screens, "LeaveSession");
		MakeText("Text", left.transform, "Your rival left the match.");
		MakeButton("FindAnother", left.transform, "Find another rival").gameObject.AddComponent<ShowScreen>().screenID = "Matchmaker";

		CanvasManager canvasManager = canvas.GetComponent<CanvasManager>();
		canvasManager.screenOnLogin = "Matchmaker";
		canvasManager.screenOnDisconnect = "Disconnected";
		canvasManager.screenOnLeaveSession = "LeaveSession";

		Button online = MakeButton("Online", canvas.FindChild("WelcomePanel"), "Play online");
		online.gameObject.AddComponent<ShowScreen>().screenID = "SignIn";

		gameManager.onOpponentWait = new UnityEvent();
		gameManager.onOpponentWait.AddListener(() => Popup.Show("Waiting for your rival...", false));
		gameManager.onOpponentReady = new UnityEvent();
		gameManager.onOpponentReady.AddListener(Popup.Hide);
	}

	// A screen prefab (CanvasGroup, a UIScreen, the given component) listed in the ScreenManager asset under id.
	static T Screen<T>(ScreenManager screens, string id) where T : MonoBehaviour
	{
		GameObject prefab = Engine.Prefab(id);
		prefab.AddComponent<CanvasGroup>();
		T screen = prefab.AddComponent<T>();
		UIScreen ui = screen as UIScreen ?? prefab.AddComponent<UIScreen>();
		screens.list.Add(new ScreenManager.Screen { Id = id, Object = ui });
		return screen;
	}
}
