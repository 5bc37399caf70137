/*
 * Signs users in and registers them by passing the form to the filter service over gRPC, and
 * builds the licence line that the layout shows. Each POST action opens its own channel at
 * HomeController.GetGrpcAddress and makes one call, where a Code of 0 means success. Any other
 * code puts the service's message, or a fixed fallback, on the same form. An RpcException is
 * logged and shown as the service being unavailable. A successful sign-in issues the cookie that
 * HomeController's [Authorize] checks; a successful registration only redirects to Login.
 */
using System.Security.Claims;
using Grpc.Core;
using Grpc.Net.Client;
using MelbeTix.Models;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Mvc;
using static MelbeTix.DraroViaGRPC;

namespace MelbeTix.Controllers;

public class AccountController : Controller
{
    private readonly ILogger<AccountController> _logger;

    public AccountController(ILogger<AccountController> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The layout's licence line; number is the current licence's number (0 without one).
    /// </summary>
    public static string GetLicenseInfo(DraroViaGRPCClient client, out int number)
    {
        // The call is not wrapped in a try, so an RpcException reaches the caller; Index catches
        // it.
        LicenseInfo info = client.GetLicenseInfo(new Empty());
        // number is set before the switch, so the caller gets it for every result, not only Done.
        number = info.Number;
        // Example: Done with Number 12, IsTrial true and WorkDays 30 gives the line with number
        // 12, the trial mark and 30 days; any result not listed falls to the last arm.
        return info.Result switch
        {
            EnumExpirationDateResult.Done => $"Лицензия № {info.Number}{(info.IsTrial ? " (пробная)" : string.Empty)}, осталось дней: {info.WorkDays}",
            EnumExpirationDateResult.NoLicense => "Лицензия отсутствует",
            EnumExpirationDateResult.NetworkError => "Нет связи с сервером лицензий",
            _ => "Не удалось проверить лицензию"
        };
    }

    [HttpGet]
    public IActionResult Login() => View();

    [HttpPost]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> Login(LoginModel model)
    {
        // An invalid form is shown again with its errors, and the service is not called.
        if (!ModelState.IsValid)
            return View(model);
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            // The e-mail is sent as the login, and the result's Code decides the outcome.
            LoginResult result = new DraroViaGRPCClient(channel).Login(new LoginData { Login = model.Email, Password = model.Password });
            if (result.Code == 0)
            {
                // The identity holds one claim, the e-mail as the name. Its authentication type is
                // the cookie scheme, which makes the principal count as authenticated.
                var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, model.Email) }, CookieAuthenticationDefaults.AuthenticationScheme);
                // Writes the cookie set up by AddCookie in Program.cs.
                await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));
                return RedirectToAction("Index", "Home");
            }
            // An empty key puts the error in the form's summary. An empty Message falls back to
            // the wrong e-mail or password text.
            ModelState.AddModelError(string.Empty, string.IsNullOrEmpty(result.Message) ? "Неверный Email или пароль" : result.Message);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[Login] Error RPC {0}", exc.Message);
            // The user sees the service-unavailable text; the RPC detail goes only to the log.
            ModelState.AddModelError(string.Empty, "Служба фильтрации недоступна");
        }
        // Reached after any failure; returning the model keeps the fields filled.
        return View(model);
    }

    [HttpGet]
    public IActionResult Register() => View();

    [HttpPost]
    [ValidateAntiForgeryToken]
    public IActionResult Register(RegisterModel model)
    {
        if (!ModelState.IsValid)
            return View(model);
        try
        {
            using GrpcChannel channel = GrpcChannel.ForAddress(HomeController.GetGrpcAddress());
            // Every form field is passed as is; checks on duplicates are left to the service.
            RegisterResult result = new DraroViaGRPCClient(channel).Register(new RegisterData
            {
                Nick = model.Nick,
                Name = model.Name,
                LastName = model.LastName,
                Email = model.Email,
                Password = model.Password
            });
            if (result.Code == 0)
            {
                // TempData survives the redirect, so the Login page can show this note once.
                TempData["AccountMessage"] = "Регистрация выполнена, войдите с Email и паролем";
                return RedirectToAction("Login");
            }
            // As in Login, an empty Message falls back to a generic registration error.
            ModelState.AddModelError(string.Empty, string.IsNullOrEmpty(result.Message) ? "Ошибка при регистрации" : result.Message);
        }
        catch (RpcException exc)
        {
            _logger.LogError("[Register] Error RPC {0}", exc.Message);
            ModelState.AddModelError(string.Empty, "Служба фильтрации недоступна");
        }
        // The entered model is returned so the user can correct it.
        return View(model);
    }

    /// <summary>
    /// The licence agreement: the compiled view /Views/Account/Privacy.cshtml.
    /// </summary>
    public IActionResult Privacy() => View();
}
