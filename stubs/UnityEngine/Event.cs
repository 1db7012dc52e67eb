// Stand-in for UnityEngine.Event and EventType (engine core): the OnGUI event, null outside OnGUI.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
		ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
	}

	public sealed class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public int button { get; set; }
		public Vector2 mousePosition { get; set; }
		public char character { get; set; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type >= EventType.MouseDown && type <= EventType.MouseDrag || type == EventType.ContextClick; } }
		public void Use() { type = EventType.Used; }
	}
}
