using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The campaign stages in order: scene, opponent and the three conditions (one golden parrot
	/// each). Sample data written for this project.
	/// </summary>
	public sealed class SingleMode
	{
		public static readonly SingleMode Instance = new SingleMode();

		public string[] rowNames = { "Stage1", "Stage2", "Stage3" };
		public List<SingleModeRow> Rows = new List<SingleModeRow>
		{
			new SingleModeRow("West", "captain", "Win the duel", "Win without using a comeback", "Land a combo"),
			new SingleModeRow("Nursing", "duchess", "Win the duel", "Use a comeback", "Win in under three minutes"),
			new SingleModeRow("Zombie", "professor", "Win the duel", "Score a cliffhanger", "Win with a strong comeback"),
		};
	}
}
