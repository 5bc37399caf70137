/*
 * Renders the main page with licence, filter status, version and default profile from the gRPC
 * service, and turns the filter on or off. Each action opens a channel at GetGrpcAddress and
 * disposes it when the action ends. DataModel is one static object shared by all requests: Index
 * overwrites CurrentProfile and renders it. A failed call leaves the previous profile in place.
 * FillStatusViewData and AccountController.GetLicenseInfo are static and take the client, so Index
 * fills the layout's ViewData through them.
 */
using System.Diagnostics;
using Grpc.Core;
using Grpc.Net.Client;
using MelbeTix.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using static MelbeTix.DraroViaGRPC;

namespace MelbeTix.Controllers;

/// <summary>
/// Every action needs a signed-in user except Error. Other requests are sent to /Account/Login by
/// the cookie options.
/// </summary>
[Authorize]
public class HomeController : Controller
{
    /// <summary>
    /// What the pages share: the profile that Index last read as the service's default.
    /// </summary>
    public class HomeDataModel
    {
        /// <summary>
        /// Stays null until Index runs, and becomes null when no profile has the default guid.
        /// </summary>
        public Profile CurrentProfile { get; set; }
    }

    public static HomeDataModel DataModel { get; } = new HomeDataModel();

    private readonly ILogger<HomeController> _logger;

    public HomeController(ILogger<HomeController> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The service's gRPC address.
    /// </summary>
    public static string GetGrpcAddress() => "http://localhost:5200";

    /// <summary>
    /// The filter status for the layout, as a FilterStatusModel in ViewData["filter_status"].
    /// </summary>
    public static void FillStatusViewData(ViewDataDictionary viewData, DraroViaGRPCClient client)
    {
        // No catch here, so an RpcException passes to the caller.
        StatusReply status = client.GetStatus(new Empty());
        // The int status is cast to StatusFilter without checking that it is a defined value.
        viewData["filter_status"] = new FilterStatusModel { Status = (StatusFilter)status.Status, Period = status.Period };
    }

    public IActionResult Index()
    {
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            // The licence number is discarded; only the text goes to the layout.
            ViewData["license_info"] = AccountController.GetLicenseInfo(client, out _);
            FillStatusViewData(ViewData, client);
            ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;

            string guidProfile = client.GetProfileDefault(new Empty()).GuidProfile;
            // Example: default guid A, and profiles with guids B and A: the A profile is kept. If
            // no guid matches, FirstOrDefault yields null.
            DataModel.CurrentProfile = client.GetProfiles(new Empty()).Profiles.FirstOrDefault(p => p.Data.GuidProfile == guidProfile);
        }
        catch (RpcException exc)
        {
            // ViewData keys set before the failing call remain, later ones are absent, and the
            // view still renders.
            _logger.LogError("[Index] Error RPC {0}", exc.Message);
        }
        return View(DataModel);
    }

    /// <summary>
    /// The status button: an active filter is switched off, any other status on.
    /// </summary>
    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult ChangeStatus()
    {
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(GetGrpcAddress());
            DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
            // Status is read and then written in two separate calls.
            bool active = client.GetStatus(new Empty()).Status == (int)StatusFilter.Active;
            // Active becomes Disable; any other status, such as a pause, becomes Active. Period 0
            // goes with both.
            client.SetStatus(new StatusRequest { Status = (int)(active ? StatusFilter.Disable : StatusFilter.Active), Period = 0 });
        }
        catch (RpcException exc)
        {
            _logger.LogError("[ChangeStatus] Error RPC {0}", exc.Message);
        }
        // The redirect happens whatever the outcome; errors only reach the log.
        return RedirectToAction("Index");
    }

    [AllowAnonymous]
    [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult Error()
    {
        // Uses the current Activity's id when there is one, else the request's trace identifier.
        return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
    }
}
