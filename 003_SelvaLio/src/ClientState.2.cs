/*
 * Keeps per-client state on Titanium proxy event args; the first GetState call creates one
 * ClientState, and later calls return that same object.
 */
using System.Text;
using Titanium.Web.Proxy.EventArguments;

namespace SelvaLio;

public class ClientState
{
    public StringBuilder PipelineInfo { get; } = new StringBuilder();
}

public static class ProxyEventArgsBaseExtensions
{
    public static ClientState GetState(this ProxyEventArgsBase args)
    {
        if (args.ClientUserData == null)
        {
            args.ClientUserData = new ClientState();
        }

        return (ClientState)args.ClientUserData;
    }
}
