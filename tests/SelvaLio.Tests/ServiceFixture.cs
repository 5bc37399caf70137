/*
 * Starts the Servers app as a separate dotnet process on a free port, and points the engine's
 * three server URLs at it through environment variables. It then builds fresh engine data with
 * -initdb, appends an installation GUID and starts the service host in this process. xUnit creates
 * one instance for all classes in the "service" collection and disposes it after them.
 * Parallelization is off for the whole assembly, so tests use this shared state one at a time.
 * Call sends unary gRPC requests by method name to the host, and Run starts the program as a
 * separate process.
 */
using System.Diagnostics;
using BackEnd.Tests;
using System.Net;
using System.Text;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.Extensions.Hosting;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaLio.Tests;

/// <summary>
/// Binds the "service" name to ServiceFixture, so classes marked [Collection("service")] receive
/// the same instance.
/// </summary>
[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
}

/// <summary>
/// One installation for all tests: the stand-in servers, the engine data made by -initdb with an
/// installation GUID (an installed product), and the service host as Program builds it (gRPC on
/// localhost:5200, the proxy on port 8888).
/// </summary>
public sealed class ServiceFixture : IDisposable
{
    public static readonly string Bin = AppContext.BaseDirectory;
    public static readonly string EngineData = Path.Combine(Bin, "NPEngine.dat");
    /// <summary>
    /// A new value for each test run; it is written into the engine data and sent as the
    /// installation id in requests.
    /// </summary>
    public static readonly Guid InstallationGuid = Guid.NewGuid();
    public static string ServersDir { get; private set; }
    private readonly Process servers;
    private readonly IHost host;
    private readonly GrpcChannel channel;

    public ServiceFixture()
    {
        // Makes code page encodings beyond the built-in ones available to Encoding.GetEncoding in
        // this process.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // A single port serves all three URLs, which differ only by path.
        int port = Ports.Free();
        Environment.SetEnvironmentVariable("DRAROVIA_GATEKEEPER_URL", $"http://127.0.0.1:{port}/");
        Environment.SetEnvironmentVariable("DRAROVIA_LICENSE_SERVER_URL", $"http://127.0.0.1:{port}/LSPublic.svc");
        Environment.SetEnvironmentVariable("DRAROVIA_OSF_URL", $"http://127.0.0.1:{port}/main.svc");
        // Bin ends in a separator, e.g. .../bin/Debug/net10.0/; trimming it lets GetDirectoryName
        // return .../bin/Debug, whose name, Debug, selects the matching Servers build.
        string configuration = Path.GetFileName(Path.GetDirectoryName(Bin.TrimEnd('/')));
        // Five levels up from Bin (net10.0, configuration, bin, the test project, tests) reach the
        // folder that holds stubs.
        string serversDll = Path.GetFullPath(Path.Combine(Bin, "../../../../../stubs/Servers/bin", configuration, "net10.0/Servers.dll"));
        ServersDir = Path.GetDirectoryName(serversDll);
        servers = Process.Start(new ProcessStartInfo("dotnet", $"\"{serversDll}\" --urls http://127.0.0.1:{port}")
        {
            RedirectStandardOutput = true,
            WorkingDirectory = ServersDir
        });
        // Waits on the port so that -initdb and the host start only once the servers can be
        // reached.
        Ports.WaitFor(port);

        // Removing the database and the Updates folder left by an earlier run gives each run the
        // same starting state.
        File.Delete(Path.Combine(Bin, "nppdb.db"));
        if (Directory.Exists(Path.Combine(Bin, "Updates")))
            Directory.Delete(Path.Combine(Bin, "Updates"), true);
        // -initdb must exit with 0 before the append, which adds a tab-separated installation line
        // to the file it wrote.
        Assert.Equal(0, Run("-initdb").ExitCode);
        File.AppendAllText(EngineData, "installation\t" + InstallationGuid + "\n");

        // Start, not Run, returns once the host is up, so the constructor can finish.
        host = Program.CreateHostBuilder(Array.Empty<string>()).Build();
        host.Start();
        // Every Call reuses this one channel.
        channel = GrpcChannel.ForAddress("http://localhost:5200");
    }

    /// <summary>
    /// The service program run with a switch, as a user runs it; stdin is closed at once.
    /// </summary>
    public static (int ExitCode, string Output) Run(params string[] args)
    {
        // Standard input is redirected and then closed at once, so a prompt reading input gets end
        // of stream instead of waiting.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardInput = true, WorkingDirectory = Bin };
        start.ArgumentList.Add(Path.Combine(Bin, "SelvaLio.dll"));
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start);
        process.StandardInput.Close();
        // All output is read before WaitForExit, so a child that fills the pipe buffer cannot
        // block the wait.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    public TResponse Call<TRequest, TResponse>(string method, TRequest request)
        where TRequest : class, IMessage<TRequest>, new()
        where TResponse : class, IMessage<TResponse>, new()
    {
        // The method descriptor is built from the service name, the method name and protobuf byte
        // marshallers, so no generated client class is needed.
        var call = new Method<TRequest, TResponse>(MethodType.Unary, "drarovia.DraroViaGRPC", method,
            Marshallers.Create(m => m.ToByteArray(), new MessageParser<TRequest>(() => new TRequest()).ParseFrom),
            Marshallers.Create(m => m.ToByteArray(), new MessageParser<TResponse>(() => new TResponse()).ParseFrom));
        // Default CallOptions set no deadline, so the call blocks until the host answers.
        return channel.CreateCallInvoker().BlockingUnaryCall(call, null, new CallOptions(), request);
    }

    public void Dispose()
    {
        channel.Dispose();
        // The host stops before the servers process is killed.
        host.StopAsync().GetAwaiter().GetResult();
        host.Dispose();
        // Passing true kills the whole process tree, not only the dotnet process started here.
        servers.Kill(true);
        servers.Dispose();
    }
}
