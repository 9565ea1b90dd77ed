using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with a short hit animation.
/// </summary>
public class HitButton : Button
{
	/// <summary>
	/// False while the hit animation plays.
	/// </summary>
	public bool CanOnClick = true;
	public float HitTime = 0.25f;

	/// <summary>
	/// Runs clicked and the animation, at whose end finished runs.
	/// </summary>
	protected void Hit(System.Action clicked, System.Action finished)
	{
		if (!CanOnClick)
			return;
		CanOnClick = false;
		clicked();
		LeanTween.value(gameObject, factor => transform.localScale = Vector3.one * factor, 0.8f, 1f, HitTime).setOnComplete(() =>
		{
			CanOnClick = true;
			finished();
		});
	}
}
