using UnityEngine.UI;

/// <summary>
/// A button holding an atom, in the cloud or in a hand.
/// </summary>
public class AtomButton : Button
{
	public bool Used = false;
	public AtomHolder AtomHolder;

	/// <summary>
	/// Wired to onClick: plays for the current player when a player here may.
	/// </summary>
	public void OnClick()
	{
		GameBaseController game = GameBaseController.Instance;
		if (game.CanPlay(game.GetCurrentPlayerIndex()))
			Play(game.GetCurrentPlayerIndex());
	}

	/// <summary>
	/// The atom goes at the end of the player's sentence, once; a hand button only into its owner's.
	/// </summary>
	public void Play(int player)
	{
		if (Used || this is HandButton && System.Array.IndexOf(GameBaseController.Instance.Players[player].Hand, this) < 0)
			return;
		AtomManager.Instance.CurrentSentences[player].Atoms.Add(AtomHolder.Atom);
		Used = true;
		interactable = false;
	}
}
