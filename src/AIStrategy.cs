using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Base for computer opponents. Subclasses pick one atom per turn through MakeChoice, and the
/// helpers below only read the cloud, the hand and the sentence.
/// </summary>
public abstract class AIStrategy
{
	public string Name;					// the name of the strategy (for an easier debug (?))
	public const int NOT_FOUND = -1;	// if item not found

	public abstract AIController.AIChoice MakeChoice (int gentelmanIndex);

	protected AIStrategy (string name)
	{
		Name = name;
	}

	// Common functionality for use by all implementing classes:

	// returns indices of atoms fitting the given type on cloud or -1
	protected int ChooseFromCloud(Atom.AtomType type)
	{
		// make a list if there is more then one option:
		List<int> list = new List<int> ();
		// The loop is bounded by CurrentCloud.Count but indexes Cloud.Instance.CloudButtons, so
		// the buttons list must hold at least as many entries as the cloud.
		for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++) {
			CloudButton cloudButton = Cloud.Instance.CloudButtons[i];
			if (!cloudButton.Used && cloudButton.AtomHolder.Atom.GetAtomType () == type) {
				// Used atoms are skipped, so an emptied cloud or a type with no match gives
				// NOT_FOUND rather than an index.
				list.Add (i);
			}
		}

		// return a random option:
		if (list.Count > 0)
			return list [Random.Range (0, list.Count)];
		else
			return NOT_FOUND;
	}

	// returns indices of atoms fitting the given type on my hands or -1
	protected int ChooseFromHand (int gentelmanIndex, Atom.AtomType type)
	{
		List<int> list = new List<int> ();
		for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; i++){
			HandButton handButton = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
			if (!handButton.Used && handButton.AtomHolder.Atom.GetAtomType () == type) {
				list.Add (i);
			}
		}
		// Picking uniformly among matches keeps the choice from always falling on the lowest index
		// when several atoms fit.
		if (list.Count > 0)
			return list [Random.Range (0, list.Count)];
		else
			return NOT_FOUND;				
	}

	// returns connector of type connectorType in either cloud or hand
	protected int FindConnector (int gentelmanIndex, Atom.AtomType connectorType, out AIController.AIChoice.Choice choice)
	{
		// The cloud is tried first and the hand only when the cloud has none. The out value tells
		// the caller which of the two the index refers to.
		choice = AIController.AIChoice.Choice.CLOUD;
		int index = FindConnectorOnCloud (connectorType);
		if (index == NOT_FOUND) {
			choice = AIController.AIChoice.Choice.HAND;
			index = FindConnectorOnHand (gentelmanIndex, connectorType);
		}
		return index;
	}

	// returns atom from cloud that fits the given type or NOT_FOUND if no such atom
	protected int FindAtomOnCloud(Atom.AtomType type)
	{
		List<int> optionList = new List<int> ();
		for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++) {
			CloudButton cloudButton = Cloud.Instance.CloudButtons [i];
			if (!cloudButton.Used) {
				if (cloudButton.AtomHolder.Atom.GetAtomType () == type) {
					optionList.Add (i);
				}
			}
		}
		if (optionList.Count > 0)
			return optionList [Random.Range (0, optionList.Count)];
		else
			return NOT_FOUND;
	}

	// same for hand
	protected int FindAtomOnHand(int gentelmanIndex, Atom.AtomType type)
	{
		List<int> optionList = new List<int> ();
		for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; i++) {
			HandButton handButton = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
			if (!handButton.Used) {
				if (handButton.AtomHolder.Atom.GetAtomType () == type) {
					optionList.Add (i);
				}
			}
		}
		if (optionList.Count > 0)
			return optionList [Random.Range (0, optionList.Count)];
		else
			return NOT_FOUND;
	}

	// same for cloud
	protected int FindConnectorOnCloud(Atom.AtomType connectorType)
	{
		return FindAtomOnCloud (connectorType);
	}

	// same for hand
	protected int FindConnectorOnHand(int gentelmanIndex, Atom.AtomType connectorType)
	{
		return FindAtomOnHand (gentelmanIndex, connectorType);
	}
	/// <summary>
	/// Counts only unused atoms, summed over the cloud and this player's hand.
	/// </summary>
	protected int HowManyAtomsOfType(int gentelmanIndex, Atom.AtomType type)
	{
		return HowManyAtomsOfTypeOnCloud (type) + HowManyAtomsOfTypeOnHand (gentelmanIndex, type);
	}
	protected int HowManyAtomsOfTypeOnCloud(Atom.AtomType type)
	{
		int count = 0;
		for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++) {
			CloudButton cloudButton = Cloud.Instance.CloudButtons [i];
			if (!cloudButton.Used) {
				if (cloudButton.AtomHolder.Atom.GetAtomType () == type) {
					count ++;
				}
			}
		}
		return count;
	}
	protected int HowManyAtomsOnCloud()
	{
		int count = 0;
		for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++) {
			CloudButton cloudButton = Cloud.Instance.CloudButtons [i];
			if (!cloudButton.Used) {
				count ++;
			}
		}
		return count;
	}
	protected int HowManyAtomsOfTypeOnHand(int gentelmanIndex, Atom.AtomType type)
	{
		int count = 0;
		for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; i++) {
			HandButton handButton = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
			if (!handButton.Used) {
				if (handButton.AtomHolder.Atom.GetAtomType () == type) {
					count ++;
				}
			}
		}
		return count;
	}
	protected bool CanUseComeback(int gentelmanIndex, out Atom.ComebackStrengthType availableStrengthType)
	{
		availableStrengthType = Atom.ComebackStrengthType.WEAK;
		// A strength is reported only when GetMaxLoadedStrength clears is_error. On false the
		// out value stays WEAK and must not be used.
		if (GameBaseController.Instance.Players [gentelmanIndex].MyComebackPanel.CanBeUsed ()) {
			bool is_error;
			availableStrengthType = GameBaseController.Instance.Players [gentelmanIndex].MyComebackPanel.GetMaxLoadedStrength (out is_error);
			if (is_error == false) {
                return true;
            }
        }
        return false;
	}
	// check whether the atomIndex'th atom is in subject state
	protected bool IsSubject(int gentelmanIndex, int atomIndex)
	{
		// The first position never counts as a subject. Only atoms before atomIndex are scanned.
		if (atomIndex == 0) {
			return false;
		}
		bool isSubject = false;
		int countObjectsPerVerb = 0; // two objects are allowed per verb
		// For a predicate followed by one object, the state is true before the object, and the
		// object only bumps the counter, so the state stays true. A second object turns it false.
		// Connectors, finishers, comebacks and fails leave the state unchanged.
		for (int i = 0; i < atomIndex; i++) {
			Atom atom = AtomManager.Instance.CurrentSentences [gentelmanIndex].Atoms [i];
			switch (atom.GetAtomType ()) {
			case Atom.AtomType.OBJECT:
				if (isSubject && countObjectsPerVerb == 0) {
					// first object means we are a subject:
					countObjectsPerVerb++;
				}
				else {
					isSubject = false;
					// second object means we are sure to be an object
				}
				break;
			case Atom.AtomType.VERBPHRASE:
				// A verb phrase switches back to subject only when it carries a predicate. A bare
				// verb phrase leaves the state as it was.
				if (atom.HasPredicate ()) {
					// after a full verb we are a subject again, and its objects are counted anew
					isSubject = true;
					countObjectsPerVerb = 0;
				}
				break;
			case Atom.AtomType.AND_CONNECTOR:
				break;
			case Atom.AtomType.BUT_CONNECTOR:
				break;
			case Atom.AtomType.FINISHER:
				break;
			case Atom.AtomType.COMEBACK:
				break;
			case Atom.AtomType.PREDICATE:
			{
				isSubject = true;
				countObjectsPerVerb = 0;
			}
				break;
			case Atom.AtomType.FAIL:
				break;
			}
		}

		return isSubject;
	}
}
