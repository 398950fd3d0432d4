// Stand-in for Unity's Cursor and CursorMode (engine stand-in): the game's own Cursor class (src/Cursor.cs)
// calls UnityEngine.Cursor.SetCursor; the stand-in only remembers the last texture set.
namespace UnityEngine
{
	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		private static Texture2D _texture;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			_texture = texture;
		}
	}
}
