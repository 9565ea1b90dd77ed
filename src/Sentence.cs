using System.Collections.Generic;

/// <summary>
/// A player's sentence in the current round: its atoms in the order played.
/// </summary>
public class Sentence
{
	/// <summary>
	/// The player whose sentence was played last.
	/// </summary>
	public static int LastPlayedRoleIndex = 0;

	public List<Atom> Atoms = new List<Atom>();
}
