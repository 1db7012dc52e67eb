// Stand-in for UnityEngine.Event and EventType (engine core): the OnGUI event, null outside OnGUI.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, Ignore = 11
	}

	public sealed class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public int button { get; set; }
		public Vector2 mousePosition { get; set; }
	}
}
