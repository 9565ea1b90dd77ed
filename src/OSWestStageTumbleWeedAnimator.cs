/*
 * Rolls TargetObject across from x -10 to 10 while the sprite hops in y and the shadow fades with
 * its height. After each pass the code waits, then restarts.
 */
using System;
using UnityEngine;

public class OSWestStageTumbleWeedAnimator : OSSceneAnimator, OSIAnimationController
{
	public GameObject TargetObject;
	public SpriteRenderer TargetShadow;
	
	protected override void Initialize()
    {
		base.Initialize();
		
		Animator.Controller = this;
		
		PlayAnimation();
    }
	
	void PlayAnimation()
	{
		// Cancels both tweens and moves the target back to the left edge before each new pass.
		LeanTween.cancel(TargetObject);
		LeanTween.cancel(this.SpriteToAnimate.gameObject);
		
		Vector3 targetObjectStartPos = TargetObject.transform.localPosition;
		targetObjectStartPos.x = -10.0f;
		TargetObject.transform.localPosition = targetObjectStartPos;
		
		LeanTween.value(this.SpriteToAnimate.gameObject, delegate(float value) 
		{
			if ( SpriteToAnimate )
			{
				Vector3 pos = this.SpriteToAnimate.gameObject.transform.localPosition;
				pos.y = value;
				this.SpriteToAnimate.gameObject.transform.localPosition = pos;
				
				Color col = TargetShadow.color;
				// Height 0 gives an alpha of 0.6 and the peak height of 0.5 gives 0.4, so the
				// shadow is faintest at the top of a hop.
				col.a = 0.2f + ((1.0f - value)) * 0.4f;
				TargetShadow.color = col;
			}
		}, 0.0f, 0.5f, 1.0f).setEase(LeanTweenType.easeInBounce).setLoopPingPong();
		
		LeanTween.value(TargetObject, delegate(float value) 
		{
			if ( TargetObject )
			{
				Vector3 pos = TargetObject.transform.localPosition;
				pos.x = value;
				// Eases toward the tweened x instead of jumping to it, and follows faster while
				// the sprite is high. Example: at 60 fps with y 0.5, the factor is 1/60 × 7 ≈
				// 0.117.
				TargetObject.transform.localPosition = Vector3.Lerp(
					TargetObject.transform.localPosition,
					pos,
					Time.deltaTime * ( 4.0f + 6.0f * this.SpriteToAnimate.gameObject.transform.localPosition.y )
				);
			}
		}, -10.0f, 10.0f, UnityEngine.Random.Range(10, 14)).setOnComplete(delegate() 
		{
			// The int Range gives a pass of 10–13 s and a pause of 17–47 s. The delayed call is
			// owned by this object, so Update can pause it too.
			LeanTween.delayedCall(this.gameObject, UnityEngine.Random.Range(17, 48), PlayAnimation);
		});
	}

    public void OnAnimationFinished(string animationName)
    {
    }
	
	bool ThisPrevPause = false;
	
	public void Update()
	{
		base.Update();
		if ( ThisPrevPause != GameSettings.Instance.IsGamePaused() )
		{
			if ( GameSettings.Instance.IsGamePaused() )
			{
				// Pauses the pending restart, the roll and the hop together.
				LeanTween.pause(this.gameObject);
				LeanTween.pause(TargetObject);
				LeanTween.pause(this.SpriteToAnimate.gameObject);
			}
			else
			{
				LeanTween.resume(this.gameObject);
				LeanTween.resume(TargetObject);
				LeanTween.resume(this.SpriteToAnimate.gameObject);
			}
			ThisPrevPause = GameSettings.Instance.IsGamePaused();
		}
	}
}
