/*
 * Lists the backend's licences and applies the one a user submits. The GET action fills ViewData
 * with status, current licence and version. It then turns each LicenseInfo into a License keyed by
 * its number. The POST action scans the form for the first positive integer, sends it to
 * SetLicenseAsync and returns to the home page. Both open their own gRPC channel and log failures
 * rather than rethrow them.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using static MelbeTix.DraroViaGRPC;
using MelbeTix.Models;
using Google.Protobuf.WellKnownTypes;

namespace MelbeTix.Controllers
{
    [Authorize]
    public class LicensesController : Controller
    {
        private readonly ILogger<LicensesController> _logger;

        public LicensesController(ILogger<LicensesController> logger)
        {
            _logger = logger;
        }

        [HttpGet]
        public async Task<IActionResult> License()
        {
            // Built before the try, so a failed RPC still renders the page with any licences added
            // before the failure.
            var model = new LicenseModel();
            try
            {
                using var channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                var client = new DraroViaGRPCClient(channel);
                ViewData["status_name"] = HomeController.GetStatus(client);
                // number receives the licence currently in use; each listed licence is compared
                // with it below.
                var license_info = AccountController.GetLicenseInfo(client, out var number);
                ViewData["license_info"] = license_info;
                ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;
                var list = await client.GetListLicensesAsync(new Empty());
                foreach (LicenseInfo licenseInfo in list.License)
                {
                    // A licence cannot be chosen when no slots remain or when it is the one
                    // already active. For example, SlotsLeft 0 disables it, as does a Number equal
                    // to number. CreateDate is a protobuf Timestamp, shown as a short date string.
                    model.Licenses.Add(
                        licenseInfo.Number,
                        new License
                        {
                            Number = licenseInfo.Number,
                            WorkDays = licenseInfo.WorkDays,
                            SlotsCount = licenseInfo.SlotsCount,
                            SlotsLeft = licenseInfo.SlotsLeft,
                            Date = licenseInfo.CreateDate.ToDateTime().ToShortDateString(),
                            Disabled = licenseInfo.SlotsLeft <= 0 || licenseInfo.Number == number
                        });
                }
            }
            catch (RpcException)
            {
                _logger.LogError("[GetProfiles] Error RPC.");
            }
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> License(int fake)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    // Form fields are tried in order; the first whose first value parses to a
                    // positive int is applied and the loop stops, so at most one licence is set
                    // per post.
                    foreach (var item in HttpContext.Request.Form)
                    {
                        try
                        {
                            // Non-integer values throw FormatException and are skipped below. A
                            // number outside the int range throws OverflowException, which ends
                            // the loop through the outer catch.
                            var number_license = Convert.ToInt32(item.Value[0]);
                            // Zero and negative values are passed over, not sent.
                            if (number_license > 0)
                            {
                                using var channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                                var client = new DraroViaGRPCClient(channel);
                                await client.SetLicenseAsync(new LicenseID { Number = number_license });
                                _logger.LogInformation("[SetLicense] Number: {0}", number_license);
                                break;
                            }
                        }
                        catch (FormatException) { }
                    }
                }
                catch (RpcException ex)
                {
                    _logger.LogError("[SetLicense] Error RPC. {0}", ex.Message);
                }
                catch (Exception e)
                {
                    _logger.LogError("[SetLicense] Error {0}", e.Message);
                }
            }
            // The redirect runs whether or not a licence was set and whether or not ModelState was
            // valid.
            return RedirectToAction(nameof(HomeController.Index), "Home");
        }
    }
}
