using System;
using System.Collections.Generic;

namespace update.Lib.Logging.Writers
{
    /// <summary>
    /// The log writers of a channel by name. A writer is created by its factory when it is
    /// first used, and again after it has been closed.
    /// </summary>
    public class LogWriters : IDisposable
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, Func<ILogWriter>> _factories = new Dictionary<string, Func<ILogWriter>>();
        private readonly Dictionary<string, ILogWriter> _writers = new Dictionary<string, ILogWriter>();

        /// <summary>
        /// Adds the factory of the writer with the specified name.
        /// </summary>
        /// <returns>This instance.</returns>
        public LogWriters Add(string name, Func<ILogWriter> factory)
        {
            lock (_syncRoot) {
                _factories.Add(name, factory);
            }
            return this;
        }

        /// <summary>
        /// Determines whether there is a writer with the specified name.
        /// </summary>
        public bool Contains(string name)
        {
            lock (_syncRoot) {
                return _factories.ContainsKey(name);
            }
        }

        /// <summary>
        /// Gets the writer with the specified name, creating it if needed.
        /// </summary>
        /// <returns>The writer; or null if it can't be created.</returns>
        public ILogWriter this[string name] {
            get {
                lock (_syncRoot) {
                    ILogWriter writer;
                    if (!_writers.TryGetValue(name, out writer)) {
                        try {
                            writer = _factories[name]();
                        } catch {
                            return null;
                        }
                        _writers[name] = writer;
                    }
                    return writer;
                }
            }
        }

        /// <summary>
        /// Closes the writer with the specified name, if it has been created.
        /// </summary>
        public void Close(string name)
        {
            lock (_syncRoot) {
                ILogWriter writer;
                if (name != null && _writers.TryGetValue(name, out writer)) {
                    _writers.Remove(name);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Closes all writers.
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot) {
                foreach (string name in new List<string>(_writers.Keys)) {
                    Close(name);
                }
            }
        }
    }
}
