using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen's header: title, icon and subtitle in a label container that slides in and out.
/// </summary>
public class MenuLayout : MonoBehaviour
{
	public RectTransform LabelContainerRectTransform;
	public Vector2 DefaultLabelContainerAnchoredPosition;
	public Text Label;
	public Image Icon;
	public Text Subtitle;
	public List<Sprite> IconSprites = new List<Sprite>();

	/// <summary>
	/// title is a term or a text already translated; an empty subtitle term hides the subtitle.
	/// </summary>
	public void Setup(string title, string iconSpriteName, string subtitleTerm)
	{
		string translated = ScriptLocalization.Get(title);
		Label.text = string.IsNullOrEmpty(translated) ? title : translated;
		Icon.sprite = IconSprites.Find(sprite => sprite.name == iconSpriteName);
		Subtitle.gameObject.SetActive(subtitleTerm.Length > 0);
		if (subtitleTerm.Length > 0)
			Subtitle.text = ScriptLocalization.Get(subtitleTerm);
	}

	/// <summary>
	/// Spawns a copy of target's image (with sprite instead, when given) under parent that starts at
	/// alpha and fades out over time, growing when grow is set; it destroys itself at the end.
	/// behind puts it under parent's other children; keepColor keeps target's tint.
	/// </summary>
	public static GameObject SpawnGhostSplash(GameObject target, Transform parent, Sprite sprite, float alpha, float time, bool grow, bool behind = false, bool keepColor = false)
	{
		Image source = target.GetComponent<Image>();
		GameObject ghost = new GameObject(target.name + "Ghost", typeof(RectTransform));
		ghost.transform.SetParent(parent, false);
		if (behind)
			ghost.transform.SetAsFirstSibling();
		RectTransform rect = (RectTransform)ghost.transform;
		rect.sizeDelta = ((RectTransform)target.transform).sizeDelta;
		rect.position = target.transform.position;

		Image image = ghost.AddComponent<Image>();
		image.sprite = sprite ? sprite : source.sprite;
		Color color = keepColor ? source.color : Color.white;
		color.a = alpha;
		image.color = color;

		LeanTween.value(ghost, factor =>
		{
			Color c = image.color;
			c.a = alpha * factor;
			image.color = c;
			if (grow)
				rect.localScale = Vector3.one * (2f - factor);
		}, 1f, 0f, time).setOnComplete(() => Destroy(ghost));
		return ghost;
	}
}
