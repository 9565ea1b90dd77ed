// Stand-in for I2 Localization's Localize component: writes its term's text into the Text on its object.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term;

		void OnEnable() { OnLocalize(false); }
		void Start() { OnLocalize(false); }

		public void SetTerm(string primaryTerm)
		{
			if (!string.IsNullOrEmpty(primaryTerm)) Term = primaryTerm;
			OnLocalize(true);
		}

		public void OnLocalize(bool Force)
		{
			Text text = GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(Term)) text.text = ScriptLocalization.Get(Term);
		}
	}
}
