/*
 * Filters selections by visibility: public, private, or DontCare for no restriction.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    public enum SelectionSource
    {
        [SuppressMessage( "Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Dont" )]
        DontCare = 0,
        Public = 1,
        Private = 2,
    }
}
