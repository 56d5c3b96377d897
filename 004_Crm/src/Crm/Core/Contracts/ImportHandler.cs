/*
 * Signature for import event handlers receiving a sender and ImportEventArgs.
 */
using System;

namespace update.Crm.Core.Contracts
{
    public delegate void ImportHandler( Object sender, ImportEventArgs args );
}
