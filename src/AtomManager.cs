using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every atom built from Google2u.AtomsList (each on its own GameObject under this one),
/// the comebacks by strength, and the atoms in play during a fight.
/// </summary>
public class AtomManager : MonoBehaviour
{
	public static AtomManager Instance;

	public List<Atom> Atoms = new List<Atom>();
	public Dictionary<Atom.ComebackStrengthType, AtomList> Comebacks = new Dictionary<Atom.ComebackStrengthType, AtomList>();
	public List<Dictionary<Atom.ComebackStrengthType, AtomList>> CurrentPlayerComebacks = new List<Dictionary<Atom.ComebackStrengthType, AtomList>>
	{
		new Dictionary<Atom.ComebackStrengthType, AtomList>(),
		new Dictionary<Atom.ComebackStrengthType, AtomList>()
	};
	public List<Atom> CurrentCloud = new List<Atom>();
	public List<Sentence> CurrentSentences = new List<Sentence> { new Sentence(), new Sentence() };

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Builds every atom of the sheet once and groups the comebacks by strength; for a new fight,
	/// empties both sentences.
	/// </summary>
	public void PrepareGame()
	{
		if (Atoms.Count == 0)
		{
			Google2u.AtomsList sheet = Google2u.AtomsList.Instance;
			for (int i = 0; i < sheet.Rows.Count; i++)
			{
				GameObject go = new GameObject(sheet.rowNames[i]);
				go.transform.SetParent(transform);
				Atom atom = go.AddComponent<Atom>();
				atom.SetAtom(sheet.rowNames[i], sheet.Rows[i]);
				atom.Index = i;
				AddAtom(atom, sheet.Rows[i]._ComebackStrength);
			}
		}
		// Reloaded mods have new atoms: the destroyed ones leave, the loaded ones join. A mod file
		// gives no comeback strength, so a mod's comebacks are weak.
		Atoms.RemoveAll(a => !a);
		foreach (AtomList list in Comebacks.Values)
		{
			list.List.RemoveAll(a => !a);
		}
		foreach (Atom atom in WorkshopController.Instance.ModAtoms)
		{
			if (!Atoms.Contains(atom))
			{
				AddAtom(atom, "WEAK_COMEBACK");
			}
		}

		CurrentSentences = new List<Sentence> { new Sentence(), new Sentence() };
	}

	void AddAtom(Atom atom, string comebackStrength)
	{
		Atoms.Add(atom);
		if (atom.IsComeback())
		{
			Atom.ComebackStrengthType strength = Atom.StringToComebackStrengthType(comebackStrength);
			if (!Comebacks.ContainsKey(strength))
			{
				Comebacks.Add(strength, new AtomList());
			}
			Comebacks[strength].List.Add(atom);
		}
	}

	/// <summary>
	/// Gives the player the comebacks their fighter has unlocked: for each unlocked level and
	/// strength of the unlock table, the fighter's comeback of that strength with the level's
	/// number among the fighter's own comebacks. Each strength the fighter has comebacks of is
	/// held, even with none unlocked yet, so the campaign summary counts all of them.
	/// </summary>
	public void ResetPlayerComebacks(int playerIndex)
	{
		string gentelmanId = playerIndex == 0 ? GameSettings.Instance.GetGentelmanOneId() : GameSettings.Instance.GetGentelmanTwoId();
		GameState.GameData.GentelmanData data;
		GameState.Instance.Data.Gentelmans.TryGetValue(gentelmanId, out data);
		int unlockedStage = data != null ? data.UnlockedComebackStage : 0;
		int unlockedStrength = data != null ? data.UnlockedComebackStrength : 0;

		Dictionary<Atom.ComebackStrengthType, AtomList> playerComebacks = CurrentPlayerComebacks[playerIndex];
		playerComebacks.Clear();
		foreach (KeyValuePair<Atom.ComebackStrengthType, AtomList> pair in Comebacks)
		{
			List<Atom> own = new List<Atom>();
			foreach (Atom atom in pair.Value.List)
			{
				if (atom.IsGentelmanRestricted() && atom.GentelmanRestricted.ToLower() == gentelmanId.ToLower())
				{
					own.Add(atom);
				}
			}

			int strength = (int)pair.Key;
			AtomList unlocked = new AtomList();
			for (int level = 0; level < own.Count; level++)
			{
				if (level < unlockedStage || (level == unlockedStage && strength <= unlockedStrength))
				{
					unlocked.List.Add(own[level]);
				}
			}
			if (own.Count > 0)
			{
				playerComebacks.Add(pair.Key, unlocked);
			}
		}
	}
}
