using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button of a campaign stage (or of the main portrait, StageIndex -1); its frame shows the
/// highlighted sprite set while its stage is the selected one.
/// </summary>
public class StageButton : Button
{
	[System.Serializable]
	public class StageButtonSpriteSet
	{
		public Sprite FrameSprite;
	}

	public int StageIndex;
	public Image BottomArrowImage;
	public StageButtonSpriteSet SpriteSetNormal = new StageButtonSpriteSet();
	public StageButtonSpriteSet SpriteSetHighlighted = new StageButtonSpriteSet();

	public void RefreshState()
	{
		bool selected = SingleModeInfoController.Instance && SingleModeInfoController.Instance.GetCurrentStageElementID() == StageIndex;
		SetSpriteSet(selected ? SpriteSetHighlighted : SpriteSetNormal);
	}

	public void SetSpriteSet(StageButtonSpriteSet spriteSet)
	{
		StageElement element = GetComponent<StageElement>();
		if (element && element.FrameImage)
			element.FrameImage.sprite = spriteSet.FrameSprite;
	}
}
