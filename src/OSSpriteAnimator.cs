using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the frames of named clips on a sprite over time. A clip played once tells Controller
/// when it ends and keeps its last frame; a looping clip starts over.
/// </summary>
public class OSSpriteAnimator
{
	public class Clip
	{
		public List<Sprite> Frames;
		public float FrameTime;

		public Clip(List<Sprite> frames, float frameTime)
		{
			Frames = frames;
			FrameTime = frameTime;
		}
	}

	public OSIAnimationController Controller;
	public SpriteRenderer SpriteToAnimate;
	public Dictionary<string, Clip> Clips = new Dictionary<string, Clip>();

	string CurrentName;
	bool Loop;
	float Elapsed;

	public OSSpriteAnimator(SpriteRenderer spriteToAnimate)
	{
		SpriteToAnimate = spriteToAnimate;
	}

	public void AddClip(string name, Clip clip)
	{
		Clips[name] = clip;
	}

	public void Play(string name)
	{
		Begin(name, false);
	}

	public void PlayLoop(string name)
	{
		Begin(name, true);
	}

	void Begin(string name, bool loop)
	{
		CurrentName = name;
		Loop = loop;
		Elapsed = 0f;
		Show(0);
	}

	/// <summary>
	/// Advances the current clip by deltaTime seconds.
	/// </summary>
	public void Update(float deltaTime)
	{
		if (CurrentName == null)
			return;
		Clip clip = Clips[CurrentName];
		Elapsed += deltaTime;
		float length = clip.FrameTime * clip.Frames.Count;
		if (Elapsed >= length)
		{
			if (!Loop)
			{
				string finished = CurrentName;
				CurrentName = null;
				if (Controller != null)
					Controller.OnAnimationFinished(finished);
				return;
			}
			Elapsed = length > 0f ? Elapsed % length : 0f;
		}
		Show((int)(Elapsed / clip.FrameTime));
	}

	void Show(int frame)
	{
		Clip clip = Clips[CurrentName];
		if (SpriteToAnimate && frame < clip.Frames.Count)
			SpriteToAnimate.sprite = clip.Frames[frame];
	}
}
