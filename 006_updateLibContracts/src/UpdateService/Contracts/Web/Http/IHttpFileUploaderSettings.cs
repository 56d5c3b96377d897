using System;

namespace update.Lib.Contracts.Web.Http
{
    /// <summary>
    /// None is 0, the enum default, so an unset AuthenticationMode means no authentication.
    /// </summary>
    public enum HttpAuthenticationMode
    {	
        /// <summary>
        /// The none
        /// </summary>
        None = 0,
        /// <summary>
        /// The ntlm
        /// </summary>
        Ntlm,
        /// <summary>
        /// The kerberos
        /// </summary>
        Kerberos
    }

    /// <summary>
    /// The interface sets no range for either timeout; any bounds are up to implementers.
    /// </summary>
    public interface IHttpFileUploaderSettings
	{
        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        /// <value>The authentication mode.</value>
        HttpAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// Gets or sets the read write timeout.
        /// </summary>
        /// <value>The read write timeout.</value>
        TimeSpan WebRequestReadWriteTimeout { get; set; }
        
        /// <summary>
        /// Gets or sets the web request timeout.
        /// </summary>
        /// <value>The web request timeout.</value>
        TimeSpan WebRequestTimeout { get; set; }
    
    }
}
