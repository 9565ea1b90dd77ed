using UnityEngine;

/// <summary>
/// The online screen: connects and waits in the room for an opponent; with two players it makes
/// the session's net controller and opens the selection.
/// </summary>
public class MultiJoiningController : MonoBehaviour
{
	void Start()
	{
		GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
		GameSettings.Instance.ResetMultiplayerData();
		OSNetController.Get().Connect();
	}

	void Update()
	{
		if (!OSNetController.IsConnectedInRoomAndTwoPlayers())
			return;
		GameSettings settings = GameSettings.Instance;
		settings.NetController = new GameObject("NetController", typeof(PhotonView), typeof(NetControllerReceiver));
		DontDestroyOnLoad(settings.NetController);
		settings.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
		settings.LoadScene("newselection");
	}

	public void OnBack()
	{
		OSNetController.Get().Disconnect();
		GameSettings.Instance.LoadScene("menu");
	}
}
