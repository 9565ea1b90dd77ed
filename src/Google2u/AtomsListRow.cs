/*
 * One row of atom data: every field defaults to an empty string, false or zero, except _Count,
 * which starts at 1, and _Tags, an empty list.
 */
using System.Collections.Generic;

namespace Google2u
{
	public class AtomsListRow
	{
		public string _Type = "";
		public string _Text = "";
		public string _TextPlural = "";
		public string _OwnedPredicateID = "";
		public string _SubstanceGroup = "";
		public string _FlavourGroup = "";
		public bool _GiveToCloud;
		public float _FinisherValue;
		public string _FinisherAlternative = "";
		public string _ComebackStrength = "";
		public int _Count = 1;
		public string _SceneRestricted = "";
		public string _GentlemanRestricted = "";
		public List<string> _Tags = new List<string>();
		public string _ComboDesc = "";
	}
}
