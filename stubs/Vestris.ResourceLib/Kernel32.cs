// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): the resource types.
// The TranslationTool names them both as Kernel32.ResourceTypes and, after
// `using Vestris.ResourceLib.Kernel32;`, as ResourceTypes.
namespace Vestris.ResourceLib.Kernel32
{
    /// <summary>
    /// Win32 resource types (winuser.h RT_* values)
    /// </summary>
    public enum ResourceTypes
    {
        RT_MENU = 4,
        RT_DIALOG = 5,
        RT_STRING = 6,
        RT_VERSION = 16
    }
}
