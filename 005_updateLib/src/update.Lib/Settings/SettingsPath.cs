/*
 * Splits and joins settings paths in which '/' separates sections and a leading prefix ending in
 * ':' names a schema.
 */
namespace update.Lib.Settings
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Reviewed. Suppression is OK here.")]
    public static class SettingsPath
    {
        public const char SectionSeparatorChar = '/';

        public const char SchemaSeparatorChar = ':';

        public static string Combine(string path1, string path2)
        {
            // Combine("a/b", "c") gives "a/b/c"; nothing is trimmed, so "a/" and "c" give "a//c".
            return path1 + SectionSeparatorChar + path2;
        }

        public static string GetName(string path)
        {
            var sectionPos = path.LastIndexOf(SectionSeparatorChar);
            if (sectionPos < 0)
                return path;

            return path.Substring(sectionPos + 1);
        }

        /// <summary>
        /// "a/b/c" gives "a/b"; a path with no '/' or only a leading one, like "/c", gives null.
        /// </summary>
        public static string GetSection(string path)
        {
            var sectionPos = path.LastIndexOf(SectionSeparatorChar);
            if (sectionPos <= 0)
                return null;

            return path.Substring(0, sectionPos);
        }

        /// <summary>
        /// "x:a/b" gives "x:", keeping the colon; a path that starts with ':' or has none gives
        /// null.
        /// </summary>
        public static string GetSchema(string path)
        {
            var schemaPos = path.IndexOf(SchemaSeparatorChar);
            if (schemaPos <= 0)
                return null;

            return path.Substring(0, schemaPos + 1);
        }
    }
}
