/*
 * Keeps the launcher's searchable list of programs and built-in commands. Initialize builds the
 * folder list from the start-menu folders with all their subfolders, extra paths from Settings,
 * and PATH entries. Update rescans those folders, replacing every scanned item while keeping
 * system items, and Select ranks matches for the typed text. Initialize must run after
 * Settings.Load and before Update, which does nothing until the folder list exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DrameMex {
	internal static class SuggestionManager {
		private static List<SuggestionItem> Suggestions = new List<SuggestionItem>();
		private static string[] WatchFolders;
		public static int MaxSuggestions { get; set; }
		
		public static void Initialize() {
			var pathCommonSection = SystemInterop.SpecialFolder.Get(SystemInterop.SpecialFolders.CommonPrograms);
			var pathUserSection = SystemInterop.SpecialFolder.Get(SystemInterop.SpecialFolders.Programs);
			var folderList = new List<string>();
			folderList.Add(pathCommonSection);
			folderList.Add(pathUserSection);
			// Only the start-menu roots are expanded into subfolders; extra paths and PATH entries
			// are scanned at their top level only.
			folderList.AddRange(Directory.GetDirectories(pathCommonSection, "*", System.IO.SearchOption.AllDirectories));
			folderList.AddRange(Directory.GetDirectories(pathUserSection, "*", System.IO.SearchOption.AllDirectories));
			if (Settings.AdditionalPaths != null)
				folderList.AddRange(Settings.AdditionalPaths);
			
			// Empty or missing entries do no harm, because Update skips folders that do not exist.
			var envlist = Environment.GetEnvironmentVariable("PATH").Split(';');
			folderList.AddRange(envlist);

			WatchFolders = folderList.ToArray();
			folderList.Clear();
			// Callers that want another limit set it after this call.
			MaxSuggestions = 5;
		}

		public static void Update() {
			if (WatchFolders == null)
				return;
			var filter = Settings.Extensions == null ? "*.exe;*.lnk" : Settings.Extensions;
			Suggestions.RemoveAll(x => x.IsSystem == false);
			foreach (var folder in WatchFolders) {
				if (Directory.Exists(folder)) {
					// Each ';'-separated pattern is searched in the folder alone, without
					// subfolders.
					string[] files = filter.Split(';').SelectMany(x => Directory.GetFiles(folder, x)).ToArray();
					foreach (var file in files) {
						var item = GetInfo(file);
						// Items with no start path, such as a shortcut whose target came back
						// empty, are left out.
						if ((item.FilePath != "") && (item.FilePath != null))
							Suggestions.Add(item);
					}
				}
			}
		}

		private static SuggestionItem GetInfo(string filename) {
			var ret = new SuggestionItem();
			// Windows' file names are case-insensitive, so ".LNK" is a shortcut too.
			switch (Path.GetExtension(filename).ToLower()) {
				case ".lnk":
					var info = SystemInterop.Shortcut.GetInfo(filename);
					ret.Description = info.Description;
					ret.FilePath = info.Target;
					ret.IconPath = info.IconFile;
					break;
				default:
					ret.Description = string.Empty;
					ret.FilePath = filename;
					ret.IconPath = filename;
					break;
			}
			ret.DisplayName = Path.GetFileNameWithoutExtension(filename);
			// ActualFilePath is the file found, so a shortcut can still be matched by its own path
			// in Select.
			ret.ActualFilePath = filename; ret.IsSystem = false;
			return ret;
		}

		/// <summary>
		/// Builds results in four tiers, each tried only while fewer than MaxSuggestions are found:
		/// name starts with the text, name contains it, either path contains it, description
		/// contains it. Matching is case-insensitive, and ret.Contains, comparing by reference,
		/// keeps an item out of later tiers. With "no", "Notepad" comes from the first tier and
		/// "Piano" from the second.
		/// </summary>
		public static SuggestionItem[] Select(string filter) {
			filter = filter.ToLower();
			List<SuggestionItem> ret = new List<SuggestionItem>();
			ret.AddRange(from x in Suggestions where ((ret.Contains(x) == false) && x.DisplayName.ToLower().StartsWith(filter)) select x);
			if (ret.Count < MaxSuggestions)
				ret.AddRange(from x in Suggestions where ((ret.Contains(x) == false) && x.DisplayName.ToLower().Contains(filter)) select x);
			if(ret.Count < MaxSuggestions)
				ret.AddRange(from x in Suggestions where ((ret.Contains(x) == false) && (x.FilePath.ToLower().Contains(filter) || x.ActualFilePath.ToLower().Contains(filter))) select x);
			if(ret.Count < MaxSuggestions)
				ret.AddRange(from x in Suggestions where ((ret.Contains(x) == false) && (x.Description != null) && x.Description.ToLower().Contains(filter)) select x);
			// A tier adds all its matches, so the list can overshoot; it is cut back here to the
			// first MaxSuggestions.
			if (ret.Count > MaxSuggestions)
				ret.RemoveRange(MaxSuggestions, ret.Count - MaxSuggestions);
			return ret.ToArray();
		}

		/// <summary>
		/// id goes into both paths and is the value MainWindow's Return handler switches on to run
		/// the command.
		/// </summary>
		public static void AddSystem(string display, string id, string desc) {
			SuggestionItem item = new SuggestionItem();
			item.DisplayName = display;
			item.FilePath = item.ActualFilePath = id;
			item.Description = desc;
			item.IsSystem = true;
			Suggestions.Add(item);
		}
	}
}
