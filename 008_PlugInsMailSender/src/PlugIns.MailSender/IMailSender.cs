using System;
using System.Threading.Tasks;

namespace update.PlugIns.MailSender
{
    /// <summary>
    /// Values start at 1, so default(EmailPriority) is none of them and is sent as Normal.
    /// </summary>
    public enum EmailPriority
    {
        Low = 1,
        Normal = 2,
        High = 3
    }

    /// <summary>
    /// The Exchange sender does not read this; it always uses OAuth2.
    /// </summary>
    public enum AuthMethod
    {
        None,           // Без аутентификации
        Login,          // LOGIN (старый метод)
        Plain,          // PLAIN (классический метод)
        CramMd5,        // CRAM-MD5 (более безопасный)
        Ntlm,           // NTLM (для Windows серверов)
        OAuth2          // OAuth 2.0 (Google, Microsoft)
    }

    public interface IMailSender
    {
        SendResult Send(MailSendRequest request);
        Task<SendResult> SendAsync(MailSendRequest request);
        void SendWithCallback(MailSendRequest request, Action<SendResult> callback);
    }
}
