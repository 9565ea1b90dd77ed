using UnityEngine;

/// <summary>
/// The credits shown on the results screen after the last unlock; its CanvasGroup fades it out.
/// </summary>
public class CreditsScreen : MonoBehaviour
{
	public float FadeTime = 0.5f;

	public void FadeOut()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		LeanTween.value(gameObject, alpha => group.alpha = alpha, 1f, 0f, FadeTime).setOnComplete(() => gameObject.SetActive(false));
	}
}
