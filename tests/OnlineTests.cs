using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The online duel against the game-server stand-in: this process plays one side
/// through the start's scene, a second start (a child process fed typed commands) the other.</summary>
public class OnlineTests : IDisposable
{
	static readonly string Root = FindRoot();
	static readonly string Build = Path.GetRelativePath(Path.Combine(Root, "tests"), AppContext.BaseDirectory);
	Process server, rival;
	readonly StringBuilder rivalOut = new StringBuilder();

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs", "GameServer"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	static Process Run(string project, string dll, Action<string> output, params (string, string)[] env)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(Root, project, Build, dll))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		foreach (var (k, v) in env) info.Environment[k] = v;
		Process p = Process.Start(info);
		p.OutputDataReceived += (s, e) => { if (e.Data != null) output(e.Data); };
		p.BeginOutputReadLine();
		return p;
	}

	/// <summary>Starts the server on a free port and points this process at it.</summary>
	public OnlineTests()
	{
		string address = null;
		var ready = new ManualResetEventSlim();
		server = Run("stubs/GameServer", "GameServer.dll", l => { if (address == null && l.Contains(" on ")) { address = l.Split(' ').Last(); ready.Set(); } },
			("GAME_SERVER", "127.0.0.1:0"));
		Assert.True(ready.Wait(20000), "the game server did not start");
		Environment.SetEnvironmentVariable("GAME_SERVER", address);
	}

	public void Dispose()
	{
		Engine.Reset();
		foreach (Process p in new[] { rival, server })
			if (p != null && !p.HasExited) p.Kill();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Environment.SetEnvironmentVariable("PLAYER_NAME", null);
	}

	static Scene Launch(string name)
	{
		Environment.SetEnvironmentVariable("PLAYER_NAME", name);
		return Play.Launch();
	}

	/// <summary>Steps this side's frames (a 60th of a second each while online) until look shows what is asked.</summary>
	static string Until(string shown, float seconds = 10f)
	{
		string look = "";
		for (int i = 0; i < seconds * 60 && !(look = Commands.Look()).Contains(shown); i++) Engine.Step();
		Assert.True(look.Contains(shown), "not shown: " + shown + "\n" + look);
		Engine.Step();
		return look;
	}

	void Rival(params string[] lines)
	{
		foreach (string line in lines) rival.StandardInput.WriteLine(line);
	}

	/// <summary>Feeds the rival looks until one shows what is asked (its frames run meanwhile).</summary>
	void RivalUntil(string shown, float seconds = 20f)
	{
		var clock = Stopwatch.StartNew();
		while (!RivalSaid(shown) && clock.Elapsed.TotalSeconds < seconds) { Rival("wait 0.1", "look"); Thread.Sleep(100); }
		Assert.True(RivalSaid(shown), "the rival never showed " + shown + ":\n" + RivalOutput());
	}

	bool RivalSaid(string text) { lock (rivalOut) return rivalOut.ToString().Contains(text); }
	string RivalOutput() { lock (rivalOut) return rivalOut.ToString(); }

	[Fact]
	public void TwoPlayersSignInMatchFightOneRoundAlikeThenTheLeaverTakesTheOtherToTheLeaveScreen()
	{
		string ann = "ann" + Guid.NewGuid().ToString("N").Substring(0, 6), bob = "bob" + ann.Substring(3);
		Launch(ann);
		Play.Do("click Online");
		Assert.Contains("[Login: Sign in]", Until("screen Screen [SignIn]: \"Sign in to play online\" \"Player: " + ann + "\""));
		Play.Do("click Login");
		Until("screen Screen [Matchmaker]: \"\" [Find: Find a rival] [Logout: Sign out]");
		// Back goes to the screen before in the history, and signing in comes here again.
		Play.Do("click Back", "wait 0.4");
		Until("screen Screen [SignIn]");
		Play.Do("click Login");
		Until("screen Screen [Matchmaker]: \"\" [Find: Find a rival] [Logout: Sign out]");
		Play.Do("click Find");
		Until("\"Looking for players...\" [Logout: Sign out]");

		rival = Run("start", "Start.dll", l => { lock (rivalOut) rivalOut.AppendLine(l); },
			("PLAYER_NAME", bob), ("GAME_PREFS", Play.Prefs + ".rival"));
		Rival("click Online", "click Login");
		RivalUntil("[Find: Find a rival]");
		Rival("click Find");
		Until("panel CharacterSelect");
		RivalUntil("panel CharacterSelect");
		foreach (string log in new[] { "Player:1 User Name:" + ann, "Player:2 User Name:" + bob, "MatchId:match-" })
		{
			Assert.Contains(Engine.Log, l => l.Contains(log));
			Assert.True(RivalSaid(log), log);
		}
		Assert.True(GameManager.Instance.isMultiplayer);

		// The rival chooses first: this side waits for its choice's echo, then both fighters stand.
		Rival("click Ninja");
		RivalUntil("[InstructionsOK");
		Rival("click InstructionsOK");
		Play.Do("click Ninja");
		Until("[InstructionsOK");
		Play.Do("click InstructionsOK");
		Until("fighter Ninja Enemy x=3.00");
		Assert.Contains("fighter Ninja Player x=-3.00", Commands.Look());
		// The rival only looks on while this side strikes when the fighters close in.
		Rival(Enumerable.Repeat("wait 0.1\nlook", 50).ToArray());
		Until(" running\n", 8f);
		for (int i = 0; i < 600 && GameManager.Instance.OpponentInstance.UnitClass.transform.position.x - GameManager.Instance.PlayerInstance.UnitClass.transform.position.x > 0.8f; i++)
			Engine.Step();
		Play.Do("click Attack");
		Assert.Contains("\"coins: 5\" \"level: 0\" \"xp: 30/50\" \"streak: 1\"", Until("panel Message: {Victory}"));
		RivalUntil("panel Message: {Defeat}");
		Assert.False(RivalSaid("{Victory}") || RivalSaid("{Draw}"), RivalOutput());
		Assert.Contains("panel InGamePanel: [Attack] [Skill] [Pause] \"coins: 0\" \"level: 0\" \"xp: 0/50\" \"streak: 0\"", RivalOutput());

		// The rival quits before the next round: this side is told and shows the leave-session screen,
		// and no round begins; from there back to
		// the matchmaker, whose sign-out shows the signed-out screen with its sign-in button.
		rival.Kill();
		Until("screen Screen [LeaveSession]: \"Your rival left the match.\" [FindAnother: Find another rival]", 20f);
		Assert.False(GameManager.Instance.isMultiplayer);
		Play.Do("wait 2");
		Assert.Empty(Engine.Errors);
		Assert.DoesNotContain("fighter", Commands.Look());
		Play.Do("click FindAnother");
		Until("screen Screen [Matchmaker]");
		Play.Do("click Logout");
		Until("screen Screen [Disconnected]: \"Signed out.\" \"Player: " + ann + "\" [Login: Sign in]");
		// Signing in again with the same name is an authentication, not a new registration.
		Play.Do("click Login");
		Until("screen Screen [Matchmaker]");
	}

	[Fact]
	public void ALonePlayerGetsMatchNotFoundAndARequestToAGoneServerShowsTheErrorPopup()
	{
		Scene scene = Launch("cid" + Guid.NewGuid().ToString("N").Substring(0, 6));
		ScreenManager.Get("Matchmaker").Object.GetComponent<Matchmaker>().maxQueueTime = 1;
		Play.Do("click Online", "click Login");
		Until("[Find: Find a rival]");
		Play.Do("click Find");
		Until("\"Looking for players...\" [Logout: Sign out]");
		Assert.Contains("screen Screen [Popup]: \"\" \"Match not found\" [PopupOK: OK]", Until("\"Match not found.\" [Find: Find a rival]", 3f));
		Assert.False(GameManager.Instance.isMultiplayer);

		server.Kill();
		server.WaitForExit();
		Play.Do("click PopupOK", "click Find");
		Until("screen Screen [Popup]: \"\" \"Matchmaking Error / {\"connection\":");
		Assert.Contains("[Find: Find a rival]", Commands.Look());
	}
}
