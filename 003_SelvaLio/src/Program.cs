/*
 * Main pins the working directory to the application folder and registers a resolver that loads
 * NPEnginelib.dll from that folder on Windows. It then either runs one command-line action and
 * exits, or builds and runs the host. The actions create and trust a proxy root certificate plus a
 * localhost HTTPS certificate, initialise the filter database, check the administrator password
 * (given as an argument, read from stdin or typed with masking), or unlink the license. Otherwise
 * the host runs the StartupGRPC web app on localhost together with a Worker hosted service, as a
 * Windows service or systemd unit. On Windows, logging goes to a dedicated Event Log that is
 * registered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.EventLog;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Win32;
using DraroVia;
using SelvaLio.Engine;
using System.Diagnostics;
using System.Formats.Asn1;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using Microsoft.Extensions.Hosting.WindowsServices;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Helpers;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Network;

namespace SelvaLio
{
    public class Program
    {
        /// <summary>
        /// Number of wrong entries allowed in the interactive check. The 120-second limit below
        /// covers all attempts together, because the deadline is computed once before the loop.
        /// </summary>
        private const int CliPasswordAttempts = 3;
        private const int CliPasswordTimeoutSeconds = 120;
        /// <summary>
        /// Name of the custom Event Log; its key is created under WindowsEventLogRegistryRoot.
        /// </summary>
        private const string WindowsEventLogName = "DraroViaPro";
        /// <summary>
        /// Serves both as the Event Log source name and as the Windows service name.
        /// </summary>
        private const string WindowsEventSourceName = "DraroVia Service";
        /// <summary>
        /// Registry parent of every Event Log; the custom log key and its source key are created
        /// beneath it.
        /// </summary>
        private const string WindowsEventLogRegistryRoot = @"SYSTEM\CurrentControlSet\Services\EventLog";
        /// <summary>
        /// 20 MiB (20 × 1024 × 1024 bytes), written as the log's MaxSize DWORD.
        /// </summary>
        private const int WindowsEventLogMaxSize = 20971520;
        /// <summary>
        /// Event type mask written as TypesSupported: error (1) | warning (2) | information (4) =
        /// 7.
        /// </summary>
        private const int WindowsEventTypesSupported = 7;
        /// <summary>
        /// Passed to CertificateManager in the -cert path as its exception callback; it does
        /// nothing with the exception.
        /// </summary>
        static readonly ExceptionHandler defaultExceptionFunc =
            _ =>
            {

            };
        public static void Main(string[] args)
        {            // Ensure that the working directory is the application's base directory.
            // Makes the legacy code-page encodings available; .NET Core does not provide them by
            // default.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            string appBaseDir = AppContext.BaseDirectory;
            // Relative file paths used afterwards resolve against the application folder; a
            // Windows service otherwise starts in the system directory.
            Environment.CurrentDirectory = appBaseDir;

            // Used to resolve the native NPEnginelib library
            NativeLibrary.SetDllImportResolver(
            typeof(Program).Assembly,
            (libraryName, assembly, searchPath) =>
            {
                // Custom resolution applies on Windows only; on other platforms the runtime's
                // default search handles every library.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // Any of the three names the runtime may request maps to NPEnginelib.dll in
                    // the application folder. If that file is absent, IntPtr.Zero is returned and
                    // default probing takes over.
                    if (libraryName == "libNPEnginelib.so" || libraryName == "NPEnginelib.dll" ||
                    libraryName == "NPEnginelib")
                    {
                        string libFilePath = Path.Combine(appBaseDir, "NPEnginelib.dll");
                        if (File.Exists(libFilePath))
                        {
                            return NativeLibrary.Load(libFilePath);
                        }
                    }
                }
                return IntPtr.Zero;
            }
            );

            // -cert and -initdb are matched case-sensitively, the other flags ignoring case. Only
            // args[0] selects the mode, and anything unrecognised, including no arguments, starts
            // the host.
            if (args.Length != 0 && args[0] == "-cert")
            {
                // Used to generate a new self-signed certificate and attempt to import it to the Trusted Root store
                var cm = new CertificateManager(null, null, true, false, false,
				defaultExceptionFunc);
                // On platforms other than Windows the certificate is created but not imported, and
                // Main then returns without an explicit exit code.
                cm.CreateRootCertificate(true);
                if (RunTime.IsWindows)
                {
                    try
                    {
                        X509Certificate2? rootCert = cm.RootCertificate;
                        if (rootCert != null)
                        {
                            // Writing to the LocalMachine Root store needs administrative rights;
                            // a failure is caught below and exits with 1.
                            using (var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
                            {
                                store.Open(OpenFlags.ReadWrite);
                                store.Add(rootCert);
                                store.Close();
                            }
                            Console.WriteLine("Certificate created and imported successfully to trusted root store.");
                            // The web UI certificate is made only after the root import succeeds;
                            // its own errors are printed but do not change the exit code.
                            GenerateAndInstallWebUICert();
                        }
                        else
                        {
                            Console.WriteLine("Generated certificate is null.");
                            Environment.Exit(1);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error importing certificate: " + ex.Message);
                        Environment.Exit(1);
                    }
                }
            }
            else if (args.Length != 0 && args[0] == "-initdb")
            {
                // Runs the database initialisation and returns, so the host is not started in this
                // mode.
                CheckResponse.InitializationFilterDB();
            }
            else if (args.Length != 0 && args[0].Equals("-checkpassword", StringComparison.OrdinalIgnoreCase))
            {
                // Verifies the URL-filter-guard password supplied as the next
                // argument. "OK." on stdout + exit 0 on match, "INCORRECT." + exit
                // 1 otherwise.
                if (!SelvaLio.Engine.Server.PolicySynchronizer.IsPasswordRequired())
                {
                    // No password configured: nothing to check against. Treat as
                    // success.
                    Console.WriteLine("No password set. Verification skipped.");
                    Environment.Exit(0);
                }
                else if (args.Length < 2)
                {
                    Console.WriteLine("Password required.");
                    Environment.Exit(1);
                }
                else
                {
                    // args[1] is compared exactly as given; any further arguments are ignored.
                    string pw = args[1];
                    if (SelvaLio.Engine.Server.PolicySynchronizer.CheckPassword(pw))
                    {
                        Console.WriteLine("Password OK.");
                        Environment.Exit(0);
                    }
                    else
                    {
                        Console.WriteLine("Password INCORRECT.");
                        Environment.Exit(1);
                    }
                }
            }
            else if (args.Length != 0 && args[0].Equals("-checkpassword-stdin", StringComparison.OrdinalIgnoreCase))
            {
                // Preferred variant: the password is read from stdin rather than
                // argv, so it never appears in a process command line.
                if (!SelvaLio.Engine.Server.PolicySynchronizer.IsPasswordRequired())
                {
                    Console.WriteLine("No password set. Verification skipped.");
                    Environment.Exit(0);
                }
                else
                {
                    string? pw = null;
                    // Only the first line counts; TrimEnd removes a stray '\r' left by CRLF input,
                    // so it is not compared as part of the password.
                    try { pw = Console.In.ReadLine()?.TrimEnd('\r'); }
                    catch (Exception) { /* empty/closed stdin => treated as wrong password */ }
                    // An empty line fails without calling CheckPassword.
                    if (!string.IsNullOrEmpty(pw) && SelvaLio.Engine.Server.PolicySynchronizer.CheckPassword(pw))
                    {
                        Console.WriteLine("Password OK.");
                        Environment.Exit(0);
                    }
                    else
                    {
                        Console.WriteLine("Password INCORRECT.");
                        Environment.Exit(1);
                    }
                }
            }
            else if (args.Length != 0 && args[0].Equals("-checkpassword-cli", StringComparison.OrdinalIgnoreCase))
            {
                // Interactive variant for confirming privileged actions from the
                // terminal. The password is typed by the user (masked) instead of
                // being passed on the command line.
                if (!SelvaLio.Engine.Server.PolicySynchronizer.IsPasswordRequired())
                {
                    Console.WriteLine("DraroVia: пароль администратора не установлен.");
                    Environment.Exit(0);
                }
                else
                {
                    // A single deadline covers every attempt: if the first entry takes 100 of the
                    // 120 seconds, the remaining attempts share the last 20.
                    DateTime deadlineUtc = DateTime.UtcNow.AddSeconds(CliPasswordTimeoutSeconds);
                    for (int attempt = 1; attempt <= CliPasswordAttempts; attempt++)
                    {
                        Console.Write("Введите пароль администратора DraroVia: ");
                        string? entered;
                        try
                        {
                            entered = ReadPasswordMasked(deadlineUtc);
                        }
                        catch (InvalidOperationException)
                        {
                            // No usable interactive console (e.g. detached stdin):
                            // ReadKey throws rather than returning null.
                            Console.WriteLine();
                            Console.WriteLine("Терминал недоступен для ввода пароля.");
                            Environment.Exit(1);
                            return;
                        }
                        Console.WriteLine();
                        // null means the deadline passed; the run ends at once instead of offering
                        // another attempt.
                        if (entered is null)
                        {
                            Console.WriteLine("Время ожидания ввода пароля истекло.");
                            Environment.Exit(1);
                            return;
                        }
                        if (SelvaLio.Engine.Server.PolicySynchronizer.CheckPassword(entered))
                        {
                            Console.WriteLine("Пароль подтверждён.");
                            Environment.Exit(0);
                            return;
                        }
                        // After the third wrong entry the loop ends and the process exits with 1.
                        Console.WriteLine(attempt < CliPasswordAttempts ? "Неверный пароль, попробуйте ещё раз." : "Неверный пароль.");
                    }
                    Environment.Exit(1);
                }
            }
            else if (args.Length != 0 && args[0].Equals("-unlinklicense", StringComparison.OrdinalIgnoreCase))
            {
                // Removes the license link for this machine.
                string? serial = args.Length > 1 ? args[1] : null;

                Console.WriteLine("DraroVia: отвязка лицензии от установки...");
                try
                {
                    // The asynchronous call is waited on synchronously. A false result and an
                    // exception are both reported, and the process exits 0 in every case.
                    bool ok = SelvaLio.Engine.Server.License.UnlinkLicense(serial).GetAwaiter().GetResult();
                    if (ok)
                        Console.WriteLine("DraroVia: лицензия успешно отвязана.");
                    else
                        Console.WriteLine("DraroVia: отвязка лицензии не выполнена (лицензия не привязана или ошибка связи).");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("DraroVia: ошибка при отвязке лицензии: " + ex.Message);
                }
                Environment.Exit(0);
            }
            else
                CreateHostBuilder(args).Build().Run();
        }
    /// <summary>
    /// UseWindowsService and UseSystemd each take effect only when the process runs under that
    /// manager, so the same builder also works as a plain console app.
    /// </summary>
    public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
             .ConfigureLogging(logging =>
                {
                    // Event Log setup runs on Windows only; elsewhere the default providers from
                    // CreateDefaultBuilder remain.
                    if (OperatingSystem.IsWindows())
                    {
                        ConfigureWindowsEventLogging(logging);
                    }
                })
           .UseWindowsService(options =>
           {
               options.ServiceName = WindowsEventSourceName;
           })
           .UseSystemd()
           .ConfigureWebHostDefaults(webBuilder =>
               {
                   // Kestrel listens on plain HTTP on localhost only.
                   webBuilder.UseUrls("http://localhost:5200");
                   webBuilder.UseStartup<StartupGRPC>();
               })
           .ConfigureServices((hostContext, services) =>
               {
                   // Worker runs as a hosted service alongside the web app for the lifetime of the
                   // host.
                   services.AddHostedService<Worker>();
               })
 ;

        /// <summary>
        /// Registration runs before ClearProviders, and a failure there is only printed to stderr;
        /// the Event Log provider is added either way and becomes the only provider.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static void ConfigureWindowsEventLogging(ILoggingBuilder logging)
        {
            EnsureWindowsEventLog();

            logging.ClearProviders();
            logging.AddEventLog(settings =>
            {
                settings.LogName = WindowsEventLogName;
                settings.SourceName = WindowsEventSourceName;
            });
        }

        /// <summary>
        /// Any exception from the registry work, such as lacking rights to HKLM, is printed to
        /// stderr and swallowed, so startup continues.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static void EnsureWindowsEventLog()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            try
            {
                CreateWindowsEventLogRegistration();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Failed to initialize Windows Event Log '{WindowsEventLogName}': {ex.Message}");
            }
        }

        /// <summary>
        /// Conflicting source keys are removed first. Next the log key receives its size and backup
        /// settings, then the source key under it receives the message file and type mask.
        /// CreateSubKey opens keys that already exist, so running this on every start rewrites the
        /// same values.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static void CreateWindowsEventLogRegistration()
        {
            // Windows Event Viewer resolves custom logs by their Log File/LogName
            // value and by Source, not by Computer. Legacy registrations left under
            // other custom log keys must not shadow this service's EventLog.
            RemoveConflictingWindowsEventSourceRegistrations();

            using (RegistryKey? logKey = Registry.LocalMachine.CreateSubKey(GetWindowsEventLogRegistryPath(), writable: true))
            {
                if (logKey is null)
                {
                    throw new InvalidOperationException("Unable to create Event Log section '" + WindowsEventLogName + "'.");
                }

                logKey.SetValue("MaxSize", WindowsEventLogMaxSize, RegistryValueKind.DWord);
                // A value of 0 disables automatic backup of the log file when it fills.
                logKey.SetValue("AutoBackupLogFiles", 0, RegistryValueKind.DWord);

                using (RegistryKey? sourceKey = Registry.LocalMachine.CreateSubKey(GetWindowsEventSourceRegistryPath(), writable: true))
                {
                    if (sourceKey is null)
                    {
                        throw new InvalidOperationException("Unable to create Event Log source '" + WindowsEventSourceName + "'.");
                    }

                    // ExpandString allows environment variables in the stored path. Event Viewer
                    // loads this DLL to format the entries.
                    sourceKey.SetValue("EventMessageFile", GetWindowsEventMessageFilePath(), RegistryValueKind.ExpandString);
                    sourceKey.SetValue("TypesSupported", WindowsEventTypesSupported, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Checks every log under the EventLog root except this one and deletes any source subkey
        /// with this source name, matched ignoring case. Log keys that cannot be opened are
        /// skipped, and a missing root throws, which EnsureWindowsEventLog reports.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static void RemoveConflictingWindowsEventSourceRegistrations()
        {
            using RegistryKey? eventLogRoot = Registry.LocalMachine.OpenSubKey(WindowsEventLogRegistryRoot, writable: true);
            if (eventLogRoot is null)
            {
                throw new InvalidOperationException(@"Unable to open the Windows Event Log registry root.");
            }

            foreach (string otherLogName in eventLogRoot.GetSubKeyNames())
            {
                if (string.Equals(otherLogName, WindowsEventLogName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                using RegistryKey? otherLogKey = eventLogRoot.OpenSubKey(otherLogName, writable: true);
                if (otherLogKey is null)
                {
                    continue;
                }

                string[] sourceNames = otherLogKey.GetSubKeyNames();
                if (!sourceNames.Contains(WindowsEventSourceName, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Registry key names are case-insensitive, so a subkey that differs from the
                // constant only in case is still deleted.
                otherLogKey.DeleteSubKeyTree(WindowsEventSourceName, throwOnMissingSubKey: false);
            }
        }

        /// <summary>
        /// Looks for System.Diagnostics.EventLog.Messages.dll next to the loaded EventLog assembly
        /// and throws if the directory or the file cannot be found.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static string GetWindowsEventMessageFilePath()
        {
            string runtimeFile = typeof(EventLog).Assembly.Location;
            string? runtimeDirectory = Path.GetDirectoryName(runtimeFile);
            if (string.IsNullOrEmpty(runtimeDirectory))
            {
                throw new InvalidOperationException(@"Unable to determine the EventLog runtime directory.");
            }

            string messageFile = Path.Combine(runtimeDirectory, "System.Diagnostics.EventLog.Messages.dll");
            if (!File.Exists(messageFile))
            {
                throw new FileNotFoundException(
                    "Unable to locate System.Diagnostics.EventLog.Messages.dll for Event Log message formatting.",
                    messageFile);
            }

            return messageFile;
        }

        /// <summary>
        /// Gives the EventLog root followed by \DraroViaPro.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static string GetWindowsEventLogRegistryPath()
        {
            return WindowsEventLogRegistryRoot + "\\" + WindowsEventLogName;
        }

        /// <summary>
        /// The source key is nested under the log key, ending in \DraroViaPro\DraroVia Service.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static string GetWindowsEventSourceRegistryPath()
        {
            return GetWindowsEventLogRegistryPath() + "\\" + WindowsEventSourceName;
        }

        /// <summary>
        /// Генерирует самоподписанный сертификат для WebUI HTTPS и устанавливает в Root store.
        /// </summary>
        private static void GenerateAndInstallWebUICert()
        {
            // Everything runs in one try, and any failure is printed and swallowed.
            try
            {
                string pfxPassword = "<PFX_PASSWORD>";
                string certDir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "DraroVia", "certs");
                // The file is placed under the all-users application data folder and overwritten
                // on each run.
                string pfxPath = Path.Combine(certDir, "npwebui-https.pfx");

                if (!Directory.Exists(certDir)) Directory.CreateDirectory(certDir);

                using (RSA rsa = RSA.Create(2048))
                {
                    var req = new CertificateRequest(
                        "CN=localhost",
                        rsa,
                        System.Security.Cryptography.HashAlgorithmName.SHA256,
                        System.Security.Cryptography.RSASignaturePadding.Pkcs1);

                    // Marks a leaf certificate: not a CA, no path-length constraint, and the
                    // extension is not critical.
                    req.CertificateExtensions.Add(
                        new X509BasicConstraintsExtension(false, false, 0, false));

                    // Key usages for a TLS server key, not marked critical.
                    req.CertificateExtensions.Add(
                        new X509KeyUsageExtension(
                            X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DigitalSignature,
                            false));

                    req.CertificateExtensions.Add(
                        new X509SubjectKeyIdentifierExtension(req.PublicKey, false));

                    // Server Authentication EKU
                    req.CertificateExtensions.Add(
                        new X509EnhancedKeyUsageExtension(
                            new OidCollection { new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.1") },
                            false));

                    // SAN: IPAddress(127.0.0.1) + DNSName(localhost)
                    var sanBuilder = new SubjectAlternativeNameBuilder();
                    sanBuilder.AddDnsName("localhost");
                    sanBuilder.AddIpAddress(System.Net.IPAddress.Loopback);
                    sanBuilder.AddIpAddress(System.Net.IPAddress.IPv6Loopback);
                    req.CertificateExtensions.Add(sanBuilder.Build(false));

                    // Validity starts one day in the past, so a clock running slightly behind does
                    // not see it as not yet valid, and lasts five years.
                    using var cert = req.CreateSelfSigned(
                        DateTimeOffset.UtcNow.AddDays(-1),
                        DateTimeOffset.UtcNow.AddYears(5));

                    // The PFX holds the private key, protected with pfxPassword.
                    byte[] pfxData = cert.Export(X509ContentType.Pfx, pfxPassword);
                    File.WriteAllBytes(pfxPath, pfxData);

                    if (OperatingSystem.IsWindows())
                    {
                        using var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                        store.Open(OpenFlags.ReadWrite);
                        // The lookup by thumbprint, with validOnly set to false, keeps an
                        // identical certificate from being added twice.
                        var existing = store.Certificates.Find(
                            X509FindType.FindByThumbprint, cert.Thumbprint, false);
                        if (existing.Count == 0)
                        {
                            // Only the public DER certificate is re-imported, so the trusted root
                            // entry carries no private key.
                            byte[] certBytes = cert.Export(X509ContentType.Cert);
                            using var rootCopy = new X509Certificate2(certBytes);
                            store.Add(rootCopy);
                        }
                        store.Close();
                    }

                    Console.WriteLine("WebUI cert created and installed.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error creating WebUI cert: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads a password from the console without echoing it. Returns null if
        /// the configured wait deadline is reached before Enter is pressed.
        /// Backspace edits the masked buffer. Control characters other than
        /// Enter/Backspace are ignored so escape sequences do not reach the
        /// password.
        /// </summary>
        private static string? ReadPasswordMasked(DateTime deadlineUtc)
        {
            // Polls KeyAvailable every 50 ms instead of blocking in ReadKey, so the deadline can
            // be checked between keys; if the deadline has already passed, null is returned before
            // any key is read.
            var sb = new StringBuilder();

            while (true)
            {
                while (!Console.KeyAvailable)
                {
                    if (DateTime.UtcNow >= deadlineUtc)
                        return null;
                    Thread.Sleep(50);
                }

                // intercept: true keeps the real character off the screen; only the '*' written
                // below is shown.
                ConsoleKeyInfo key = Console.ReadKey(intercept: true);
                if (key.Key == ConsoleKey.Enter)
                    break;
                if (key.Key == ConsoleKey.Backspace)
                {
                    if (sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                        // Erase the last '*' from the terminal screen buffer so the
                        // visual count stays in sync with sb.Length.
                        Console.Write("\b \b");
                    }
                    continue;
                }
                // Tab, Escape and other control characters are dropped here. Keys such as the
                // arrows report KeyChar '\0', which also counts as a control character.
                if (char.IsControl(key.KeyChar))
                    continue;
                // Opaque mask: one '*' per typed character regardless of its identity.
                sb.Append(key.KeyChar);
                Console.Write('*');
            }

            // Pressing Enter on an empty buffer returns an empty string rather than null.
            return sb.ToString();
        }
    }
}
