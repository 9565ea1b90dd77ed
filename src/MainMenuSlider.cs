using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings row: a focusable button with a slider moved by left/right.
/// </summary>
public class MainMenuSlider : MonoBehaviour
{
	public Button Button;
	public Slider Slider;
}
