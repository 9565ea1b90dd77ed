using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named clip as set in a scene: its frames and the time each frame shows.
/// </summary>
[Serializable]
public class OSSceneAnimationClip
{
	public string name;
	public List<Sprite> Frames = new List<Sprite>();
	public float FrameTime = 0.1f;

	public OSSpriteAnimator.Clip GetClip()
	{
		return new OSSpriteAnimator.Clip(Frames, FrameTime);
	}
}
