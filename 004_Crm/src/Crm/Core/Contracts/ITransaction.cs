/*
 * A disposable transaction ended by Commit, Rollback or End(commit).
 */
using System;

namespace update.Crm.Core.Contracts
{
    public interface ITransaction : IDisposable
    {
        bool IsActive { get; }

        void Commit();

        void Rollback();

        void End( bool commit );
    }
}
