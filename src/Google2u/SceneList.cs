using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The stages a fight can take place on. Sample data written for this project.
	/// </summary>
	public sealed class SceneList
	{
		public static readonly SceneList Instance = new SceneList();

		public string[] rowNames = { "West", "Nursing", "Whitehouse", "Zombie", "Petstore" };
		public List<SceneListRow> Rows = new List<SceneListRow>
		{
			new SceneListRow("The Wild West", 0, "west"),
			new SceneListRow("Nursing Home", 1, "nursing"),
			new SceneListRow("The White House", 2, "whitehouse"),
			new SceneListRow("Zombie Graveyard", 3, "zombie"),
			new SceneListRow("Pet Store", 4, "petstore"),
		};

		public SceneListRow GetRow(string rowName)
		{
			int index = Array.IndexOf(rowNames, rowName);
			return index < 0 ? null : Rows[index];
		}
	}
}
