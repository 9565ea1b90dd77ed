using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The campaign stages in order: scene, opponent and the three conditions (one golden parrot
	/// each), each beside the rule that decides it from a won fight's statistics. Sample data
	/// written for this project.
	/// </summary>
	public sealed class SingleMode
	{
		public static readonly SingleMode Instance = new SingleMode();

		public string[] rowNames = { "Stage1", "Stage2", "Stage3" };
		public List<SingleModeRow> Rows = new List<SingleModeRow>
		{
			new SingleModeRow("West", "captain", "Win the duel", stats => true, "Win without using a comeback", stats => stats.TotalComebacksUsed == 0, "Win with a comeback", stats => stats.TotalComebacksUsed > 0),
			new SingleModeRow("Nursing", "duchess", "Win the duel", stats => true, "Use a comeback", stats => stats.TotalComebacksUsed > 0, "Win in under three minutes", stats => stats.TotalTimeInGame < 180f),
			new SingleModeRow("Zombie", "professor", "Win the duel", stats => true, "Win in under a minute", stats => stats.TotalTimeInGame < 60f, "Reach a best insult score of 3", stats => stats.BestInsultScore >= 3f),
		};
	}
}
