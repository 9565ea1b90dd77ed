using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One element of the selection wheel (or the campaign's scene panel): a fighter or a stage.
/// Index is its place on the wheel, 0 in the centre.
/// </summary>
public class SelectionElement : MonoBehaviour
{
	public int Index = 0;
	[HideInInspector] public string Id;
	public SelectionButton SelectionButton;
	public RectTransform CanvasRectTransform;
	public Text NameText;
	public Image PortraitImage;
	public GentelmanAnimator GentelmanAnimator;

	/// <summary>
	/// A click on the centre element opens or closes its info.
	/// </summary>
	public virtual void OnClick()
	{
		if (Index == 0)
			NewSelectionController.Instance.OnInfo();
	}

	public void DisableButton()
	{
		SelectionButton.interactable = false;
	}

	/// <summary>
	/// Shows a fighter; mirror turns it to face left (the second player's).
	/// </summary>
	public void SetupGentelman(string id, string name, string scheme, GentelmanSpritesheet spritesheet, Google2u.GentelmenListRow desc, bool mirror)
	{
		Id = id;
		NameText.text = name;
		PortraitImage.gameObject.SetActive(false);
		GentelmanAnimator.gameObject.SetActive(true);
		GentelmanAnimator.transform.localScale = new Vector3(mirror ? -1.0f : 1.0f, 1.0f, 1.0f);
		GentelmanAnimator.Setup(spritesheet);
	}

	public void RefreshAnimator()
	{
		GentelmanAnimator.Refresh();
	}

	public void SetupScene(string sceneId, Google2u.SceneListRow desc, Sprite portrait)
	{
		Id = sceneId;
		NameText.text = desc._Name;
		PortraitImage.sprite = portrait;
		PortraitImage.gameObject.SetActive(true);
		GentelmanAnimator.gameObject.SetActive(false);
	}
}
