using UnityEngine.UI;

/// <summary>
/// A button holding an atom, in the cloud or in a hand.
/// </summary>
public class AtomButton : Button
{
	public bool Used = false;
	public AtomHolder AtomHolder;

	/// <summary>
	/// Wired to onClick: the atom goes at the end of the current player's sentence, once.
	/// </summary>
	public void OnClick()
	{
		if (Used)
			return;
		AtomManager.Instance.CurrentSentences[GameBaseController.Instance.GetCurrentPlayerIndex()].Atoms.Add(AtomHolder.Atom);
		Used = true;
	}
}
