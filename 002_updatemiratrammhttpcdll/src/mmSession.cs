/*
 * Session context passed with trigger events: user, rep and session ids, login names, tenant,
 * language.
 */
namespace update.miratra
{
    public class mmSession
    {
        public string Vertical;
        public int SessionId;
        public int UserId;
        public int RepId;
        public int RepGrpId;
        public string LoginName;
        public string LoginAliasName;
        public int TenantNo;
        public int LanguageId;
        public int LanguageNo;
        public int StatNo;
    }
}
