/*
 * Maps keyboard combinations to named patrol commands. LoadConfiguration reads
 * KeyboardShortcuts.xml beside the application, skips entries with no command, an unknown key or
 * only unknown modifiers, and stores the rest in a static dictionary keyed by key plus three
 * modifier slots. GetShortcutCommand then looks up a pressed combination and returns the command
 * name or null. It must run before lookups, and since the dictionary is never cleared, a second
 * call only adds combinations not already present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Patroller.Common.Shortcut
{
	public static class PatrollerShortcutCommands
	{
		public const string Accept = "Accept";

		public const string Enforce = "Enforce";

		public const string GoLive = "GoLive";

		public const string Help = "Help";

		private const string MessageSourceName = "PatrollerShortcutCommands";

		public const string NextItem = "NextItem";

		public const string NotEnforce = "NotEnforce";

		public const string PreviousItem = "PreviousItem";

		public const string QuickAccess = "QuickAccess";

		public const string Reject = "Reject";

		public const string SuspendOrResumeReads = "SuspendOrResumeReads";

		public const string SwitchCameraSide = "SwitchCameraSide";

		public const string ToggleMuteVolume = "ToggleMuteVolume";

		/// <summary>
		/// Each modifier has a fixed slot (Shift, Control, Alt), so "Alt+Control" and "Control+Alt"
		/// produce the same key and collide.
		/// </summary>
		private static readonly Dictionary<(Key KeyValue, (ModifierKeys ModKeyValue1, ModifierKeys ModKeyValue2, ModifierKeys ModKeyValue3) ModifierKeys), string> Shortcuts = new Dictionary<(Key, (ModifierKeys, ModifierKeys, ModifierKeys)), string>();

		private static readonly KeyConverter KeyConverter = new KeyConverter();

		private static List<Item> s_items = new List<Item>();

		public static (ModifierKeys, ModifierKeys, ModifierKeys) GetModifierKeys(string[] modifierKeys)
		{
			// An empty first part means the entry had no ModifierKey text, which Split turns into
			// a single empty string.
			if (modifierKeys[0] == string.Empty)
			{
				return (ModKeyValue1: ModifierKeys.None, ModKeyValue2: ModifierKeys.None, ModKeyValue3: ModifierKeys.None);
			}
			ModifierKeys shiftModifier = ModifierKeys.None;
			ModifierKeys controlModifier = ModifierKeys.None;
			ModifierKeys altModifier = ModifierKeys.None;
			foreach (string modifierPart in modifierKeys)
			{
				// Trimmed and lower-cased, so " Control " matches; names other than shift, alt and
				// control add nothing.
				string modifierName = modifierPart.Trim().ToLower();
				switch (modifierName)
				{
				case "shift":
					shiftModifier = ModifierKeys.Shift;
					break;
				case "alt":
					altModifier = ModifierKeys.Alt;
					break;
				case "control":
				case "ctrl":
					controlModifier = ModifierKeys.Control;
					break;
				}
			}
			return (ModKeyValue1: shiftModifier, ModKeyValue2: controlModifier, ModKeyValue3: altModifier);
		}

		public static string GetShortcutCommand((Key KeyValue, (ModifierKeys ModKeyValue1, ModifierKeys ModKeyValue2, ModifierKeys ModKeyValue3) ModifierKeys) modifierKeysAndKey)
		{
			if (!Shortcuts.ContainsKey(modifierKeysAndKey))
			{
				// Null rather than an exception signals a combination with no command.
				return null;
			}
			return Shortcuts[modifierKeysAndKey];
		}

		public static void LoadConfiguration()
		{
			try
			{
				XDocument xDocument = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KeyboardShortcuts.xml"));
				s_items = (from x in xDocument.Root.Elements("KeyboardShortcut")
					select new Item
					{
						// The explicit string cast yields null for a missing element, which the
						// checks below treat as empty.
						Command = (string)x.Element("Command"),
						ModifierKey = (string)x.Element("ModifierKey"),
						Key = (string)x.Element("Key")
					}).ToList();
				foreach (Item item in s_items)
				{
					// Entries without a command or with a key name KeyConverter cannot parse are
					// dropped silently.
					if (string.IsNullOrEmpty(item.Command) || string.IsNullOrEmpty(item.Key) || !TypeDescriptor.GetConverter(typeof(Key)).IsValid(item.Key))
					{
						continue;
					}
					string[] modifierParts = (item.ModifierKey ?? string.Empty).Split('+');
					// Dropped only when every part is invalid, so "Control+Foo" is kept as Control
					// alone.
					if (!(modifierParts[0] == string.Empty) && modifierParts.All((string t) => !TypeDescriptor.GetConverter(typeof(ModifierKeys)).IsValid(t)))
					{
						continue;
					}
					// The Windows modifier has no slot, so such an entry cannot be matched and is skipped.
					if (modifierParts.Any((string t) => t.Trim().ToLower() == "windows" || t.Trim().ToLower() == "win"))
					{
						continue;
					}
					Key keyValue = (Key)KeyConverter.ConvertFromString(item.Key);
					var modifierKeys = GetModifierKeys(modifierParts);
					// First entry wins: a later line with the same combination is ignored, not an
					// error.
					if (!Shortcuts.ContainsKey((keyValue, modifierKeys)))
					{
						Shortcuts.Add((keyValue, modifierKeys), item.Command);
					}
				}
			}
			catch (System.Exception ex)
			{
				// A missing file or malformed XML ends up here; combinations added before the
				// failure stay in the dictionary.
				MessageManager.This.PostError(MessageSourceName, "A problem occurred while loading the shortcuts from the config file with the error : " + ex.Message);
			}
		}
	}
}
