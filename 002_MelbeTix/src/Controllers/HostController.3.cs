/*
 * Shows and edits the URL allow/block list of one profile on a gRPC backend. Every action that
 * reaches the server opens its own channel to HomeController.GetGrpcAddress() and resolves the
 * profile through GetCurrentProfileGuid. It then lists, adds or removes URLs. The POST actions
 * redirect to Hosts, so the page is rebuilt from the server. RpcExceptions are logged and
 * swallowed, so a failed call still ends in a page or a redirect.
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
    public class HostController : Controller
    {
        private readonly ILogger<HostController> _logger;

        public HostController(ILogger<HostController> logger)
        {
            _logger = logger;
        }

        public IActionResult Hosts()
        {
            // Created before the try so the view still gets a model when an RPC fails; HostList is
            // then left as HostModel initialises it.
            var newModel = new HostModel();
            try
            {
                // The channel is disposed when the try block ends, after every call in it has
                // finished.
                using var channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                var client = new DraroViaGRPCClient(channel);
                int licenceNumber;
                // The three ViewData values are filled before the list is fetched; any set before
                // a failing RPC stay set for the view.
                ViewData["license_info"] = AccountController.GetLicenseInfo(client, out licenceNumber);
                ViewData["status_name"] = HomeController.GetStatus(client);
                ViewData["version_info"] = client.GetVersionDraroVia(new Empty()).Version;
                
                // The list belongs to a profile: the one selected in the shared
                // HomeController.DataModel, or else the server default.
                var profile = GetCurrentProfileGuid(client);
                var hostListReplay = client.GetListURLs(new ListUrlProfile {GuidProfile = profile});
                List<HostData> hostDatas = new List<HostData>();
                foreach (var listUrl in hostListReplay.ListUrls)
                {
                    hostDatas.Add(new HostData
                    {
                        Host = listUrl.Url,
                        Access = listUrl.EnumURL == EnumURL.UrlInWhiteList
                    });
                }

                newModel.HostList = hostDatas;
            }
            catch (RpcException ex)
            {
                _logger.LogError("[GetHosts] Error RPC {0}", ex.Message);
            }
            return View(newModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult Allow(string host)
        {
            try
            {
                AddHost(host, EnumURL.UrlInWhiteList);
            }
            catch (RpcException ex)
            {
                _logger.LogError("[Allow] Error RPC {0}", ex.Message);
            }
            return RedirectToAction(nameof(Hosts));
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult Disallow(string host)
        {
            try
            {
                AddHost(host, EnumURL.UrlInBlackList);
            }
            catch (RpcException ex)
            {
                _logger.LogError("[Disallow] Error RPC {0}", ex.Message);
            }

            return RedirectToAction(nameof(Hosts));
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult Delete(string host)
        {
            // A null or empty host skips the RPC entirely; the redirect still runs.
            if (!String.IsNullOrEmpty(host))
            {
                try
                {
                    using var channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                    var client = new DraroViaGRPCClient(channel);
                    var profile = GetCurrentProfileGuid(client);
                    var listUrlProfile = new ListUrlProfile { GuidProfile = profile };
                    // Removal is scoped to the resolved profile, the same one Hosts uses to list
                    // entries.
                    var reply = client.RemoveURLFromList(new ListUrlRemove { Profile = listUrlProfile, Url = host});

                }
                catch (RpcException ex)
                {
                    _logger.LogError("[Delete] Error RPC {0}", ex.Message);
                }
            }
            return RedirectToAction(nameof(Hosts));
        }

        /// <summary>
        /// Shared by Allow, Disallow and the AddHost action, it sends the entry with StartTime and
        /// StopTime of 0. It does not catch RpcException, so each caller's own catch logs the
        /// failure.
        /// </summary>
        private void AddHost(string host, EnumURL enumUrl)
        {
            if(!String.IsNullOrEmpty(host))
            {
                using var channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
                var client = new DraroViaGRPCClient(channel);
                var profile = GetCurrentProfileGuid(client);
                var listUrlProfile = new ListUrlProfile { GuidProfile = profile };
                var reply = client.AddURLToList(new ListUrlAdd
                {
                    Profile = listUrlProfile,
                    UrlData = new ListURL { EnumURL = enumUrl, StartTime = 0, StopTime = 0, Url = host }
                });
            }
        }

        /// <summary>
        /// Reads the process-wide HomeController.DataModel, so the result follows whatever profile
        /// was last stored there. Only when none is stored does it make an extra GetProfileDefault
        /// RPC on the given client.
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

        [HttpPost]
        [ValidateAntiForgeryToken]
        public IActionResult AddHost(HostModel model)
        {
            try
            {
                // Access 1 selects the blacklist; any other value, such as 0, selects the
                // whitelist.
                AddHost(model.HostNew, model.Access == 1 ? EnumURL.UrlInBlackList : EnumURL.UrlInWhiteList);
            }
            catch (RpcException ex)
            {
                _logger.LogError("[AddHost] Error RPC {0}", ex.Message);
            }
            return RedirectToAction(nameof(Hosts));
        }
    }
}
