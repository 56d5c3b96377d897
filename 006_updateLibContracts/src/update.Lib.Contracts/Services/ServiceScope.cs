/*
 * Scope key compared by name, ignoring case, where no name means no scope. Strings and types
 * convert only explicitly, a type by its full name, and every path goes through the private
 * constructor.
 */
namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Names the scope (application, session, operation...) to which service instances belong.
    /// </summary>
    public struct ServiceScope : IEquatable<ServiceScope>
    {
        private readonly string _name;

        /// <summary>
        /// No scope: the service instance is not bound to a scope.
        /// </summary>
        public static readonly ServiceScope None = new ServiceScope(null);

        /// <summary>
        /// The root scope, the outermost container.
        /// </summary>
        public static readonly ServiceScope Root = new ServiceScope("$root");

        private ServiceScope(string name)
        {
            // Empty is folded into null, so (ServiceScope)"" equals None, and
            // default(ServiceScope) equals None too.
            _name = string.IsNullOrEmpty(name) ? null : name;
        }

        public static explicit operator ServiceScope(string name)
        {
            return new ServiceScope(name);
        }

        public static explicit operator ServiceScope(Type type)
        {
            return new ServiceScope(type == null ? null : type.FullName);
        }

        public static bool operator ==(ServiceScope left, ServiceScope right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ServiceScope left, ServiceScope right)
        {
            return !left.Equals(right);
        }

        public bool Equals(ServiceScope other)
        {
            // Ignoring case means the string "$ROOT" converts to a scope equal to Root.
            return string.Equals(_name, other._name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is ServiceScope && Equals((ServiceScope)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same comparer as Equals so equal scopes hash alike; None hashes to 0.
            return _name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_name);
        }

        public override string ToString()
        {
            // None and default print as an empty string.
            return _name ?? string.Empty;
        }
    }
}
