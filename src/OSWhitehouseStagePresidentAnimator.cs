/*
 * Repeatedly picks one of the sprite renderers, gives it a random sprite, raises it by
 * AnimationOffset with a bounce, holds it, lowers it back, and then picks again after a random
 * delay. CurrentGameObject and CurrentSprite remember the last pick, so that the next pick tends
 * to differ and Update can pause that object's tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class OSWhitehouseStagePresidentAnimator : MonoBehaviour
{
	GameObject CurrentGameObject = null;
	Sprite CurrentSprite = null;
	
	public List<Sprite> SpritesList = new List<Sprite>();
	public List<SpriteRenderer> SpriteRenderersToControll = new List<SpriteRenderer>();
	Vector3 StartPos;
	Vector3 EndPos;
	
	public float MinDelay = 5;
	public float MaxDelay = 10;
	public float StartDelayOffset = 0;
	public float AnimationOffset = 2.0f;
	public float BounceFactor = 0.1f;
	public float BounceSpeed = 2;
	public float MinMoveTime = 6;
	public float MaxMoveTime = 8;
	
	bool PrevPause = false;

	void Start()
	{
		// The offset applies only to the first delay, as setDelay has already drawn its value when
		// the range is restored.
		MinDelay += StartDelayOffset;
		MaxDelay += StartDelayOffset;
		
		// Every renderer starts lowered by AnimationOffset, so that each rise ends at its placed
		// position.
		foreach ( SpriteRenderer rend in SpriteRenderersToControll )
		{
			rend.transform.position = rend.transform.position + new Vector3(0, -AnimationOffset, 0);
		}
		
		PlayAnimation();

		MinDelay -= StartDelayOffset;
		MaxDelay -= StartDelayOffset;
	}
	
	void PlayAnimation()
	{
		if ( CurrentGameObject )
		{
			LeanTween.cancel(CurrentGameObject);
		}
		
		SpriteRenderer newRend = null;
		// Up to ten draws are made to find a renderer other than the last one. With a single
		// renderer, the same one is reused.
		for ( int i = 0; i < 10 && (!newRend || newRend.gameObject == CurrentGameObject); i++ )
		{
			newRend = SpriteRenderersToControll[ UnityEngine.Random.Range(0, SpriteRenderersToControll.Count) ];
		}
		if ( null == newRend )
		{
			return;
		}
		
		newRend.sprite = SpritesList[ UnityEngine.Random.Range(0, SpritesList.Count) ];
		// Up to ten draws are made to find a sprite other than the last one. With a single sprite,
		// it repeats.
		for ( int i = 0; i < 10 && (!newRend || newRend.sprite == CurrentSprite); i++ )
		{
			newRend.sprite = SpritesList[ UnityEngine.Random.Range(0, SpritesList.Count) ];
		}
		
		CurrentGameObject = newRend.gameObject;
		CurrentSprite = newRend.sprite;
		
		StartPos = CurrentGameObject.transform.position;
		EndPos = CurrentGameObject.transform.position + new Vector3(0, AnimationOffset, 0);
		
		LeanTween.value(CurrentGameObject, delegate(float value) 
		{
			if ( CurrentGameObject )
			{
				Vector3 tweening = Vector3.zero;
				if ( BounceFactor > 0.0f && BounceSpeed > 0.0f )
				{
					tweening.y = BounceFactor * (0.5f + 0.5f * Mathf.Cos(Mathf.PI * 2.0f * value * BounceSpeed));
				}
				
				// Maps the 0–3 tween to rise, hold and fall: value 0.5 gives t 0.5, 1.5 gives 1,
				// and 2.5 gives 0.5. The bounce is scaled by t so that it fades out at the rest
				// position.
				float t = value;
				if ( t >= 1.0f && t < 2.0f )
				{
					t = 1.0f;
				}
				else if ( t >= 2.0f )
				{
					t = 3.0f - t;
				}
				tweening *= t;
				
				CurrentGameObject.transform.position = Vector3.Lerp(
					StartPos,
					EndPos,
					t
				) + tweening;
			}
		}, 0.0f, 3.0f, UnityEngine.Random.Range(MinMoveTime, MaxMoveTime)).setOnComplete(delegate() 
		{
			// Snaps to the lowered position so that the next cycle starts from it.
			CurrentGameObject.transform.position = StartPos;
			Replay();
		}).setDelay(UnityEngine.Random.Range(MinDelay, MaxDelay));
	}
	
	void Replay()
	{
		PlayAnimation();
	}
	
	void Update()
	{
		if ( PrevPause != GameSettings.Instance.IsGamePaused() )
		{
			if ( GameSettings.Instance.IsGamePaused() )
			{
				// Only the current object's tween is paused.
				LeanTween.pause(CurrentGameObject);
			}
			else
			{
				LeanTween.resume(CurrentGameObject);
			}
			PrevPause = GameSettings.Instance.IsGamePaused();
		}
	}
}
