/*
 * Gives each test object its own uniquely named temporary directory, created on construction and
 * deleted with its contents on disposal.
 */
using System;
using System.IO;
using System.Text;

namespace EETests
{
	/// <summary>A fresh directory per test class instance, removed afterwards.</summary>
	public class TempDir : IDisposable
	{
		public static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");
		/// <summary>
		/// The "N" format yields 32 hex digits without hyphens, giving each instance a distinct
		/// folder.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "eetests-" + Guid.NewGuid().ToString("N"));

		public TempDir() { Directory.CreateDirectory(Dir); }

		public string PathOf(string name) { return Path.Combine(Dir, name); }

		public void Dispose() { Directory.Delete(Dir, true); }
	}
}
