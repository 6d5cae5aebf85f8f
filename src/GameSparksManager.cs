using UnityEngine;
using UnityEngine.Events;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;

/// <summary>
/// The game's link to the game server: signs the player in, finds matches and keeps the
/// real-time session whose packets the game listens to. Answers arrive in Update, one frame at
/// a time.
/// </summary>
public class GameSparksManager : MonoBehaviour
{
	#region Fields
	public UnityEvent onRTSessionLeave = new UnityEvent();
	public UnityEvent onDisconnect = new UnityEvent();
	public UnityEvent<AuthenticationResponse> onAuthentication = new UnityEvent<AuthenticationResponse>();
	public UnityEvent<RegistrationResponse> onRegistration = new UnityEvent<RegistrationResponse>();
	public UnityEvent<RTPacket> onRTPacket = new UnityEvent<RTPacket>();
	public UnityEvent<MatchmakingResponse> onMatchMake = new UnityEvent<MatchmakingResponse>();
	public UnityEvent<GSData> onMatchMakeError = new UnityEvent<GSData>();

	private static GameSparksManager _instance;
	#endregion

	#region Properties
	/// <summary>
	/// Null when the scene has no manager. Found before its Awake too, as other objects ask for it
	/// when they wake.
	/// </summary>
	public static GameSparksManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameSparksManager>();
			}
			return _instance;
		}
	}

	public RTSession RTSession { get; private set; }
	#endregion

	#region Init
	void Awake()
	{
		_instance = this;
	}

	void Update()
	{
		GS.Update();
	}

	void OnDestroy()
	{
		if (RTSession != null)
		{
			RTSession.Close();
		}
		GS.Disconnect();
	}
	#endregion

	#region Methods
	/// <summary>
	/// The first sign-in of a name registers it; after that the name and password sign in.
	/// </summary>
	public void Login(string userName, string password)
	{
		new RegistrationRequest().SetUserName(userName).SetPassword(password).SetDisplayName(userName).Send(registration =>
		{
			if (!registration.HasErrors)
			{
				onRegistration.Invoke(registration);
				return;
			}
			new AuthenticationRequest().SetUserName(userName).SetPassword(password).Send(authentication =>
			{
				if (authentication.HasErrors)
				{
					Popup.Show("Sign-in failed", authentication.Errors.JSON);
				}
				else
				{
					onAuthentication.Invoke(authentication);
				}
			});
		});
	}

	/// <summary>
	/// The server waits maxQueueTime seconds for a rival. maxResponseTime and durable have no
	/// part in the stand-in server.
	/// </summary>
	public void FindPlayers(string matchShortCode, int skill, int maxResponseTime, int maxQueueTime, bool durable)
	{
		new MatchmakingRequest().SetMatchShortCode(matchShortCode).SetSkill(skill).SetMaxQueueTime(maxQueueTime).Send(response =>
		{
			if (response.HasErrors)
			{
				onMatchMakeError.Invoke(response.Errors);
			}
			else
			{
				onMatchMake.Invoke(response);
			}
		});
	}

	public void StartNewRTSession(MatchFoundMessage message)
	{
		StartNewRTSession(new RTSessionInfo(message));
	}

	public void StartNewRTSession(RTSessionInfo info)
	{
		if (RTSession != null)
		{
			RTSession.Close();
		}
		RTSession = new RTSession(info.HostURL, info.PortID, info.AccessToken, onRTPacket.Invoke, OnPeerLeft);
	}

	void OnPeerLeft(int peerId)
	{
		// A duel has two peers, so the session ends with the rival gone.
		Debug.Log("Peer " + peerId + " left the session");
		RTSession.Close();
		onRTSessionLeave.Invoke();
	}

	public void Disconnect()
	{
		if (RTSession != null)
		{
			RTSession.Close();
		}
		GS.Disconnect();
		onDisconnect.Invoke();
	}
	#endregion
}
