using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays a fighter's clips cut from its spritesheet: "idle" looping, "select" once when the
/// fighter is chosen. The sheet is read from its file when there is one (a workshop skin);
/// built-in art is missing, so theirs is a blank texture of the sheet's name.
/// </summary>
public class GentelmanAnimator : MonoBehaviour
{
	public SpriteRenderer SpriteToAnimate;
	public int FrameSize = 128;
	public float FrameTime = 0.1f;

	private OSSpriteAnimator Animator;

	public OSSpriteAnimator GetAnimator()
	{
		return Animator;
	}

	/// <summary>
	/// Row r of the sheet, from the fighter's offset, holds clip r's two frames side by side.
	/// </summary>
	public void Setup(GentelmanSpritesheet spritesheet)
	{
		string[] clips = { "idle", "select" };
		Texture2D sheet = new Texture2D(spritesheet.OffsetX + FrameSize * 2, spritesheet.OffsetY + FrameSize * clips.Length, TextureFormat.RGBA32, false);
		if (File.Exists(spritesheet.Sheet))
			sheet.LoadImage(File.ReadAllBytes(spritesheet.Sheet));
		sheet.name = spritesheet.Sheet;
		Animator = new OSSpriteAnimator(SpriteToAnimate);
		for (int c = 0; c < clips.Length; c++)
		{
			List<Sprite> frames = new List<Sprite>();
			for (int f = 0; f < 2; f++)
			{
				Sprite frame = Sprite.Create(sheet, new Rect(spritesheet.OffsetX + f * FrameSize, spritesheet.OffsetY + c * FrameSize, FrameSize, FrameSize), new Vector2(0.5f, 0.0f));
				frame.name = spritesheet.Sheet + "_" + clips[c] + f;
				frames.Add(frame);
			}
			Animator.AddClip(clips[c], new OSSpriteAnimator.Clip(frames, FrameTime));
		}
	}

	public void Refresh()
	{
		Animator.PlayLoop("idle");
	}

	public void OnSelectAndApprove()
	{
		Animator.Play("select");
	}

	void Update()
	{
		if (Animator != null)
			Animator.Update(Time.deltaTime);
	}
}
