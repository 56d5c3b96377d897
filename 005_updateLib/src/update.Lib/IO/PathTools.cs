using System;
using System.IO;

namespace update.Lib.IO
{
    public static class PathTools
    {
        /// <summary>
        /// Makes the path absolute: a relative path is taken relative to the base path, or, if that
        /// is null, to the base directory of the application.
        /// </summary>
        public static string MakeAbsolute(string path, string basePath)
        {
            if (Path.IsPathRooted(path))
                return path;

            return Path.GetFullPath(Path.Combine(basePath ?? AppDomain.CurrentDomain.BaseDirectory, path));
        }
    }
}
