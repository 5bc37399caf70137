/*
 * Lazily stores a ClientState, which holds a StringBuilder of pipeline notes, in a proxy event's
 * ClientUserData, so repeated GetState calls on the same args share one object; the cast throws if
 * that slot already holds another type.
 */
using System.Text;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Http;

namespace SelvaLio
{
    public class ClientState
    {
        public StringBuilder PipelineInfo { get; } = new StringBuilder();
    }

    public static class ProxyEventArgsBaseExtensions
    {
        public static ClientState GetState(this ProxyEventArgsBase args)
        {
            if (args.ClientUserData == null)
                args.ClientUserData = new ClientState();

            return (ClientState)args.ClientUserData;
        }
    }
}
