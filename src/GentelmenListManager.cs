using System.Collections.Generic;

public static class GentelmenListManager
{
	/// <summary>
	/// Workshop characters loaded now, by id; the workshop fills it when it loads mods.
	/// </summary>
	public static Dictionary<string, Google2u.GentelmenListRow> WorkshopGentelmen = new Dictionary<string, Google2u.GentelmenListRow>();

	public static Google2u.GentelmenListRow GetGentelmanDesc(string id)
	{
		Google2u.GentelmenListRow row = Google2u.GentelmenList.Instance.GetRow(id);
		if (row == null && id != null)
		{
			WorkshopGentelmen.TryGetValue(id, out row);
		}
		return row;
	}

	public static bool IsBuiltInGentelman(string id)
	{
		return Google2u.GentelmenList.Instance.GetRow(id) != null;
	}
}
