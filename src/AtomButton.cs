using UnityEngine.UI;

/// <summary>
/// A button holding an atom, in the cloud or in a hand.
/// </summary>
public class AtomButton : Button
{
	public bool Used = false;
	public AtomHolder AtomHolder;

	/// <summary>
	/// Wired to onClick: the atom goes at the end of the current player's sentence, once; a hand
	/// button only on its owner's turn.
	/// </summary>
	public void OnClick()
	{
		GameBaseController game = GameBaseController.Instance;
		int player = game.GetCurrentPlayerIndex();
		if (Used || !game.CanPlay(player) || this is HandButton && System.Array.IndexOf(game.Players[player].Hand, this) < 0)
			return;
		AtomManager.Instance.CurrentSentences[player].Atoms.Add(AtomHolder.Atom);
		Used = true;
		interactable = false;
	}
}
