/*
 * Joins IInitable and IDisposable into one contract; adds no members.
 */
namespace update.Lib.Contracts.Services
{
    using System;

    public interface IInitAndDisposableService : IInitable, IDisposable
    {
    }
}
