using UnityEngine;

/// <summary>
/// The online session's state as the game tracks it, on a kept object: it connects, joins the room
/// (or makes it when there is none) and follows the network's callbacks.
/// </summary>
public class OSNetController : MonoBehaviour
{
	static OSNetController Instance;

	public bool Connected;
	public int PlayersInRoom;

	void Awake()
	{
		Instance = this;
	}

	public static OSNetController Get()
	{
		return Instance;
	}

	public static bool IsConnectedInRoomAndTwoPlayers()
	{
		return Get().Connected && Get().PlayersInRoom == 2;
	}

	public void Connect()
	{
		PhotonNetwork.ConnectUsingSettings("1");
	}

	void OnConnectedToMaster()
	{
		Connected = true;
		PhotonNetwork.JoinRandomRoom();
	}

	void OnPhotonRandomJoinFailed()
	{
		PhotonNetwork.CreateRoom(null);
	}

	void OnJoinedRoom()
	{
		PlayersInRoom = PhotonNetwork.room.PlayerCount;
	}

	void OnPhotonPlayerConnected()
	{
		PlayersInRoom++;
	}

	/// <summary>
	/// The other player left the room: the screen shown (or the fight) hears it.
	/// </summary>
	void OnPhotonPlayerDisconnected()
	{
		PlayersInRoom--;
		if (GameController.GCInstance)
			GameController.GCInstance.OnOpponentAbandoned(GameBaseController.Instance != null);
	}

	void OnConnectionFail()
	{
		OnConnectionLost();
	}

	public void Disconnect()
	{
		PhotonNetwork.Disconnect();
		Connected = false;
		PlayersInRoom = 0;
	}

	/// <summary>
	/// The network reports the connection lost.
	/// </summary>
	public void OnConnectionLost()
	{
		Disconnect();
		if (GameController.GCInstance)
			GameController.GCInstance.OnDisconnected();
	}
}
