using System.Collections.Generic;

/// <summary>
/// The plainest rule: a loaded comeback first; otherwise the next atom the sentence can take
/// (an OBJECT to start or after a connector, a VERBPHRASE after it, an OBJECT after the verb, then
/// a connector or a FINISHER), from the cloud before the hand. Nothing fits after an ending atom.
/// </summary>
public class SimpleAIStrategy : AIStrategy
{
	static readonly Atom.AtomType[] Connectors = { Atom.AtomType.AND_CONNECTOR, Atom.AtomType.BECAUSE_CONNECTOR, Atom.AtomType.BUT_CONNECTOR };

	public SimpleAIStrategy() : base("Simple")
	{
	}

	public override AIController.AIChoice MakeChoice(int gentelmanIndex)
	{
		if (CanUseComeback(gentelmanIndex, out _))
			return new AIController.AIChoice(AIController.AIChoice.Choice.HAND, NOT_FOUND, true);

		// atoms since the sentence's start or its last connector
		List<Atom> atoms = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;
		int inClause = 0;
		foreach (Atom atom in atoms)
		{
			if (atom.IsEndingAtom())
				return null;
			inClause = atom.IsConnector() ? 0 : inClause + 1;
		}

		if (inClause == 0 || inClause == 2)
			return Find(gentelmanIndex, Atom.AtomType.OBJECT);
		if (inClause == 1)
			return Find(gentelmanIndex, Atom.AtomType.VERBPHRASE);
		foreach (Atom.AtomType connector in Connectors)
		{
			AIController.AIChoice.Choice choice;
			int index = FindConnector(gentelmanIndex, connector, out choice);
			if (index != NOT_FOUND)
				return new AIController.AIChoice(choice, index);
		}
		return Find(gentelmanIndex, Atom.AtomType.FINISHER);
	}

	AIController.AIChoice Find(int gentelmanIndex, Atom.AtomType type)
	{
		int index = FindAtomOnCloud(type);
		if (index != NOT_FOUND)
			return new AIController.AIChoice(AIController.AIChoice.Choice.CLOUD, index);
		index = FindAtomOnHand(gentelmanIndex, type);
		if (index != NOT_FOUND)
			return new AIController.AIChoice(AIController.AIChoice.Choice.HAND, index);
		return null;
	}
}
