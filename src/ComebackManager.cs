using System.Collections.Generic;

public class ComebackManager
{
	public static ComebackManager Instance;

	/// <summary>
	/// One map per level of the unlock table: comeback strength name ("WEAK_COMEBACK"...) → golden
	/// parrots needed to unlock that strength's comeback of the level.
	/// </summary>
	public List<Dictionary<string, int>> RequiredOscars2StrangthValue = new List<Dictionary<string, int>>();

	public static void CreateSingleton()
	{
		if (Instance == null)
		{
			Instance = new ComebackManager();
			foreach (Google2u.ComebacksUnlockRow row in Google2u.ComebacksUnlock.Instance.Rows)
			{
				Dictionary<string, int> level = new Dictionary<string, int>();
				level.Add("WEAK_COMEBACK", row._WEAK_COMEBACK);
				level.Add("MEDIOCRE_COMEBACK", row._MEDIOCRE_COMEBACK);
				level.Add("STRONG_COMEBACK", row._STRONG_COMEBACK);
				Instance.RequiredOscars2StrangthValue.Add(level);
			}
		}
	}
}
