/*
 * Builds the whole atom table once, inside the private constructor that the static Instance runs.
 * Each row goes through Add, which keeps two parallel lists, so rowNames[i] is always the id of
 * Rows[i]. The rowNames array is copied from the private list only after the last Add. The table
 * is never read from a file; every row is written here in code.
 */
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// Every atom a sentence is built from. Sample data written for this project: atoms of every
	/// type, a plural-only object, finishers with and without an alternative text, and comebacks
	/// of each strength, each restricted to one fighter (three to the butler, six to the captain).
	/// </summary>
	public sealed class AtomsList
	{
		/// <summary>
		/// A static readonly initializer runs before Instance can be read, so callers always see
		/// the finished table.
		/// </summary>
		public static readonly AtomsList Instance = new AtomsList();

		/// <summary>
		/// Only Add and the constructor touch this list; it exists to produce rowNames.
		/// </summary>
		List<string> rowNamesList = new List<string>();
		/// <summary>
		/// Ids in insertion order, index-aligned with Rows: rowNames[0] is "obj_farmer" and Rows[0]
		/// is its row, rowNames[26] is "cb_strong_2".
		/// </summary>
		public string[] rowNames;
		public List<AtomsListRow> Rows = new List<AtomsListRow>();

		/// <summary>
		/// Private, so Instance is the only AtomsList there can be.
		/// </summary>
		AtomsList()
		{
			Add("obj_farmer", new AtomsListRow { _Type = "OBJECT", _Text = "a turnip farmer", _TextPlural = "turnip farmers", _SubstanceGroup = "people", _FlavourGroup = "rural", _GiveToCloud = true, _Tags = new List<string> { "person" } });
			Add("obj_cow", new AtomsListRow { _Type = "OBJECT", _Text = "a cow", _TextPlural = "cows", _SubstanceGroup = "animals", _FlavourGroup = "rural", _Count = 2, _ComboDesc = "Cattle" });
			Add("obj_trousers", new AtomsListRow { _Type = "OBJECT", _TextPlural = "trousers", _SubstanceGroup = "clothes", _FlavourGroup = "home" });
			// The predicate id refers to the "pred_swim" row added two lines below; the ids must
			// match exactly.
			Add("obj_sailor", new AtomsListRow { _Type = "OBJECT", _Text = "a sailor", _TextPlural = "sailors", _OwnedPredicateID = "pred_swim", _SubstanceGroup = "people", _FlavourGroup = "sea", _Tags = new List<string> { "person" } });
			// The restriction uses the same scene id as GameSettings' default SceneId, "West".
			Add("obj_tumbleweed", new AtomsListRow { _Type = "OBJECT", _Text = "a tumbleweed", _TextPlural = "tumbleweeds", _SubstanceGroup = "plants", _FlavourGroup = "desert", _SceneRestricted = "West" });
			Add("pred_swim", new AtomsListRow { _Type = "PREDICATE", _Text = "who can't swim" });
			Add("vp_fight", new AtomsListRow { _Type = "VERBPHRASE", _Text = "You argue like" });
			Add("vp_smell", new AtomsListRow { _Type = "VERBPHRASE", _Text = "You smell like", _ComboDesc = "Smelly" });
			Add("vp_dance", new AtomsListRow { _Type = "VERBPHRASE", _Text = "You dance like", _GiveToCloud = true });
			Add("con_and", new AtomsListRow { _Type = "AND_CONNECTOR", _Text = "and", _GiveToCloud = true });
			Add("con_because", new AtomsListRow { _Type = "BECAUSE_CONNECTOR", _Text = "because" });
			Add("con_but", new AtomsListRow { _Type = "BUT_CONNECTOR", _Text = "but" });
			Add("cont_more", new AtomsListRow { _Type = "CONTINUATION", _Text = "and what's more" });
			Add("fin_sothere", new AtomsListRow { _Type = "FINISHER", _Text = "so there!", _FinisherValue = 2f, _FinisherAlternative = "so there, I say!" });
			Add("fin_ha", new AtomsListRow { _Type = "FINISHER", _Text = "HA!", _TextPlural = "HA HA!", _FinisherValue = 1f, _GiveToCloud = true });
			Add("fin_indeed", new AtomsListRow { _Type = "FINISHER", _Text = "indeed.", _FinisherValue = 1.5f });
			Add("fail_erm", new AtomsListRow { _Type = "FAIL", _Text = "Erm..." });
			// The restriction names "duchess", a fighter that GameSettings does not use as a
			// default.
			Add("cb_duchess_weak", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "WEAK_COMEBACK", _Text = "How terribly common.", _FinisherValue = 1f, _GentlemanRestricted = "duchess" });
			Add("cb_butler_weak_1", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "WEAK_COMEBACK", _Text = "Sir is too kind.", _FinisherValue = 1.5f, _GentlemanRestricted = "butler" });
			Add("cb_butler_weak_2", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "WEAK_COMEBACK", _Text = "I shall make a note of it.", _FinisherValue = 1.5f, _GentlemanRestricted = "butler" });
			Add("cb_weak_1", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "WEAK_COMEBACK", _Text = "How original.", _FinisherValue = 1f, _GentlemanRestricted = "captain" });
			Add("cb_weak_2", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "WEAK_COMEBACK", _Text = "Is that all?", _FinisherValue = 1f, _GentlemanRestricted = "captain" });
			Add("cb_mediocre_1", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "MEDIOCRE_COMEBACK", _Text = "I've heard better from a parrot.", _FinisherValue = 2f, _GentlemanRestricted = "captain" });
			Add("cb_mediocre_2", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "MEDIOCRE_COMEBACK", _Text = "My grandmother insults better.", _FinisherValue = 2f, _GentlemanRestricted = "captain" });
			Add("cb_butler_strong", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "STRONG_COMEBACK", _Text = "I shall fetch you a better insult, sir.", _FinisherValue = 4f, _GentlemanRestricted = "butler" });
			Add("cb_strong_1", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "STRONG_COMEBACK", _Text = "And yet you're still here.", _FinisherValue = 3f, _FinisherAlternative = "And yet here you are.", _GentlemanRestricted = "captain" });
			Add("cb_strong_2", new AtomsListRow { _Type = "COMEBACK", _ComebackStrength = "STRONG_COMEBACK", _Text = "Words fail you, as always.", _FinisherValue = 3f, _GentlemanRestricted = "captain" });
			// Taken after the last Add, so the array holds all 27 ids in the same order as Rows.
			rowNames = rowNamesList.ToArray();
		}

		/// <summary>
		/// Appends the id and the row in one step, which keeps the two lists aligned. Ids are not
		/// checked, so a repeated id would add a second entry rather than replace the first.
		/// </summary>
		void Add(string id, AtomsListRow row)
		{
			rowNamesList.Add(id);
			Rows.Add(row);
		}
	}
}
