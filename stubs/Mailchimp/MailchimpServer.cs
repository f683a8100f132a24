// Replacement for the Mailchimp Marketing API list-members endpoint (the real service is not reachable here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Mailchimp
{
    /// <summary>
    /// Host-side: an HTTPS server (Kestrel) on 127.0.0.1 that answers POST /3.0/lists/{listId}/members
    /// like Mailchimp's Marketing API 3.0: basic auth with the API key as the password, members kept
    /// in memory per list, success as 200 with the member JSON, errors as JSON with type, title,
    /// status, detail and instance.
    /// The API is served at the root and also under a first path segment "{dc}.api.mailchimp.com", so
    /// the game's URL "https://" + mailchimpDatacenter + ".api.mailchimp.com/3.0/lists/{id}/members"
    /// reaches this server when mailchimpDatacenter is Datacenter().
    /// </summary>
    public sealed class MailchimpServer : IDisposable
    {
        private const string ErrorType = "https://mailchimp.com/developer/marketing/docs/errors/";
        private const string HostSuffix = ".api.mailchimp.com";
        // Reads the game's request by field name; writes characters such as ' as they are.
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string apiKey;
        private readonly Dictionary<string, List<MailchimpMember>> lists = new Dictionary<string, List<MailchimpMember>>();
        private readonly X509Certificate2 certificate = CreateCertificate();
        private WebApplication app;
        private RemoteCertificateValidationCallback trust;

        /// <summary>A server for one API key and one list (empty at first).</summary>
        public MailchimpServer(string apiKey, string listId)
        {
            this.apiKey = apiKey;
            lists[listId] = new List<MailchimpMember>();
        }

        /// <summary>The port on 127.0.0.1; the system's choice once Start has run.</summary>
        public int Port { get; private set; }

        /// <summary>The value for DemoSignupController.mailchimpDatacenter that points the game's URL here: "127.0.0.1:{Port}/us12".</summary>
        public string Datacenter()
        {
            return "127.0.0.1:" + Port + "/us12";
        }

        /// <summary>The members of a list in the order they were added (null for an unknown list).</summary>
        public IReadOnlyList<MailchimpMember> Members(string listId)
        {
            lock (lists)
            {
                return lists.TryGetValue(listId, out List<MailchimpMember> members) ? members.ToArray() : null;
            }
        }

        /// <summary>Listens on 127.0.0.1 and returns once connections are accepted.</summary>
        public void Start()
        {
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(kestrel =>
                kestrel.Listen(IPAddress.Loopback, Port, listen => listen.UseHttps(certificate)));
            builder.Services.AddSingleton<IHostLifetime, InProcessLifetime>();
            app = builder.Build();
            app.Run(Serve);
            app.StartAsync().GetAwaiter().GetResult();
            Port = new Uri(app.Urls.First()).Port;
        }

        /// <summary>Stops listening; members are kept and Start may run again on the same port.</summary>
        public void Stop()
        {
            if (app != null)
            {
                app.StopAsync().GetAwaiter().GetResult();
                app.DisposeAsync().AsTask().GetAwaiter().GetResult();
                app = null;
            }
        }

        public void Dispose()
        {
            Stop();
#pragma warning disable SYSLIB0014 // ServicePointManager is what WebRequest honours.
            if (trust != null && ServicePointManager.ServerCertificateValidationCallback == trust)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
#pragma warning restore SYSLIB0014
            certificate.Dispose();
        }

        /// <summary>
        /// Makes WebRequest in this process accept this server's certificate and no other (it replaces
        /// the process-wide ServicePointManager callback; Dispose removes it).
        /// </summary>
        public void TrustOnly()
        {
            trust = (sender, presented, chain, errors) => presented != null && presented.GetRawCertData().AsSpan().SequenceEqual(certificate.RawData);
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback = trust;
#pragma warning restore SYSLIB0014
        }

        // Self-signed for 127.0.0.1 and localhost.
        private static X509Certificate2 CreateCertificate()
        {
            using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256);
                var names = new SubjectAlternativeNameBuilder();
                names.AddIpAddress(IPAddress.Loopback);
                names.AddDnsName("localhost");
                request.CertificateExtensions.Add(names.Build());
                DateTimeOffset now = DateTimeOffset.UtcNow;
                using (X509Certificate2 made = request.CreateSelfSigned(now.AddDays(-1), now.AddDays(30)))
                {
                    // A round trip through PFX gives a key every platform's TLS stack can use.
                    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
                }
            }
        }

        // The API itself: checks in Mailchimp's order (key, resource, body).
        private async Task Serve(HttpContext context)
        {
            if (!IsValidKey(context.Request.Headers.Authorization))
            {
                await Error(context, 401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter.");
                return;
            }
            string listId = ListIdOf(context.Request.Path.Value);
            List<MailchimpMember> members = null;
            lock (lists)
            {
                if (listId != null && context.Request.Method == "POST")
                {
                    lists.TryGetValue(listId, out members);
                }
            }
            if (members == null)
            {
                await Error(context, 404, "Resource Not Found", "The requested resource could not be found.");
                return;
            }

            Subscriber sent = null;
            try
            {
                sent = await JsonSerializer.DeserializeAsync<Subscriber>(context.Request.Body, Json);
            }
            catch (JsonException)
            {
            }
            string email = sent?.email_address;
            if (!MailAddress.TryCreate(email, out MailAddress address) || address.Address != email || !address.Host.Contains('.'))
            {
                await Error(context, 400, "Invalid Resource", "Please provide a valid email address.");
                return;
            }

            string first = null;
            string last = null;
            sent.merge_fields?.TryGetValue("FNAME", out first);
            sent.merge_fields?.TryGetValue("LNAME", out last);
            var member = new MailchimpMember
            {
                // Mailchimp's member id: the MD5 hash of the lowercase address.
                Id = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant()))),
                EmailAddress = email,
                Status = sent.status ?? "subscribed",
                FirstName = first ?? "",
                LastName = last ?? ""
            };
            bool exists;
            lock (lists)
            {
                exists = members.Exists(m => m.Id == member.Id);
                if (!exists)
                {
                    members.Add(member);
                }
            }
            if (exists)
            {
                await Error(context, 400, "Member Exists", email + " is already a list member. Use PUT to insert or update list members.");
                return;
            }
            var merge = new { FNAME = member.FirstName, LNAME = member.LastName };
            await context.Response.WriteAsJsonAsync(new { id = member.Id, email_address = email, status = member.Status, merge_fields = merge, list_id = listId }, Json);
        }

        private bool IsValidKey(string authorization)
        {
            const string scheme = "Basic ";
            if (authorization == null || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(scheme.Length).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }
            // Any user name; the API key is the password.
            int colon = pair.IndexOf(':');
            return colon >= 0 && pair.Substring(colon + 1) == apiKey;
        }

        // "/3.0/lists/{id}/members", optionally under "/{dc}.api.mailchimp.com"; null for any other path.
        private static string ListIdOf(string path)
        {
            string[] parts = path.Split('/');
            int first = parts.Length > 1 && parts[1].EndsWith(HostSuffix, StringComparison.OrdinalIgnoreCase) ? 2 : 1;
            bool match = parts.Length == first + 4 && parts[first] == "3.0" && parts[first + 1] == "lists"
                && parts[first + 2] != "" && parts[first + 3] == "members";
            return match ? parts[first + 2] : null;
        }

        private static Task Error(HttpContext context, int status, string title, string detail)
        {
            context.Response.StatusCode = status;
            var error = new { type = ErrorType, title, status, detail, instance = Guid.NewGuid().ToString() };
            return context.Response.WriteAsJsonAsync(error, Json, "application/problem+json; charset=utf-8");
        }

        // The request body as the game writes it (DemoSignupController.MailchimpSubscriber; tags are not kept).
        private sealed class Subscriber
        {
            public string email_address { get; set; }
            public string status { get; set; }
            public Dictionary<string, string> merge_fields { get; set; }
        }

        // The server runs inside the game's or test's process: Ctrl+C and other signals stay with that process.
        private sealed class InProcessLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }

            public Task StopAsync(CancellationToken cancellationToken)
            {
                return Task.CompletedTask;
            }
        }
    }
}
