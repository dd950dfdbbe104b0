/*
 * Holds the launcher's settings in static properties and reads and writes them as a line-based
 * name=value text file. Load passes each line to loadSetting, then fills anything still unset
 * through loadDefaults. Save writes each non-null value back under its comment line, in a form
 * Load reads again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace DrameMex {
	public static class Settings {
		public static string[] AdditionalPaths { get; set; }
		public static string[] MusicPaths { get; set; }
		public static Key LauncherKey { get; set; }
		public static ModifierKeys LauncherKeyMod { get; set; }
		public static string Extensions { get; set; }
		
		/// <summary>
		/// Only an unset key gets the default combo, Win+Z; a key read from the file keeps its own
		/// modifiers.
		/// </summary>
		private static void loadDefaults() {
			if (LauncherKey == Key.None) {
				LauncherKey = Key.Z;
				LauncherKeyMod = ModifierKeys.Windows;
			}
			if (Extensions == null) {
				Extensions = "*.exe;*.lnk";
			}
		}

		private static void loadSetting(string name, string value) {
			switch (name) {
				// Empty entries are dropped, so the trailing semicolon that Save writes adds
				// nothing.
				case "paths": AdditionalPaths = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries); break;
				case "musicpaths": MusicPaths = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries); break;
				case "launcherkey":
					// Entries are lowercased and may come in any order. Each modifier name ORs a
					// flag in, and any other entry is parsed as the key, case-insensitively:
					// "Ctrl;Alt;Space" gives Control|Alt and Key.Space. An unknown name makes
					// Enum.Parse throw, and Load does not catch it.
					var keys = value.ToLower().Split(';');
					foreach (var key in keys) {
						switch (key) {
							case "ctrl": LauncherKeyMod |= ModifierKeys.Control; break;
							case "alt": LauncherKeyMod |= ModifierKeys.Alt; break;
							case "win": LauncherKeyMod |= ModifierKeys.Windows; break;
							case "shift": LauncherKeyMod |= ModifierKeys.Shift; break;
							default: LauncherKey = (Key)Enum.Parse(typeof(Key), key, true); break;
						}
					}
					break;
				case "extensions": Extensions = value; break;
			}
		}

		public static void Load(string file) {
			if (File.Exists(file) == false) {
				loadDefaults();
				return;
			}
			var lines = File.ReadAllLines(file);
			foreach (var x in lines) {
				// Tabs are removed, and anything from '#' on is a comment. Spaces stay in values:
				// "Paths = C:\Tools # x" yields name "paths" and value " C:\Tools ".
				string line = x.Replace("\t", "");
				if (line.Contains('#'))
					line = line.Remove(line.IndexOf('#'));

				// Empty pieces are dropped, so a line with no value or nothing before '=' is
				// skipped. Only the first two pieces are used.
				var pair = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
				if (pair.Length < 2)
					continue;
				loadSetting(pair[0].ToLower().Replace(" ", ""), pair[1]);
			}
			// Defaults are applied after the file, so they only fill what it left unset.
			loadDefaults();
		}

		public static void Save(string file) {
			var lines = new List<string>();
			lines.Add("# This is the configuration file for Dorvarex's Launcher. ");
			lines.Add("# Warning: Do not modify the contents of this file! If something breaks, restore the default settings instead. ");
			lines.Add("");

			if (AdditionalPaths != null) {
				lines.Add("# Additional applications search paths, separated by semicolon (no spaces).");
				string line = "Paths=";
				foreach (var x in AdditionalPaths) {
					line += x + ";";
				}
				lines.Add(line);
				lines.Add("");
			}

			if (MusicPaths != null) {
				lines.Add("# Music files search paths, separated by semicolon (no spaces).");
				string line = "MusicPaths=";
				foreach (var x in MusicPaths) {
					line += x + ";";
				}
				lines.Add(line);
				lines.Add("");
			}

			// Modifiers are written in a fixed order, then the key's enum name: Control|Alt with Z
			// gives "LauncherKey=alt;ctrl;Z".
			if (LauncherKey != Key.None) {
				lines.Add("# The global key combo that shows/hides the application, separated by semicolon (default = Win;Z).");
				string line = "LauncherKey=";
				if ((LauncherKeyMod & ModifierKeys.Alt) != 0)
					line += "alt;";
				if ((LauncherKeyMod & ModifierKeys.Shift) != 0)
					line += "shift;";
				if ((LauncherKeyMod & ModifierKeys.Control) != 0)
					line += "ctrl;";
				if ((LauncherKeyMod & ModifierKeys.Windows) != 0)
					line += "win;";
				line += Enum.GetName(typeof(Key), LauncherKey);
				lines.Add(line);
				lines.Add("");
			}

			if (Extensions != null) {
				lines.Add("# The extensions that the application looks for (default = *.exe;*.lnk) ");
				lines.Add(string.Format("Extensions={0}", Extensions));
				lines.Add("");
			}

			File.WriteAllLines(file, lines.ToArray());
			lines.Clear();
		}
	}
}
