/*
 * Implements a type surrogate over a name-to-property dictionary; a derived class must set that
 * dictionary and the type, since both start unset. Instances come from ActivatorTools, and
 * FinalizeInstance returns them unchanged unless it is overridden.
 */
using System;
using System.Collections.Generic;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Base of the type surrogates that hold their properties by name.
    /// </summary>
    public abstract class TypeSurrogateBase : ITypeSurrogate
    {
        protected Type SurrogateType { get; set; }

        protected IDictionary<string, IPropertySurrogate> SurrogateProperties { get; set; }

        public virtual object CreateInstance()
        {
            return ActivatorTools.CreateInstance(SurrogateType);
        }

        public virtual object FinalizeInstance(object instance)
        {
            return instance;
        }

        public IEnumerable<IPropertySurrogate> Properties
        {
            get { return SurrogateProperties.Values; }
        }

        public IPropertySurrogate FindProperty(object name)
        {
            IPropertySurrogate property = null;
            // A name that is not a string, or that is not in the dictionary, gives null; matching
            // follows the dictionary's own key comparer.
            var propertyName = name as string;
            if (propertyName != null)
                SurrogateProperties.TryGetValue(propertyName, out property);
            return property;
        }
    }
}
