#region Using Directives

using System;
using System.IO;
using System.Security;

#endregion

namespace update.Lib.Extensions
{
	public static class DirectoryInfoExtensions
	{
		/// <summary>
		/// Recursively creates the specified directory and its parent directories if they don't exist.
		/// </summary>
		/// <param name="directoryInfo">An instance of DirectoryInfo.</param>
		public static void CreateDirectory(this DirectoryInfo directoryInfo)
		{
			if (directoryInfo.Parent != null)
			{
				// Parents are handled first, so directories are created from the root down.
				CreateDirectory(directoryInfo.Parent);
			}

			if (directoryInfo.Exists)
			{
				return;
			}

			// Access denied is ignored, so the directory may still be missing on return; other I/O
			// errors propagate.
			try
			{
				directoryInfo.Create();
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		/// <summary>
		/// Recursively deletes all files and directories in the specified directory.
		/// </summary>
		/// <param name="directoryInfo">An instance of DirectoryInfo.</param>
		public static void DeleteContents(this DirectoryInfo directoryInfo)
		{
			// Only the contents are removed; the directory itself is kept.
			foreach (var f in directoryInfo.GetFiles())
			{
				f.Delete();
			}
			foreach (var d in directoryInfo.GetDirectories())
			{
				d.Delete(true);
			}
		}
	}
}
