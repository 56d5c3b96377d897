namespace update.Lib.ComponentModel
{
    using update.Lib.Contracts.Services;

    /// <summary>
    /// Creates the service containers of the application's scopes: the application (the hosting environment's
    /// container), its sessions and their operations. A service registered with one of these scopes lives in the
    /// container of that scope.
    /// </summary>
    public static class ServiceContainerFactory
    {
        public static readonly ServiceScope ApplicationScope = (ServiceScope)"update/Application";

        public static readonly ServiceScope SessionScope = (ServiceScope)"update/Session";

        public static readonly ServiceScope OperationScope = (ServiceScope)"update/Operation";

        /// <summary>
        /// Creates the container of an operation, a child of <paramref name="parent"/> (the session), or else of the application.
        /// </summary>
        public static IServiceContainer CreateOperationContainer(IServiceLocator parent)
        {
            var container = new ServiceContainer(parent as IServiceContainer ?? (Application.IsInitialized ? Application.Current : null));
            container.BeginScope(OperationScope);
            return container;
        }
    }
}
