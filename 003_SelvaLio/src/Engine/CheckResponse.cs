using System.Runtime.InteropServices;
using DraroVia;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Http.Responses;

namespace SelvaLio.Engine
{
    /// <summary>
    /// The engine's check of the URLs that pass the proxy.
    /// </summary>
    public static class CheckResponse
    {
        /// <summary>
        /// The filter's own hosts: the unblock command and the block page's link.
        /// </summary>
        private static readonly string[] NotBlockingHosts = { "cmd.filter-service.example", "block.filter-service.example" };

        [DllImport("NPEnginelib.dll", EntryPoint = "InitializationFilterDB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool InitializationFilterDBNative();

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool CheckURL(string guidPolicy, string host, ref CheckParams checkParams);

        /// <summary>
        /// Creates the engine's database with its standard default policy.
        /// </summary>
        public static bool InitializationFilterDB()
        {
            bool created = InitializationFilterDBNative();
            Console.WriteLine(created ? "Filter database created." : "Filter database was not created.");
            return created;
        }

        public static bool IsNotBlockingHost(string host)
        {
            return NotBlockingHosts.Contains(host, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks the URL under the default policy; a blocked one is answered with the block page
        /// (nothing, in stealth mode) and the origin's response is dropped.
        /// </summary>
        public static CheckParams CheckAndSaveURL(Uri url, SessionEventArgs session)
        {
            var checkParams = new CheckParams { bCheckSuccess = 1, categories = new int[256] };
            Policy policy = ProfileData.GetPolicyByUser("user");
            if (policy == null || !CheckURL(policy.guid, url.Host, ref checkParams))
                return checkParams;

            if (checkParams.bCheckSuccess == 0)
            {
                byte[] blockBody = BlockPages.GetBlockPage(url);
                if (blockBody != null)
                {
                    var blockResponse = new OkResponse(blockBody) { HttpVersion = session.HttpClient.Request.HttpVersion };
                    blockResponse.Headers.AddHeader("Content-Type", "text/html; charset=utf-8");
                    session.Respond(blockResponse);
                }
                session.TerminateServerConnection();
            }
            return checkParams;
        }
    }
}
