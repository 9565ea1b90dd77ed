// Stand-in for the platform's achievement and leaderboard service (Steam stats): it only records
// the achievements granted, so the host and tests can read them.
using System.Collections.Generic;

namespace Achievements
{
	public static class AchievementService
	{
		public static List<string> Unlocked = new List<string>();

		public static void Unlock(string name)
		{
			if (!Unlocked.Contains(name))
			{
				Unlocked.Add(name);
			}
		}

		public static void RequestGlobalRankingPlace()
		{
		}
	}
}
