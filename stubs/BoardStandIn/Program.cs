// Starts the control-board stand-in on 127.0.0.1. Certificates are made at run time (self-signed)
// and written to the output folder: server.crt for the system to trust, and client.pfx.base64 for
// the program's deviceTcp:cert setting.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace BMS.Stubs.Board
{
    public static class SelfSigned
    {
        /// <summary>
        /// A self-signed RSA certificate with its private key; with an address it is a TLS server
        /// certificate for that address.
        /// </summary>
        public static X509Certificate2 Create(string subject, IPAddress address = null)
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=" + subject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(address != null, false, 0, true));
            if (address != null)
            {
                var names = new SubjectAlternativeNameBuilder();
                names.AddIpAddress(address);
                request.CertificateExtensions.Add(names.Build());
            }
            using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5470;
            string folder = args.Length > 1 ? args[1] : ".";
            Directory.CreateDirectory(folder);
            var server = SelfSigned.Create("BMS board stand-in " + Guid.NewGuid(), IPAddress.Loopback);
            var client = SelfSigned.Create("bms-client");
            File.WriteAllText(Path.Combine(folder, "server.crt"), server.ExportCertificatePem());
            File.WriteAllText(Path.Combine(folder, "client.pfx.base64"), Convert.ToBase64String(client.Export(X509ContentType.Pfx)));

            using var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Information));
            var board = BoardStandIn.Start(port, server, loggerFactory);
            Console.WriteLine($"Board stand-in listening on 127.0.0.1:{port}; certificates in {Path.GetFullPath(folder)}");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
            board.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
