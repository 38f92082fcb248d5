/*
 * Holds one KeyboardShortcut entry as raw, unvalidated text read from the shortcut file.
 */
namespace Lantedor.QualaZo.Patroller.Common.Shortcut
{
	public class Item
	{
		public string Command;

		public string Key;

		public string ModifierKey;
	}
}
