/*
 * One campaign stage: scene and opponent ids and three condition texts, each paired in the
 * constructor with a Predicate over GameStatsData that decides it.
 */
using System;

namespace Google2u
{
	public class SingleModeRow
	{
		/// <summary>
		/// Row names such as "West" or "captain", the keys that GetRow of SceneList and
		/// GentelmenList looks up.
		/// </summary>
		public string _SceneID;
		public string _OpponentID;
		public string _Condition1;
		public string _Condition2;
		public string _Condition3;
		// what decides each condition: player 0's statistics of a won fight
		public Predicate<GameState.GameData.GameStatsData> _Rule1;
		public Predicate<GameState.GameData.GameStatsData> _Rule2;
		public Predicate<GameState.GameData.GameStatsData> _Rule3;

		public SingleModeRow(string sceneId, string opponentId, string condition1, Predicate<GameState.GameData.GameStatsData> rule1, string condition2, Predicate<GameState.GameData.GameStatsData> rule2, string condition3, Predicate<GameState.GameData.GameStatsData> rule3)
		{
			_SceneID = sceneId;
			_OpponentID = opponentId;
			_Condition1 = condition1;
			_Condition2 = condition2;
			_Condition3 = condition3;
			_Rule1 = rule1;
			_Rule2 = rule2;
			_Rule3 = rule3;
		}
	}
}
