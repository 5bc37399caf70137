/*
 * Shows, exports and clears the access journal held by a gRPC service. Index and Export both turn
 * a JournalPeriod into a time range, request records for it and keep those whose host, page or
 * category names contain the search text, ignoring case. Index maps the records into
 * JournalRecordItem rows and orders them with ApplySort for the view. Export writes the same
 * filtered records in service order as a quoted, semicolon-separated UTF-8 CSV file. Each action
 * opens and disposes its own channel.
 */
using Microsoft.AspNetCore.Mvc;
using static MelbeTix.DraroViaGRPC;
using Grpc.Net.Client;
using Grpc.Core;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using System.Text;
using MelbeTix.Models;

namespace MelbeTix.Controllers;

[Authorize]
public class JournalController : Controller
{
    private readonly ILogger<JournalController> _logger;

    public JournalController(ILogger<JournalController> logger)
    {
        _logger = logger;
    }

    public IActionResult Index(JournalPeriod period = JournalPeriod.Today, string search = "", string sort = "", bool desc = false)
    {
        // Null search or sort values from the query string become empty strings, so later checks
        // need no null handling, and the chosen options go back to the view.
        JournalViewModel model = new JournalViewModel { Period = period, SearchHost = search ?? string.Empty, Sort = sort ?? string.Empty, SortDesc = desc };
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            ViewData["license_info"] = AccountController.GetLicenseInfo(client, out _);
            HomeController.FillStatusViewData(ViewData, client);
            ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;

            (DateTime from, DateTime to) = JournalViewModel.GetPeriodRange(period);
            // The request asks for at most 5000 records, and search filtering runs afterwards on
            // what comes back, not on the server.
            JournalReply reply = client.GetJournal(new JournalRequest { From = Timestamp.FromDateTime(from), To = Timestamp.FromDateTime(to), MaxCount = 5000 });
            List<JournalRecordItem> rows = new List<JournalRecordItem>();
            foreach (JournalRecord rec in reply.Records)
            {
                // Times are shown in server local time, and a record without a timestamp gets
                // DateTime.MinValue, so it sorts first in ascending time order.
                JournalRecordItem item = new JournalRecordItem
                {
                    User = rec.User,
                    Host = rec.Host,
                    Page = rec.Page,
                    RequestTime = rec.Time != null ? rec.Time.ToDateTime().ToLocalTime() : DateTime.MinValue,
                    Accessed = rec.Allowed,
                    CategoryNames = rec.CategoryNames
                };
                // Example: the search text news keeps a record whose page is /News/today, because
                // the match ignores case.
                if (!string.IsNullOrEmpty(model.SearchHost))
                {
                    bool match = item.Host.IndexOf(model.SearchHost, StringComparison.OrdinalIgnoreCase) >= 0
                        || item.Page.IndexOf(model.SearchHost, StringComparison.OrdinalIgnoreCase) >= 0
                        || item.CategoryNames.IndexOf(model.SearchHost, StringComparison.OrdinalIgnoreCase) >= 0;
                    if (!match)
                        continue;
                }
                rows.Add(item);
            }
            model.Records = ApplySort(rows, model.Sort, model.SortDesc);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[GetJournal] Error RPC {0}", exc.Message);
        }
        return View(model);
    }

    /// <summary>
    /// An empty or unknown sort key returns the list unchanged, and any other key returns a new
    /// sorted list. The key is lowercased first, so Time works too. Text columns compare with the
    /// current culture ignoring case. OrderBy is stable, so equal keys keep the service's order. In
    /// ascending access order, false (blocked) comes before true.
    /// </summary>
    private static List<JournalRecordItem> ApplySort(List<JournalRecordItem> list, string sort, bool desc)
    {
        StringComparer cmp = StringComparer.CurrentCultureIgnoreCase;
        IOrderedEnumerable<JournalRecordItem> ordered = (sort ?? string.Empty).ToLowerInvariant() switch
        {
            "time" => desc ? list.OrderByDescending(r => r.RequestTime) : list.OrderBy(r => r.RequestTime),
            "user" => desc ? list.OrderByDescending(r => r.User, cmp) : list.OrderBy(r => r.User, cmp),
            "resource" => desc ? list.OrderByDescending(r => r.FullUrl, cmp) : list.OrderBy(r => r.FullUrl, cmp),
            "access" => desc ? list.OrderByDescending(r => r.Accessed) : list.OrderBy(r => r.Accessed),
            "categories" => desc ? list.OrderByDescending(r => r.CategoryNames, cmp) : list.OrderBy(r => r.CategoryNames, cmp),
            _ => null
        };
        return ordered == null ? list : ordered.ToList();
    }

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult Clear()
    {
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            // The whole journal is wiped, without regard to period or search, and the user then
            // returns to Index.
            client.ClearJournal(new Empty());
        }
        catch (RpcException exc)
        {
            _logger.LogError("[ClearJournal] Error RPC {0}", exc.Message);
        }
        return RedirectToAction("Index");
    }

    /// <summary>
    /// Export takes no sort options, so rows follow the order the service returns them.
    /// </summary>
    [HttpGet]
    public IActionResult Export(JournalPeriod period = JournalPeriod.Today, string search = "")
    {
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            (DateTime from, DateTime to) = JournalViewModel.GetPeriodRange(period);
            // The export asks for up to 50000 records, ten times the page limit.
            JournalReply reply = client.GetJournal(new JournalRequest { From = Timestamp.FromDateTime(from), To = Timestamp.FromDateTime(to), MaxCount = 50000 });

            // Example: a"b becomes "a""b", and null becomes "", so quotes and semicolons inside
            // values do not break columns.
            string Escape(string s) => "\"" + (s ?? "").Replace("\"", "\"\"") + "\"";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Время;Пользователь;Ресурс;Доступ;Категории");
            foreach (JournalRecord rec in reply.Records)
            {
                DateTime time = rec.Time != null ? rec.Time.ToDateTime().ToLocalTime() : DateTime.MinValue;
                string host = rec.Host ?? string.Empty;
                string page = rec.Page ?? string.Empty;
                // Example: host x.test with page / gives x.test, and with page /a it gives
                // x.test/a.
                string full = string.IsNullOrEmpty(page) || page == "/" ? host : host + page;
                string access = rec.Allowed ? "Разрешён" : "Заблокирован";
                string cats = rec.CategoryNames ?? string.Empty;
                if (!string.IsNullOrEmpty(search))
                {
                    bool match = host.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                        || page.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                        || cats.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
                    if (!match)
                        continue;
                }
                // Every field is quoted, and the time uses the fixed yyyy-MM-dd HH:mm:ss pattern.
                sb.AppendLine($"{Escape(time.ToString("yyyy-MM-dd HH:mm:ss"))};{Escape(rec.User)};{Escape(full)};{Escape(access)};{Escape(cats)}");
            }
            byte[] bom = Encoding.UTF8.GetPreamble();
            byte[] body = Encoding.UTF8.GetBytes(sb.ToString());
            byte[] data = new byte[bom.Length + body.Length];
            Buffer.BlockCopy(bom, 0, data, 0, bom.Length);
            Buffer.BlockCopy(body, 0, data, bom.Length, body.Length);
            // The period's enum name goes into the file name, for example journal_Today_ followed
            // by the local timestamp.
            string fileName = $"journal_{period}_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
            return File(data, "text/csv; charset=utf-8", fileName);
        }
        catch (Exception ex)
        {
            // Any failure, including one while building the CSV, sends the user back to Index.
            _logger.LogError("[ExportJournal] Error {0}", ex.Message);
            return RedirectToAction("Index");
        }
    }
}
