/*
 * With "-cert" as the first argument, it only creates a root certificate; otherwise it runs a
 * systemd-aware host that serves gRPC on localhost port 5100 through StartupGRPC and runs Worker
 * as a hosted service.
 */
namespace SelvaLio;

public class Program
{
    /// <summary>
    /// Ignores every exception the certificate manager reports.
    /// </summary>
    private static readonly Titanium.Web.Proxy.ExceptionHandler defaultExceptionFunc = e => {};
    
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "-cert")
        {
            var cert = new Titanium.Web.Proxy.Network.CertificateManager(null, null, true, false, false, defaultExceptionFunc);
            cert.CreateRootCertificate(true);
        }
        else
        {
            CreateHostBuilder(args).Build().Run();
        }
    }

    public static IHostBuilder CreateHostBuilder(string[] args) =>
        Host.CreateDefaultBuilder(args)
            .UseSystemd()
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder.UseUrls("http://localhost:5100");
                webBuilder.UseStartup<StartupGRPC>();
            })
            .ConfigureServices((hostContext, services) =>
            {
                services.AddHostedService<Worker>();
            });
}
