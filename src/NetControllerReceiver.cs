using UnityEngine;

/// <summary>
/// Receives the opponent's calls on the net controller object (beside its PhotonView). While the
/// results screen is not up, its requests are kept in GameSettings for it.
/// </summary>
public class NetControllerReceiver : MonoBehaviour
{
	[PunRPC]
	public void OnRematch(bool twitchEnabled)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemoteRematch();
		else
			GameSettings.Instance.WinLoseRematchReceived = true;
	}

	[PunRPC]
	public void OnRandomRematch(string availableScenesJson, bool twitchEnabled)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemoteRandomRematch(availableScenesJson);
		else
		{
			GameSettings.Instance.WinLoseRandomRematchReceived = true;
			GameSettings.Instance.WinLoseAvailableScenes = availableScenesJson;
		}
	}

	[PunRPC]
	public void OnPlayerLeft(bool inGame)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemotePlayerLeft(inGame);
		else
		{
			GameSettings.Instance.WinLosePlayerLeft = true;
			GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
		}
	}

	[PunRPC]
	public void OnSetRandomScene(string sceneId)
	{
		WinLoseController.Instance.OnRemoteSetRandomScene(sceneId);
	}

	/// <summary>
	/// The opponent's fighter, and the stage when the master chose it; the selection screen goes on.
	/// </summary>
	[PunRPC]
	public void OnOpponentChoice(string gentelmanId, string sceneId)
	{
		GameSettings.Instance.OpponentNetGentelmanId = gentelmanId;
		if (GameSettings.Instance.NetGentelmanIndex == 1)
			GameSettings.Instance.SceneId = sceneId;
		if (NewSelectionController.Instance)
			NewSelectionController.Instance.OnOnlineChoice();
	}

	[PunRPC]
	public void OnOpponentState(string matchVer)
	{
		GameSettings.Instance.NetOpponentMatchVer = matchVer;
	}
}
