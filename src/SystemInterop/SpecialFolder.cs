using System;

namespace SystemInterop {
	/// <summary>
	/// The Start Menu programs folders; each value is that of the framework's own name for it.
	/// </summary>
	public enum SpecialFolders {
		/// <summary>The programs folder that all users share.</summary>
		CommonPrograms = (int)Environment.SpecialFolder.CommonPrograms,
		/// <summary>The current user's programs folder.</summary>
		Programs = (int)Environment.SpecialFolder.Programs
	}

	public static class SpecialFolder {
		public static string Get(SpecialFolders folder) {
			return Environment.GetFolderPath((Environment.SpecialFolder)folder);
		}
	}
}
