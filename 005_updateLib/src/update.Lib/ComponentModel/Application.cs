/*
 * Holds one process-wide service container set by Init and released by Dispose. Current returns
 * null before Init and throws after Dispose, until Init runs again. The other public properties
 * are plain static values with no tie to that lifecycle.
 */
using System;
using update.Lib.Contracts.Services;

namespace update.Lib.ComponentModel
{
    public static class Application
    {
        // ReSharper disable once InconsistentNaming
        private static IServiceContainer _services;
        private static bool _isDisposed;

        public static bool IsInitialized => _services != null;
        public static bool IsEnterpriseVersion { get; private set; }
        
        public static string SerialNumber { get; private set; }
        public static string AuthServiceEndpoint { get; private set; }
        public static string OnDemandServiceEndpoint { get; private set; }

        public static string CrmWebUrl { get; private set; }
        public static string CrmWebUserName { get; private set; }
        public static string CrmWebPassword { get; private set; }


        public static IServiceContainer Current
        {
            get
            {
                // The disposed check comes before the null container, so a Dispose followed by
                // Current throws rather than returning null.
                if (_isDisposed) throw new ObjectDisposedException(typeof(Application).FullName);
                return _services;
            }
        }

        public static void Init(IServiceContainer services)
        {
            // Clearing the flag here lets the application be initialized again after Dispose.
            _isDisposed = false;
            _services = services;
        }

        public static void Dispose()
        {
            // A second Dispose is a no-op; the container is dropped, not disposed.
            if (_isDisposed) return;

            _services = null;
            _isDisposed = true;

            Assumes.IsFalse(IsInitialized);
        }

        /// <summary>
        /// Unlike the other properties, this one is publicly settable and is not reset by Init or
        /// Dispose.
        /// </summary>
        public static bool IsCrmServer { get; set; }
    }
}
