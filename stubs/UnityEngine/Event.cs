// Stand-in for UnityEngine.Event and EventType (engine core): the OnGUI event, null outside OnGUI.
namespace UnityEngine
{
	public enum EventType
	{
		KeyDown = 4, KeyUp = 5,
		Repaint = 7, Layout = 8
	}

	public sealed class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
	}
}
