/*
 * Tests the static Settings through real files: each test gets its own temporary file, deleted in
 * Dispose, and the constructor clears every setting first. A test either writes lines and loads
 * them through load, or round-trips values through Save and Load, then checks the properties Load
 * left.
 */
using System;
using System.IO;
using System.Windows.Input;
using Xunit;

// Settings and SuggestionManager are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrameMex.Tests {
	public class SettingsTests : IDisposable {
		readonly string file = Path.GetTempFileName();

		public SettingsTests() {
			reset();
		}

		/// <summary>
		/// Sets nulls and None, so an assertion can tell a value Load set from one left by an
		/// earlier test.
		/// </summary>
		private static void reset() {
			Settings.AdditionalPaths = null;
			Settings.MusicPaths = null;
			Settings.LauncherKey = Key.None;
			Settings.LauncherKeyMod = ModifierKeys.None;
			Settings.Extensions = null;
		}

		public void Dispose() {
			File.Delete(file);
		}

		private void load(params string[] lines) {
			File.WriteAllLines(file, lines);
			Settings.Load(file);
		}

		[Fact]
		public void SaveWritesWhatLoadReadsBack() {
			Settings.AdditionalPaths = new[] { @"C:\Tools", @"D:\Games" };
			Settings.MusicPaths = new[] { @"C:\Music" };
			Settings.LauncherKey = Key.Space;
			Settings.LauncherKeyMod = ModifierKeys.Control | ModifierKeys.Alt;
			Settings.Extensions = "*.exe;*.bat";
			Settings.Save(file);

			// Clearing before Load makes the assertions prove that the values came from the file
			// and not from the assignments above.
			reset();
			Settings.Load(file);
			Assert.Equal(new[] { @"C:\Tools", @"D:\Games" }, Settings.AdditionalPaths);
			Assert.Equal(new[] { @"C:\Music" }, Settings.MusicPaths);
			Assert.Equal(Key.Space, Settings.LauncherKey);
			Assert.Equal(ModifierKeys.Control | ModifierKeys.Alt, Settings.LauncherKeyMod);
			Assert.Equal("*.exe;*.bat", Settings.Extensions);
		}

		[Fact]
		public void DefaultsAreWinZAndExecutablesAndShortcuts() {
			// GetTempFileName creates the file, so it is deleted here to load from a file that
			// does not exist.
			File.Delete(file);
			Settings.Load(file);
			Assert.Equal(Key.Z, Settings.LauncherKey);
			Assert.Equal(ModifierKeys.Windows, Settings.LauncherKeyMod);
			Assert.Equal("*.exe;*.lnk", Settings.Extensions);
			Assert.Null(Settings.AdditionalPaths);

			// Modifiers named without a key are replaced by Win+Z as a whole.
			reset();
			load("LauncherKey=ctrl;alt");
			Assert.Equal(Key.Z, Settings.LauncherKey);
			Assert.Equal(ModifierKeys.Windows, Settings.LauncherKeyMod);
		}

		[Fact]
		public void LoadSkipsCommentsAndTabsAndGathersModifiers() {
			// Expects '#' lines and parts to be skipped, tabs and spaces in names ignored, names
			// matched regardless of case, and empty path parts dropped. A later LauncherKey line
			// adds Shift to the gathered Control and keeps F1.
			load("# Paths=C:\\Ignored",
				"\tPaths=C:\\A;;C:\\B;# trailing comment",
				" Launcher Key =Ctrl;F1",
				"LAUNCHERKEY=shift",
				"no value here",
				"extensions=*.exe");
			Assert.Equal(new[] { @"C:\A", @"C:\B" }, Settings.AdditionalPaths);
			Assert.Equal(Key.F1, Settings.LauncherKey);
			Assert.Equal(ModifierKeys.Control | ModifierKeys.Shift, Settings.LauncherKeyMod);
			Assert.Equal("*.exe", Settings.Extensions);
		}

		[Fact]
		public void UnknownKeyNameAbortsLoad() {
			// Extensions stays null, so the line after the bad key name is not applied.
			Assert.Throws<ArgumentException>(() => load("LauncherKey=ctrl;nosuchkey", "Extensions=*.exe"));
			Assert.Null(Settings.Extensions);
		}
	}
}
