// Stand-in for Photon networking (PUN classic): plays the server on this machine, with no network:
// connecting, one room whose first player is its master, and the callbacks sent to the active
// MonoBehaviours when the room changes. The other machine is played through StandInPeer; RPCs go
// into an outbox the host and tests read.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { Others }

public class Room
{
	public int PlayerCount;
}

public static class PhotonNetwork
{
	public static readonly List<SentRpc> Outbox = new List<SentRpc>();
	// the room's players in the order they joined: "me" (this machine) and "peer"
	static readonly List<string> players = new List<string>();

	public class SentRpc
	{
		public string Method;
		public object[] Args;
	}

	public static bool isMasterClient { get { return players.Count > 0 && players[0] == "me"; } }

	public static Room room { get { return players.Contains("me") ? new Room { PlayerCount = players.Count } : null; } }

	public static void ConnectUsingSettings(string gameVersion) { Callback("OnConnectedToMaster"); }

	public static void JoinRandomRoom()
	{
		if (players.Count == 0)
			Callback("OnPhotonRandomJoinFailed");
		else
			CreateRoom(null); // enters the one room as creating it does
	}

	public static void CreateRoom(string roomName)
	{
		players.Add("me");
		Callback("OnJoinedRoom");
	}

	public static void Disconnect() { players.Remove("me"); }

	/// <summary>Stand-in only: the other machine's part: "join" (it enters the room), "leave" (it
	/// leaves it), "lost" (this machine's connection is lost).</summary>
	public static void StandInPeer(string what)
	{
		bool inRoom = players.Contains("me");
		if (what == "join")
			players.Add("peer");
		else if (what == "leave")
			players.Remove("peer");
		else if (what == "lost")
			Disconnect();
		if (inRoom)
			Callback(what == "join" ? "OnPhotonPlayerConnected" : what == "leave" ? "OnPhotonPlayerDisconnected" : "OnConnectionFail");
	}

	/// <summary>Stand-in only: no room, nothing sent.</summary>
	public static void StandInReset()
	{
		players.Clear();
		Outbox.Clear();
	}

	static void Callback(string name)
	{
		foreach (GameObject go in StandInEngine.AllObjects)
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (go.activeInHierarchy && method != null)
					method.Invoke(m, null);
			}
	}
}
