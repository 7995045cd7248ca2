// Stand-in for the company's API server: no such server can be had here. It listens on
// 127.0.0.1:443 (HTTPS, with a self-signed certificate made at start for the names in the file
// "hosts", written as PEM for SSL_CERT_FILE).
// A request is answered from the data folder: /api/LeaveBalance?x=1 by DATA/api/LeaveBalance.json
// (segments matched without regard to case, the query ignored, any method); a path with no file of
// its own falls back to its parent (/api/Expense/12 to DATA/api/Expense.json); else 404.
// Each body it is sent is printed and kept in DATA/received/<path in lower case>/<n>.json.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace JalveTo.ApiStandIn
{
    public static class ApiServer
    {
        public const string DefaultPem = "/tmp/jalveto-api.pem";
        // Held while a received body is kept; a test's clearing of the data folder takes it too.
        public static readonly object Lock = new object();

        public static string PemPath(string[] args)
        {
            int i = Array.IndexOf(args, "--pem");
            return i >= 0 ? args[i + 1] : Environment.GetEnvironmentVariable("API_STANDIN_PEM") ?? DefaultPem;
        }

        public static WebApplication Start(string dataFolder, string pemPath)
        {
            var data = Path.GetFullPath(dataFolder);
            var certificate = MakeCertificate(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "hosts")));
            File.WriteAllText(pemPath, certificate.ExportCertificatePem());

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, 443, l => l.UseHttps(certificate));
            });
            var app = builder.Build();
            app.Run(context => Answer(context, data));
            app.Start();
            Console.WriteLine($"API stand-in on https://127.0.0.1:443, data {data}, certificate {pemPath}");
            return app;
        }

        static async Task Answer(HttpContext context, string data)
        {
            var request = context.Request;
            var segments = request.Path.Value.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            var body = await new StreamReader(request.Body).ReadToEndAsync();
            Console.WriteLine($"{request.Method} {request.Host}{request.Path}{request.QueryString} {body}");
            if (body.Length > 0)
            {
                var folder = Path.Combine(data, "received", Path.Combine(segments).ToLowerInvariant());
                lock (Lock)
                {
                    Directory.CreateDirectory(folder);
                    var n = Directory.GetFiles(folder).Length + 1;
                    File.WriteAllText(Path.Combine(folder, n.ToString("D4") + ".json"), body);
                }
            }

            for (int count = segments.Length; count >= Math.Min(2, segments.Length) && count > 0; count--)
            {
                var file = Find(data, segments.Take(count).ToArray());
                if (file != null)
                {
                    context.Response.ContentType = file.EndsWith(".json") ? "application/json" : "application/octet-stream";
                    await context.Response.SendFileAsync(file);
                    return;
                }
            }
            context.Response.StatusCode = 404;
        }

        // The file for these segments: the last one as NAME.json, or as NAME itself (an image);
        // each segment matched to the folder's entries without regard to case.
        static string Find(string folder, string[] segments)
        {
            foreach (var segment in segments.SkipLast(1))
            {
                folder = Directory.Exists(folder) ? Directory.GetDirectories(folder).FirstOrDefault(d => Same(d, segment)) : null;
                if (folder == null || Same(folder, "received"))
                    return null;
            }
            var last = segments[^1];
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Same(f, last + ".json")) ?? Directory.GetFiles(folder).FirstOrDefault(f => Same(f, last))
                : null;
        }

        static bool Same(string path, string name) => string.Equals(Path.GetFileName(path), name, StringComparison.OrdinalIgnoreCase);

        static X509Certificate2 MakeCertificate(string[] hosts)
        {
            var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=JalveTo API stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            foreach (var host in hosts.Where(h => h.Trim().Length > 0))
                names.AddDnsName(host.Trim());
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        }
    }
}
