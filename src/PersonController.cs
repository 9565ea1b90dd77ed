public class PersonController
{
	/// <summary>
	/// The player whose sentence is spoken at the end of a round.
	/// </summary>
	public static int CurrentGameSentenceSpeakPlayerIndex = 0;
}
