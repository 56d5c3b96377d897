/*
 * Switches profiling on or off and writes a profiling snapshot to a text writer or an XML writer.
 */
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IDiagnostics
    {
        bool EnableProfiling { get; set; }
        void WriteProfilingSnapshot(System.IO.TextWriter writer);
        void WriteProfilingSnapshot(XmlWriter writer);
    }
}
