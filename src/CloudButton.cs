using UnityEngine.UI;

public class CloudButton : Button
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
