/*
 * Disposable plug-in with Init, which takes services and an XPath settings navigator, and a
 * separate Load.
 */
using System;
using System.Xml.XPath;
using update.Lib.Contracts.Services;

namespace update.Lib.Contracts.Hosting
{
    public interface IPlugIn : IDisposable
    {
        void Init(IServiceContainer services, XPathNavigator settingsNavigator);
        void Load();
    }
}
