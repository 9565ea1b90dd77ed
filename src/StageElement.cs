using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One campaign stage on the stage strip: opponent portrait, frame and its three parrots.
/// </summary>
public class StageElement : MonoBehaviour
{
	public StageButton MyStageButton;
	public Image BottomArrowImage;
	public RectTransform[] ParrotsSlots;
	public Image[] ParrotsImages;
	public Sprite DisabledParotSprite;
	public Sprite GoldParotSprite;
	public RectTransform ContentRectTransform;
	public Image FrameImage;
	public Image PortraitImage;
	public Sprite ActiveFrameSprite;
	public Transform PortraitContainer;
}
