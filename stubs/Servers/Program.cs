// Stand-in for the remote servers that the service talks to, listening on 127.0.0.1 only:
// - GateKeeper (Services/SecuredGateKeeper.svc/<Op>): registration and sign-in on the accounts it
//   keeps in accounts.json; policy sync answers success with no profile actions; every licence
//   operation (GetSetupKey, GetLicenses, LinkLicense) is refused.
// - The licence server (LSPublic.svc, SOAP): always refuses.
// - OSF (main.svc, SOAP): SaveActivity succeeds; GetUpdates answers from updates.xml.
using System.Text.Json;
using System.Xml.Linq;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5300");
var app = builder.Build();

string accountsFile = Path.Combine(AppContext.BaseDirectory, "accounts.json");
string updatesFile = Path.Combine(AppContext.BaseDirectory, "updates.xml");
var accountsLock = new object();

List<Account> LoadAccounts() =>
    File.Exists(accountsFile) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile)) ?? new() : new();

IResult Xml(string operation, int code, string more = "") =>
    Results.Content($"<{operation}Response xmlns=\"urn:Ixsavan:GateKeeper:v1\"><{operation}Result>{code}</{operation}Result>{more}</{operation}Response>",
        "application/xml; charset=utf-8");

IResult Soap(string body) =>
    Results.Content("<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>",
        "text/xml; charset=utf-8");

// 0 registered, 1 the e-mail is taken, 2 the nick is taken.
app.MapGet("/Services/SecuredGateKeeper.svc/RegisterUserWoSetup", (string? nick, string? fname, string? lname, string? email, string? pwd) =>
{
    if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pwd))
        return Xml("RegisterUserWoSetup", 3);
    lock (accountsLock)
    {
        var accounts = LoadAccounts();
        if (accounts.Any(a => a.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
            return Xml("RegisterUserWoSetup", 1);
        if (!string.IsNullOrEmpty(nick) && accounts.Any(a => a.Nick.Equals(nick, StringComparison.OrdinalIgnoreCase)))
            return Xml("RegisterUserWoSetup", 2);
        accounts.Add(new Account(nick ?? string.Empty, fname ?? string.Empty, lname ?? string.Empty, email, pwd));
        File.WriteAllText(accountsFile, JsonSerializer.Serialize(accounts));
        return Xml("RegisterUserWoSetup", 0);
    }
});

// 0 signed in, 1 no account with this login (e-mail or nick) and password.
app.MapGet("/Services/SecuredGateKeeper.svc/Authenticate", (string? login, string? pwd) =>
{
    lock (accountsLock)
    {
        bool known = LoadAccounts().Any(a => (a.Email.Equals(login, StringComparison.OrdinalIgnoreCase)
            || a.Nick.Equals(login, StringComparison.OrdinalIgnoreCase)) && a.Password == pwd);
        return Xml("Authenticate", known ? 0 : 1);
    }
});

// The licence side refuses: no key is ever made and no licence is listed or linked.
app.MapGet("/Services/SecuredGateKeeper.svc/GetSetupKey", () => Xml("GetSetupKey", 2));
app.MapGet("/Services/SecuredGateKeeper.svc/GetLicenses", () => Xml("GetLicenses", 1));
app.MapGet("/Services/SecuredGateKeeper.svc/LinkLicense", () => Xml("LinkLicense", 1));

app.MapPost("/Services/SecuredGateKeeper.svc/SynchronizePost", () => Xml("SynchronizePost", 0, "<isPasswordChanged>false</isPasswordChanged>"));

app.MapPost("/LSPublic.svc", (HttpRequest request) =>
{
    string action = request.Headers["SOAPAction"].ToString().Trim('"');
    string operation = action.Substring(action.LastIndexOf('/') + 1);
    return Soap($"<{operation}Response xmlns=\"urn:Ixsavan:PublicLicensingServer:v3\"><{operation}Result xmlns:a=\"urn:Ixsavan:DataTypes:RequestResult:v2\">" +
        $"<a:Code>1</a:Code><a:Message>No licence is linked to this installation.</a:Message></{operation}Result></{operation}Response>");
});

app.MapPost("/main.svc", (HttpRequest request) =>
{
    string action = request.Headers["SOAPAction"].ToString().Trim('"');
    if (action.EndsWith("/SaveActivity"))
        return Soap("<SaveActivityResponse xmlns=\"http://gate.osf.example/OSF\"><SaveActivityResult>0</SaveActivityResult></SaveActivityResponse>");
    if (action.EndsWith("/GetUpdates"))
    {
        var update = XDocument.Load(updatesFile).Root?.Element("UpdateInfo");
        return Soap("<GetUpdatesResponse xmlns=\"http://gate.example/OSF\"><GetUpdatesResult>0</GetUpdatesResult>" + (update?.ToString() ?? string.Empty) + "</GetUpdatesResponse>");
    }
    return Results.BadRequest();
});

app.Run();

record Account(string Nick, string Name, string LastName, string Email, string Password);
