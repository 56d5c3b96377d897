/*
 * Helpers that emit JavaScript source text, writing enum members as variables and booleans as
 * lowercase literals.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Script.Serialization;

namespace update.Lib.Web
{
    public static class JavaScriptTools
    {
        public const string FalseString = "false";
        public const string TrueString = "true";

        public static void WriteEnumConstants(TextWriter writer, Type en)
        {
            var values = Enum.GetValues(en);
            var enumTypeName = en.Name;

            foreach (var value in values)
            {
                var name = Enum.GetName(en, value);

                // This writes for example "var Mode_Fast = 2;". The (int) unboxing requires an
                // enum whose underlying type is int.
                writer.WriteLine("var {0}_{1} = {2};", enumTypeName, name, (int)value);
            }
        }
        public static string ToString(bool value)
        {
            return value ? TrueString : FalseString;
        }
    }
}
