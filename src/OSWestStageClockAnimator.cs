/*
 * Turns the hour and minute hands to the system clock, and recomputes only when the minute or hour
 * changes.
 */
using System;
using UnityEngine;

public class OSWestStageClockAnimator : MonoBehaviour
{
	public GameObject HoursObject;
	public GameObject MinutesObject;

    void Update()
    {
		if ( LastMinutes != DateTime.Now.Minute || LastHours != DateTime.Now.Hour )
		{
			LastMinutes = DateTime.Now.Minute;
			LastHours = DateTime.Now.Hour;

			// Negative progress turns the hands clockwise about z. At 3:30, minutes give -0.5 ×
			// 360 = -180° and hours give 3.5 / -12 × 360 = -105°.
			float currentMinutesProgress = (LastMinutes / -60.0f);
			float currentHoursProgress = ((LastHours - currentMinutesProgress) / -12.0f);
			
			HoursObject.transform.localRotation = Quaternion.Euler(0, 0, currentHoursProgress * 360.0f);
			MinutesObject.transform.localRotation = Quaternion.Euler(0, 0, currentMinutesProgress * 360.0f);
		}
    }
	
	/// <summary>
	/// The initial -1 matches no real time, so the first Update sets both hands.
	/// </summary>
	float LastHours = -1.0f;
	float LastMinutes = -1.0f;
}
