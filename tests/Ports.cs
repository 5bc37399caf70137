/*
 * Finds and waits for local ports for the fixtures. Free asks the OS for an unused loopback port
 * by binding port 0 and releasing it. WaitFor tries a TCP connect every 100 ms, up to 300 times,
 * and throws once all of them fail.
 */
using System.Net;
using System.Net.Sockets;

namespace BackEnd.Tests;

/// <summary>
/// Ports on this machine for the servers that the tests start.
/// </summary>
public static class Ports
{
    public static int Free()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static void WaitFor(int port)
    {
        for (int i = 0; i < 300; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException($"Nothing listens on port {port}.");
    }
}
