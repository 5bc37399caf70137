// Stand-in for Titanium.Web.Proxy: the root certificate of the proxy, runtime facts, exceptions.
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Titanium.Web.Proxy.EventArguments;

namespace Titanium.Web.Proxy
{
    public delegate void ExceptionHandler(Exception exception);
}

namespace Titanium.Web.Proxy.Helpers
{
    public static class RunTime
    {
        public static bool IsWindows => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    }
}

namespace Titanium.Web.Proxy.Exceptions
{
    public class ProxyHttpException : Exception
    {
        public ProxyHttpException(string message, Exception? innerException, SessionEventArgsBase? session)
            : base(message, innerException)
        {
            Session = session;
        }

        public SessionEventArgsBase? Session { get; }
    }
}

namespace Titanium.Web.Proxy.Network
{
    public enum CertificateEngine
    {
        BouncyCastle = 0,
        BouncyCastleFast = 2,
        DefaultWindows = 1
    }

    /// <summary>
    /// Makes the proxy's self-signed root certificate and keeps it in rootCert.pfx in the folder of
    /// the program.
    /// </summary>
    public sealed class CertificateManager
    {
        private const string RootCertificateFileName = "rootCert.pfx";
        private readonly string rootCertificateIssuerName;
        private readonly string rootCertificateName;
        private readonly ExceptionHandler exceptionFunc;

        /// <summary>
        /// This stub ignores the three trust flags and never installs the root certificate in a
        /// certificate store, which the library does when asked; its default names also differ from
        /// the library's.
        /// </summary>
        public CertificateManager(string? rootCertificateName, string? rootCertificateIssuerName,
            bool userTrustRootCertificate, bool machineTrustRootCertificate, bool trustRootCertificateAsAdmin,
            ExceptionHandler exceptionFunc)
        {
            this.rootCertificateName = rootCertificateName ?? "Proxy Root Certificate Authority";
            this.rootCertificateIssuerName = rootCertificateIssuerName ?? "Proxy";
            this.exceptionFunc = exceptionFunc;
        }

        public X509Certificate2? RootCertificate { get; private set; }

        /// <summary>
        /// SaveFakeCertificates and CertificateEngine are never read in this stub, which makes no
        /// per-site certificates and always builds the root with the platform's RSA classes.
        /// </summary>
        public bool SaveFakeCertificates { get; set; }

        public X509KeyStorageFlags StorageFlag { get; set; } = X509KeyStorageFlags.Exportable;

        public CertificateEngine CertificateEngine { get; set; } = CertificateEngine.BouncyCastle;

        public static string RootCertificatePath => Path.Combine(AppContext.BaseDirectory, RootCertificateFileName);

        /// <summary>
        /// Loads the saved root certificate, or makes a new one (and saves it when asked).
        /// </summary>
        public bool CreateRootCertificate(bool persistToFile = true)
        {
            try
            {
                if (RootCertificate == null && File.Exists(RootCertificatePath))
                    RootCertificate = X509CertificateLoader.LoadPkcs12FromFile(RootCertificatePath, null, StorageFlag);
                if (RootCertificate != null)
                    return true;

                using RSA rsa = RSA.Create(2048);
                var request = new CertificateRequest(
                    "CN=" + rootCertificateName + ", O=" + rootCertificateIssuerName,
                    rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(
                    X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign | X509KeyUsageFlags.DigitalSignature, true));
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                byte[] pfx = certificate.Export(X509ContentType.Pfx);
                if (persistToFile)
                    File.WriteAllBytes(RootCertificatePath, pfx);
                RootCertificate = X509CertificateLoader.LoadPkcs12(pfx, null, StorageFlag);
                return true;
            }
            catch (Exception ex)
            {
                exceptionFunc?.Invoke(ex);
                return false;
            }
        }
    }
}
