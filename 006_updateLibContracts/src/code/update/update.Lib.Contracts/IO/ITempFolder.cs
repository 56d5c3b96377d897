/*
 * A folder with a path, path building from a file name, saving a stream under a name, and purging.
 */
using System.IO;

namespace update.Lib.Contracts.IO
{
    public interface ITempFolder
    {
        string Path { get; }

        string BuildPath(string fileName);

        void Save(Stream inputStream, string fileName);

        void Purge();
    }
}
