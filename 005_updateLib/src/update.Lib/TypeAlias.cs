/*
 * Wraps a Type through TypeDelegator and attaches an alias string that takes part in equality and
 * hashing, so two wraps of one type with different aliases are distinct.
 */
using System;
using System.Reflection;

namespace update.Lib
{
    /// <summary>
    /// Represents an aliased type using the <see cref="Type"/>.
    /// </summary>
    public sealed class TypeAlias : TypeDelegator
    {
        private readonly string _alias;

        public TypeAlias(Type type, string alias)
            : base(type)
        {
            _alias = alias;
        }

        /// <summary>
        /// Reports the wrapped type itself as the base, not the wrapped type's own base type.
        /// </summary>
        public override Type BaseType
        {
            get { return typeImpl; }
        }

        public override bool Equals(object obj)
        {
            var that = obj as TypeAlias;
            if (that != null)
                return that.typeImpl == typeImpl && that._alias == _alias;

            return base.Equals(obj);
        }

        /// <summary>
        /// The alias must be non-null here, because its hash is combined with the base hash.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ _alias.GetHashCode();
        }
    }
}
