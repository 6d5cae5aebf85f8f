/*
 * Drives the matchmaking screen. FindMatch hides both buttons and asks GameSparksManager to queue
 * the player with the configured short code, skill and timing settings. The outcome comes back
 * through the static message listeners and manager events hooked up in Start. On a found match the
 * screen stores the session info and lists the participants. It then either starts the real-time
 * session at once (autoJoin) or shows the start button so StartMatch can do it, and moves on to
 * character selection. Not-found and error results bring back the find button.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Core;
using System.Linq;
using System.Text;

public class Matchmaker : MonoBehaviour 
{
    public Text statusText;
	public Button startButton;
    public Button findButton;
    public Button logoutButton;
    public string matchShortCode = "TANK_BATTLE";
    public int skillLevel;
    public int maxResponseTime = 30;
    public int maxQueueTime = 30;
    public bool setDurable = true;
    public bool autoJoin = true;

    /// <summary>
    /// Set in OnMatchFound and read by StartMatch, whose button is only shown after a match is
    /// found with autoJoin off.
    /// </summary>
    private RTSessionInfo tempRTSessionInfo;

    void Start()
    {
        // startButton is optional, so each use of it is guarded by this check.
        if (startButton)
        {
            startButton.gameObject.SetActive(false);
        }
        findButton.gameObject.SetActive(true);

        findButton.onClick.AddListener(FindMatch);
        logoutButton.onClick.AddListener(GameSparksManager.Instance.Disconnect);

        if (startButton)
        {
            startButton.onClick.AddListener(StartMatch);
        }
        GameSparksManager.Instance.onMatchMake.AddListener(OnMatchMake);
        GameSparksManager.Instance.onMatchMakeError.AddListener(OnMatchError);
        GameSparksManager.Instance.onRTSessionLeave.AddListener(OnRTSessionLeave);
        // These are static events, so they keep referencing this instance until OnDestroy removes
        // them.
        MatchNotFoundMessage.Listener += OnMatchNotFound;
        MatchFoundMessage.Listener += OnMatchFound;
    }

    void OnDestroy()
    {
        MatchNotFoundMessage.Listener -= OnMatchNotFound;
        MatchFoundMessage.Listener -= OnMatchFound;
        // The manager outlives this screen, so its answers must not reach a destroyed one; the
        // session-leave listener stays, as a match's leave comes after this screen is gone.
        if (GameSparksManager.Instance)
        {
            GameSparksManager.Instance.onMatchMake.RemoveListener(OnMatchMake);
            GameSparksManager.Instance.onMatchMakeError.RemoveListener(OnMatchError);
        }
    }
    void OnRTSessionLeave() {
        GameManager.Instance.isMultiplayer = false;
    }
    void OnMatchNotFound(MatchNotFoundMessage m)
    {
        Popup.Show("Match not found");
        statusText.text = "Match not found.";
        if (startButton)
        {
            startButton.gameObject.SetActive(false);
        }
        findButton.gameObject.SetActive(true);
    }

    void OnMatchFound(MatchFoundMessage _message)
    {
        Debug.Log("Match Found!... " + _message.JSONString);
        Popup.Hide();

        GameManager.Instance.isMultiplayer = true;

        if (startButton)
        {
            // With autoJoin on, the session is started further down, so the button stays hidden.
            startButton.gameObject.SetActive(!autoJoin);
        }
        findButton.gameObject.SetActive(false);
        // Kept so StartMatch can open the same session later when autoJoin is off.
        tempRTSessionInfo = new RTSessionInfo(_message);
        StringBuilder matchInfo = new StringBuilder();
        matchInfo.AppendLine("Match Found...");
        matchInfo.AppendLine("Host URL:" + _message.Host);
        matchInfo.AppendLine("Port:" + _message.Port);
        matchInfo.AppendLine("MatchId:" + _message.MatchId);
        matchInfo.AppendLine("Opponents:" + _message.Participants.Count());
        matchInfo.AppendLine("_________________");
        matchInfo.AppendLine();
        foreach (MatchFoundMessage._Participant player in _message.Participants)
        {
            matchInfo.AppendLine("Player:" + player.PeerId + " User Name:" + player.DisplayName);
        }
        Debug.Log(matchInfo.ToString());
        statusText.text = matchInfo.ToString();
        if (autoJoin)
        {
            GameSparksManager.Instance.StartNewRTSession(_message);
        }

		// Runs in both join modes, so character select appears even before a manual start.
		UIScreen.Hide ("Matchmaker");
		CanvasManager.Instance.SwitchToPanel ((int)CanvasManager.Panels.CharacterSelect);
    }

	void OnMatchError(GSData error)
    {
        Popup.Show("Matchmaking Error\n" + error.JSON);
        if (startButton)
        {
            startButton.gameObject.SetActive(false);
        }
        findButton.gameObject.SetActive(true);
    }

    void OnMatchMake(MatchmakingResponse response)
    {
        Debug.Log("MatchResponse " + response.JSONString);
    }

    public void StartMatch()
    {
        GameSparksManager.Instance.StartNewRTSession(tempRTSessionInfo);
    }

    public void FindMatch()
    {
        statusText.text = "Looking for players...";
        if (startButton)
        {
            startButton.gameObject.SetActive(false);
        }
        findButton.gameObject.SetActive(false);
        // Both buttons stay hidden until OnMatchFound, OnMatchNotFound or OnMatchError restores
        // one.
        GameSparksManager.Instance.FindPlayers(matchShortCode, skillLevel, maxResponseTime, maxQueueTime, setDurable);
    }
}
