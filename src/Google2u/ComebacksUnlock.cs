using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// Golden parrots a fighter needs in total to unlock the comeback of each strength, one row
	/// per level. Sample data written for this project.
	/// </summary>
	public sealed class ComebacksUnlock
	{
		public static readonly ComebacksUnlock Instance = new ComebacksUnlock();

		public List<ComebacksUnlockRow> Rows = new List<ComebacksUnlockRow>
		{
			new ComebacksUnlockRow(0, 1, 2),
			new ComebacksUnlockRow(4, 6, 9),
		};
	}
}
