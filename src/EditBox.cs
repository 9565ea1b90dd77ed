using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A multi-line text field.
/// </summary>
public class EditBox : MonoBehaviour
{
	public InputField MyInputField;
}
