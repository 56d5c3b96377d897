/*
 * Event arguments handed to each trigger handler; the constructor creates the session, trigger,
 * definition and hook data, so they start non-null.
 */
namespace update.miratra
{
    public class mmTriggerEventArgs
    {
        public mmSession Session;
        public mmTrigger Trigger;
        public mmTriggerDefinition TriggerDefinition;
        public mmHookData HookData;
        public string ResponseError;

        public mmTriggerEventArgs()
        {
            this.Session = new mmSession();
            this.Trigger = new mmTrigger();
            this.TriggerDefinition = new mmTriggerDefinition();
            this.HookData = new mmHookData();
        }
    }
}
