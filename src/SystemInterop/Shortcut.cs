using System;
using System.IO;
using System.Text;

namespace SystemInterop {
	/// <summary>
	/// What a shortcut (.lnk) file points at, read from the file itself in the Shell Link binary
	/// format, so it works wherever the file can be read.
	/// </summary>
	public class Shortcut {
		private const int HeaderSize = 0x4C;
		private const int HasLinkTargetIDList = 0x01, HasLinkInfo = 0x02, HasName = 0x04, HasRelativePath = 0x08;
		private const int HasWorkingDir = 0x10, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80;
		private const int VolumeIDAndLocalBasePath = 0x01;

		/// <summary>
		/// The target's local path; null for a link that has none, such as an installer-advertised
		/// shortcut.
		/// </summary>
		public string Target { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// The file of the shortcut's own icon with environment variables expanded, else the target.
		/// </summary>
		public string IconFile { get; private set; }

		public static Shortcut GetInfo(string file) {
			var ret = new Shortcut();
			var data = File.ReadAllBytes(file);
			int flags = BitConverter.ToInt32(data, 20);
			int pos = HeaderSize;
			if ((flags & HasLinkTargetIDList) != 0)
				pos += 2 + BitConverter.ToUInt16(data, pos);
			if ((flags & HasLinkInfo) != 0) {
				ret.Target = readLocalPath(data, pos);
				pos += BitConverter.ToInt32(data, pos);
			}
			bool unicode = (flags & IsUnicode) != 0;
			// The strings follow in this order, each there only when its flag is set.
			foreach (int flag in new int[] { HasName, HasRelativePath, HasWorkingDir, HasArguments, HasIconLocation }) {
				if ((flags & flag) == 0)
					continue;
				int length = BitConverter.ToUInt16(data, pos) * (unicode ? 2 : 1);
				string value = encoding(unicode).GetString(data, pos + 2, length);
				pos += 2 + length;
				if (flag == HasName)
					ret.Description = value;
				else if (flag == HasIconLocation)
					ret.IconFile = Environment.ExpandEnvironmentVariables(value);
			}
			if (ret.IconFile == null)
				ret.IconFile = ret.Target;
			return ret;
		}

		/// <summary>
		/// The LinkInfo's local base path joined with its common path suffix; a header of 0x24 bytes
		/// or more holds them in Unicode too, which is then preferred.
		/// </summary>
		private static string readLocalPath(byte[] data, int start) {
			if ((BitConverter.ToInt32(data, start + 8) & VolumeIDAndLocalBasePath) == 0)
				return null;
			bool unicode = BitConverter.ToInt32(data, start + 4) >= 0x24;
			int basePath = start + BitConverter.ToInt32(data, start + (unicode ? 28 : 16));
			int suffix = start + BitConverter.ToInt32(data, start + (unicode ? 32 : 24));
			return readTerminated(data, basePath, unicode) + readTerminated(data, suffix, unicode);
		}

		private static string readTerminated(byte[] data, int start, bool unicode) {
			int width = unicode ? 2 : 1;
			int end = start;
			while ((data[end] | (unicode ? data[end + 1] : 0)) != 0)
				end += width;
			return encoding(unicode).GetString(data, start, end - start);
		}

		/// <summary>
		/// Strings that are not Unicode are in the system's default code page.
		/// </summary>
		private static Encoding encoding(bool unicode) {
			return unicode ? Encoding.Unicode : Encoding.Default;
		}
	}
}
