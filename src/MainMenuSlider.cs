using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings row: a focusable button with a slider moved by left/right; the slider sets the
/// master volume.
/// </summary>
public class MainMenuSlider : MonoBehaviour
{
	public Button Button;
	public Slider Slider;

	void Start()
	{
		Slider.value = AudioListener.volume;
		Slider.onValueChanged.AddListener(delegate (float volume) { AudioListener.volume = volume; });
	}
}
