// Stand-in only (not Rewired API): the host's and tests' setters for the Rewired gamepad players.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class StandInPads
	{
		static readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

		static StandInPads() { StandInEngine.FrameEnded += EndFrame; }

		internal static Player Get(int id)
		{
			Player p;
			if (!players.TryGetValue(id, out p)) players[id] = p = new Player();
			return p;
		}

		public static void SetJoysticks(int player, int count) { Get(player).controllers.joystickCount = count; }
		/// <summary>GetButtonDown and GetButton are true during the next frame.</summary>
		public static void Press(int player, string action) { Get(player).Pressed.Add(action); }

		/// <summary>The axis keeps this value until changed.</summary>
		public static void SetAxis(int player, string axis, float v)
		{
			Player p = Get(player);
			if (v < 0 && p.GetAxis(axis) >= 0) p.NegativeDown.Add(axis);
			p.Axes[axis] = v;
		}

		public static void Reset()
		{
			foreach (Player p in players.Values)
			{
				p.Pressed.Clear(); p.Axes.Clear(); p.NegativeDown.Clear();
				p.controllers.joystickCount = 0;
			}
		}

		static void EndFrame()
		{
			foreach (Player p in players.Values) { p.Pressed.Clear(); p.NegativeDown.Clear(); }
		}
	}
}
