/// <summary>
/// The online session's state as the game tracks it; the network layer reports into it.
/// </summary>
public class OSNetController
{
	static OSNetController Instance;

	public bool Connected;
	public int PlayersInRoom;

	public static OSNetController Get()
	{
		if (Instance == null)
			Instance = new OSNetController();
		return Instance;
	}

	public static bool IsConnectedInRoomAndTwoPlayers()
	{
		return Get().Connected && Get().PlayersInRoom == 2;
	}

	public void Disconnect()
	{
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
