/*
 * Three counts per row, weak, mediocre and strong comebacks, filled in constructor argument order.
 */
namespace Google2u
{
	public class ComebacksUnlockRow
	{
		public int _WEAK_COMEBACK;
		public int _MEDIOCRE_COMEBACK;
		public int _STRONG_COMEBACK;

		public ComebacksUnlockRow(int weak, int mediocre, int strong)
		{
			_WEAK_COMEBACK = weak;
			_MEDIOCRE_COMEBACK = mediocre;
			_STRONG_COMEBACK = strong;
		}
	}
}
