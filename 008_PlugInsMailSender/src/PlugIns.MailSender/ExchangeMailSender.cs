/*
 * Sends mail over SMTP using OAuth2 client-credentials tokens, with Exchange Online settings as
 * defaults. SendAsync is the core path: it fills defaults into the request, gets a token from
 * Microsoft Identity, builds a MimeKit message (recipients, body, attachments, priority, headers),
 * then connects with STARTTLS, authenticates with the token and sends. Send blocks on SendAsync,
 * and SendWithCallback runs it as an ASP.NET background work item and passes the result to a
 * callback. Failures come back as a SendResult rather than as exceptions. ValidateCredentials and
 * ValidateOAuthCredentialsAsync only request a token and never contact the SMTP server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using MailKit.Net.Smtp;
using MimeKit;
using MailKit.Security;
using System.Security.Authentication;
using System.Web.Hosting;
using update.Lib.Logging;

namespace update.PlugIns.MailSender
{
    public class ExchangeMailSender : IMailSender
    {
        /// <summary>
        /// Static, so every instance tags its log entries with the same "Mail" facility.
        /// </summary>
        private static readonly LogFacility _mailFacility = new LogFacility("Mail");
        private readonly ILog _logger;

        /// <summary>
        /// The logger is not null-checked; SendAsync calls it directly, while
        /// ValidateOAuthCredentialsAsync guards each call with a null-conditional.
        /// </summary>
        public ExchangeMailSender(ILog logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Builds a new confidential client on every call and runs the client-credentials flow for
        /// the single configured scope. The authority URI is Authority and TenantId joined by a
        /// slash, so "X" and "T" give "X/T". MSAL exceptions are not caught here; they reach the
        /// caller's catch.
        /// </summary>
        private async Task<string> GetAccessTokenAsync(OAuthCredentials authCredentials)
        {
            var app = ConfidentialClientApplicationBuilder.Create(authCredentials.ClientId)
                .WithClientSecret(authCredentials.ClientSecret)
                .WithAuthority(new Uri($"{authCredentials.Authority}/{authCredentials.TenantId}"), true)
                .Build();

            var scopes = new[] { authCredentials.Scope };
            var result = await app.AcquireTokenForClient(scopes).ExecuteAsync();

            return result.AccessToken;
        }

        /// <summary>
        /// Changes the caller's request and its credentials object in place and returns the same
        /// instance. The type checks throw, but SendAsync turns those exceptions into a failed
        /// result with ErrorCode -1.
        /// </summary>
        private MailSendRequest FillInDefaultSettings(MailSendRequest request)
        {
            if (request.Credentials == null)
                throw new ArgumentNullException(nameof(request.Credentials), "Credentials cannot be null.");

            if (!(request.Credentials is OAuthCredentials authCredentials))
                throw new ArgumentException("Credentials must be of type OAuthCredentials.", nameof(request.Credentials));

            if (request.Host == null) request.Host = "smtp.office365.com"; // Default for Exchange Online
            // A port of 0 counts as unset, which is also the value of a new request.
            if (request.Port == 0) request.Port = 587; // Default SMTP port
            if (authCredentials.Scope == null) authCredentials.Scope = "https://outlook.office365.com/.default"; // Default scope for Exchange Online
            if (authCredentials.Authority == null) authCredentials.Authority = "https://login.microsoftonline.com"; // Default authority

            // If SenderAddress is also null, the display name stays null.
            if (request.SenderName == null) request.SenderName = request.SenderAddress;
            if (request.Subject == null) request.Subject = string.Empty;
            if (request.Body == null) request.Body = string.Empty;
            // Replacing a null list lets SendAsync call Any() and foreach on Attachments without
            // further null checks.
            if (request.Attachments == null) request.Attachments = new List<AttachmentInfo>();

            return request;
        }

        /// <summary>
        /// Blocks the caller until the send finishes. Because SendAsync runs on the thread pool,
        /// its awaits don't need to resume on a synchronization context that the blocked caller is
        /// holding.
        /// </summary>
        public SendResult Send(MailSendRequest request)
        {
            // Run the async method synchronously
            return Task.Run(() => SendAsync(request)).GetAwaiter().GetResult();
        }

        public void SendWithCallback(MailSendRequest request, Action<SendResult> callback)
        {
            // QueueBackgroundWorkItem needs an ASP.NET-hosted application and returns at once. The
            // callback runs later on a background thread.
            HostingEnvironment.QueueBackgroundWorkItem(async (ct) =>
            {
                // SendAsync already turns its own errors into results, so this catch gets only
                // exceptions that still escape the try, including any the callback throws.
                try
                {
                    var result = await SendAsync(request);
                    callback(result);
                }
                catch (Exception ex)
                {
                    callback(new SendResult
                    {
                        Success = false,
                        ErrorMessage = $"Error: {ex.Message}\n{ex.InnerException?.Message}\n{ex.StackTrace}"
                    });
                }
            });
        }

        public async Task<SendResult> SendAsync(MailSendRequest request)
        {
            string accessToken = string.Empty;
            try
            {
                // From here on, request points to the same object the caller passed in, now
                // holding the defaults.
                request = FillInDefaultSettings(request);

                var oauthCredentials = request.Credentials as OAuthCredentials;
                // The token is fetched before the message is built, so a bad secret or tenant
                // fails before any attachment files are opened.
                accessToken = await GetAccessTokenAsync(oauthCredentials);

                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(request.SenderName, request.SenderAddress));
                AddRecipients(message.To, request.To);
                AddRecipients(message.Cc, request.Cc);
                AddRecipients(message.Bcc, request.Bcc);
                message.Subject = request.Subject;

                // Create body part with specified charset
                var bodyPart = new TextPart(request.IsHtml ? "html" : "plain");
                try
                {
                    // A null Charset means UTF-8. An unknown name makes GetEncoding throw
                    // ArgumentException, which the catch below handles.
                    var encoding = System.Text.Encoding.GetEncoding(request.Charset ?? "utf-8");
                    bodyPart.SetText(encoding, request.Body);
                    // WebName puts the encoding's canonical name into the header, so "UTF-8" is
                    // written as "utf-8".
                    bodyPart.ContentType.Charset = encoding.WebName;
                }
                catch (ArgumentException)
                {
                    _logger.Warning(_mailFacility, $"Unsupported charset '{request.Charset}', falling back to UTF-8");
                    // The Text setter stores the body without a chosen encoding, so the charset
                    // parameter is set to utf-8 explicitly.
                    bodyPart.Text = request.Body;
                    bodyPart.ContentType.Charset = "utf-8";
                }

                // Add delivery and read notifications
                if (request.NotifySuccess || request.NotifyFailure)
                {
                    // Both notification flags produce the same read-receipt header addressed to
                    // the sender. Neither flag asks the server for a delivery status notification.
                    message.Headers.Add("Disposition-Notification-To", request.SenderAddress);
                }

                // IsMime forces a multipart/mixed wrapper even when there are no attachments, with
                // the body as its first part.
                if (request.Attachments.Any() || request.IsMime)
                {
                    var multipart = new Multipart("mixed");
                    multipart.Add(bodyPart);

                    // Handle all attachments
                    foreach (var attachment in request.Attachments)
                    {
                        try
                        {
                            // Inline Base64Content takes priority over FilePath. Bad base64 throws
                            // FormatException and a missing file throws from OpenRead. The file
                            // name falls back to the last segment of FilePath and is null when
                            // neither DisplayName nor FilePath is set.
                            var mimeAttachment = new MimePart(attachment.ContentType)
                            {
                                Content = new MimeContent(attachment.Base64Content != null ? new System.IO.MemoryStream(Convert.FromBase64String(attachment.Base64Content)) : (System.IO.Stream)System.IO.File.OpenRead(attachment.FilePath), ContentEncoding.Default),
                                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                                ContentTransferEncoding = ContentEncoding.Base64,
                                FileName = attachment.DisplayName ?? System.IO.Path.GetFileName(attachment.FilePath)
                            };
                            multipart.Add(mimeAttachment);


                            _logger.Info(_mailFacility,$"Added attachment: {mimeAttachment.FileName} ({attachment.ContentType})");            
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(_mailFacility, $"Failed to add attachment {attachment.FilePath}: {ex.Message}", ex);
                            // Rethrowing ends the whole send with the general catch below
                            // (ErrorCode -1). The message is not sent without the failed
                            // attachment.
                            throw;
                        }
                    }
                    message.Body = multipart;
                }
                else
                {
                    message.Body = bodyPart;
                }

                // Set priority
                switch (request.Priority)
                {
                    case EmailPriority.Low:
                        message.Priority = MessagePriority.NonUrgent;
                        break;
                    case EmailPriority.High:
                        message.Priority = MessagePriority.Urgent;
                        break;
                    // Normal and any value outside the enum both map to normal priority.
                    default:
                        message.Priority = MessagePriority.Normal;
                        break;
                }

                if (!request.UseSsl)
                {
                    _logger.Warning(_mailFacility, "OAuth2 authentication requires SSL. Forcing UseSsl to true.");
                    // Only the request object changes here; the connection below always uses
                    // STARTTLS whatever this flag says.
                    request.UseSsl = true;
                }

                // Add custom headers
                if (request.CustomHeaders != null && request.CustomHeaders.Count > 0)
                {
                    foreach (var header in request.CustomHeaders)
                    {
                        try
                        {
                            // Headers.Add rejects invalid names by throwing. The catch logs that
                            // header and skips it, and the send continues.
                            message.Headers.Add(header.Key, header.Value);
                            _logger.Info(_mailFacility, $"Added custom header from dictionary: {header.Key}: {header.Value}");
                        }
                        catch (Exception ex)
                        {
                            _logger.Warning(_mailFacility, $"Failed to add custom header {header.Key}: {ex.Message}");
                        }
                    }
                }

                else if (!string.IsNullOrEmpty(request.CustomHeadersRaw))
                {

                    // The raw string is read only when the dictionary is null or empty. Because a
                    // new request starts with an empty dictionary, this branch is the usual one
                    // unless the caller fills CustomHeaders.
                    _logger.Info(_mailFacility, $"Processing custom headers string: {request.CustomHeadersRaw}");
                    // Pairs are separated by ';', so a header value cannot contain a semicolon.
                    var headerPairs = request.CustomHeadersRaw.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var headerPair in headerPairs)
                    {
                        try
                        {
                            // The split is capped at two parts, so "X-B: 2:3" gives name "X-B" and
                            // value "2:3". "X-C:" or ":v" leave a single part after empty entries
                            // are removed, so they are logged as invalid.
                            var parts = headerPair.Split(new[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length == 2)
                            {
                                var name = parts[0].Trim();
                                var value = parts[1].Trim();
                                message.Headers.Add(name, value);
                                _logger.Info(_mailFacility, $"Added custom header from string: {name}: {value}");
                            }
                            else
                            {
                                _logger.Warning(_mailFacility, $"Invalid header format: {headerPair}");
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Warning(_mailFacility, $"Failed to process header {headerPair}: {ex.Message}");
                        }
                    }
                }

                // These SmtpClient calls are synchronous and block the current thread during
                // connect, authentication and send. Disposal closes the connection even if one of
                // them throws.
                using (var client = new SmtpClient())
                {
                    // CRITICAL: Always use SecureSocketOptions.StartTls for Exchange Online OAuth2
                    client.Connect(request.Host, request.Port, SecureSocketOptions.StartTls);

                    // XOAUTH2 authenticates as SenderAddress, so the token's application must be
                    // allowed to send as that mailbox.
                    var oauth2 = new SaslMechanismOAuth2(request.SenderAddress, accessToken);
                    client.Authenticate(oauth2);

                    client.Send(message);
                    // Passing true sends QUIT before the socket closes.
                    client.Disconnect(true);
                }

                // ServerResponse holds a fixed text here, not the reply from the server.
                return new SendResult
                {
                    Success = true,
                    ErrorMessage = null,
                    ErrorCode = 0,
                    ServerResponse = "Message sent successfully"
                };
            }
            catch (SmtpCommandException ex)
            {
                // Protocol rejections keep their SMTP reply code: a 550 gives ErrorCode 550 and
                // ServerResponse "MailboxUnavailable".
                _logger.Error(_mailFacility, $"SMTP Command Error: {ex.Message}", ex);
                return new SendResult
                {
                    Success = false,
                    ErrorMessage = ex.Message,
                    ErrorCode = (int)ex.StatusCode,
                    ServerResponse = ex.StatusCode.ToString(),
                    StackTrace = ex.StackTrace
                };
            }
            catch (Exception ex)
            {
                _logger.Error(_mailFacility, $"Error sending email: {ex.Message}", ex);
                // Everything else, including validation, token, attachment and connection errors,
                // becomes ErrorCode -1.
                return new SendResult
                {
                    Success = false,
                    ErrorMessage = ex.Message,
                    ErrorCode = -1,
                    ServerResponse = null,
                    StackTrace = ex.StackTrace
                };
            }
        }

        /// <summary>
        /// Success means only that a token was obtained; no SMTP connection is made. No defaults
        /// are applied, so Scope and Authority must already be set.
        /// </summary>
        public async Task<SendResult> ValidateCredentials(MailCredentials credentials)
        {
            try
            {
                // A null argument also fails this cast and gets the same type error.
                var oauthCredentials = credentials as OAuthCredentials;
                if (oauthCredentials == null)
                {
                    return new SendResult
                    {
                        Success = false,
                        ErrorMessage = "Credentials must be of type OAuthCredentials",
                        ErrorCode = -1
                    };
                }

                try
                {
                    string accessToken = await GetAccessTokenAsync(oauthCredentials);
                    
                    if (string.IsNullOrEmpty(accessToken))
                    {
                        return new SendResult
                        {
                            Success = false,
                            ErrorMessage = "Failed to obtain access token",
                            ErrorCode = -1
                        };
                    }

                    return new SendResult
                    {
                        Success = true,
                        ErrorMessage = null,
                        ErrorCode = 0,
                        ServerResponse = "Credentials validated successfully"
                    };
                }
                catch (Exception ex)
                {
                    // Token failures are returned without being logged; only the outer catch logs.
                    return new SendResult
                    {
                        Success = false,
                        ErrorMessage = $"Failed to validate credentials: {ex.Message}",
                        ErrorCode = -1,
                        StackTrace = ex.StackTrace
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.Error(_mailFacility, $"Error validating credentials: {ex.Message}", ex);
                return new SendResult
                {
                    Success = false,
                    ErrorMessage = ex.Message,
                    ErrorCode = -1,
                    StackTrace = ex.StackTrace
                };
            }
        }

        /// <summary>
        /// A null list adds nothing. A recipient that MailboxAddress rejects throws and ends the
        /// send through the general catch.
        /// </summary>
        private void AddRecipients(InternetAddressList list, List<EmailRecipient> recipients)
        {
            if (recipients != null)
            {
                foreach (var recipient in recipients)
                {
                    list.Add(new MailboxAddress(recipient.Name, recipient.Address));
                }
            }
        }

        /// <summary>
        /// Returns a message instead of a result object. Callers can tell success only by the exact
        /// text "OAuth validation successful", and every failure starts with "OAuth validation
        /// failed:".
        /// </summary>
        public async Task<string> ValidateOAuthCredentialsAsync(OAuthCredentials credentials)
        {
            try
            {
                // Unlike GetAccessTokenAsync, this checks all five fields before any network call.
                // Each ArgumentException is reported through the outer catch.
                if (credentials == null)
                {
                    throw new ArgumentNullException(nameof(credentials));
                }

                // Validate required parameters
                if (string.IsNullOrEmpty(credentials.ClientId))
                    throw new ArgumentException("Client ID is required", nameof(credentials.ClientId));

                if (string.IsNullOrEmpty(credentials.ClientSecret))
                    throw new ArgumentException("Client Secret is required", nameof(credentials.ClientSecret));

                if (string.IsNullOrEmpty(credentials.TenantId))
                    throw new ArgumentException("Tenant ID is required", nameof(credentials.TenantId));

                if (string.IsNullOrEmpty(credentials.Scope))
                    throw new ArgumentException("Scope is required", nameof(credentials.Scope));

                if (string.IsNullOrEmpty(credentials.Authority))
                    throw new ArgumentException("Authority is required", nameof(credentials.Authority));

                try
                {
                    // Create a ConfidentialClientApplication
                    var app = ConfidentialClientApplicationBuilder
                        .Create(credentials.ClientId)
                        .WithClientSecret(credentials.ClientSecret)
                        .WithAuthority(new Uri($"{credentials.Authority}/{credentials.TenantId}"), true)
                        .Build();

                    // Acquire token with client credentials flow
                    var scopes = new[] { credentials.Scope };

                    // ConfigureAwait(false) lets the rest of the method continue on any thread.
                    var result = await app.AcquireTokenForClient(scopes)
                                     .ExecuteAsync()
                                     .ConfigureAwait(false);

                    // The null-conditional also covers a null result.
                    if (string.IsNullOrEmpty(result?.AccessToken))
                    {
                        return "OAuth validation failed: Unable to acquire access token";
                    }

                    return "OAuth validation successful";
                }
                catch (MsalServiceException ex)
                {
                    _logger?.Error(_mailFacility, $"MSAL service exception during OAuth validation: {ex.Message} (Error code: {ex.ErrorCode})");
                    return $"OAuth validation failed: {ex.Message}";
                }
                catch (MsalClientException ex)
                {
                    _logger?.Error(_mailFacility, $"MSAL client exception during OAuth validation: {ex.Message} (Error code: {ex.ErrorCode})");
                    return $"OAuth validation failed: {ex.Message}";
                }
            }
            catch (Exception ex)
            {
                // Also handles the argument checks above and any non-MSAL exception from building
                // the client or the URI.
                _logger?.Error(_mailFacility, $"Exception during OAuth validation: {ex.Message}");
                return $"OAuth validation failed: {ex.Message}";
            }
        }
    }
}
