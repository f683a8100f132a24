// Replacement for the Mailchimp Marketing API list-members endpoint (the real service is not reachable here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Mailchimp
{
    /// <summary>
    /// Host-side: a small HTTPS server on 127.0.0.1 that answers POST /3.0/lists/{listId}/members
    /// like Mailchimp's Marketing API 3.0: basic auth with the API key as the password, members kept
    /// in memory per list, success as 200 with the member JSON, errors as JSON with type, title,
    /// status, detail and instance.
    /// One server stands for every datacenter host {dc}.api.mailchimp.com: the API is served at the
    /// root and also under a first path segment "{dc}.api.mailchimp.com". So the game's URL
    /// "https://" + mailchimpDatacenter + ".api.mailchimp.com/3.0/lists/{id}/members" reaches this
    /// server when mailchimpDatacenter is "127.0.0.1:{Port}/{dc}" (see Datacenter).
    /// </summary>
    public sealed class MailchimpServer : IDisposable
    {
        private const string ErrorType = "https://mailchimp.com/developer/marketing/docs/errors/";
        private const string HostSuffix = ".api.mailchimp.com";
        private const int MaxHeaderBytes = 64 * 1024;
        private const int MaxBodyBytes = 1024 * 1024;
        // Writes characters such as ' as they are rather than as \u escapes.
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string apiKey;
        private readonly Dictionary<string, List<MailchimpMember>> lists = new Dictionary<string, List<MailchimpMember>>();
        private readonly object gate = new object();
        private TcpListener listener;
        private CancellationTokenSource stopping;
        private Task acceptLoop;
        private RemoteCertificateValidationCallback installedCallback;

        /// <summary>A server for one API key and one list (empty at first).</summary>
        public MailchimpServer(string apiKey, string listId)
        {
            this.apiKey = apiKey;
            lists[listId] = new List<MailchimpMember>();
            Certificate = CreateCertificate();
        }

        /// <summary>The port on 127.0.0.1; the system's choice once Start has run.</summary>
        public int Port { get; private set; }

        /// <summary>The self-signed certificate the server presents (for 127.0.0.1 and localhost).</summary>
        public X509Certificate2 Certificate { get; }

        /// <summary>The value for DemoSignupController.mailchimpDatacenter that points the game's URL here.</summary>
        public string Datacenter(string dc = "us12")
        {
            return "127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/" + dc;
        }

        /// <summary>The members of a list in the order they were added (null for an unknown list).</summary>
        public IReadOnlyList<MailchimpMember> Members(string listId)
        {
            lock (gate)
            {
                List<MailchimpMember> members;
                return lists.TryGetValue(listId, out members) ? members.ToArray() : null;
            }
        }

        public void Start()
        {
            if (listener != null)
            {
                throw new InvalidOperationException("The Mailchimp server is already running.");
            }
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            stopping = new CancellationTokenSource();
            acceptLoop = AcceptLoop(listener, stopping.Token);
        }

        /// <summary>Stops listening; members are kept and Start may run again on the same port.</summary>
        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            stopping.Cancel();
            listener.Stop();
            try
            {
                acceptLoop.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
            }
            stopping.Dispose();
            listener = null;
            stopping = null;
            acceptLoop = null;
        }

        public void Dispose()
        {
            Stop();
#pragma warning disable SYSLIB0014 // ServicePointManager is what WebRequest honours.
            if (installedCallback != null && ServicePointManager.ServerCertificateValidationCallback == installedCallback)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
#pragma warning restore SYSLIB0014
            installedCallback = null;
            Certificate.Dispose();
        }

        /// <summary>
        /// Makes WebRequest/HttpWebRequest in this process accept this server's certificate and no
        /// other (it replaces the process-wide ServicePointManager callback; Dispose removes it).
        /// </summary>
        public void TrustOnly()
        {
            installedCallback = ValidateCertificate;
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback = installedCallback;
#pragma warning restore SYSLIB0014
        }

        /// <summary>Certificate check for any client: true only for this server's own certificate.</summary>
        public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return certificate != null && certificate.GetRawCertData().AsSpan().SequenceEqual(Certificate.RawData);
        }

        private static X509Certificate2 CreateCertificate()
        {
            using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
                    new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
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

        private async Task AcceptLoop(TcpListener tcp, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await tcp.AcceptTcpClientAsync(token).ConfigureAwait(false);
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                _ = Task.Run(() => Serve(client, token));
            }
        }

        private async Task Serve(TcpClient client, CancellationToken token)
        {
            using (client)
            {
                try
                {
                    using (var tls = new SslStream(client.GetStream(), false))
                    using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
                    {
                        timeout.CancelAfter(TimeSpan.FromSeconds(30));
                        var options = new SslServerAuthenticationOptions { ServerCertificate = Certificate };
                        await tls.AuthenticateAsServerAsync(options, timeout.Token).ConfigureAwait(false);
                        await ServeRequest(tls, timeout.Token).ConfigureAwait(false);
                    }
                }
                catch (Exception e) when (e is IOException || e is OperationCanceledException
                    || e is System.Security.Authentication.AuthenticationException || e is SocketException
                    || e is ObjectDisposedException)
                {
                    // The client went away, did not trust the certificate, or the server is stopping.
                }
            }
        }

        // One request per connection: request line, headers, Content-Length body; answered with Connection: close.
        private async Task ServeRequest(Stream stream, CancellationToken token)
        {
            var buffer = new MemoryStream();
            byte[] chunk = new byte[4096];
            int headerEnd;
            while ((headerEnd = IndexOfHeaderEnd(buffer)) < 0)
            {
                int read = await stream.ReadAsync(chunk, 0, chunk.Length, token).ConfigureAwait(false);
                if (read == 0)
                {
                    return;
                }
                buffer.Write(chunk, 0, read);
                if (buffer.Length > MaxHeaderBytes)
                {
                    await WriteResponse(stream, 431, "Request Header Fields Too Large", null, token).ConfigureAwait(false);
                    return;
                }
            }

            byte[] all = buffer.ToArray();
            string head = Encoding.ASCII.GetString(all, 0, headerEnd);
            string[] lines = head.Split("\r\n");
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/1.", StringComparison.Ordinal))
            {
                await WriteResponse(stream, 400, "Bad Request", null, token).ConfigureAwait(false);
                return;
            }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }

            int length = 0;
            string lengthText;
            if (headers.TryGetValue("Content-Length", out lengthText)
                && (!int.TryParse(lengthText, NumberStyles.None, CultureInfo.InvariantCulture, out length) || length > MaxBodyBytes))
            {
                await WriteResponse(stream, 400, "Bad Request", null, token).ConfigureAwait(false);
                return;
            }
            string expect;
            int bodyStart = headerEnd + 4;
            if (length > all.Length - bodyStart && headers.TryGetValue("Expect", out expect)
                && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                await stream.WriteAsync(goOn, 0, goOn.Length, token).ConfigureAwait(false);
            }
            byte[] body = new byte[length];
            int have = Math.Min(length, all.Length - bodyStart);
            Array.Copy(all, bodyStart, body, 0, have);
            while (have < length)
            {
                int read = await stream.ReadAsync(body, have, length - have, token).ConfigureAwait(false);
                if (read == 0)
                {
                    return;
                }
                have += read;
            }

            string authorization;
            headers.TryGetValue("Authorization", out authorization);
            int status;
            JsonObject answer = Handle(requestLine[0], requestLine[1], authorization, body, out status);
            await WriteResponse(stream, status, ReasonPhrase(status), answer, token).ConfigureAwait(false);
        }

        private static int IndexOfHeaderEnd(MemoryStream buffer)
        {
            byte[] data = buffer.GetBuffer();
            for (int i = 0; i + 3 < buffer.Length; i++)
            {
                if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
                {
                    return i;
                }
            }
            return -1;
        }

        // The API itself: checks in Mailchimp's order (key, resource, body) and the answer's JSON.
        private JsonObject Handle(string method, string target, string authorization, byte[] body, out int status)
        {
            if (!IsValidKey(authorization))
            {
                status = 401;
                return authorization == null
                    ? Error(401, "API Key Missing", "Your request did not include an API key.")
                    : Error(401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter.");
            }

            string listId = ListIdOf(target);
            List<MailchimpMember> members = null;
            lock (gate)
            {
                if (listId != null)
                {
                    lists.TryGetValue(listId, out members);
                }
            }
            if (members == null)
            {
                status = 404;
                return Error(404, "Resource Not Found", "The requested resource could not be found.");
            }
            if (method != "POST")
            {
                status = 405;
                return Error(405, "Method Not Allowed", "The requested method and resource are not compatible. See the Allow header for this resource's available methods.");
            }

            JsonObject sent;
            try
            {
                sent = JsonNode.Parse(body) as JsonObject;
            }
            catch (JsonException)
            {
                sent = null;
            }
            if (sent == null)
            {
                status = 400;
                return Error(400, "JSON Parse Error", "We encountered an unspecified JSON parsing error.");
            }

            string email = Text(sent["email_address"]);
            if (!IsValidEmail(email))
            {
                status = 400;
                return Error(400, "Invalid Resource", "Please provide a valid email address.");
            }

            JsonObject mergeFields = sent["merge_fields"] as JsonObject;
            var member = new MailchimpMember
            {
                Id = MemberId(email),
                EmailAddress = email,
                Status = Text(sent["status"]) ?? "subscribed",
                FirstName = Text(mergeFields?["FNAME"]) ?? "",
                LastName = Text(mergeFields?["LNAME"]) ?? ""
            };
            lock (gate)
            {
                if (members.Exists(m => m.Id == member.Id))
                {
                    status = 400;
                    return Error(400, "Member Exists", email + " is already a list member. Use PUT to insert or update list members.");
                }
                members.Add(member);
            }

            status = 200;
            return new JsonObject
            {
                ["id"] = member.Id,
                ["email_address"] = member.EmailAddress,
                ["status"] = member.Status,
                ["merge_fields"] = new JsonObject { ["FNAME"] = member.FirstName, ["LNAME"] = member.LastName },
                ["list_id"] = listId
            };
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
        private static string ListIdOf(string target)
        {
            int end = target.IndexOfAny(new[] { '?', '#' });
            string path = end >= 0 ? target.Substring(0, end) : target;
            string[] parts = path.Split('/');
            int first = 1;
            if (parts.Length == 6 && parts[1].EndsWith(HostSuffix, StringComparison.OrdinalIgnoreCase))
            {
                first = 2;
            }
            if (parts.Length != first + 4 || parts[0] != "" || parts[first] != "3.0" || parts[first + 1] != "lists"
                || parts[first + 3] != "members" || parts[first + 2] == "")
            {
                return null;
            }
            return Uri.UnescapeDataString(parts[first + 2]);
        }

        // Plain shape check: one @, a non-empty local part, a dotted domain of non-empty labels, no spaces.
        private static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            int at = email.IndexOf('@');
            if (at <= 0 || at != email.LastIndexOf('@'))
            {
                return false;
            }
            foreach (char c in email)
            {
                if (char.IsWhiteSpace(c) || char.IsControl(c) || c == ',' || c == '<' || c == '>')
                {
                    return false;
                }
            }
            string[] labels = email.Substring(at + 1).Split('.');
            if (labels.Length < 2)
            {
                return false;
            }
            foreach (string label in labels)
            {
                if (label.Length == 0 || label.StartsWith('-') || label.EndsWith('-'))
                {
                    return false;
                }
            }
            return labels[labels.Length - 1].Length >= 2;
        }

        private static string MemberId(string email)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant()));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        private static string Text(JsonNode node)
        {
            if (node is JsonValue value && value.TryGetValue(out string text))
            {
                return text;
            }
            return null;
        }

        private static JsonObject Error(int status, string title, string detail)
        {
            return new JsonObject
            {
                ["type"] = ErrorType,
                ["title"] = title,
                ["status"] = status,
                ["detail"] = detail,
                ["instance"] = Guid.NewGuid().ToString()
            };
        }

        private static string ReasonPhrase(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                default: return "Error";
            }
        }

        private static async Task WriteResponse(Stream stream, int status, string reason, JsonObject json, CancellationToken token)
        {
            byte[] body = json == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(json.ToJsonString(Plain));
            string contentType = status == 200 ? "application/json; charset=utf-8" : "application/problem+json; charset=utf-8";
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(status.ToString(CultureInfo.InvariantCulture)).Append(' ').Append(reason).Append("\r\n");
            if (status == 405)
            {
                head.Append("Allow: POST\r\n");
            }
            if (body.Length > 0)
            {
                head.Append("Content-Type: ").Append(contentType).Append("\r\n");
            }
            head.Append("Content-Length: ").Append(body.Length.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            head.Append("Connection: close\r\n\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            await stream.WriteAsync(headBytes, 0, headBytes.Length, token).ConfigureAwait(false);
            await stream.WriteAsync(body, 0, body.Length, token).ConfigureAwait(false);
            await stream.FlushAsync(token).ConfigureAwait(false);
        }
    }
}
