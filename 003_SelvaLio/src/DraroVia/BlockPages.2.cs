/*
 * Builds the HTML body sent back when a request is blocked. GetBlockPage fills the embedded block
 * page template by replacing its placeholders with the encoded blocked address, a command
 * identifier, the block page address and empty user text, then returns the page as UTF-8 bytes.
 * SetBlockPage pairs those bytes with an HTML content type. GetRedirectPage returns embedded
 * redirect templates, one of them with a target URL filled in.
 */
using System.Reflection;

namespace DraroVia;

public static class BlockPages
{
    private static readonly string FILTER_CMD_UNBLOCK_URL = "68DF149B-FC70-4bbc-AE1A-325F17F133FD";
    private static readonly string STR_BLOCKPAGE_DRAROVIA = "https://block.filter.example";

    public static void SetBlockPage(Uri url, out string customBlockResponseContentType, out byte[] customBlockResponse)
    {
        customBlockResponseContentType = "text/html;charset=utf-8";
        customBlockResponse = GetBlockPage(url);
    }

    public static byte[] GetBlockPage(Uri url)
    {
        string htmlBlockPage;
        string? blockpageUri = null;

        if (string.IsNullOrEmpty(blockpageUri))
        {
            htmlBlockPage = SelvaLio.Properties.Resources.BlockpageHtml;
            // Host is joined to path and query, so host "a.test" with "/x?y=1" becomes the Base64
            // of the UTF-8 bytes of "a.test/x?y=1", and the page holds only Base64 characters for
            // the address.
            htmlBlockPage = htmlBlockPage.Replace("$HOSTNAME", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}{1}", url.Host, url.PathAndQuery))));
            htmlBlockPage = htmlBlockPage.Replace("$CMDID", FILTER_CMD_UNBLOCK_URL);
            htmlBlockPage = htmlBlockPage.Replace("$BLOCKPAGE", STR_BLOCKPAGE_DRAROVIA);
            htmlBlockPage = htmlBlockPage.Replace("$USERTEXT", "");
        }
        else
        {
            htmlBlockPage = GetRedirectPage(blockpageUri);
        }

        return System.Text.Encoding.UTF8.GetBytes(htmlBlockPage);
    }

    public static string GetRedirectPage()
    {
        return SelvaLio.Properties.Resources.RedirectHtml;
    }
    
    public static string GetRedirectPage(string url)
    {
        string htmlBlockPage = SelvaLio.Properties.Resources.RedirectToUrlHtml;
        // The url is inserted into the template as given, without any encoding.
        htmlBlockPage = htmlBlockPage.Replace("$URLREDIRECT", url);
        return htmlBlockPage;
    }

    private static string GetBlockPage(string blockpageUri)
    {
        var assembly = Assembly.GetExecutingAssembly();

        using (var stream = assembly.GetManifestResourceStream(blockpageUri))
        {
            if (stream != null && stream.CanRead)
            {
                using (TextReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        return string.Empty;
    }

    }
