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
		return Placeholder(row._Name);
	}

	/// <summary>
	/// A blank placeholder sprite with that name, standing for missing art.
	/// </summary>
	public static Sprite Placeholder(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
