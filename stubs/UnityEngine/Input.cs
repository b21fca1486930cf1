// Stand-in for Unity's Input and KeyCode: a key the host pressed (Engine.PressKey) reads as down, held and up
// during the next frame.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, H = 104, DownArrow = 274, LeftShift = 304, LeftCommand = 310 }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.keysDown.Contains(key); }
	}
}
