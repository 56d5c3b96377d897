namespace update.Lib.Contracts.Services
{
    using System;

    /// <summary>
    /// Describes one service entry: its ID, the created instance, its factory registration or
    /// creator, ownership, scope and a flag for pending creation. New entries default to container
    /// ownership and no scope.
    /// </summary>
    public sealed class Service : ICloneable
    {
        public Service()
        {
            OwnedBy = ServiceOwnership.ByContainer;
            Scope = ServiceScope.None;
        }

        public ServiceId Id { get; set; }

        public ServiceOwnership OwnedBy { get; set; }

        public object Instance { get; set; }

        public IFactoryRegistration Registration { get; set; }

        public ServiceCreator Creator { get; set; }

        public ServiceScope Scope { get; set; }

        public bool CreationPending { get; set; }

        public override string ToString()
        {
            // With scope None, only the ID is printed. Otherwise the result is "Id/Scope", and " =
            // null" is inserted when there is no instance, as in "X = null/Root".
            return Instance == null
                       ? Scope == ServiceScope.None
                             ? string.Concat(Id)
                             : string.Concat(Id, " = ", "null", "/", Scope)
                       : Scope == ServiceScope.None
                             ? string.Concat(Id)
                             : string.Concat(Id, "/", Scope);
        }

        public object Clone()
        {
            // A shallow copy: the clone points to the same Instance, Registration and Creator
            // objects as the source, so changes inside those objects show through both.
            return new Service {
                                   Id = Id, 
                                   OwnedBy = OwnedBy, 
                                   Scope = Scope, 
                                   Instance = Instance, 
                                   Registration = Registration, 
                                   Creator = Creator, 
                                   CreationPending = CreationPending
            };
        }
    }
}
