/*
 * Runs the example host's mail verb as a child bash process and checks what it prints and what the
 * SMTP side saved. The three cases are a full send with charset, extra header and attachment, a
 * refused token request, and a command the server rejects. Each test instance gets its own run
 * folder, handed to run.sh through MAIL_RUN_DIR and deleted in Dispose, so saved messages never
 * mix between tests. Root is found once, by walking up from the test binaries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MimeKit;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The mail sender (008) as the example host's verb "mail" calls it: its token request to the OAuth2
    /// stand-in, then STARTTLS and AUTH XOAUTH2 to the SMTP stand-in (stubs/mail). MSAL also asks a fixed
    /// Microsoft host on its own, so stubs/mail/run.sh runs the stand-ins and the host in a network
    /// namespace of their own with only loopback up; this test reads what the SMTP side kept.
    /// </summary>
    public class MailTests : IDisposable
    {
        private static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh folder name. Some
        /// tests create the folder themselves; the others leave that to the run.
        /// </summary>
        private readonly string _runFolder = Path.Combine(Path.GetTempPath(), "mail-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_runFolder))
                Directory.Delete(_runFolder, true);
        }

        /// <summary>
        /// Climbs from the binaries' folder until one contains "stubs". TrimEnd drops a trailing
        /// separator so that GetDirectoryName returns the parent and not the same folder. If no
        /// ancestor has such a folder, the walk reaches the root, GetDirectoryName gives null and
        /// Path.Combine throws.
        /// </summary>
        private static string FindRoot(string folder)
        {
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            return folder;
        }

        /// <summary>Runs the verb "mail" beside the stand-ins; returns what it printed.</summary>
        private string Mail(string secret, params string[] parameters)
        {
            string host = Path.Combine(Root, "examples", "PlugInHost", "bin", "Debug", "net48", "PlugInHost.exe");
            // The fixed options come first and the caller's parameters follow. Callers pass any
            // extra options before the positional recipient, subject, body and optional attachment
            // path.
            string[] args = new[] { Path.Combine(Root, "stubs", "mail", "run.sh"), "mono", host, "mail", "--host=localhost", "--port=2525",
                "--authority=https://localhost:8443", "--tenant=contoso", "--client=example-client", "--secret=" + secret,
                "--from=crm@example.com" }.Concat(parameters).ToArray();
            // Each argument goes in double quotes with inner quotes escaped, so values with
            // spaces, such as the subject and body, reach run.sh as single arguments.
            var start = new ProcessStartInfo("bash", string.Join(" ", args.Select(arg => "\"" + arg.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["MAIL_RUN_DIR"] = _runFolder;
            using (var process = Process.Start(start))
            {
                // Stderr is read asynchronously and discarded. Without that, a child writing much
                // to stderr could fill that pipe and block while this thread waits in ReadToEnd on
                // stdout.
                process.ErrorDataReceived += (sender, e) => { };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void SendDeliversRecipientsHeadersBodyInItsCharsetAndAFileAttachment()
        {
            Directory.CreateDirectory(_runFolder);
            string file = Path.Combine(_runFolder, "report.txt");
            // File.WriteAllText writes UTF-8 without a byte order mark; the attachment is compared
            // byte for byte with this file further down.
            File.WriteAllText(file, "Zeile 1: Grüße\n");

            string output = Mail("example-secret", "--charset=iso-8859-1", "--headers=X-Crm-Id: 42",
                "kunde@example.com", "Angebot 42", "Sehr geehrte Damen und Herren, Grüße", file);

            Assert.Contains("ValidateOAuthCredentialsAsync: OAuth validation successful", output);
            Assert.Contains("ValidateCredentials: Success=True ErrorCode=0", output);
            Assert.Contains("Send: Success=True ErrorCode=0", output);
            // The first message the SMTP side kept is saved as 001.eml in the messages folder
            // under the run folder.
            MimeMessage message = MimeMessage.Load(Path.Combine(_runFolder, "messages", "001.eml"));
            Assert.Equal("kunde@example.com", message.To.Mailboxes.Single().Address);
            Assert.Equal("Angebot 42", message.Subject);
            Assert.Equal("42", message.Headers["X-Crm-Id"]);
            var body = (TextPart)message.BodyParts.First();
            // The body was requested in iso-8859-1, so it must come back declared in that charset
            // with the umlaut decoded intact.
            Assert.Equal("iso-8859-1", body.ContentType.Charset);
            Assert.Equal("Sehr geehrte Damen und Herren, Grüße", body.Text);
            var attachment = (MimePart)message.Attachments.Single();
            Assert.Equal("report.txt", attachment.FileName);
            using (var content = new MemoryStream())
            {
                // DecodeTo undoes the transfer encoding, so the bytes can be compared with the
                // file as written.
                attachment.Content.DecodeTo(content);
                Assert.Equal(File.ReadAllBytes(file), content.ToArray());
            }
        }

        [Fact]
        public void AWrongClientSecretFailsTheTokenRequestAndNothingIsSent()
        {
            string output = Mail("wrong-secret", "kunde@example.com", "Angebot 42", "Text");

            Assert.Contains("ValidateOAuthCredentialsAsync: OAuth validation failed", output);
            // A failed token request shows as ErrorCode -1 in both validation and send; the output
            // also carries the token service's own error code, checked next.
            Assert.Contains("ValidateCredentials: Success=False ErrorCode=-1", output);
            Assert.Contains("Send: Success=False ErrorCode=-1", output);
            Assert.Contains("AADSTS7000215", output);
            // GetFiles throws if the folder is missing, so this also requires the run to have
            // created the messages folder, although this test never creates the run folder itself.
            Assert.Empty(Directory.GetFiles(Path.Combine(_runFolder, "messages")));
        }

        [Fact]
        public void ACommandThatTheServerRefusesGivesItsSmtpCode()
        {
            // past the server's SIZE (32 MiB): MAIL FROM is refused with 552
            Directory.CreateDirectory(_runFolder);
            string file = Path.Combine(_runFolder, "large.bin");
            // As a file, 26,000,000 zero bytes are below 32 MiB (33,554,432). The message passes
            // the limit only once encoded for mail; base64, for example, takes 4 bytes for each 3
            // and gives about 34.7 million.
            File.WriteAllBytes(file, new byte[26000000]);

            string output = Mail("example-secret", "kunde@example.com", "Angebot 42", "Text", file);

            // The server's reply code becomes the ErrorCode, here 552.
            Assert.Contains("Send: Success=False ErrorCode=552", output);
            Assert.Empty(Directory.GetFiles(Path.Combine(_runFolder, "messages")));
        }
    }
}
