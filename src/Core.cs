using UnityEngine;

/// <summary>
/// The engine's input codes under the names the game's UI uses.
/// </summary>
public static class Core
{
	public static class iMouse
	{
		public const KeyCode Button0 = KeyCode.Mouse0;
		public const KeyCode Button1 = KeyCode.Mouse1;
	}

	public static class iKeyboard
	{
		public const KeyCode Return = KeyCode.Return;
	}
}
