using GameSparks.Api.Messages;

/// <summary>
/// Where and how to join the real-time session of a found match, kept so the session can be
/// started later (Matchmaker's start button).
/// </summary>
public class RTSessionInfo
{
	public string HostURL { get; private set; }
	public int PortID { get; private set; }
	public string AccessToken { get; private set; }
	public string MatchID { get; private set; }

	public RTSessionInfo(MatchFoundMessage message)
	{
		HostURL = message.Host;
		PortID = message.Port.Value;
		AccessToken = message.AccessToken;
		MatchID = message.MatchId;
	}
}
