using UnityEngine;

/// <summary>
/// A player's comebacks: one loaded flag per strength (Atom.ComebackStrengthType order). Using
/// it ends the player's sentence with a held comeback of the strongest loaded strength.
/// </summary>
public class ComebackPanel : MonoBehaviour
{
	public int PlayerIndex;
	public bool[] Loaded = new bool[Atom.ComebackTypesCount];

	public bool CanBeUsed()
	{
		bool isError;
		GetMaxLoadedStrength(out isError);
		return !isError;
	}

	public Atom.ComebackStrengthType GetMaxLoadedStrength(out bool isError)
	{
		for (int i = Loaded.Length - 1; i >= 0; i--)
		{
			if (Loaded[i])
			{
				isError = false;
				return (Atom.ComebackStrengthType)i;
			}
		}
		isError = true;
		return Atom.ComebackStrengthType.WEAK;
	}

	/// <summary>
	/// Wired to the panel's button; plays on its player's turn when a player here may.
	/// </summary>
	public void OnClick()
	{
		if (GameBaseController.Instance.CanPlay(PlayerIndex))
			Use();
	}

	public void Use()
	{
		bool isError;
		Atom.ComebackStrengthType strength = GetMaxLoadedStrength(out isError);
		if (isError || !AtomManager.Instance.CurrentPlayerComebacks[PlayerIndex].ContainsKey(strength))
			return;
		var list = AtomManager.Instance.CurrentPlayerComebacks[PlayerIndex][strength].List;
		if (list.Count == 0)
			return;
		AtomManager.Instance.CurrentSentences[PlayerIndex].Atoms.Add(list[Random.Range(0, list.Count)]);
		Loaded[(int)strength] = false;
	}
}
