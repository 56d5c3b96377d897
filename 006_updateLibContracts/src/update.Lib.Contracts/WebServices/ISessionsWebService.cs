using System.ServiceModel;
using update.Lib.Contracts.Exceptions;

namespace update.Lib.Contracts.WebServices
{
    /// <summary>
    /// Exposes special session based operations for WDE applications.
    /// </summary>
    [ServiceContract(Namespace = "http://schema.vendor.example/services/operations")]
    public interface ISessionsWebService
    {
        /// <summary>
        /// Starts a new session.
        /// </summary>
        /// <returns>The id of the new session.</returns>
        [OperationContract]
        [FaultContract(typeof(Fault))]
        string StartSession();

        /// <summary>
        /// Ends a session.
        /// </summary>
        /// <param name="sessionId">The id of the session.</param>
        [OperationContract]
        [FaultContract(typeof(Fault))]
        void EndSession(string sessionId);
    }
}
