using UnityEngine;

public class OSAnimationManager : MonoBehaviour
{
	public static OSAnimationManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// A blank placeholder portrait named after the fighter.
	/// </summary>
	public Sprite GetPortrait(Google2u.GentelmenListRow row)
	{
		Sprite sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = row._Name;
		return sprite;
	}
}
