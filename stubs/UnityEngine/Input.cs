// Stand-in for the Unity engine: the mouse, the keys and the touch keyboard, which the host sets
// for the next frame.
namespace UnityEngine
{
	public enum KeyCode { Escape }

	public enum TouchScreenKeyboardType { Default }

	public static class Input
	{
		static bool s_bDown;
		static bool s_bUp;
		static KeyCode? s_eKey;

		public static Vector3 mousePosition { get; private set; }

		public static bool multiTouchEnabled { get; set; }

		public static int touchCount => 0;

		public static bool GetMouseButtonDown(int button) => button == 0 && s_bDown;

		public static bool GetMouseButtonUp(int button) => button == 0 && s_bUp;

		public static bool GetKeyDown(KeyCode key) => s_eKey == key;

		/// <summary>For the host: the mouse at position, pressed or released in the next frame.</summary>
		public static void SetMouse(Vector3 position, bool bDown, bool bUp)
		{
			mousePosition = position;
			s_bDown = bDown;
			s_bUp = bUp;
		}

		/// <summary>For the host: the key is pressed in the next frame.</summary>
		public static void SetKeyDown(KeyCode key) => s_eKey = key;

		internal static void EndFrame()
		{
			s_bDown = s_bUp = false;
			s_eKey = null;
		}
	}

	public sealed class TouchScreenKeyboard
	{
		/// <summary>The keyboard opened last, the one the host types on.</summary>
		public static TouchScreenKeyboard Current { get; private set; }

		public string text;
		public bool done;
		public bool wasCanceled;
		public bool active;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return Current = new TouchScreenKeyboard { text = text, active = true };
		}
	}
}
