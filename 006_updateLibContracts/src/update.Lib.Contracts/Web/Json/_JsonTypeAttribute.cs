/*
 * An attribute a class may carry several times, not inherited, each naming a type and an optional
 * alias. The type is required and fixed at construction.
 */
namespace update.Lib.Contracts.Web.Json
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public sealed class JsonTypeAttribute : Attribute
    {
        private readonly Type  _type;

        public JsonTypeAttribute(Type type)
        {
            // Rejecting null here means Type is never null.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            _type = type;
        }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public Type Type
        {
            get { return _type; }
        }

        public string AliasName { get; set; }
    }
}
