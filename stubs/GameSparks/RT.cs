// Stands in for the GameSparks real-time SDK (GameSparks.RT): a session joined with the access token
// of a found match, RTData/RTPacket, and SendData; the game server relays each packet to every peer
// of the session, the sender included, and tells the others when a peer leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using GameSparks.Core;

namespace GameSparks.RT
{
	public static class GameSparksRT
	{
		// Every packet goes over TCP, so every intent is delivered reliably.
		public enum DeliveryIntent { RELIABLE }
	}

	public class RTData
	{
		readonly Dictionary<uint, int> ints = new Dictionary<uint, int>();

		public RTData SetInt(uint index, int value)
		{
			ints[index] = value;
			return this;
		}

		public int? GetInt(uint index) => ints.TryGetValue(index, out int v) ? v : (int?)null;

		internal JsonObject ToJson()
		{
			var o = new JsonObject();
			foreach (var kv in ints) o[kv.Key.ToString()] = kv.Value;
			return o;
		}

		internal static RTData FromJson(JsonObject o)
		{
			var d = new RTData();
			foreach (var kv in o) d.SetInt(uint.Parse(kv.Key), (int)kv.Value);
			return d;
		}
	}

	public class RTPacket
	{
		public int OpCode { get; internal set; }
		public int Sender { get; internal set; }
		public RTData Data { get; internal set; }
		public override string ToString() => "RTPacket " + OpCode + " from " + Sender;
	}

	public class RTSession
	{
		Link link;
		readonly Action<RTPacket> onPacket;
		readonly Action<int> onPeerLeft;

		public int? PeerId { get; private set; }

		public RTSession(string host, int port, string accessToken, Action<RTPacket> onPacket, Action<int> onPeerLeft)
		{
			this.onPacket = onPacket;
			this.onPeerLeft = onPeerLeft;
			link = new Link(host + ":" + port, OnMessage, () => link = null);
			link.Send(new JsonObject { ["@class"] = ".RTJoin", ["accessToken"] = accessToken });
		}

		void OnMessage(JsonObject m)
		{
			switch ((string)m["@class"])
			{
				case ".RTJoined":
					PeerId = (int?)m["peerId"];
					break;
				case ".RTPacket":
					onPacket(new RTPacket { OpCode = (int)m["opCode"], Sender = (int)m["sender"], Data = RTData.FromJson(m["data"].AsObject()) });
					break;
				case ".RTPeerLeft":
					onPeerLeft((int)m["peerId"]);
					break;
			}
		}

		public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data)
		{
			try
			{
				link?.Send(new JsonObject { ["@class"] = ".RTPacket", ["opCode"] = opCode, ["data"] = (data ?? new RTData()).ToJson() });
			}
			catch (IOException) { link = null; }
		}

		public void Close()
		{
			link?.Close();
			link = null;
		}
	}
}
