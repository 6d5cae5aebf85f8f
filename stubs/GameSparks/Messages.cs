// Stands in for the GameSparks SDK messages (GameSparks.Api.Messages): what the game server sends
// unasked after a matchmaking request, handed to the static Listener in a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class MatchFoundMessage : GSTypedResponse
	{
		public static Action<MatchFoundMessage> Listener;

		public MatchFoundMessage(JsonObject data) : base(data) { }
		public string Host => Text("host");
		public int? Port => (int?)data["port"];
		public string MatchId => Text("matchId");
		public string AccessToken => Text("accessToken");
		public IEnumerable<_Participant> Participants =>
			data["participants"].AsArray().Select(p => new _Participant(p.AsObject())).ToList();

		public class _Participant : GSTypedResponse
		{
			public _Participant(JsonObject data) : base(data) { }
			public int? PeerId => (int?)data["peerId"];
			public string DisplayName => Text("displayName");
		}
	}

	public class MatchNotFoundMessage : GSTypedResponse
	{
		public static Action<MatchNotFoundMessage> Listener;

		public MatchNotFoundMessage(JsonObject data) : base(data) { }
	}
}
