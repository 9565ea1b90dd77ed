/*
 * Slides the animated sprite's local x from -10 to 10 over RideTime seconds on a clamped loop,
 * with PlayAudio attached as the completion callback. Update runs the base update and also
 * forwards the game's pause state to that tween.
 */
using UnityEngine;

public class OSWestStageTrainAnimator : OSSceneAnimator, OSIAnimationController
{
	public float RideTime = 40.0f;
	
	protected override void Initialize()
    {
		base.Initialize();
		
		Animator.Controller = this;
		
		LeanTween.value(this.SpriteToAnimate.gameObject, delegate(float value) 
		{
			if ( SpriteToAnimate )
			{
				Vector3 pos = this.SpriteToAnimate.gameObject.transform.localPosition;
				pos.x = value;
				this.SpriteToAnimate.gameObject.transform.localPosition = pos;
			}
		}, -10.0f, 10.0f, RideTime).setOnComplete(delegate(){
			PlayAudio();
		}).setLoopClamp();
    }

    public void OnAnimationFinished(string animationName)
    {
		base.OnAnimationFinished(animationName);
    }
	
	bool ThisPrevPause = false;
	
	public void Update()
	{
		base.Update();
		// Tracks pause changes in its own field, so that the sprite's tween is paused or resumed
		// once per change.
		if ( ThisPrevPause != GameSettings.Instance.IsGamePaused() )
		{
			if ( GameSettings.Instance.IsGamePaused() )
			{
				LeanTween.pause(this.SpriteToAnimate.gameObject);
			}
			else
			{
				LeanTween.resume(this.SpriteToAnimate.gameObject);
			}
			ThisPrevPause = GameSettings.Instance.IsGamePaused();
		}
	}
}
