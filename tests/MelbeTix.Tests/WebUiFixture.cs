/*
 * Starts the Servers program on a free port and the service from a temp copy of its build folder,
 * then signs a fresh account into Client through the web UI hosted in process. The constructor's
 * order matters. Servers must listen before the service is started with their URLs in its
 * environment. The copy must finish -initdb and get its installation line before the real start.
 * Ports 5200 and 8888 must answer before the web UI is used. Get, Post and Body are the helpers
 * the tests share, and Dispose kills both process trees and deletes the copy.
 */
using System.Diagnostics;
using BackEnd.Tests;
using System.Net;
using System.Text.RegularExpressions;
using MelbeTix.Controllers;
using Microsoft.AspNetCore.Mvc.Testing;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelbeTix.Tests;

/// <summary>
/// Ties WebUiTests to one shared WebUiFixture by this name; with parallel runs disabled above, no
/// other class runs while the fixture's processes hold ports 5200 and 8888.
/// </summary>
[CollectionDefinition("web ui")]
public class WebUiCollection : ICollectionFixture<WebUiFixture>
{
}

/// <summary>
/// The stand-in servers and the service, run from a copy of its build folder as an installed
/// product (engine data from -initdb with an installation GUID), and the web UI as its Program
/// joins it. Client is signed in; NewClient is not.
/// </summary>
public sealed class WebUiFixture : IDisposable
{
    /// <summary>
    /// From the test output folder (tests/&lt;project&gt;/bin/&lt;configuration&gt;/net10.0/), five
    /// levels up is the repository root that the other build folders are found from.
    /// </summary>
    private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
    /// <summary>
    /// The trailing slash is trimmed first, so the parent of .../bin/Debug/net10.0 gives "Debug",
    /// and the servers and service are taken from the same configuration the tests were built in.
    /// </summary>
    private static readonly string Configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/')));
    /// <summary>
    /// A new folder per fixture, so one run's engine data never mixes with another's; Dispose
    /// deletes it.
    /// </summary>
    private readonly string serviceDir = Path.Combine(Path.GetTempPath(), "melbetix-tests-" + Guid.NewGuid().ToString("N"));
    private readonly Process servers, service;
    /// <summary>
    /// Hosts the web UI in process with HomeController's assembly as its entry point, so its
    /// clients reach it without a network port.
    /// </summary>
    private readonly WebApplicationFactory<HomeController> factory = new WebApplicationFactory<HomeController>();
    /// <summary>
    /// Shared by every test in the collection, so its cookies, and any filter status or hosts a
    /// test changes, carry over to the next test.
    /// </summary>
    public readonly HttpClient Client;

    public WebUiFixture()
    {
        // The Servers program answers all three service URLs below on this one port.
        int port = Ports.Free();
        string serversDir = Path.Combine(Root, "stubs/Servers/bin", Configuration, "net10.0");
        servers = Start(serversDir, "Servers.dll", "--urls", $"http://127.0.0.1:{port}");
        // Blocks for up to about 30 seconds until Servers accepts connections, so the service is
        // never started against a closed port.
        Ports.WaitFor(port);

        // The service runs from a copy, so -initdb and the appended installation line change the
        // copy and not the build folder.
        CopyDirectory(Path.Combine(Root, "003_SelvaLio/src/bin", Configuration, "net10.0"), serviceDir);
        // Awaited so the engine data exists before the line below is appended to it and the
        // service is started on it.
        Start(serviceDir, "SelvaLio.dll", "-initdb").WaitForExit();
        // A tab-separated installation entry with a new GUID, so every fixture gets its own
        // installation GUID.
        File.AppendAllText(Path.Combine(serviceDir, "NPEngine.dat"), "installation\t" + Guid.NewGuid() + "\n");
        // Points the service's three outside URLs at the Servers program, passed as environment
        // variables of its process.
        var settings = new Dictionary<string, string>
        {
            ["DRAROVIA_GATEKEEPER_URL"] = $"http://127.0.0.1:{port}/",
            ["DRAROVIA_LICENSE_SERVER_URL"] = $"http://127.0.0.1:{port}/LSPublic.svc",
            ["DRAROVIA_OSF_URL"] = $"http://127.0.0.1:{port}/main.svc"
        };
        // Kept so Dispose can kill it; the -initdb process above exits by itself and isn't kept.
        service = Start(serviceDir, "SelvaLio.dll", settings);
        // Waiting on both of the service's listeners keeps the sign-in below and the first test
        // from meeting a service that is still starting.
        Ports.WaitFor(5200);
        Ports.WaitFor(8888);

        Client = NewClient();
        // A new address and nick each run, since registering an existing email is refused.
        string email = Guid.NewGuid().ToString("N") + "@mail.test";
        // Register posts with the token of its own page; Login then sets the sign-in cookie on
        // Client, which keeps it for every later request.
        Post(Client, "/Account/Register", new() { ["Email"] = email, ["Nick"] = "n" + Guid.NewGuid().ToString("N"), ["Name"] = "Anna", ["LastName"] = "K", ["Password"] = "pw", ["ConfirmPassword"] = "pw" });
        Post(Client, "/Account/Login", new() { ["Email"] = email, ["Password"] = "pw" });
    }

