// Stands in for the GameSparks SDK responses (GameSparks.Api.Responses): the game server's answers
// to sign-in, registration and matchmaking requests.
using System.Text.Json.Nodes;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(JsonObject data) : base(data) { }
	}

	public class RegistrationResponse : GSTypedResponse
	{
		public RegistrationResponse(JsonObject data) : base(data) { }
	}

	public class MatchmakingResponse : GSTypedResponse
	{
		public MatchmakingResponse(JsonObject data) : base(data) { }
	}
}
