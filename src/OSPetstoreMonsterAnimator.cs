/*
 * Makes itself the animator's controller and registers the smile clip. It plays the smile after a
 * random wait, and when the smile finishes it loops the idle clip and schedules the next smile.
 */
using System;
using UnityEngine;

public class OSPetstoreMonsterAnimator : OSSceneAnimator, OSIAnimationController
{
    public OSSceneAnimationClip SmileClip;

    protected override void Initialize()
    {
		base.Initialize();
		
		Animator.Controller = this;
		
		Animator.AddClip(this.SmileClip.name, this.SmileClip.GetClip());
		
		SetRandomSmile();
    }
	
	void SetRandomSmile()
	{
		// The int overload excludes its maximum, so the wait is 5 to 9 whole seconds.
		LeanTween.delayedCall(UnityEngine.Random.Range(5, 10), delegate() 
        {
			Animator.Play(SmileClip.name);
		});
	}

    public void OnAnimationFinished(string animationName)
    {		
        if ( animationName == SmileClip.name )
        {
			Animator.PlayLoop(this.IdleClip.name);
			SetRandomSmile();
        }
    }
}
