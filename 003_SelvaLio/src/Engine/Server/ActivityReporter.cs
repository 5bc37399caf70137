/*
 * Periodically reports this installation's activity to a SOAP web service. Start keeps a logger
 * and starts a timer whose callback, ReportActivity, reads the installation guid and version
 * through FilterData and hands them to SendActivity. SendActivity posts a SaveActivity envelope
 * and reads back a result code. Exceptions are caught and logged in both methods, so a failed
 * report does not stop the timer. Stop suspends it.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Logging;
using SelvaLio.Helpers;

namespace SelvaLio.Engine.Server;

public static class ActivityReporter
{
    private const string SoapActionSaveActivity = "http://gate.osf.example/OSF/WebOSF/SaveActivity";
    private static ILogger? _logger;
    private static Timer? m_timerActivity;

    /// <summary>
    /// The environment variable, when set, replaces the default endpoint, and it is read again on
    /// every access.
    /// </summary>
    public static string OsfServiceUrl => Environment.GetEnvironmentVariable("DRAROVIA_OSF_URL") ?? "http://wosf.osf.example/main.svc";

    public static bool SendActivity(string guid, int clientType, int clientVersion, double clientOleDate)
    {
        try
        {
            const string xml =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                "<soap:Body>" +
                "<SaveActivity xmlns=\"http://gate.osf.example/OSF\">" +
                "<cid>{0}</cid>" +
                "<clientType>{1}</clientType>" +
                "<clientVersion>{2}</clientVersion>" +
                "<clientOleDate>{3}</clientOleDate>" +
                "</SaveActivity>" +
                "</soap:Body>" +
                "</soap:Envelope>";

            // XmlConvert writes the OLE date in culture-invariant form, so a decimal comma from
            // the local culture cannot reach the XML.
            var body = string.Format(xml, guid, clientType, clientVersion, XmlConvert.ToString(clientOleDate));
            string response;
            using (var webClient = new WebClient())
            {
                webClient.Encoding = System.Text.Encoding.UTF8;
                webClient.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                webClient.Headers["SOAPAction"] = SoapActionSaveActivity;
                // Network or HTTP errors throw here and end up in the catch below, which returns
                // false.
                response = webClient.UploadString(OsfServiceUrl, body);
            }

            // Parsing response: searching elem "SaveActivityResult"
            using (var reader = XmlReader.Create(new StringReader(response)))
                if (reader.ReadToFollowing("SaveActivityResult"))
                    return reader.ReadElementContentAsInt() == 0; // Call was successful

            ServiceDebugLog.Print("[SendActivity] Отсутствует элемент SaveActivityResult", System.Diagnostics.EventLogEntryType.Information);
        }
        catch (Exception e)
        {
            ServiceDebugLog.Print("[SendActivity] Exception {0}", e.Message);
            _logger?.LogError("[SendActivity] Exception: {0}", e.Message);
        }
        // Reached when the result element is missing, its code is non-zero, or any step threw;
        // only a code of 0 gives true.
        return false;
    }

    private static void ReportActivity(object? state)
    {
        // Код должен успешно выполняться за любые (в том числе не корректных/аварийных ситуациях)

        try
        {
            var guid = FilterData.GetGuidInstallationString();
            if (!FilterData.IsValidGuidInstallation(guid))
            {
                return;
            }
            // Product type is sent as clientType and the build number as clientVersion.
            FilterData.GetVersionDraroVia(out int versionBuild, out int productType);
            var result = SendActivity(guid, productType, versionBuild, DateTime.Now.ToOADate());

            ServiceDebugLog.Print("[ReportActivity] guid: {0}; result: {1}", guid, result);
            _logger?.LogInformation(
                "[ReportActivity] guid: {0}; result: {1}",
                guid, result);
        }
        catch (Exception e)
        {
            ServiceDebugLog.Print("[ReportActivity] Exception {0}", e.Message);
            _logger?.LogError("[ReportActivity] Exception: {0}", e.Message);
        }
    }

    /// <summary>
    /// The logger is kept only from the first call; later loggers are ignored. The first report
    /// runs 20 seconds after the call, then every 3,600,000 ms (one hour).
    /// </summary>
    public static void Start(ILogger logger)
    {
        if (_logger == null)
        {
            _logger = logger;
        }
        // Start a timer to report the activity
        m_timerActivity = new Timer(ReportActivity, null, 20 * 1000, 1 * 60 * 60 * 1000); 
    }

    /// <summary>
    /// Does nothing if Start was never called; otherwise the timer is suspended but kept, not
    /// disposed.
    /// </summary>
    public static void Stop()
    {
        if (m_timerActivity != null)
            m_timerActivity.Change(Timeout.Infinite, Timeout.Infinite);
    }
}
