// Stands in for the online game server (GameSparks' back end): signs players in (the first sign-in of a
// name registers it), pairs two players waiting on one match code, answers MatchNotFound when nobody
// comes within the wait the request gives, relays every packet of a real-time session to all its peers,
// the sender included, and tells the others when a peer leaves. Newline-delimited JSON over TCP,
// listening on GAME_SERVER (default 127.0.0.1:7999; port 0 picks a free one, printed at start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

string address = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:7999";
int colon = address.LastIndexOf(':');
var listener = new TcpListener(IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1)));
listener.Start();
var local = (IPEndPoint)listener.LocalEndpoint;
var server = new Server(local.Address.ToString(), local.Port);
Console.WriteLine("Game server listening on " + local);
while (true)
{
	TcpClient c = listener.AcceptTcpClient();
	new Thread(() => server.Serve(c)) { IsBackground = true }.Start();
}

class Client
{
	public StreamWriter Out;
	public string User;
	public Session Session;
	public int Peer;

	public void Send(JsonObject m)
	{
		try { Out.WriteLine(m.ToJsonString()); } catch (IOException) { } catch (ObjectDisposedException) { }
	}
}

class Session
{
	public readonly Dictionary<string, int> Tokens = new Dictionary<string, int>();
	public readonly Dictionary<int, Client> Peers = new Dictionary<int, Client>();
	// Packets for a peer that has not joined yet, handed over when it joins.
	public readonly Dictionary<int, List<JsonObject>> Waiting = new Dictionary<int, List<JsonObject>>();
}

class Server
{
	readonly string host;
	readonly int port;
	readonly object gate = new object();
	/// <summary>
	/// Accounts exist only in this process's memory, so a restart forgets every name and password,
	/// unlike the GameSparks back end, which kept players between sessions.
	/// </summary>
	readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
	readonly Dictionary<string, Session> byToken = new Dictionary<string, Session>();
	readonly List<(Client client, string code)> queue = new List<(Client, string)>();
	int matches;

	public Server(string host, int port) { this.host = host; this.port = port; }

	public void Serve(TcpClient tcp)
	{
		var stream = tcp.GetStream();
		var me = new Client { Out = new StreamWriter(stream) { AutoFlush = true } };
		var reader = new StreamReader(stream);
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				lock (gate) Handle(me, JsonNode.Parse(line).AsObject());
		}
		catch (IOException) { }
		lock (gate) Leave(me);
		tcp.Close();
	}

	void Handle(Client me, JsonObject m)
	{
		string type = (string)m["@class"];
		var answer = new JsonObject { ["@class"] = type.Replace("Request", "Response"), ["requestId"] = m["requestId"]?.DeepClone() };
		string user = (string)m["userName"];
		switch (type)
		{
			case ".RegistrationRequest":
				if (string.IsNullOrEmpty(user) || passwords.ContainsKey(user))
				{
					answer["error"] = new JsonObject { ["USERNAME"] = string.IsNullOrEmpty(user) ? "REQUIRED" : "TAKEN" };
					break;
				}
				passwords[user] = (string)m["password"];
				SignIn(me, user, answer, true);
				break;
			case ".AuthenticationRequest":
				if (user != null && passwords.TryGetValue(user, out string password) && password == (string)m["password"])
					SignIn(me, user, answer, false);
				else
					answer["error"] = new JsonObject { ["DETAILS"] = "UNRECOGNISED" };
				break;
			case ".MatchmakingRequest":
				if (me.User == null)
				{
					answer["error"] = new JsonObject { ["authentication"] = "NOTAUTHORIZED" };
					break;
				}
				me.Send(answer);
				FindMatch(me, (string)m["matchShortCode"], (int?)m["maxQueueTime"] ?? 30);
				return;
			case ".RTJoin":
				Join(me, (string)m["accessToken"]);
				return;
			case ".RTPacket":
				Relay(me, m);
				return;
			default:
				answer["error"] = new JsonObject { ["@class"] = "UNKNOWN" };
				break;
		}
		me.Send(answer);
	}

	void SignIn(Client me, string user, JsonObject answer, bool newPlayer)
	{
		me.User = user;
		answer["userId"] = user;
		answer["displayName"] = user;
		answer["newPlayer"] = newPlayer;
		Console.WriteLine((newPlayer ? "registered " : "signed in ") + user);
	}

	void FindMatch(Client me, string code, int wait)
	{
		int i = queue.FindIndex(q => q.code == code && q.client != me);
		if (i < 0)
		{
			var entry = (me, code);
			queue.Add(entry);
			Task.Delay(TimeSpan.FromSeconds(wait)).ContinueWith(_ =>
			{
				lock (gate)
					if (queue.Remove(entry))
						me.Send(new JsonObject { ["@class"] = ".MatchNotFoundMessage", ["matchShortCode"] = code });
			});
			return;
		}
		Client first = queue[i].client;
		queue.RemoveAt(i);
		var session = new Session();
		string matchId = "match-" + ++matches;
		var players = new[] { first, me };
		var participants = new JsonArray(players.Select((p, n) => (JsonNode)new JsonObject { ["id"] = p.User, ["displayName"] = p.User, ["peerId"] = n + 1 }).ToArray());
		for (int n = 0; n < 2; n++)
		{
			string token = Guid.NewGuid().ToString("N");
			session.Tokens[token] = n + 1;
			session.Waiting[n + 1] = new List<JsonObject>();
			byToken[token] = session;
			players[n].Send(new JsonObject
			{
				["@class"] = ".MatchFoundMessage", ["matchShortCode"] = code, ["matchId"] = matchId, ["host"] = host, ["port"] = port,
				["accessToken"] = token, ["participants"] = participants.DeepClone()
			});
		}
		Console.WriteLine(matchId + ": " + first.User + " vs " + me.User);
	}

	void Join(Client me, string token)
	{
		if (token == null || !byToken.Remove(token, out Session session))
		{
			me.Send(new JsonObject { ["@class"] = ".RTJoined", ["error"] = "UNKNOWN_TOKEN" });
			return;
		}
		me.Session = session;
		me.Peer = session.Tokens[token];
		session.Peers[me.Peer] = me;
		me.Send(new JsonObject { ["@class"] = ".RTJoined", ["peerId"] = me.Peer });
		foreach (JsonObject p in session.Waiting[me.Peer]) me.Send(p);
		session.Waiting.Remove(me.Peer);
	}

	void Relay(Client me, JsonObject m)
	{
		if (me.Session == null) return;
		m["sender"] = me.Peer;
		foreach (Client peer in me.Session.Peers.Values) peer.Send(m);
		foreach (List<JsonObject> later in me.Session.Waiting.Values) later.Add(m);
	}

	void Leave(Client me)
	{
		queue.RemoveAll(q => q.client == me);
		if (me.Session == null) return;
		me.Session.Peers.Remove(me.Peer);
		foreach (Client peer in me.Session.Peers.Values)
			peer.Send(new JsonObject { ["@class"] = ".RTPeerLeft", ["peerId"] = me.Peer });
		Console.WriteLine("peer " + me.Peer + " left a session");
	}
}
