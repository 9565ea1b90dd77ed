// Stand-in for I2 Localization's ScriptLocalization: terms read from Resources/Localization.csv (term,English).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get(string term)
		{
			if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"));
			string text;
			if (term != null && terms.TryGetValue(term, out text)) return text;
			Debug.Log("Localization: missing term " + term);
			return term;
		}

		static Dictionary<string, string> Load(string path)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			if (!File.Exists(path)) { Debug.LogError("Localization: no " + path); return result; }
			string[] lines = File.ReadAllLines(path);
			for (int i = 1; i < lines.Length; i++)
			{
				List<string> cells = Split(lines[i]);
				if (cells.Count >= 2) result[cells[0]] = cells[1];
			}
			return result;
		}

		static List<string> Split(string line)
		{
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c != '"') cell.Append(c);
					else if (i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { cells.Add(cell.ToString()); cell.Clear(); }
				else cell.Append(c);
			}
			cells.Add(cell.ToString());
			return cells;
		}
	}
}
