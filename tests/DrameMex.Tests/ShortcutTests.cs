using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SystemInterop;
using Xunit;

namespace DrameMex.Tests {
	public class ShortcutTests : IDisposable {
		readonly string file = Path.GetTempFileName();

		public void Dispose() {
			File.Delete(file);
		}

		/// <summary>
		/// Writes a Shell Link file: the 76-byte header with the flags, an item ID list, the LinkInfo
		/// when given, then the counted strings.
		/// </summary>
		private string write(int flags, byte[] linkInfo, params string[] strings) {
			var data = new List<byte>(BitConverter.GetBytes(0x4C));
			data.AddRange(new byte[16]);
			data.AddRange(BitConverter.GetBytes(flags | 0x01));
			data.AddRange(new byte[52]);
			data.AddRange(new byte[] { 3, 0, 9, 9, 9 });
			if (linkInfo != null)
				data.AddRange(linkInfo);
			foreach (var x in strings) {
				data.AddRange(BitConverter.GetBytes((ushort)x.Length));
				data.AddRange(((flags & 0x80) != 0 ? Encoding.Unicode : Encoding.Default).GetBytes(x));
			}
			File.WriteAllBytes(file, data.ToArray());
			return file;
		}

		/// <summary>
		/// A LinkInfo of the 0x1C-byte header, whose local base path and common path suffix are in
		/// the system's code page.
		/// </summary>
		private static byte[] linkInfo(string basePath, string suffix) {
			var paths = Encoding.Default.GetBytes(basePath + "\0" + suffix + "\0");
			var data = new List<byte>();
			foreach (int x in new[] { 0x1C + paths.Length, 0x1C, 1, 0, 0x1C, 0, 0x1D + basePath.Length })
				data.AddRange(BitConverter.GetBytes(x));
			data.AddRange(paths);
			return data.ToArray();
		}

		[Fact]
		public void ReadsTargetNameAndIconOfLinkInfo() {
			Environment.SetEnvironmentVariable("DRAMEMEX_ICONS", "/icons");
			var info = Shortcut.GetInfo(write(0x02 | 0x04 | 0x20 | 0x40 | 0x80, linkInfo(@"C:\Apps\", @"Tool\tool.exe"),
				"Runs the tool", "--fast", @"%DRAMEMEX_ICONS%\tool.ico"));
			Assert.Equal(@"C:\Apps\Tool\tool.exe", info.Target);
			Assert.Equal("Runs the tool", info.Description);
			Assert.Equal(@"/icons\tool.ico", info.IconFile);
		}

		[Fact]
		public void LinkWithoutLinkInfoHasNoTarget() {
			var info = Shortcut.GetInfo(write(0x04, null, "Advertised"));
			Assert.Null(info.Target);
			Assert.Equal("Advertised", info.Description);
			Assert.Null(info.IconFile);
		}
	}
}
