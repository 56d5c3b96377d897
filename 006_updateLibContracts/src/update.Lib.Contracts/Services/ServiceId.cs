/*
 * Service key whose identity is its name alone. A type converts to its full name, and equality and
 * hashing compare names ignoring case, so typeof(Foo) and the string of its full name make equal
 * ids.
 */
namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Identifies a service by its contract type or by a name.
    /// </summary>
    public struct ServiceId : IEquatable<ServiceId>
    {
        private readonly Type _type;
        private readonly string _name;

        private ServiceId(Type type, string name)
        {
            _type = type;
            _name = name;
        }

        /// <summary>
        /// Gets the type of the service, or <c>null</c> when the service is identified by name.
        /// </summary>
        public Type Type { get { return _type; } }

        public static implicit operator ServiceId(Type type)
        {
            // A null type gives a null name, equal to default(ServiceId) and to a null string.
            return new ServiceId(type, type == null ? null : type.FullName);
        }

        public static implicit operator ServiceId(string name)
        {
            return new ServiceId(null, name);
        }

        public static bool operator ==(ServiceId left, ServiceId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ServiceId left, ServiceId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(ServiceId other)
        {
            // Type is ignored here, so an id built from a type equals one built from its name
            // string, though only the first has Type set.
            return string.Equals(_name, other._name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is ServiceId && Equals((ServiceId)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same comparer as Equals so equal ids hash alike; a null name hashes to 0.
            return _name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_name);
        }

        public override string ToString()
        {
            return _name ?? string.Empty;
        }
    }
}
