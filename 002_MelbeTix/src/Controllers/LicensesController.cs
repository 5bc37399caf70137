/*
 * Lists the licenses known to the gRPC service and lets the user activate one. The GET action
 * marks the current license and which entries cannot be chosen. The POST action refuses any change
 * while an active non-trial license exists, and otherwise activates the first positive number
 * found among the posted form values. Each action opens its own channel and then renders the view
 * or redirects.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using MelbeTix.Models;
using static MelbeTix.DraroViaGRPC;
using Grpc.Net.Client;
using Grpc.Core;
using Microsoft.AspNetCore.Authorization;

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
            LicenseModel model = new LicenseModel();
            try
            {
                using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
                HomeController.FillStatusViewData(ViewData, client);
                // numberLicense, taken from AccountController.GetLicenseInfo, is the license whose
                // row gets disabled below.
                ViewData["license_info"] = AccountController.GetLicenseInfo(client, out int numberLicense);
                ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;
                LicenseInfo infoLicense = client.GetLicenseInfo(new Empty());
                // A license counts as active only with a Done result, no trial flag, and a
                // positive number and positive work days.
                bool hasActive = infoLicense.Result == EnumExpirationDateResult.Done && !infoLicense.IsTrial && infoLicense.Number > 0 && infoLicense.WorkDays > 0;
                model.HasActiveLicense = hasActive;
                ListLicenses list = await client.GetListLicensesAsync(new Empty());
                foreach (var item in list.License)
                {
                    // A license is disabled when it has no slots left or matches the number in
                    // use. Example: SlotsLeft 3 with the same number as numberLicense still gives
                    // Disabled true.
                    License license = new License
                    {
                        Number = item.Number,
                        WorkDays = item.WorkDays,
                        SlotsCount = item.SlotsCount,
                        SlotsLeft = item.SlotsLeft,
                        Date = item.CreateDate.ToDateTime().ToShortDateString(),
                        Disabled = item.SlotsLeft <= 0 || item.Number == numberLicense
                    };
                    model.Licenses.Add(item.Number, license);
                    if (item.Number == infoLicense.Number)
                        model.CurrentLicense = license;
                }
                // When the active license is missing from the list, a placeholder with one used
                // slot and today's date stands in as the current license, marked disabled.
                if (model.CurrentLicense == null && hasActive)
                {
                    model.CurrentLicense = new License
                    {
                        Number = infoLicense.Number,
                        WorkDays = infoLicense.WorkDays,
                        SlotsCount = 1,
                        SlotsLeft = 0,
                        Date = DateTime.Now.ToShortDateString(),
                        Disabled = true
                    };
                }
            }
            catch (RpcException)
            {
                // On an RPC failure the view still renders with whatever parts of the model were
                // filled before the error.
                _logger.LogError("[GetProfiles] Error RPC.");
            }
            return View(model);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> License(int fake)
        {
            // When model binding fails, nothing is attempted and the user goes straight to Home.
            if (ModelState.IsValid)
            {
                try
                {
                    using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                    DraroViaGRPCClient client = new DraroViaGRPCClient(channel);
                    // Смена лицензии запрещена, пока действует уже активированная!
                    LicenseInfo info = client.GetLicenseInfo(new Empty());
                    // This is the same active-license test as the GET action, so a trial or
                    // zero-day license can still be replaced.
                    if (info.Result == EnumExpirationDateResult.Done && !info.IsTrial && info.Number > 0 && info.WorkDays > 0)
                    {
                        _logger.LogWarning("[SetLicense] License change blocked: active license {0}", info.Number);
                        return RedirectToAction("License");
                    }
                    // Every posted field is scanned in order, including the antiforgery token. A
                    // value that is not an integer throws FormatException and is skipped. The
                    // first value above zero is activated and ends the scan. A number too large
                    // for int throws OverflowException, which ends the whole scan through the
                    // outer handler.
                    foreach (var item in Request.Form)
                    {
                        try
                        {
                            int numberLicense = Convert.ToInt32(item.Value[0]);
                            if (numberLicense > 0)
                            {
                                await client.SetLicenseAsync(new LicenseID { Number = numberLicense });
                                _logger.LogInformation("[SetLicense] Number: {0}", numberLicense);
                                break;
                            }
                        }
                        catch (FormatException) { }
                    }
                }
                catch (RpcException exc)
                {
                    _logger.LogError("[SetLicense] Error RPC. {0}", exc.Message);
                }
                catch (Exception exc)
                {
                    _logger.LogError("[SetLicense] Error {0}", exc.Message);
                }
            }
            // Apart from the blocked case, every path ends on the Home index, whether or not a
            // license was set.
            return RedirectToAction("Index", "Home");
        }
    }
}
