/*
 * Builds the HTML block page for a filtered request and recognises the command request that page
 * sends when the user asks to unblock a site. GetBlockPage fills the built-in template with the
 * Base64 of the blocked host and path plus the command id, and returns null in stealth mode.
 * CheckCommands matches a request to the command host, path and id, decodes the domain and keeps
 * only its host part. It stores that host under a lock and signals a machine-wide named event. A
 * waiter on that event collects the host with TakePendingUnblockDomain, which also clears it, so a
 * second request made before collection replaces the first.
 */
using SelvaLio.Engine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace DraroVia
{

    public static class BlockPages
    {
       /// <summary>
       /// Written into the page as $CMDID and required as the id query parameter in CheckCommands,
       /// where it is compared ignoring case.
       /// </summary>
       private static readonly string FILTER_CMD_UNBLOCK_URL = "68DF149B-FC70-4bbc-AE1A-325F17F133FD";//'Запрошен доступ к ресурсу, заблокированному «DraroVia»

        /// <summary>
        /// Substituted for $BLOCKPAGE in the template.
        /// </summary>
        private static readonly string STR_BLOCKPAGE_DRAROVIA = "https://block.filter-service.example";
    /// <summary>
    /// CheckCommands acts only on requests whose host equals this and whose path equals CMD_PATH,
    /// both compared ignoring case; a path without the trailing slash, such as /cmd, is not a
    /// command.
    /// </summary>
    private static readonly string CMD_HOST = "cmd.filter-service.example";
        private static readonly string CMD_PATH = "/cmd/";

        /// <summary>Domain submitted by the block page unblock button.</summary>
        private static string _pendingUnblockDomain = null;

        /// <summary>Returns and clears the pending unblock domain submitted via block page button.</summary>
        public static string TakePendingUnblockDomain()
        {
            // The read and the clear happen under the same lock as the write in
            // StorePendingUnblockRequest, so a host stored concurrently is either returned by this
            // call or kept for the next one, never lost between the two steps.
            lock (_pendingLock)
            {
                string d = _pendingUnblockDomain;
                _pendingUnblockDomain = null;
                return d;
            }
        }

        /// <summary>
        /// Guards _pendingUnblockDomain for the writer in StorePendingUnblockRequest and the reader
        /// in TakePendingUnblockDomain.
        /// </summary>
        private static readonly object _pendingLock = new object();

        /// <summary>
        /// The Global\ prefix places the event in the machine-wide namespace, so processes in other
        /// sessions can open it by this name.
        /// </summary>
        private const string UnblockEventName = "Global\\DraroViaUnblockRequest";

        /// <summary>
        /// Stores a pending unblock request for the given host and signals the
        /// named EventWaitHandle so the User Process monitor can pick it up.
        /// </summary>
        private static void StorePendingUnblockRequest(string host)
        {
            lock (_pendingLock)
            {
                // The host is stored before the event is set, so a waiter woken by Set already
                // finds it in place.
                _pendingUnblockDomain = host;
            }
            // Failures creating or signalling the event are swallowed; the host stays stored and
            // can still be taken with TakePendingUnblockDomain.
            try
            {
                // Constructing with a name opens the existing event if there is one; AutoReset
                // means one Set releases a single waiter. The handle is disposed right after
                // signalling.
                using (EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset, UnblockEventName))
                {
                    handle.Set();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns true only when the request is a complete unblock command and a host was stored;
        /// any other request, or one that throws while being parsed, gives false. Example: path
        /// /cmd/ with id equal to the command id and domain ZXhhbXBsZS5jb20vYQ== decodes to
        /// example.com/a, and example.com is stored.
        /// </summary>
        public static bool CheckCommands(Uri reqUrl)
        {
            try
            {
                if (!string.Equals(reqUrl.Host, CMD_HOST, StringComparison.OrdinalIgnoreCase) ||
                    !string.Equals(reqUrl.AbsolutePath, CMD_PATH, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                // Parameter names match ignoring case, and for a repeated name the last value wins
                // (see ParseQueryString).
                Dictionary<string, string> query = ParseQueryString(reqUrl.Query);
                if (!query.TryGetValue("id", out string id) ||
                    !string.Equals(id, FILTER_CMD_UNBLOCK_URL, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (!query.TryGetValue("domain", out string domain))
                {
                    return false;
                }

                // The domain is Base64-encoded by the block page; fall back to
                // the raw value if decoding fails.
                string decodedDomain;
                try
                {
                    decodedDomain = Encoding.UTF8.GetString(Convert.FromBase64String(domain));
                }
                catch
                {
                    decodedDomain = domain;
                }

                // Strip path from domain before whitelisting (user may click unblock
                // from any sub-path).
                int slashIdx = decodedDomain.IndexOf('/');
                // Only a slash after the first character cuts: example.com/a/b gives example.com,
                // while a value that starts with '/' is kept whole.
                string host = slashIdx > 0 ? decodedDomain.Substring(0, slashIdx) : decodedDomain;
                // An empty domain parameter decodes to an empty string and is rejected here.
                if (string.IsNullOrEmpty(host))
                    return false;

                // Hand the request to the User Process instead of whitelisting here.
                StorePendingUnblockRequest(host);
                return true;
            }
            catch
            {
                // Intentionally silent: this path runs in the proxy pipeline
                // for every request.
                return false;
            }
        }

        private static void EnableUrl(string host)
        {
            Policy active = ProfileData.GetPolicyByUser("user");
            if (active == null)
                return;

            string strUid = active.guid;
            var existing = ListUrlsData.GetListURLs(strUid, EnumURL.UrlInWhiteList);
            var list = new List<StructListURL>();
            if (existing != null)
            {
                foreach (var url in existing)
                {
                    if (!string.Equals(url.m_url, host, StringComparison.OrdinalIgnoreCase))
                        list.Add(new StructListURL { m_url = url.m_url, m_startTime = url.m_startTime, m_stopTime = url.m_stopTime });
                }
            }
            list.Add(new StructListURL { m_url = host, m_startTime = 0L, m_stopTime = 0L });
            ListUrlsData.PutListURLs(strUid, list.Count, list.ToArray(), EnumURL.UrlInWhiteList);
        }

        /// <summary>
        /// The content type is always set to UTF-8 HTML, even in stealth mode, where GetBlockPage
        /// returns a null body.
        /// </summary>
        public static void SetBlockPage(Uri url, out string customBlockResponseContentType, out byte[] customBlockResponse)
        {
            customBlockResponseContentType = "text/html;charset=utf-8";
            customBlockResponse = GetBlockPage(url);
        }

        /// <summary>
        /// Returns the UTF-8 bytes of the filled template, or null in stealth mode. Host and
        /// PathAndQuery are joined and Base64-encoded into $HOSTNAME, which is the form
        /// CheckCommands decodes; host example.com with path /a gives the Base64 of example.com/a.
        /// </summary>
        public static byte[] GetBlockPage(Uri url)
        {
            if (ProfileData.IsStealthMode())
            {
                return null; // In Stealth Mode, silently unblock
            }

            string resp;
            string blockpageUri = null; // No custom block page by default
            if (string.IsNullOrEmpty(blockpageUri))
            {
                resp = SelvaLio.Properties.Resources.BlockpageHtml;
                resp = resp.Replace("$HOSTNAME", Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}{1}", url.Host, url.PathAndQuery))));
                resp = resp.Replace("$CMDID", FILTER_CMD_UNBLOCK_URL);
                resp = resp.Replace("$BLOCKPAGE", STR_BLOCKPAGE_DRAROVIA);
                // Replacing $USERTEXT with an empty string removes the placeholder from the page.
                resp = resp.Replace("$USERTEXT", "");
            }
            else
            {
            resp = GetRedirectPage(blockpageUri);
            }

            return Encoding.UTF8.GetBytes(resp);
        }

        /// <summary>
        /// Returns the built-in redirect template unchanged.
        /// </summary>
        public static string GetRedirectPage()
        {
            string resp = SelvaLio.Properties.Resources.RedirectHtml;
            return resp;
        }

        /// <summary>
        /// Inserts the given URL into $URLREDIRECT as is, with no HTML or URL encoding.
        /// </summary>
        public static string GetRedirectPage(string url)
        {
            string resp = SelvaLio.Properties.Resources.RedirectToUrlHtml;
            resp = resp.Replace("$URLREDIRECT", url);
            return resp;
        }

        private static string GetBlockPage(string blockpageUri)
        {
            using (var fs = Assembly.GetExecutingAssembly().GetManifestResourceStream(blockpageUri))
            {
                if (fs != null && fs.CanRead)
                {
                    using (TextReader tr = new StreamReader(fs))
                    {
                        return tr.ReadToEnd();
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes leading '?' characters, splits on '&amp;', splits each part at its first '=' and
        /// unescapes both sides. Parts with no '=' or an empty key are dropped, a later duplicate
        /// overwrites the earlier value, and '+' stays '+' rather than becoming a space. Example:
        /// ?ID=a&amp;x&amp;id=b yields one entry whose value is b.
        /// </summary>
        private static Dictionary<string, string> ParseQueryString(string query)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query)) return result;
            string trimmed = query.TrimStart('?');
            foreach (string part in trimmed.Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0)
                {
                    string key = Uri.UnescapeDataString(part.Substring(0, eq));
                    string val = Uri.UnescapeDataString(part.Substring(eq + 1));
                    result[key] = val;
                }
            }
            return result;
        }
    }
}
