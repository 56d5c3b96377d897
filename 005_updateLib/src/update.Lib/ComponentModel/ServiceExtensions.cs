using System;
using update.Lib.Contracts.Services;

namespace update.Lib.ComponentModel
{
    public static class ServiceTools
    {
        /// <summary>
        /// Interprets the specific object as a service scope. If the given object does not contain a valid scope information
        /// <see cref="ServiceScope.None"/> will be returned.
        /// </summary>
        /// <param name="scope">The object to be interpreted as a service scope</param>
        /// <returns></returns>
        public static ServiceScope ToServiceScope(this object scope)
        {
            // A Type uses ServiceScope's Type conversion, and any other non-null object goes
            // through its string form. Null gives None.
            if (scope is Type type)
            {
                return (ServiceScope)type;
            }

            return scope != null ? (ServiceScope)scope.ToString() : ServiceScope.None;
        }
    }
}
