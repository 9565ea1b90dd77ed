/*
 * Singleton of the built-in fighters with lookup by row name: GetRow takes the name's position in
 * rowNames and returns the Rows entry at that position, so both lists must keep the same order.
 */
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The built-in fighters. Sample data written for this project.
	/// </summary>
	public sealed class GentelmenList
	{
		public static readonly GentelmenList Instance = new GentelmenList();

		public string[] rowNames = { "butler", "captain", "duchess", "professor" };
		public List<GentelmenListRow> Rows = new List<GentelmenListRow>
		{
			new GentelmenListRow("Butler", "butler_sheet", 0, 0, "default", "butler") { _Bio = "Has served three dukes and insulted them all." },
			new GentelmenListRow("Captain", "captain_sheet", 0, 0, "default", "captain") { _Bio = "Sails the seven seas and swears on all of them." },
			new GentelmenListRow("Duchess", "duchess_sheet", 0, 0, "default", "duchess") { _Bio = "Old money, sharp tongue." },
			new GentelmenListRow("Professor", "professor_sheet", 0, 0, "default", "professor") { _Bio = "Knows a word for everything, and a worse one." },
		};

		public GentelmenListRow GetRow(string rowName)
		{
			int index = Array.IndexOf(rowNames, rowName);
			// An unknown or differently cased name gives null, e.g. "Butler" returns null because
			// rowNames holds "butler".
			return index < 0 ? null : Rows[index];
		}
	}
}
