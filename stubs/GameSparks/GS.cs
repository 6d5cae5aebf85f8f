// Stands in for the GameSparks SDK core (GameSparks.Core): the connection to the game server
// (stubs/GameServer), requests and their answers, and GSData. Newline-delimited JSON over TCP to the
// address in GAME_SERVER (default 127.0.0.1:7999). Answers arrive on reader threads and are queued;
// GS.Update, called each frame by the game, hands them on in the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
	public class GSData
	{
		readonly JsonNode node;
		public GSData(JsonNode node) { this.node = node; }
		public string JSON => node?.ToJsonString();
	}

	public class GSTypedResponse
	{
		protected readonly JsonObject data;
		public GSTypedResponse(JsonObject data) { this.data = data; }
		public string JSONString => data.ToJsonString();
		public bool HasErrors => data["error"] != null;
		public GSData Errors => HasErrors ? new GSData(data["error"]) : null;
		protected string Text(string key) => data[key]?.GetValue<string>();
	}

	public static class GS
	{
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static readonly Dictionary<int, Action<JsonObject>> pending = new Dictionary<int, Action<JsonObject>>();
		static Link link;
		static int lastId;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;

		public static string Address => Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:7999";

		internal static void Post(Action a) => inbox.Enqueue(a);

		/// <summary>Called each frame by the game. The engine stand-in runs frames as fast as it can; while
		/// connected, each frame keeps its 1/60 s of wall time, so the game and the wire share one clock.</summary>
		public static void Update()
		{
			double wait = lastFrame + 1.0 / 60 - clock.Elapsed.TotalSeconds;
			if (Link.Open > 0 && wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			lastFrame = clock.Elapsed.TotalSeconds;
			while (inbox.TryDequeue(out Action a)) a();
		}

		internal static void Send(JsonObject request, Action<JsonObject> onAnswer)
		{
			int id = ++lastId;
			request["requestId"] = id;
			pending[id] = onAnswer;
			try
			{
				link ??= new Link(Address, OnMessage, OnClosed);
				link.Send(request);
			}
			catch (Exception e) when (e is SocketException || e is IOException)
			{
				link?.Close();
				link = null;
				Fail(id, e.Message);
			}
		}

		public static void Disconnect()
		{
			link?.Close();
			link = null;
			pending.Clear();
		}

		static void Fail(int id, string why)
		{
			Post(() => Answer(id, new JsonObject { ["error"] = new JsonObject { ["connection"] = why } }));
		}

		static void Answer(int id, JsonObject m)
		{
			if (pending.Remove(id, out Action<JsonObject> a)) a(m);
		}

		static void OnMessage(JsonObject m)
		{
			if (m["requestId"] != null)
				Answer((int)m["requestId"], m);
			else if ((string)m["@class"] == ".MatchFoundMessage")
				MatchFoundMessage.Listener?.Invoke(new MatchFoundMessage(m));
			else if ((string)m["@class"] == ".MatchNotFoundMessage")
				MatchNotFoundMessage.Listener?.Invoke(new MatchNotFoundMessage(m));
		}

		static void OnClosed()
		{
			link = null;
			foreach (int id in new List<int>(pending.Keys)) Fail(id, "connection lost");
		}
	}

	// One TCP connection: lines out, lines in (posted to the main thread), closed once.
	class Link
	{
		readonly TcpClient client;
		readonly StreamWriter writer;
		int shut;
		bool closed => shut != 0;
		public static int Open;

		public Link(string address, Action<JsonObject> onMessage, Action onClosed)
		{
			int colon = address.LastIndexOf(':');
			client = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			NetworkStream stream = client.GetStream();
			writer = new StreamWriter(stream) { AutoFlush = true };
			var reader = new StreamReader(stream);
			Interlocked.Increment(ref Open);
			new Thread(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						var m = JsonNode.Parse(line).AsObject();
						GS.Post(() => { if (!closed) onMessage(m); });
					}
				}
				catch (IOException) { }
				catch (ObjectDisposedException) { }
				GS.Post(() => { if (Shut()) { client.Close(); onClosed(); } });
			}) { IsBackground = true }.Start();
		}

		public void Send(JsonObject m)
		{
			if (!closed) writer.WriteLine(m.ToJsonString());
		}

		bool Shut()
		{
			if (Interlocked.Exchange(ref shut, 1) != 0) return false;
			Interlocked.Decrement(ref Open);
			return true;
		}

		public void Close()
		{
			Shut();
			client.Close();
		}
	}
}
