/*
 * Stores error messages registered by uid, by exception-type handler or from XML, and looks them
 * up.
 */
using System;
using System.Xml;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Contracts.Services
{
    public interface IErrorMessagesService
    {
        /// <summary>
        /// Overloads with a default message may return null; the ones without are marked never
        /// null.
        /// </summary>
        [CanBeNull]
        string Get(ErrorUid errorUid, string defaultMessage);

        [NotNull]
        string Get(ErrorUid errorUid);

        [NotNull]
        string Get(Exception ex);

        [CanBeNull]
        string Get(Exception ex, string defaultMessage);

        void Add(ErrorUid errorUid, string message);

        void Add(Type exceptionType, ExceptionMessageHandler handler);

        void Add(XmlNode node);
    }
}
