using System.Collections.Generic;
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

	/// <summary>
	/// The opponent's sentence (atom ids, comma separated) joins its slot's sentence, the buttons
	/// of those atoms used, and its turn ends.
	/// </summary>
	[PunRPC]
	public void OnOpponentSentence(string atomIds)
	{
		GameBaseController game = GameBaseController.Instance;
		int slot = 1 - GameSettings.Instance.NetGentelmanIndex;
		List<AtomButton> buttons = new List<AtomButton>(game.Players[slot].Hand);
		buttons.AddRange(Cloud.Instance.CloudButtons);
		foreach (string id in atomIds.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			AtomManager.Instance.CurrentSentences[slot].Atoms.Add(AtomManager.Instance.Atoms.Find(atom => atom.ID == id));
			foreach (AtomButton button in buttons.FindAll(b => b.AtomHolder.Atom.ID == id))
			{
				button.Used = true;
				button.interactable = false;
			}
		}
		game.EndTurn();
	}

	[PunRPC]
	public void OnOpponentState(string matchVer)
	{
		GameSettings.Instance.NetOpponentMatchVer = matchVer;
	}
}
