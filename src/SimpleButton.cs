using UnityEngine.UI;

/// <summary>
/// A plain button that submit can click.
/// </summary>
public class SimpleButton : Button
{
	public bool CanOnClick = true;

	public void OnClick()
	{
		onClick.Invoke();
	}
}
