// Stand-in for the Rewired input library: gamepad players whose state the host sets through StandInPads.
namespace Rewired
{
	public static class ReInput
	{
		static readonly PlayerHelper helper = new PlayerHelper();
		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get { return helper; } }

		public class PlayerHelper
		{
			public Player GetPlayer(int playerId) { return StandInPads.Get(playerId); }
		}
	}
}
