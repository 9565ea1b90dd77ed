/*
 * One fighter's name, spritesheet and offsets, animation scheme and _VO_ID, all set by the
 * constructor; _Bio is not a constructor argument and stays empty unless set.
 */
namespace Google2u
{
	public class GentelmenListRow
	{
		public string _Name;
		public string _Spritesheet;
		public int _SpritesheetOffsetX;
		public int _SpritesheetOffsetY;
		public string _AnimationScheme;
		public string _VO_ID;
		public string _Bio = string.Empty;

		public GentelmenListRow(string name, string spritesheet, int offsetX, int offsetY, string animationScheme, string voId)
		{
			_Name = name;
			_Spritesheet = spritesheet;
			_SpritesheetOffsetX = offsetX;
			_SpritesheetOffsetY = offsetY;
			_AnimationScheme = animationScheme;
			_VO_ID = voId;
		}
	}
}
