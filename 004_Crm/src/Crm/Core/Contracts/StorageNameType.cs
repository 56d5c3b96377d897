/*
 * Whether a stored name refers to a file or a document.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public enum StorageNameType
    {
        File = 0,
        Document = 1,
    }
}
