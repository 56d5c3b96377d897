/*
 * Trigger plug-in contract: the host calls one handler per record event (pre/post insert, update,
 * delete), execute or field change, each returning an int.
 */
using update.Crm.Core.Contracts;

namespace update.miratra
{
    public interface ITriggerPlugIn : IPlugIn
    {
        int OnPreInsert(mmTriggerEventArgs args);
        int OnPostInsert(mmTriggerEventArgs args);
        int OnPreUpdate(mmTriggerEventArgs args);
        int OnPostUpdate(mmTriggerEventArgs args);
        int OnPreDelete(mmTriggerEventArgs args);
        int OnPostDelete(mmTriggerEventArgs args);
        int OnExecute(mmTriggerEventArgs args);
        int OnFieldChange(mmTriggerEventArgs args);
    }
}
