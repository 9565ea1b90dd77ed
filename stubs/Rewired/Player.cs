// Stand-in for Rewired's Player: named buttons and axes, as set by the host for a frame.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public class Player
	{
		internal readonly HashSet<string> Pressed = new HashSet<string>();
		internal readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		internal readonly HashSet<string> NegativeDown = new HashSet<string>();
		readonly ControllerHelper helper = new ControllerHelper();

		public ControllerHelper controllers { get { return helper; } }

		public bool GetButtonDown(string actionName) { return Pressed.Contains(actionName); }
		/// <summary>
		/// This reads the same set as GetButtonDown, so a held button is true only in the frame it
		/// was pressed, unlike Rewired.
		/// </summary>
		public bool GetButton(string actionName) { return Pressed.Contains(actionName); }
		public float GetAxis(string actionName) { float v; return Axes.TryGetValue(actionName, out v) ? v : 0f; }
		public bool GetAnyButton() { return Pressed.Count > 0 || Axes.Values.Any(v => v > 0); }
		public bool GetAnyButtonDown() { return Pressed.Count > 0; }
		public bool GetAnyNegativeButton() { return Axes.Values.Any(v => v < 0); }
		public bool GetAnyNegativeButtonDown() { return NegativeDown.Count > 0; }

		public class ControllerHelper
		{
			public int joystickCount { get; internal set; }
		}
	}
}
