using System;
using System.Linq;
using System.Reflection;

namespace update.Lib.Contracts.Services
{
    public class ServiceFactoryRegistration : IFactoryRegistration
    {
        public ServiceFactoryRegistration()
        {
            // Registrations belong to the root scope unless the caller assigns another one.
            this.Scope = ServiceScope.Root;
        }

        /// <summary>
        /// Gets or sets the unique service ID.
        /// </summary>
        /// <value>The unique service ID.</value>
        public ServiceId Id { get; set; }

        /// <summary>
        /// Gets or sets the explicit constructor to invoke as a factory method.
        /// </summary>
        /// <value>The explicit constructor to invoke as a factory method.</value>
        /// <remarks>
        /// Set this only if you want to explicitly call a specific
        /// non-standard constructor to create the instance.
        /// </remarks>
        public ConstructorInfo Constructor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating to which scope created service instances belong.
        /// </summary>
        /// <value>A value indicating to which scope created service instances belong.</value>
        public ServiceScope Scope { get; set; }

        /// <summary>
        /// Gets or sets a custom <see cref="FactoryInstanceCreator"/> implementation
        /// that creates new service instances.
        /// </summary>
        /// <value>A <see cref="FactoryInstanceCreator"/> implementation
        /// that creates new service instances.</value>
        public FactoryInstanceCreator Creator { get; set; }

        public EventHandler<FactoryInstanceCreatedEventArgs> InstanceCreated { get; set; }
        public EventHandler<FactoryInstanceCreatedEventArgs> InstanceComposed { get; set; }

        public override string ToString()
        {
            return String.Format("{0} (Scope {1})", Id, Scope);
        }

        public ConstructorInfo GetConstructorForArgumentList(object[] args)
        {
            // Every element of args must be non-null, because its runtime type is read from the
            // value; a boxed 5 yields Int32.
            Type[] argTypes = args.Select(a => a.GetType()).ToArray();
            // Only public constructors are searched. First throws InvalidOperationException when
            // none fits, and when several fit, whichever reflection lists first wins.
            return Id.Type.GetConstructors().First(c => {
                                                            ParameterInfo[] serviceConstructorParameters = c.GetParameters();
                                                            // The parameter count must match, and each argument
                                                            // type must be assignable to its parameter type. A
                                                            // string fits an object parameter, but an Int32 does
                                                            // not fit a long one, since no numeric widening is
                                                            // applied.
                                                            return serviceConstructorParameters.Length == argTypes.Length 
                                                                && Enumerable
                                                                        .Range(0, serviceConstructorParameters.Length)
                                                                        .All(index => serviceConstructorParameters[index].ParameterType.IsAssignableFrom(argTypes[index]));
                                                        });
        }
    }
}
