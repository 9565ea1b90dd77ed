using UnityEngine;

/// <summary>
/// The computer player: on its turn during a round it asks its strategy for one atom every
/// ThinkTime seconds and plays that button; with no choice its turn ends.
/// </summary>
public class AIController : MonoBehaviour
{
	public class AIChoice
	{
		public enum Choice { CLOUD, HAND }

		public Choice Source;
		public int Index;
		// a loaded comeback from the comeback panel instead of a button
		public bool Comeback;

		public AIChoice(Choice source, int index, bool comeback = false)
		{
			Source = source;
			Index = index;
			Comeback = comeback;
		}
	}

	public int PlayerIndex = 1;
	public float ThinkTime = 1f;

	AIStrategy Strategy;
	float Timer = 0f;

	void Awake()
	{
		Strategy = new SimpleAIStrategy();
	}

	void Update()
	{
		GameBaseController game = GameBaseController.Instance;
		if (!game || game.Paused || !game.IsDuringRound() || game.GetCurrentPlayerIndex() != PlayerIndex)
		{
			Timer = 0f;
			return;
		}
		Timer += Time.deltaTime;
		if (Timer < ThinkTime)
			return;
		Timer = 0f;

		AIChoice choice = Strategy.MakeChoice(PlayerIndex);
		if (choice == null)
			game.EndTurn();
		else if (choice.Comeback)
			game.Players[PlayerIndex].MyComebackPanel.Use();
		else if (choice.Source == AIChoice.Choice.CLOUD)
			Cloud.Instance.CloudButtons[choice.Index].Play(PlayerIndex);
		else
			game.Players[PlayerIndex].Hand[choice.Index].Play(PlayerIndex);
	}
}
