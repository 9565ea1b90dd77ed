/// <summary>
/// Where a fighter's frames sit: the sheet's name and the offset of the first frame in it.
/// </summary>
public class GentelmanSpritesheet
{
	public string Sheet;
	public int OffsetX;
	public int OffsetY;

	public GentelmanSpritesheet(string sheet, int offsetX, int offsetY)
	{
		Sheet = sheet;
		OffsetX = offsetX;
		OffsetY = offsetY;
	}
}
