using System;
using System.IO;
using UnityEngine;

namespace DralaviaTests
{
	/// <summary>
	/// A fresh engine whose Assets/Resources is a temporary folder; files are written into it from
	/// inline text.
	/// </summary>
	public class TempAssets : IDisposable
	{
		readonly string m_OldBase = EngineHost.BaseDirectory;
		public readonly string Root = Path.Combine(Path.GetTempPath(), "dralavia-test-" + Guid.NewGuid().ToString("N"));

		public TempAssets()
		{
			EngineHost.Reset();
			Directory.CreateDirectory(Path.Combine(Root, "Assets", "Resources"));
			EngineHost.BaseDirectory = Root;
		}

		/// <summary>
		/// Writes Assets/Resources/_Relative and returns its full path.
		/// </summary>
		public string Write(string _Relative, byte[] _Content)
		{
			string path = Path.Combine(Root, "Assets", "Resources", _Relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, _Content);
			return path;
		}

		public string Write(string _Relative, string _Content)
		{
			return Write(_Relative, System.Text.Encoding.UTF8.GetBytes(_Content));
		}

		public void Dispose()
		{
			EngineHost.BaseDirectory = m_OldBase;
			EngineHost.Reset();
			Directory.Delete(Root, true);
		}
	}
}
