/*
 * Manages the current profile's list of allowed and blocked hosts through a gRPC service. Every
 * action opens its own channel to the address from HomeController.GetGrpcAddress, resolves the
 * profile GUID and calls the list RPCs. Hosts renders the list, and every action that changes it
 * redirects back to Hosts, so the page reloads from the service. ExportHosts and ImportHosts use
 * the same semicolon CSV layout, so an exported file can be imported back with its access values
 * intact. RPC failures are logged and not rethrown, so the page shows whatever data had loaded.
 */
using Microsoft.AspNetCore.Mvc;
using System.Text;
using MelbeTix.Models;
using static MelbeTix.DraroViaGRPC;
using Grpc.Net.Client;
using Grpc.Core;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;

namespace MelbeTix.Controllers;

/// <summary>
/// An authenticated user is required for every action in this controller.
/// </summary>
[Authorize]
public class HostController : Controller
{
    private readonly ILogger<HostController> _logger;

    public HostController(ILogger<HostController> logger)
    {
        _logger = logger;
    }

    public IActionResult Hosts()
    {
        // The model is created before the try, so the view still receives one when an RPC below
        // fails, just without a host list assigned.
        HostModel hostModel = new HostModel();
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            // License, status and version data feed the shared layout, and the license number
            // returned through the out parameter is not needed here.
            ViewData["license_info"] = AccountController.GetLicenseInfo(client, out _);
            HomeController.FillStatusViewData(ViewData, client);
            ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;

            string guidProfile = GetCurrentProfileGuid(client);
            ListUrlResponse listUrlResponse = client.GetListURLs(new ListUrlProfile { GuidProfile = guidProfile });
            List<HostData> listHostData = new List<HostData>();
            foreach (var item in listUrlResponse.ListUrls)
            {
                // Only whitelist entries count as accessible, and any other EnumURL value shows as
                // denied.
                listHostData.Add(new HostData { Host = item.Url, Access = item.EnumURL == EnumURL.UrlInWhiteList });
            }
            hostModel.HostList = listHostData;
        }
        catch (RpcException exc)
        {
            _logger.LogError("[GetHosts] Error RPC {0}", exc.Message);
        }
        return View(hostModel);
    }

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult Allow(string host)
    {
        try
        {
            // AddHost ignores a null or empty host, so an empty submit just redirects without any
            // RPC.
            AddHost(host, EnumURL.UrlInWhiteList);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[Allow] Error RPC {0}", exc.Message);
        }
        return RedirectToAction("Hosts");
    }

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult Disallow(string host)
    {
        try
        {
            AddHost(host, EnumURL.UrlInBlackList);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[Disallow] Error RPC {0}", exc.Message);
        }
        return RedirectToAction("Hosts");
    }

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult Delete(string host)
    {
        // An empty host skips the channel and the RPC entirely but still redirects.
        if (!string.IsNullOrEmpty(host))
        {
            try
            {
                using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
                string guidProfile = GetCurrentProfileGuid(client);
                ListUrlProfile listUrlProfile = new ListUrlProfile { GuidProfile = guidProfile };
                // The entry is identified by the profile plus the exact URL text, and the service
                // does the matching.
                client.RemoveURLFromList(new ListUrlRemove { Profile = listUrlProfile, Url = host });
            }
            catch (RpcException exc)
            {
                _logger.LogError("[Delete] Error RPC {0}", exc.Message);
            }
        }
        return RedirectToAction("Hosts");
    }

    /// <summary>
    /// Добавить ссылку в Allow или Disallow.
    /// </summary>
    private void AddHost(string host, EnumURL enumUrl)
    {
        // This helper is shared by Allow, Disallow, AddHost and ImportHosts. RpcException is not
        // caught here, so each caller decides how to log or count a failure.
        if (!string.IsNullOrEmpty(host))
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            string guidProfile = GetCurrentProfileGuid(client);
            ListUrlProfile listUrlProfile = new ListUrlProfile { GuidProfile = guidProfile };
            // Zero start and stop times are sent with every entry, because this method never sets
            // a time window.
            client.AddURLToList(new ListUrlAdd
            {
                Profile = listUrlProfile,
                UrlData = new ListURL { EnumURL = enumUrl, StartTime = 0, StopTime = 0, Url = host }
            });
        }
    }

    /// <summary>
    /// The profile selected in HomeController's static DataModel, which all requests share, is
    /// preferred. Only when none is selected does the service get an extra RPC asking for its
    /// default profile.
    /// </summary>
    private string GetCurrentProfileGuid(DraroViaGRPCClient client)
    {
        if (HomeController.DataModel.CurrentProfile != null)
        {
            return HomeController.DataModel.CurrentProfile.Data.GuidProfile;
        }
        else
        {
            return client.GetProfileDefault(new Empty()).GuidProfile;
        }
    }

    /// <summary>
    /// Экспорт списка ресурсов с доступом в CSV.
    /// </summary>
    [HttpGet]
    public IActionResult ExportHosts()
    {
        // Every exception is caught here, not just RpcException, so a failure sends the user back
        // to Hosts instead of an error page.
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            ListUrlResponse listUrlResponse = client.GetListURLs(new ListUrlProfile { GuidProfile = GetCurrentProfileGuid(client) });
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Ресурс;Доступ");
            foreach (var item in listUrlResponse.ListUrls)
            {
                // Example: a whitelisted mail.test becomes the line mail.test;Разрешён, which
                // ImportHosts reads back as allowed.
                sb.AppendLine(item.Url + ";" + (item.EnumURL == EnumURL.UrlInWhiteList ? "Разрешён" : "Запрещён"));
            }
            // The UTF-8 preamble goes in front of the body, so readers that check for a byte order
            // mark decode the Cyrillic text as UTF-8.
            byte[] bom = Encoding.UTF8.GetPreamble();
            byte[] body = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] data = new byte[bom.Length + body.Length];
            Buffer.BlockCopy(bom, 0, data, 0, bom.Length);
            Buffer.BlockCopy(body, 0, data, bom.Length, body.Length);
            // The file name is stamped with the server's local time.
            return File(data, "text/csv; charset=utf-8", $"my_resources_{DateTime.Now:yyyyMMdd_HHmmss}.csv");
        }
        catch (System.Exception ex)
        {
            _logger.LogError("[ExportHosts] Error {0}", ex.Message);
            return RedirectToAction("Hosts");
        }
    }

    /// <summary>
    /// Импорт ресурсов из CSV (столбцы: Ресурс; Доступ).
    /// Доступ «Разрешён», «2», «allow», «allowed» или «white» разрешает ресурс, иначе он запрещается.
    /// </summary>
    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult ImportHosts(Microsoft.AspNetCore.Http.IFormFile file)
    {
        // Missing files, empty files and files over 5 MB (5 * 1024 * 1024 = 5,242,880 bytes) are
        // rejected before anything is read.
        if (file == null || file.Length == 0 || file.Length > 5 * 1024 * 1024)
        {
            TempData["HostsMessage"] = "Выберите файл для импорта (до 5 МБ).";
            return RedirectToAction("Hosts");
        }
        int added = 0, skipped = 0;
        try
        {
            string content;
            // With byte order mark detection, a file marked for another Unicode encoding still
            // decodes, and UTF-8 is used when there is no mark.
            using (StreamReader reader = new StreamReader(file.OpenReadStream(), Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
            {
                content = reader.ReadToEnd();
            }
            // Splitting on both CR and LF and dropping empty entries handles Windows and Unix line
            // endings alike, and blank lines disappear here.
            foreach (string rawLine in content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Lines starting with # are treated as comments and skipped.
                string line = rawLine.Trim().TrimStart('\uFEFF');
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                // At most two parts are made: the first semicolon, comma or tab separates host
                // from access. Example: "a.test";"allow";x gives host a.test and access allow;x,
                // which does not match any allow word, so that line is blocked.
                string[] parts = line.Split(new[] { ';', ',', '\t' }, 2);
                string host = parts[0].Trim('"', ' ');
                // Blank hosts and the header row written by ExportHosts are skipped.
                if (host.Length == 0 || host.Equals("Ресурс", StringComparison.OrdinalIgnoreCase))
                    continue;
                // The default is blocked, so a line holding only a host goes to the blacklist.
                EnumURL access = EnumURL.UrlInBlackList;
                if (parts.Length > 1)
                {
                    string acc = parts[1].Trim('"', ' ').ToLowerInvariant();
                    // The lowercased prefix check accepts Разрешён and the other forms of that
                    // word. Any other text, including Запрещён, leaves access blocked.
                    if (acc.StartsWith("разреш") || acc == "2" || acc == "allow" || acc == "allowed" || acc == "white")
                        access = EnumURL.UrlInWhiteList;
                }
                // The per-line try lets a failed RPC count as skipped without aborting the rest of
                // the file.
                try
                {
                    AddHost(host, access);
                    added++;
                }
                catch (RpcException exc)
                {
                    skipped++;
                    _logger.LogError("[ImportHosts] Error RPC {0}", exc.Message);
                }
            }
            // Example: ten host lines with two failing RPCs produce "Импортировано ресурсов: 8,
            // пропущено: 2".
            TempData["HostsMessage"] = $"Импортировано ресурсов: {added}" + (skipped > 0 ? $", пропущено: {skipped}" : "");
        }
        catch (System.Exception ex)
        {
            // A read failure or any non-RPC error replaces the message, and the counts gathered so
            // far are not reported.
            _logger.LogError("[ImportHosts] Error {0}", ex.Message);
            TempData["HostsMessage"] = "Не удалось импортировать файл.";
        }
        return RedirectToAction("Hosts");
    }

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult AddHost(HostModel model)
    {
        try
        {
            // Access value 1 selects the blacklist, and every other value, including 0, selects
            // the whitelist.
            AddHost(model.HostNew, model.Access == 1 ? EnumURL.UrlInBlackList : EnumURL.UrlInWhiteList);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[AddHost] Error RPC {0}", exc.Message);
        }
        return RedirectToAction("Hosts");
    }
}
