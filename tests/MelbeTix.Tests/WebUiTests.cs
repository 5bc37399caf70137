/*
 * Drives the web UI through the fixture's signed-in client and, for the stranger and sign-in
 * checks, a fresh client, asserting on redirect Location headers and decoded page text. All tests
 * share one service and one signed-in account, so each puts back what it changes. The filter
 * status is switched back, added hosts are deleted and the journal is cleared.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace MelbeTix.Tests;

/// <summary>
/// The web UI's pages (W1 to W5) against the service's gRPC.
/// </summary>
[Collection("web ui")]
public class WebUiTests
{
    private readonly WebUiFixture ui;

    public WebUiTests(WebUiFixture ui)
    {
        this.ui = ui;
    }

    /// <summary>
    /// Signed in once by the fixture, so every test here that uses it acts as that one account.
    /// </summary>
    private HttpClient Client => ui.Client;

    [Fact]
    public void Account_RegistersAndLogsIn_ShowsTheAgreement_AndSendsAStrangerToTheLoginPage()
    {
        using HttpClient client = ui.NewClient();
        // A client without a cookie gets a redirect to the login page for the journal; StartsWith
        // allows a return URL in the query.
        Assert.StartsWith("/Account/Login", client.GetAsync("/Journal").Result.Headers.Location.PathAndQuery);
        string email = Guid.NewGuid().ToString("N") + "@mail.test";
        // A new email and nick, so this account never collides with the fixture's.
        var register = new Dictionary<string, string> { ["Email"] = email, ["Nick"] = "n" + Guid.NewGuid().ToString("N"), ["Name"] = "Ivan", ["LastName"] = "P", ["Password"] = "pw", ["ConfirmPassword"] = "pw" };

        // A copy is posted because Post adds the token to the dictionary it gets; a successful
        // registration redirects to the login page.
        Assert.Equal("/Account/Login", WebUiFixture.Post(client, "/Account/Register", new(register)).Headers.Location.OriginalString);
        // Only the nick changes, so the second registration is refused for its email alone.
        register["Nick"] += "x";
        Assert.Contains("Пользователь с таким Email уже зарегистрирован", WebUiFixture.Body(WebUiFixture.Post(client, "/Account/Register", register)));
        // An empty password gets the form back with a validation message instead of a redirect.
        Assert.Contains("Не указан пароль", WebUiFixture.Body(WebUiFixture.Post(client, "/Account/Login", new() { ["Email"] = email, ["Password"] = "" })));
        // A wrong password also gets the form back, with the login-failed text.
        Assert.Contains("Login incorrect", WebUiFixture.Body(WebUiFixture.Post(client, "/Account/Login", new() { ["Email"] = email, ["Password"] = "bad" })));
        // The right password redirects home and signs this client in, which the 200 for the
        // journal below proves.
        Assert.Equal("/", WebUiFixture.Post(client, "/Account/Login", new() { ["Email"] = email, ["Password"] = "pw" }).Headers.Location.OriginalString);
        Assert.Equal(HttpStatusCode.OK, client.GetAsync("/Journal").Result.StatusCode);
        Assert.Contains("Лицензионное соглашение", WebUiFixture.Get(client, "/Account/Privacy"));
    }

    [Fact]
    public void Home_ShowsTheStatusAndProfile_AndItsButtonSwitchesTheFilter()
    {
        string before = WebUiFixture.Get(Client, "/");
        // The fixture's fresh account starts on the standard profile, with the filter off and no
        // licence.
        Assert.Contains("Текущий профиль: <strong>Стандартный</strong>", before);
        Assert.Contains("Отключен", before);
        Assert.Contains("Лицензия отсутствует", before);

        // ChangeStatus takes no fields; its token comes from the home page, which holds the
        // button's form.
        WebUiFixture.Post(Client, "/Home/ChangeStatus", new(), "/");
        Assert.Contains(">Включен</span>", WebUiFixture.Get(Client, "/"));
        // The second toggle turns the filter off again, the state the other tests expect.
        WebUiFixture.Post(Client, "/Home/ChangeStatus", new(), "/");
        Assert.Contains(">Отключен</span>", WebUiFixture.Get(Client, "/"));
    }

    [Fact]
    public void Hosts_AreAddedImportedSwitchedDeletedAndExported_ButNotByAPlainLink()
    {
        WebUiFixture.Get(Client, "/");
        WebUiFixture.Post(Client, "/Host/AddHost", new() { ["HostNew"] = "bad.com", ["Access"] = "1" }, "/Host/Hosts");
        WebUiFixture.Post(Client, "/Host/AddHost", new() { ["HostNew"] = "good.org", ["Access"] = "0" }, "/Host/Hosts");
        // Posted by hand as multipart because Post only sends url-encoded forms; the token is read
        // from the hosts page by the same pattern Post uses.
        var import = new MultipartFormDataContent();
        // A header row and two rows in the same resource;access form that the export writes.
        var csv = new ByteArrayContent(Encoding.UTF8.GetBytes("Ресурс;Доступ\nfirst.net;Разрешён\nsecond.ru;Запрещён\n"));
        csv.Headers.ContentType = new MediaTypeHeaderValue("text/csv");
        import.Add(csv, "file", "hosts.csv");
        import.Add(new StringContent(System.Text.RegularExpressions.Regex.Match(Client.GetStringAsync("/Host/Hosts").Result, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value), "__RequestVerificationToken");
        Client.PostAsync("/Host/ImportHosts", import).Wait();

        // Two data rows give a count of 2, so the header row isn't counted.
        Assert.Contains("Импортировано ресурсов: 2", WebUiFixture.Get(Client, "/Host/Hosts"));
        // A plain GET carries no token, so first.net must survive it, and the export below still
        // lists it.
        Client.GetAsync("/Host/Delete?host=first.net").Wait();
        // Allow and Disallow flip the two hand-added hosts, and second.ru is then deleted by a
        // proper POST.
        WebUiFixture.Post(Client, "/Host/Allow", new() { ["host"] = "bad.com" }, "/Host/Hosts");
        WebUiFixture.Post(Client, "/Host/Disallow", new() { ["host"] = "good.org" }, "/Host/Hosts");
        WebUiFixture.Post(Client, "/Host/Delete", new() { ["host"] = "second.ru" }, "/Host/Hosts");

        string export = Client.GetStringAsync("/Host/ExportHosts").Result;
        // The export may start with a byte order mark, which is trimmed. Lines are split on \n,
        // with whitespace such as \r and empty lines dropped, then sorted so the check doesn't
        // depend on row order.
        var lines = export.TrimStart('\uFEFF').Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).OrderBy(l => l);
        // The header is kept, first.net is still allowed, bad.com is now allowed, good.org
        // blocked, and second.ru is gone.
        Assert.Equal(new[] { "bad.com;Разрешён", "first.net;Разрешён", "good.org;Запрещён", "Ресурс;Доступ" }, lines);
        // Removes what the test left, so the next import and export start from the same hosts.
        foreach (string host in new[] { "bad.com", "first.net", "good.org" })
            WebUiFixture.Post(Client, "/Host/Delete", new() { ["host"] = host }, "/Host/Hosts");
    }

    [Fact]
    public void Journal_ListsTheProxysRequests_BySearchAndSort_ExportsAndClears()
    {
        // Cleared first, so the order and total below see only this test's two requests.
        WebUiFixture.Post(Client, "/Journal/Clear", new(), "/Journal");
        // The filter is on while the two requests pass and is toggled off again after them.
        WebUiFixture.Post(Client, "/Home/ChangeStatus", new(), "/");
        using (var origin = new HttpListener())
        using (var proxy = new HttpClient(new SocketsHttpHandler { UseProxy = false }))
        {
            // A random port from 20000 to 29999 for a local origin that answers every request with
            // an empty 200.
            int port = Random.Shared.Next(20000, 30000);
            origin.Prefixes.Add($"http://127.0.0.1:{port}/");
            origin.Start();
            // The loop ends by the exception GetContext throws once the listener is disposed at
            // the end of the using block.
            _ = Task.Run(() => { while (true) origin.GetContext().Response.Close(); });
            foreach (string path in new[] { "/alpha", "/beta" })
            {
                // Sent straight to the proxy's port with the origin's address as Host, which the
                // proxy follows to the origin; UseProxy is off so no system proxy sits between.
                var request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:8888" + path);
                request.Headers.Host = $"127.0.0.1:{port}";
                Assert.Equal(HttpStatusCode.OK, proxy.SendAsync(request).Result.StatusCode);
            }
        }
        WebUiFixture.Post(Client, "/Home/ChangeStatus", new(), "/");

        // Today's entries sorted by resource, descending.
        string all = WebUiFixture.Get(Client, "/Journal?period=Today&sort=resource&desc=true");
        // Beta's index must be at least 0, so it is present, and no later than alpha's; a missing
        // alpha gives -1 and fails the check.
        Assert.InRange(all.IndexOf("127.0.0.1/beta"), 0, all.IndexOf("127.0.0.1/alpha"));
        // A search for beta leaves alpha out of the page.
        Assert.DoesNotContain("/alpha", WebUiFixture.Get(Client, "/Journal?period=Today&search=beta"));
        // The export for the same period still holds alpha; it's read raw, as that text has
        // nothing to decode.
        Assert.Contains("127.0.0.1/alpha", Client.GetStringAsync("/Journal/Export?period=Today").Result);
        WebUiFixture.Post(Client, "/Journal/Clear", new(), "/Journal");
        Assert.Contains("Всего: 0", WebUiFixture.Get(Client, "/Journal"));
    }

    [Fact]
    public void Licenses_AreListedEmpty_AndChoosingOneChangesNothing()
    {
        // No licence is available to this installation, so the list is empty.
        Assert.Contains("Доступных лицензий нет", WebUiFixture.Get(Client, "/Licenses/License"));

        // Choosing a number that isn't listed still redirects home, and the home page still shows
        // no licence.
        var choose = WebUiFixture.Post(Client, "/Licenses/License", new() { ["license"] = "5" });

        Assert.Equal("/", choose.Headers.Location.OriginalString);
        Assert.Contains("Лицензия отсутствует", WebUiFixture.Get(Client, "/"));
    }
}
