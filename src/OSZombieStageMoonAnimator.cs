/*
 * Switches ObjectToToggle on and off with random waits, in the same way as the nursing-stage
 * window. Each frame it also mirrors the object toward the player who is currently active, which
 * it reads from the game controller according to the phase: round, end of round, or intro and
 * outro.
 */
using System;
using UnityEngine;
using Rewired;

public class OSZombieStageMoonAnimator : MonoBehaviour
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
		
		// An empty range, or a maximum of 0, for the current state stops the toggling.
		if ( maxDelay > 0.0f && maxDelay > minDelay )
		{
			LeanTween.delayedCall(this.gameObject, UnityEngine.Random.Range(minDelay, maxDelay), delegate() 
			{
				if ( ObjectToToggle != null )
				{
					ObjectToToggle.SetActive(!ObjectToToggle.GetActive());
					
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
		
		if ( GameBaseController.Instance && ObjectToToggle )
		{
			// -1 means no phase matched, and then the scale is left as it is.
			int activeRoleIndex = -1;
			if ( GameBaseController.Instance.IsDuringRound() )
			{
				activeRoleIndex = GameBaseController.Instance.GetCurrentPlayerIndex();
			}
			else if ( GameBaseController.Instance.IsDuringEndRound() )
			{
				activeRoleIndex = PersonController.CurrentGameSentenceSpeakPlayerIndex;
			}
			else if ( GameBaseController.Instance.IsDuringOutro() ||
						GameBaseController.Instance.IsDuringIntro() )
			{
				activeRoleIndex = Sentence.LastPlayedRoleIndex;
			}
			
			// Role 0 mirrors the object on x and role 1 restores the normal scale; any other index
			// leaves the scale unchanged.
			if ( activeRoleIndex == 0 )
			{
				this.ObjectToToggle.transform.localScale = new Vector3(-1, 1, 1);
			}
			else if ( activeRoleIndex == 1 )
			{
				this.ObjectToToggle.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}
}
