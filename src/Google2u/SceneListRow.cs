/*
 * One stage: display name, portrait index and Unity scene name, all set by the constructor.
 */
namespace Google2u
{
	public class SceneListRow
	{
		public string _Name;
		public int _PortraitIndex;
		public string _UnitySceneName;

		public SceneListRow(string name, int portraitIndex, string unitySceneName)
		{
			_Name = name;
			_PortraitIndex = portraitIndex;
			_UnitySceneName = unitySceneName;
		}
	}
}
