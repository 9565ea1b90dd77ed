using UnityEngine;

/// <summary>
/// Base of the stage animators: makes the sprite animator on SpriteToAnimate, loops IdleClip, and
/// advances the animation each frame unless the game is paused.
/// </summary>
public class OSSceneAnimator : MonoBehaviour
{
	public SpriteRenderer SpriteToAnimate;
	public OSSceneAnimationClip IdleClip;
	public AudioSource Audio;

	public OSSpriteAnimator Animator;

	protected void Start()
	{
		Initialize();
	}

	protected virtual void Initialize()
	{
		Animator = new OSSpriteAnimator(SpriteToAnimate);
		Animator.AddClip(IdleClip.name, IdleClip.GetClip());
		Animator.PlayLoop(IdleClip.name);
	}

	public void PlayAudio()
	{
		if (Audio)
			Audio.Play();
	}

	public virtual void OnAnimationFinished(string animationName)
	{
		Animator.PlayLoop(IdleClip.name);
	}

	protected void Update()
	{
		if (!GameSettings.Instance.IsGamePaused())
			Animator.Update(Time.deltaTime);
	}
}
