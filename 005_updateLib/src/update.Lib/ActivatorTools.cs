using System;
using System.Reflection;

namespace update.Lib
{
    /// <summary>
    /// Finds types and assemblies by name and creates instances of them.
    /// </summary>
    public static class ActivatorTools
    {
        /// <summary>
        /// Gets the type by its (assembly qualified) name, searching the loaded assemblies for a name
        /// without assembly.
        /// </summary>
        /// <returns>The type; or null if there is none.</returns>
        public static Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            if (type != null)
                return type;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Loads the assembly by its (full or simple) name.
        /// </summary>
        public static Assembly GetAssembly(string assemblyName)
        {
            return Assembly.Load(assemblyName);
        }

        /// <summary>
        /// Creates an instance of the type with its default constructor.
        /// </summary>
        public static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Creates an instance of the type named, see <see cref="GetType(string)"/>.
        /// </summary>
        /// <returns>The instance; or null if there is no such type.</returns>
        public static object CreateInstance(string typeName)
        {
            Type type = GetType(typeName);
            return type == null ? null : CreateInstance(type);
        }
    }
}
