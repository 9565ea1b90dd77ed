/*
 * Switches ObjectToToggle on and off indefinitely. Each wait is drawn from the on range or the off
 * range, depending on the object's state when the wait is scheduled. The delayed calls are owned
 * by this component's GameObject, so Update can pause them with the game.
 */
using System;
using UnityEngine;
using Rewired;

public class OSNursingStageWindowAnimator1 : MonoBehaviour
{
	public GameObject ObjectToToggle = null;
	
	public bool DefaultActive = false;
	
	public float MinDelayWhenOn;
	public float MaxDelayWhenOn;
	
	public float MinDelayWhenOff;
	public float MaxDelayWhenOff;
	
	bool PrevPause = false;

	void Start()
	{
		if ( ObjectToToggle )
		{
			ObjectToToggle.SetActive(DefaultActive);
		}
		
		PlayAnimation();
	}
	
	void PlayAnimation()
	{
		if ( ObjectToToggle == null )
		{
			return;
		}
		
		float minDelay = MinDelayWhenOn;
		float maxDelay = MaxDelayWhenOn;
		
		if ( ObjectToToggle.GetActive() == false )
		{
			minDelay = MinDelayWhenOff;
			maxDelay = MaxDelayWhenOff;
		}
		
		// Toggling stops once the current state's range is empty or its maximum is 0. Example: off
		// delays of 2 and 2 leave the object off after it next turns off.
		if ( maxDelay > 0.0f && maxDelay > minDelay )
		{
			LeanTween.delayedCall(this.gameObject, UnityEngine.Random.Range(minDelay, maxDelay), delegate() 
			{
				if ( ObjectToToggle != null )
				{
					ObjectToToggle.SetActive(!ObjectToToggle.GetActive());
					
					// Each toggle schedules the next, forming the loop.
					PlayAnimation();
				}
			});
		}
	}
	
	void Update()
	{
		if ( PrevPause != GameSettings.Instance.IsGamePaused() )
		{
			if ( GameSettings.Instance.IsGamePaused() )
			{
				LeanTween.pause(this.gameObject);
			}
			else
			{
				LeanTween.resume(this.gameObject);
			}
			PrevPause = GameSettings.Instance.IsGamePaused();
		}
	}
}
