/*
 * Whether a telephone search looks for a phone number or an e-mail address.
 */
namespace update.Crm.Core.Contracts
{
    public enum TelephoneFindType
    {
        PhoneNumber = 0,
        Email = 1,
    }
}
