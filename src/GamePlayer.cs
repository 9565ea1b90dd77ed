using UnityEngine;

/// <summary>
/// One side of a fight: its hand of atom buttons and its comeback panel.
/// </summary>
public class GamePlayer : MonoBehaviour
{
	public HandButton[] Hand = new HandButton[0];
	public ComebackPanel MyComebackPanel;
}