    /// <summary>
    /// Redirects aren't followed, so tests can read the Location of a redirect, such as the login
    /// page for a stranger or "/" after sign-in.
    /// </summary>
    public HttpClient NewClient() => factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    /// <summary>
    /// Blocks on the call and HTML-decodes the page, so assertions can use plain text, including
    /// non-Latin letters the page may write as character references.
    /// </summary>
    public static string Get(HttpClient client, string url) => WebUtility.HtmlDecode(client.GetStringAsync(url).Result);

    /// <summary>
    /// Posts the form fields with the antiforgery token of the page that holds the form.
    /// </summary>
    public static HttpResponseMessage Post(HttpClient client, string url, Dictionary<string, string> fields, string formPage = null)
    {
        // The form's page is fetched first, from formPage when the form lives on another page than
        // its action (e.g. /Home/ChangeStatus posted from "/"); this GET also gives the client the
        // antiforgery cookie that matches the token.
        string page = client.GetStringAsync(formPage ?? url).Result;
        // Takes the token from the first hidden input written in this attribute order; without a
        // match the field is posted empty. The dictionary is changed in place, which is why a
        // caller that reuses one passes a copy.
        fields["__RequestVerificationToken"] = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        // The raw response is returned, so a redirect shows up as its status and Location.
        return client.PostAsync(url, new FormUrlEncodedContent(fields)).Result;
    }

    /// <summary>
    /// Decoded like Get, for the page a POST returns instead of a redirect, such as a form shown
    /// again with its error.
    /// </summary>
    public static string Body(HttpResponseMessage response) => WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);

    private static Process Start(string dir, string dll, params string[] args) => Start(dir, dll, new Dictionary<string, string>(), args);

    private static Process Start(string dir, string dll, Dictionary<string, string> environment, params string[] args)
    {
        // Output is redirected and drained by the empty handler below, so a child that writes a
        // lot never blocks on a full pipe.
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true };
        // ArgumentList quotes each item, so a path with spaces reaches the program as one
        // argument.
        start.ArgumentList.Add(Path.Combine(dir, dll));
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        // These entries add to, or override, the environment the child inherits.
        foreach (var setting in environment)
            start.Environment[setting.Key] = setting.Value;
        var process = Process.Start(start);
        process.OutputDataReceived += (_, _) => { };
        process.BeginOutputReadLine();
        return process;
    }

    private static void CopyDirectory(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(from, to));
        // Needed for a source with no subfolders; otherwise the loop above would leave the target
        // uncreated.
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(from, to), true);
    }

    /// <summary>
    /// The web side is disposed first; both process trees are then killed, and the service's exit
    /// is awaited before the folder it ran from is deleted.
    /// </summary>
    public void Dispose()
    {
        Client.Dispose();
        factory.Dispose();
        service.Kill(true);
        servers.Kill(true);
        service.WaitForExit();
        Directory.Delete(serviceDir, true);
    }
}
