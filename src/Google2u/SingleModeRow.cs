namespace Google2u
{
	public class SingleModeRow
	{
		public string _SceneID;
		public string _OpponentID;
		public string _Condition1;
		public string _Condition2;
		public string _Condition3;

		public SingleModeRow(string sceneId, string opponentId, string condition1, string condition2, string condition3)
		{
			_SceneID = sceneId;
			_OpponentID = opponentId;
			_Condition1 = condition1;
			_Condition2 = condition2;
			_Condition3 = condition3;
		}
	}
}
