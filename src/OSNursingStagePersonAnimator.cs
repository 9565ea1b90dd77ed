/*
 * Walks a GameObject between StartPos and EndPos with LeanTween, adding a cosine bounce, after a
 * random delay and over a random duration. When a walk ends, the code either replays at once or,
 * by chance, first sends a second object from a start point through a middle point to an end
 * point. Replay can swap the endpoints and mirror the walker. Update forwards the game's pause
 * state to the tweens on both objects.
 */
using System;
using UnityEngine;
using Rewired;

public class OSNursingStagePersonAnimator : MonoBehaviour
{
	public GameObject GameObjectToControll = null;
	public Vector3 StartPos;
	public Vector3 EndPos;
	
	public bool RevertPos = true;
	public bool Flip = true;
	public float MinDelay = 5;
	public float MaxDelay = 10;
	public float StartDelayOffset = 0;
	public float BounceFactor = 0.1f;
	public float BounceSpeed = 2;
	public float MinMoveTime = 6;
	public float MaxMoveTime = 8;
	
	public GameObject DieGameObjectToControll = null;
	public Vector3 DieStartLPos;
	public Vector3 DieStartRPos;
	public Vector3 DieMiddlePos;
	public Vector3 DieEndPos;
	public Vector3 DieRandomOffsetPosSpread;
	Vector3 DieRandomOffsetPos;
	public float DieSpeedStart = 1;
	public float DieSpeedEnd = 3;
	public float DiePropability = 0.2f;
	
	bool PrevPause = false;

	void Start()
	{
		// Only the first walk's delay is raised: setDelay has already drawn its value before the
		// range is restored. Example: a range of 5–10 with an offset of 3 gives a first delay of
		// 8–13, then 5–10.
		MinDelay += StartDelayOffset;
		MaxDelay += StartDelayOffset;
		
		PlayAnimation();
		
		MinDelay -= StartDelayOffset;
		MaxDelay -= StartDelayOffset;
	}
	
	void PlayAnimation()
	{
		// Drops any running walk so that the tweens on this object do not stack.
		LeanTween.cancel(GameObjectToControll);
		
		if ( DieGameObjectToControll )
		{
			DieGameObjectToControll.transform.position = DieStartLPos;
		}
		
		LeanTween.value(GameObjectToControll, delegate(float value) 
		{
			if ( GameObjectToControll )
			{
				Vector3 tweening = Vector3.zero;
				if ( BounceFactor > 0.0f && BounceSpeed > 0.0f )
				{
					// The offset runs from 0 to BounceFactor. With BounceSpeed 2, value 0.25 gives
					// cos(π) = -1 and an offset of 0, and value 0.5 gives the full BounceFactor
					// again.
					tweening.y = BounceFactor * (0.5f + 0.5f * Mathf.Cos(Mathf.PI * 2.0f * value * BounceSpeed));
				}
				GameObjectToControll.transform.position = Vector3.Lerp(
					StartPos,
					EndPos,
					value
				) + tweening;
			}
		}, 0.0f, 1.0f, UnityEngine.Random.Range(MinMoveTime, MaxMoveTime)).setOnComplete(delegate() 
		{
			// With DiePropability 0.2, about one walk in five takes the second branch; without a
			// second object it always replays.
			if ( DieGameObjectToControll == null || UnityEngine.Random.value >= DiePropability )
			{
				Replay();
			}
			else
			{
				// A new x and y offset within ±spread is drawn for each run. z is never assigned
				// and stays 0.
				DieRandomOffsetPos.x = DieRandomOffsetPosSpread.x * (UnityEngine.Random.value * 2.0f - 1.0f);
				DieRandomOffsetPos.y = DieRandomOffsetPosSpread.y * (UnityEngine.Random.value * 2.0f - 1.0f);
				
				LeanTween.value(DieGameObjectToControll, delegate(float valueStart) 
				{
					if ( DieGameObjectToControll )
					{
						// Starts from whichever of the left and right points lies nearer to
						// EndPos, the end the walker has just reached.
						Vector3 dieStartPos = DieStartLPos;
						Vector3 distToEnd = DieStartRPos - EndPos;
						if ( distToEnd.magnitude < (DieStartLPos - EndPos).magnitude )
						{
							dieStartPos = DieStartRPos;
						}
						
						DieGameObjectToControll.transform.position = Vector3.Lerp(
							dieStartPos,
							DieMiddlePos,
							valueStart
						) + DieRandomOffsetPos;
					}
				}, 0.0f, 1.0f, DieSpeedStart).setEase(LeanTweenType.easeInSine).setOnComplete(delegate() 
				{
					if ( DieGameObjectToControll )
					{
						LeanTween.value(DieGameObjectToControll, delegate(float valueEnd) 
						{
							if ( DieGameObjectToControll )
							{
								DieGameObjectToControll.transform.position = Vector3.Lerp(
									DieMiddlePos,
									DieEndPos,
									valueEnd
								) + DieRandomOffsetPos;
							}
						}, 0.0f, 1.0f, DieSpeedEnd).setEase(LeanTweenType.easeInSine).setOnComplete(delegate() 
						{
							Replay();
						});
					}
				});
			}
		}).setDelay(UnityEngine.Random.Range(MinDelay, MaxDelay));
	}
	
	/// <summary>
	/// With RevertPos, the endpoints are swapped and PlayAnimation runs twice. The second call
	/// cancels the tween created by the first, so one walk remains, and it uses the flipped scale.
	/// </summary>
	void Replay()
	{
		if ( RevertPos )
		{
			Vector3 temp = EndPos;
			EndPos = StartPos;
			StartPos = temp;
			PlayAnimation();
		}
		
		if ( Flip )
		{
			Vector3 scale = GameObjectToControll.transform.localScale;
			scale.x *= -1.0f;
			GameObjectToControll.transform.localScale = scale;
		}
		
		PlayAnimation();
	}
	
	void Update()
	{
		// Acts only when the pause state changes, so pause and resume are called once for each
		// transition.
		if ( PrevPause != GameSettings.Instance.IsGamePaused() )
		{
			if ( GameSettings.Instance.IsGamePaused() )
			{
				LeanTween.pause(GameObjectToControll);
				LeanTween.pause(DieGameObjectToControll);
			}
			else
			{
				LeanTween.resume(GameObjectToControll);
				LeanTween.resume(DieGameObjectToControll);
			}
			PrevPause = GameSettings.Instance.IsGamePaused();
		}
	}
}
