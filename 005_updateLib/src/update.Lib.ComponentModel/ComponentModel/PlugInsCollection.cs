/*
 * Builds and runs a list of plug-in entries, each holding an assembly, an optional IPlugIn
 * instance, a required flag and the XML element it came from. Entries come from PlugIn child
 * elements (ParsePlugIns then Add), or from instances passed to Add. The host calls Init to
 * register each assembly with the service factory and initialize instances, then Load, and finally
 * Clear or Dispose, which disposes instances in reverse order. Every stage logs a failure and
 * moves on, unless the entry is required or the exception corrupts state; then it rethrows.
 */
namespace update.Lib.ComponentModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;
    using Contracts.Hosting;
    using Extensions;
    using Logging;

    public class PlugInsCollection : ICollection<IPlugIn>
    {
        /// <summary>
        /// Kept in insertion order. Init and Load walk it forward and Clear walks it backward, so
        /// the first plug-in added is the last disposed.
        /// </summary>
        private readonly List<PlugInType> _plugIns = new List<PlugInType>();

        public void Add(IEnumerable<PlugInType> plugIns)
        {
            // Count() enumerates the sequence once just to test for emptiness, so a null or empty
            // input returns with nothing added.
            if (plugIns == null || plugIns.Count() == 0) return;

            var log = Log.Current;
            foreach (var p in plugIns)
            {
                // Entries with a Type get an instance created. Entries with only an Assembly are
                // kept without one. Entries with neither are dropped without a log entry.
                if (p.Type != null)
                {
                    try
                    {
                        // Creation goes by TypeString, not the resolved Type. The as-cast turns a
                        // non-IPlugIn object into null, which the next check turns into an
                        // exception.
                        var plugIn = ActivatorTools.CreateInstance(p.TypeString) as IPlugIn;
                        if (plugIn == null)
                        {
                            throw new InvalidOperationException(
                                string.Format(CultureInfo.InvariantCulture, "Unable to create IPlugIn from type '{0}'.",
                                              p.TypeString));
                        }

                        p.Instance = plugIn;
                    }
                    catch (Exception ex)
                    {
                        log.Write(LogFacilities.Default,
                                  p.IsRequired ? LogLevel.Fatal : LogLevel.Critical,
                                  string.Format(CultureInfo.InvariantCulture,
                                                "Failed to create instance of plug in '{0}'. Continuing ...",
                                                p.TypeString), ex);

                        // An optional plug-in that fails is skipped by the continue below and
                        // never added. A required one, or a state-corrupting exception, stops the
                        // whole batch.
                        if (ex.IsCorruptingState() || p.IsRequired)
                        {
                            throw;
                        }

                        continue;
                    }

                    // The argument is a PlugInType, so this binds to the private overload at the
                    // end of the class.
                    Add(p);
                }
                else if (p.Assembly != null)
                    // Register the assembly to the Service Factory on initialization
                {
                    Add(p);
                }
            }
        }

        public void Add(XPathNavigator plugInsNavigator)
        {
            Add(ParsePlugIns(plugInsNavigator));
        }

        public IEnumerable<PlugInType> ParsePlugIns(XPathNavigator plugInsNavigator)
        {
            // A null navigator yields an empty array, which Add(IEnumerable) then ignores.
            if (plugInsNavigator == null) return new PlugInType[] {};

            var list = new List<PlugInType>();
            var log = Log.Current;
            // Only direct child elements named PlugIn with no namespace are read; other children
            // and attributes are ignored.
            var iterator = plugInsNavigator.SelectChildren("PlugIn", string.Empty);
            foreach (XPathNavigator r in iterator)
            {
                var typeName = r.GetAttribute("type", string.Empty);
                var assemblyName = r.GetAttribute("assembly", string.Empty);
                var requiredString = r.GetAttribute("required", string.Empty);

                // A missing or empty attribute means required. Otherwise XmlConvert.ToBoolean
                // decides: "false" or "0" gives optional and "true" or "1" gives required. Any
                // other text throws a FormatException outside the try, so it is neither logged nor
                // skipped.
                bool isRequired = string.IsNullOrEmpty(requiredString) || XmlConvert.ToBoolean(requiredString);

                try
                {
                    PlugInType plugInType = null;

                    if (!string.IsNullOrEmpty(typeName))
                    {
                        // If the type cannot be resolved, the exception below goes to the catch.
                        // There an optional entry is logged and left out, and a required one
                        // rethrows.
                        var type = ActivatorTools.GetType(typeName);
                        if (type == null)
                        {
                            throw new InvalidOperationException(
                                string.Format(CultureInfo.InvariantCulture, "Unable to create IPlugIn from type '{0}'.",
                                              typeName));
                        }
                        // XmlSettings keeps the navigator for this element so that Init can hand
                        // it to the plug-in later.
                        plugInType = new PlugInType
                        {
                            Assembly = type.Assembly,
                            IsRequired = isRequired,
                            Type = type,
                            TypeString = typeName,
                            XmlSettings = r
                        };
                    }
                    else if (!string.IsNullOrEmpty(assemblyName))
                    {
                        // This branch runs only when no type attribute is given. The entry keeps
                        // whatever GetAssembly returns and never gets an instance.
                        var assembly = ActivatorTools.GetAssembly(assemblyName);
                        plugInType = new PlugInType
                        {
                            Assembly = assembly,
                            IsRequired = isRequired,
                            XmlSettings = r
                        };
                            // Register the assembly to the Service Factory on initialization
                    }

                    // Duplicates are judged by PlugInType's own equality. An element with neither
                    // type nor assembly leaves plugInType null and adds nothing.
                    if (plugInType != null && !list.Contains(plugInType)) list.Add(plugInType);
                }
                catch (Exception ex)
                {
                    log.Write(LogFacilities.Default,
                              isRequired ? LogLevel.Fatal : LogLevel.Critical,
                              string.Format(CultureInfo.InvariantCulture,
                                            "Failed to create instance of plug in '{0}'. Continuing ...",
                                            typeName), ex);

                    if (ex.IsCorruptingState() || isRequired)
                    {
                        throw;
                    }
                }
            }

            return list;
        }

        public void Init(Contracts.Services.IServiceContainer services)
        {
            if (services == null) throw new ArgumentNullException("services");

            // The factory is fetched once and used for every entry. Each entry's assembly is
            // registered even when the entry has no instance.
            var factory = services.Get<Contracts.Services.IServiceFactory>();
            var log = Log.Current;

            foreach (var p in _plugIns)
            {
                try
                {
                    // A failed registration that is not rethrown still falls through, so the
                    // instance's Init is attempted below.
                    factory.Register(p.Assembly, true);
                }
                catch (Exception ex)
                {
                    log.Write(LogFacilities.Default,
                              p.IsRequired ? LogLevel.Fatal : LogLevel.Critical,
                              string.Format(CultureInfo.InvariantCulture,
                                            "Failed to register exports in plug in '{0}'. Continuing ...", p), ex);

                    if (ex.IsCorruptingState() || p.IsRequired)
                    {
                        throw;
                    }
                }

                // Entries without an instance stop here after registration; only real instances
                // receive Init.
                if (p.Instance == null)
                {
                } // Only load actual instances

                else
                {
                    try
                    {
                        log.Info(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture,
                                                                      "Initializing plug in '{0}'.", p));

                        // Each plug-in gets the shared container plus its own XML element. For
                        // entries added through the public Add(IPlugIn), XmlSettings is never set
                        // by this class.
                        p.Instance.Init(services, p.XmlSettings);
                    }
                    catch (Exception ex)
                    {
                        log.Write(LogFacilities.Default,
                                  p.IsRequired ? LogLevel.Fatal : LogLevel.Critical,
                                  string.Format(CultureInfo.InvariantCulture,
                                                "Failed to load plug in '{0}'. Continuing ...", p), ex);
                        if (ex.IsCorruptingState() || p.IsRequired)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public void Load()
        {
            var log = Log.Current;
            foreach (var p in _plugIns)
            {
                // Entries that exist only to register an assembly have nothing to load.
                if (p.Instance == null)
                {
                    continue;
                }

                log.Info(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture,
                                                              "Loading plug in '{0}'.", p));

                try
                {
                    p.Instance.Load();
                }
                catch (Exception ex)
                {
                    log.Write(LogFacilities.Default,
                              p.IsRequired ? LogLevel.Fatal : LogLevel.Critical,
                              string.Format(CultureInfo.InvariantCulture,
                                            "Plug in '{0}' failed to load. Continuing ...", p), ex);
                    if (ex.IsCorruptingState() || p.IsRequired)
                    {
                        throw;
                    }
                }
            }
        }

        public void Dispose()
        {
            Clear();
        }

        #region IEnumerable<IPlugIn> Members

        public IEnumerator<IPlugIn> GetEnumerator()
        {
            // The entries are projected to their instances, so assembly-only entries show up as
            // null items. This keeps the enumeration the same length as Count.
            return _plugIns.Select(p => p.Instance).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection<IPlugIn> Members

        public void Add(IPlugIn item)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Only the instance and its assembly are set. The required flag and XML settings are
            // left as the object initializer does not touch them.
            Add(new PlugInType {Assembly = item.GetType().Assembly, Instance = item});
        }

        public void Clear()
        {
            var log = Log.Current;
            // Reverse gives a reversed sequence and leaves _plugIns itself unchanged. A failed
            // Dispose is logged only as a warning, whatever the required flag, and the loop
            // continues.
            foreach (var p in _plugIns.Reverse<PlugInType>())
            {
                if (p.Instance == null)
                {
                    continue;
                }

                log.Info(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture,
                                                              "Plug in '{0}' is being disposed...", p));

                try
                {
                    p.Instance.Dispose();
                }
                catch (Exception ex)
                {
                    log.Warning(LogFacilities.Default, string.Format(CultureInfo.InvariantCulture,
                                                                     "Failed to dispose plug in '{0}'. Continuing ...",
                                                                     p), ex);
                    if (ex.IsCorruptingState())
                    {
                        throw;
                    }
                }
            }

            // The list is emptied only after every instance has been tried. A rethrown
            // state-corrupting exception leaves all entries in place.
            _plugIns.Clear();
        }

        public bool Contains(IPlugIn item)
        {
            // For interface types, == compares references. Contains(null) is true whenever an
            // assembly-only entry exists.
            return _plugIns.Exists(p => p.Instance == item);
        }

        public void CopyTo(IPlugIn[] array, int arrayIndex)
        {
            // The instances are copied into a temporary list first. List.CopyTo then applies its
            // usual bounds checks on the array and index.
            var l = _plugIns.Select(p => p.Instance).ToList();
            l.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            // Count includes entries that have no instance.
            get { return _plugIns.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IPlugIn item)
        {
            // Only the first entry holding this reference is removed. The instance is not
            // disposed.
            var index = _plugIns.FindIndex(p => p.Instance == item);
            if (index >= 0)
            {
                _plugIns.RemoveAt(index);
            }
            return index >= 0;
        }

        #endregion

        private void Add(PlugInType item)
        {
            // This overload is private and is reached only from the Add methods above, which never
            // pass null.
            if (item == null) throw new ArgumentNullException("item");

            _plugIns.Add(item);
        }
    }
}
