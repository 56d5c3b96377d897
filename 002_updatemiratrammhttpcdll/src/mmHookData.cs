/*
 * Hook data attached to trigger event arguments, which carries a password string.
 */
namespace update.miratra
{
    public class mmHookData
    {
        public string Password;
    }
}
