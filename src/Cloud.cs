using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared atoms in the middle of the stage: one CloudButton per atom of
/// AtomManager.CurrentCloud, in the same order.
/// </summary>
public class Cloud : MonoBehaviour
{
	public static Cloud Instance;

	public List<CloudButton> CloudButtons = new List<CloudButton>();

	void Awake()
	{
		Instance = this;
	}
}
