/*
 * Connects the host's geocoding calls to Geocoder. InitializePlugIn stores the host and copies
 * each child of the configuration node into a name-to-text dictionary. FindLocation then creates a
 * fresh Geocoder for each request, gives it that dictionary (BaseUrl, for example) and returns
 * what Execute builds. InitializePlugIn must run first, because FindLocation and Log read Host,
 * and Host is null again after UnintializePlugIn.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using update.Crm.Core.Contracts;
using Newtonsoft.Json;

namespace update.PlugIns.Geocoding.Azure
{
    public sealed class PlugIn : IGeocodingPlugIn, IPlugIn
    {
        #region IDisposable implementation

        public void Dispose()
        {
        }

        #endregion IDisposable implementation

        #region IPlugIn implementation

        private readonly IDictionary<string, object> _defaultParameters = new Dictionary<string, object>();

        private IPlugInHost _host = null;

        public void InitializePlugIn(IPlugInHost host, XmlNode configurationNode)
        {
            // Clearing and refilling the dictionary under the lock keeps two concurrent
            // initializations from interleaving; FindLocation does not take this lock.
            lock (this)
            {
                _host = host;
                _defaultParameters.Clear();

                if (WebRequest.DefaultWebProxy != null)
                {
                    WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                }

                if (configurationNode != null)
                {
                    LogParameters(configurationNode);

                    // Enumerating an XmlNode visits all of its child nodes and keys each one by
                    // its Name, so for example a BaseUrl element becomes the "BaseUrl" entry, and
                    // when a name repeats the later node wins.
                    foreach (XmlNode item in configurationNode)
                    {
                        _defaultParameters[item.Name] = item.InnerText;
                    }
                }
            }
        }

        public void UnintializePlugIn()
        {
            _host = null;
        }

        #endregion IPlugIn implementation

        #region IGeocodingPlugIn implementation

        public XmlDocument FindLocation(XmlDocument request)
        {
            Log(LogMessageSeverity.Verbose, "FindLocation: Enter.");

            // The cast throws InvalidCastException if the host does not also implement
            // IPlugInResourceProvider.
            var geocoder = new Geocoder(this.Host.LoggingProvider, (IPlugInResourceProvider)this.Host);
            geocoder.ApplyParameters(this.DefaultParameters);
            var response = geocoder.Execute(request);

            Log(LogMessageSeverity.Verbose, "FindLocation: Exit.");
            return response;
        }

        #endregion IGeocodingPlugIn implementation

        internal IDictionary<string, object> DefaultParameters
        {
            get
            {
                return _defaultParameters;
            }
        }

        internal IPlugInHost Host
        {
            get
            {
                return _host;
            }
        }

        /// <summary>
        /// The message always passes through string.Format, so braces in it are read as format
        /// items.
        /// </summary>
        private void Log(LogMessageSeverity level, string message, params object[] parameter)
        {
            Host.LoggingProvider.Write(this.GetType().FullName, level, string.Format(message, parameter));
        }

        /// <summary>
        /// The configuration XML can contain braces, which would make string.Format in Log throw;
        /// the catch logs the error so that initialization still completes.
        /// </summary>
        private void LogParameters(XmlNode parameters)
        {
            try
            {
                Log(LogMessageSeverity.Debug, "Parameters: " + parameters.OuterXml);
            }
            catch (Exception ex)
            {
                Log(LogMessageSeverity.Debug, "Error: " + ex.Message);
            }
        }
    }
}
