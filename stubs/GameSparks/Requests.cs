// Stands in for the GameSparks SDK requests (GameSparks.Api.Requests): sign-in, registration and
// matchmaking requests sent to the game-server stand-in through GS; the answer comes back in a frame.
using System;
using System.Text.Json.Nodes;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public abstract class GSRequest<TSelf, TResponse> where TSelf : GSRequest<TSelf, TResponse>
	{
		protected readonly JsonObject data = new JsonObject();
		readonly Func<JsonObject, TResponse> answer;

		protected GSRequest(string type, Func<JsonObject, TResponse> answer)
		{
			data["@class"] = type;
			this.answer = answer;
		}

		protected TSelf Set(string key, JsonNode value)
		{
			data[key] = value;
			return (TSelf)this;
		}

		public void Send(Action<TResponse> callback)
		{
			// Unlike the GameSparks SDK, which sends the request to the GameSparks service, this
			// stub hands the JSON body to GS.Send and builds the response from what GS returns.
			GS.Send(data, m => callback?.Invoke(answer(m)));
		}
	}

	public class RegistrationRequest : GSRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base(".RegistrationRequest", m => new RegistrationResponse(m)) { }
		public RegistrationRequest SetUserName(string v) => Set("userName", v);
		public RegistrationRequest SetPassword(string v) => Set("password", v);
		public RegistrationRequest SetDisplayName(string v) => Set("displayName", v);
	}

	public class AuthenticationRequest : GSRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base(".AuthenticationRequest", m => new AuthenticationResponse(m)) { }
		public AuthenticationRequest SetUserName(string v) => Set("userName", v);
		public AuthenticationRequest SetPassword(string v) => Set("password", v);
	}

	public class MatchmakingRequest : GSRequest<MatchmakingRequest, MatchmakingResponse>
	{
		public MatchmakingRequest() : base(".MatchmakingRequest", m => new MatchmakingResponse(m)) { }
		public MatchmakingRequest SetMatchShortCode(string v) => Set("matchShortCode", v);
		public MatchmakingRequest SetSkill(int v) => Set("skill", v);
		// Seconds the server keeps the player waiting before a MatchNotFoundMessage.
		public MatchmakingRequest SetMaxQueueTime(int v) => Set("maxQueueTime", v);
	}
}
