/*
 * Runs the launcher window. On load it reads the config, registers the show/hide hotkey and builds
 * SuggestionManager's list. After that, each edit of inputBox refills suggestionBox from
 * SuggestionManager.Select. Return works in two steps: the first locks the selected item and shows
 * it in the lockedItem panel, and the second starts it with the text typed after the lock as
 * arguments (or runs a built-in command) and then unlocks. isLocked, locked and lock_text are
 * shared by the KeyUp and TextChanged handlers and always change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DrameMex {
	/// <summary>
	/// One entry in the suggestion list. For a scanned file, DisplayName is its name without
	/// extension, ActualFilePath is the file found, and FilePath is what gets started (a shortcut's
	/// target). Built-in commands have IsSystem set and their id in both paths.
	/// </summary>
	public class SuggestionItem {
		public bool IsSystem { get; set; }
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public string FilePath { get; set; }
		public string ActualFilePath { get; set; }
		public string IconPath { get; set; }
	}
	
	public partial class MainWindow : Window {
		bool isLocked = false;
		SuggestionItem locked = null;
		/// <summary>
		/// Input text at the moment of locking; the arguments are whatever is typed after it.
		/// </summary>
		string lock_text = null;

		public MainWindow() {
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// Settings must load first, because both the hotkey and Initialize's extra folders
			// come from it.
			Settings.Load("config");
			if (!SystemInterop.BlurBehind.BlurSheet(this))
				Background = Brushes.White;

			SystemInterop.GlobalHotkey.KeyPressed += GlobalHotkey_KeyPressed;
			try {
				// A failed registration is only reported, and loading goes on without the hotkey.
				SystemInterop.GlobalHotkey.Register(Settings.LauncherKey, Settings.LauncherKeyMod);
			} catch (Exception x) {
				MessageBox.Show("Could not register global hotkey:\n" + x.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			SuggestionManager.Initialize();
			SuggestionManager.Update();
			// Set after Initialize, because Initialize resets the limit to 5.
			SuggestionManager.MaxSuggestions = 7;

			// Added after the first scan. Update removes only non-system items, so these survive
			// later rescans. The id string is the value the Return handler switches on.
			SuggestionManager.AddSystem("Exit", "APP_!EXIT_!QUIT_!LEAVE_!CLOSE", "Closes the application");
			SuggestionManager.AddSystem("Update", "APP_!UPDATE", "Updates the local file database");
		}

		private void Window_Closed(object sender, EventArgs e) {
			// Writes back the values in effect, including defaults that Load filled in.
			Settings.Save("config");
			SystemInterop.GlobalHotkey.UnregisterAll();
		}

		private void GlobalHotkey_KeyPressed(object sender, SystemInterop.KeyPressedEventArgs e) {
			if (Visibility == Visibility.Visible)
				Visibility = Visibility.Hidden;
			else
				Visibility = Visibility.Visible;
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Sends every key typed anywhere in the window to the input box.
			inputBox.Focus();
		}

		private void inputBox_KeyUp(object sender, KeyEventArgs e) {
			switch (e.Key) {
				case Key.Return:
					if (isLocked == false) {
						SuggestionItem item = (SuggestionItem)suggestionBox.SelectedItem;
						if (item == null) return;
						lockedItem.Visibility = Visibility.Visible;
						lockedItemDesc.Text = item.Description;
						lockedItemName.Text = item.DisplayName;
						lockedItemIcon.Source = null;
						// A shortcut may have no icon file, in which case the icon stays empty.
						if (File.Exists(item.IconPath))
							using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(item.IconPath))
								lockedItemIcon.Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
						locked = item;
						lock_text = inputBox.Text;
						isLocked = true;
					} else {
						if (locked.IsSystem == false) {
							// lock_text is a prefix of the current text here, because TextChanged
							// unlocks as soon as it is not. Typing "note" then " a.txt" passes "
							// a.txt", leading space included.
							// A target moved or deleted since the scan is reported, and the lock is
							// released as after a start.
							try {
								System.Diagnostics.Process.Start(locked.FilePath, inputBox.Text.Remove(0, lock_text.Length));
							} catch (System.ComponentModel.Win32Exception x) {
								MessageBox.Show("Could not start " + locked.FilePath + ":\n" + x.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
							}
						} else {
							switch (locked.FilePath) {
								case "APP_!EXIT_!QUIT_!LEAVE_!CLOSE":
									Close();
									break;
								case "APP_!UPDATE":
									SuggestionManager.Update();
									break;
							}
						}
						lockedItem.Visibility = Visibility.Collapsed;
						isLocked = false;
					}
					break;
				case Key.Down:
					// Up and Down wrap around: Down on the last entry goes to index 0, and Up on
					// the first goes to the last.
					if (suggestionBox.SelectedIndex >= (suggestionBox.Items.Count - 1))
						suggestionBox.SelectedIndex = 0;
					else
						suggestionBox.SelectedIndex += 1;
					break;
				case Key.Up:
					if (suggestionBox.SelectedIndex <= 0)
						suggestionBox.SelectedIndex = (suggestionBox.Items.Count - 1);
					else
						suggestionBox.SelectedIndex -= 1;
					break;
				case Key.Escape:
					Visibility = Visibility.Hidden;
					break;
				case Key.Right:
					break;
			}
		}

		private void inputBox_TextChanged(object sender, TextChangedEventArgs e) {
			suggestionBox.Items.Clear();
			if (inputBox.Text != "") {
				SuggestionItem[] results = SuggestionManager.Select(inputBox.Text);
				foreach (SuggestionItem item in results) {
					suggestionBox.Items.Add(item);
				}
			}
			suggestionBox.SelectedIndex = 0;
			// Editing away the locked prefix drops the lock. With lock_text "note", backspacing to
			// "not" unlocks, while typing on to "note a.txt" keeps it.
			if ((isLocked == true) && (inputBox.Text.StartsWith(lock_text) == false)) {
				lockedItem.Visibility = Visibility.Collapsed;
				isLocked = false;
			}
		}
	}
}
