/*
 * Runs the service body. On Windows it first disables console quick edit mode. It then starts the
 * License, PolicySynchronizer, TermsLoad, Updater and ActivityReporter components and the
 * transparent proxy, waits until the host signals stop, and stops them all.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Titanium.Web.Proxy.Network;
using Titanium.Web.Proxy.Helpers;
using SelvaLio.Engine.Server;

namespace SelvaLio;
public class Worker : BackgroundService
{
    private readonly ILogger<Worker> _logger;
    /// <summary>
    /// Static, so every Worker instance shares one proxy controller.
    /// </summary>
    private static readonly ProxyController controller = new ProxyController();
    
    public Worker(ILogger<Worker> logger)
    {
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        if (RunTime.IsWindows)
        {
            ConsoleHelper.DisableQuickEditMode();
        }

        License.Start();
        PolicySynchronizer.Start(_logger);
        TermsLoad.Start(_logger);
        Updater.Start(_logger);
        ActivityReporter.Start(_logger);
        controller.StartTransparentProxy();

        while (!stoppingToken.IsCancellationRequested)
        {
            // ContinueWith absorbs the cancellation of Task.Delay when the token fires, so the
            // loop ends through its condition and the stop calls below still run.
            await Task.Delay(1000, stoppingToken).ContinueWith(_ => { });
        }

        // The background parts stop in the reverse of their start order. The proxy stops last.
        ActivityReporter.Stop();
        Updater.Stop();
        TermsLoad.Stop();
        PolicySynchronizer.Stop();
        License.Stop();
        controller.Stop();
    }
}
