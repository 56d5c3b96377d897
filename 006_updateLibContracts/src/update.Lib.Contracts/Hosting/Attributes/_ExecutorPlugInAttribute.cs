/*
 * Marks a class as an executor plug-in; it may appear only once per class and is not inherited by
 * subclasses.
 */
namespace update.Lib.Contracts.Hosting
{
    using System;

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ExecutorPlugInAttribute : Attribute
    {
        public Type ReplacePlugIn { get; set; }

        public ExecutorPlugInAttribute()
        {
        }

        /// <summary>
        /// Stores the given type in ReplacePlugIn; the parameterless constructor leaves it null.
        /// </summary>
        public ExecutorPlugInAttribute(Type replaceWithPlugIn)
        {
            ReplacePlugIn = replaceWithPlugIn;
        }
    }
}
