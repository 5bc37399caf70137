/*
 * Sends requests through the service's proxy to an Origin server made for each test and checks
 * what passes and what gets the block page. It also checks what the journal and control replies
 * show afterwards. Settings change partly through control calls and partly through engine classes
 * in this process, such as FilterStatusManager. A test that changes a policy first makes a copy of
 * the standard one the default. Dispose then restores the standard default, removes the copy,
 * turns the filter off and stops the origin.
 */
using System.Net;
using System.Text;
using SelvaLio.Engine;
using Google.Protobuf.WellKnownTypes;

namespace SelvaLio.Tests;

/// <summary>
/// Requests through the service's proxy on port 8888 (S7), as the Worker starts it.
/// </summary>
[Collection("service")]
public class ProxyTests : IDisposable
{
    /// <summary>
    /// The id the proxy expects in a /cmd/ request to unblock a domain, used as written.
    /// </summary>
    private const string UnblockCommandId = "68DF149B-FC70-4bbc-AE1A-325F17F133FD";
    private readonly ServiceFixture service;
    /// <summary>
    /// A new instance per test, so Hits counts only the current test's requests.
    /// </summary>
    private readonly Origin origin = new Origin();
    /// <summary>
    /// Read when the class is built, before a test changes the default, so Dispose can tell whether
    /// a copy was made the default.
    /// </summary>
    private readonly string standardGuid = SelvaLio.Engine.ProfileData.GetPolicyDefaultString();

    public ProxyTests(ServiceFixture service)
    {
        this.service = service;
    }

    [Fact]
    public void Proxy_ReturnsTheOriginsPage()
    {
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);

        var response = origin.Get("127.0.0.1", "/page");

        Assert.Equal("origin page", response.Content.ReadAsStringAsync().Result);
        // With the filter active and no list entry for the host, the page passes and the origin is
        // hit exactly once.
        Assert.Equal(1, origin.Hits);
    }

    [Fact]
    public void UnblockCommand_IsAnsweredAtOnce_AndItsDomainHeldForTheService()
    {
        Assert.False(service.Call<Empty, PendingUnblockReply>("GetPendingUnblockDomain", new Empty()).HasPending);
        // The domain is sent base64-encoded with a path; the service keeps only the host
        // "site.test".
        string domain = Convert.ToBase64String(Encoding.UTF8.GetBytes("site.test/some/page"));

        // The command host isn't resolved, so the 200 comes from the proxy itself.
        var response = Origin.ThroughProxy("cmd.filter-service.example", $"/cmd/?id={UnblockCommandId}&domain={domain}");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var pending = service.Call<Empty, PendingUnblockReply>("GetPendingUnblockDomain", new Empty());
        Assert.Equal((true, "site.test"), (pending.HasPending, pending.Domain));
        // Reading the pending domain consumes it, so the next call reports none.
        Assert.False(service.Call<Empty, PendingUnblockReply>("GetPendingUnblockDomain", new Empty()).HasPending);
    }

    [Fact]
    public void BlackListedHost_GetsTheBlockPage_WhiteListedAndOtherHostsTheirPage_AndNothingIsBlockedWithTheFilterOff()
    {
        // Entries go on the default profile's lists by IP, and Origin answers on both addresses.
        AddUrl("127.0.0.1", EnumURL.UrlInBlackList);
        AddUrl("127.0.0.2", EnumURL.UrlInWhiteList);
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);

        // The black-listed address gets the block page, recognised by the command URL it contains,
        // and the white-listed one gets its page.
        Assert.Contains("cmd.filter-service.example/cmd/", Body(origin.Get("127.0.0.1", "/")));
        Assert.Equal("origin page", Body(origin.Get("127.0.0.2", "/")));
        RemoveUrl("127.0.0.2");
        Assert.Equal("origin page", Body(origin.Get("127.0.0.2", "/")));
        // With the filter disabled even the black-listed host passes; its entry is removed
        // afterwards.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Disable);
        Assert.Equal("origin page", Body(origin.Get("127.0.0.1", "/")));
        RemoveUrl("127.0.0.1");
    }

    [Fact]
    public void BlockedExtension_GetsTheBlockPage_ByPathAndByContentDisposition()
    {
        // Extensions are blocked on a copy made default, since the standard policy can't be
        // changed.
        string guid = UseCopyOfTheDefaultPolicy();
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);
        // Before any extension is blocked, an .exe path passes.
        Assert.Equal("origin page", Body(origin.Get("127.0.0.1", "/files/setup.exe")));
        var save = new SaveBlockedExtensionsRequest { GuidProfile = guid };
        save.ExtensionIds.Add(ExtensionId("exe"));
        save.ExtensionIds.Add(ExtensionId("zip"));
        service.Call<SaveBlockedExtensionsRequest, Empty>("SavePolicyBlockedExtensions", save);

        // An empty request reads the default profile's ids, which come back in the order they were
        // saved.
        Assert.Equal(save.ExtensionIds, service.Call<ProfileDefault, BlockedExtensionsReply>("GetPolicyBlockedExtensions", new ProfileDefault()).ExtensionIds);
        Assert.Contains("cmd.filter-service.example/cmd/", Body(origin.Get("127.0.0.1", "/files/setup.exe")));
        // Hits is still 1 from the first request, so the blocked .exe got the block page without
        // reaching the origin.
        Assert.Equal(1, origin.Hits);
        // /report has no extension in its path, but the origin's Content-Disposition names
        // report.zip, so it's blocked too.
        Assert.Contains("cmd.filter-service.example/cmd/", Body(origin.Get("127.0.0.1", "/report")));
        Assert.Equal("origin page", Body(origin.Get("127.0.0.1", "/files/paper.pdf")));
    }

    [Fact]
    public void SearchQuery_IsRedirectedToSafeSearch_AndItsTermsRewrittenByDynamicFiltration()
    {
        string guid = UseCopyOfTheDefaultPolicy();
        // Safe search is turned on in the default copy.
        SaveDefaultProfile(p => p.SafeSearch = true);
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);

        // The rewritten request is answered at once; .invalid names can't reach anything.
        var safe = Origin.ThroughProxy("www.google.com.invalid", "/search?q=cats");
        // The reply is a 302 whose Location query carries safe=active.
        Assert.Equal(HttpStatusCode.Found, safe.StatusCode);
        Assert.Contains("safe=active", safe.Headers.Location.Query);

        // With safe search off and dynamic filtration on, the bad word is masked with one asterisk
        // per letter ("idiot" → "*****").
        SaveDefaultProfile(p => { p.SafeSearch = false; p.Dynamic = true; });
        var rewritten = Origin.ThroughProxy("www.google.com.invalid", "/search?q=you+idiot");
        Assert.Equal(HttpStatusCode.Found, rewritten.StatusCode);
        Assert.Contains("q=you+*****", rewritten.Headers.Location.Query);
    }

    [Fact]
    public void EveryCheckedRequest_LandsInTheJournalWithItsCategories_UntilItIsCleared()
    {
        // Cleared first, so only this test's two records come back.
        service.Call<Empty, Empty>("ClearJournal", new Empty());
        // Site lines give the two origin addresses category ids in the engine data, which the
        // proxy reads on these requests.
        File.AppendAllText(ServiceFixture.EngineData, "site\t127.0.0.1\t107\nsite\t127.0.0.2\t113\n");
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);
        try
        {
            // The first address's category is blocked by the default policy, and the second's
            // isn't.
            Assert.Contains("cmd.filter-service.example/cmd/", Body(origin.Get("127.0.0.1", "/casino?x=1")));
            Assert.Equal("origin page", Body(origin.Get("127.0.0.2", "/work")));
        }
        finally
        {
            // Keeps every other line, so the file is as before even if an assertion above fails.
            File.WriteAllLines(ServiceFixture.EngineData, File.ReadAllLines(ServiceFixture.EngineData).Where(l => !l.StartsWith("site\t127.0.0.")));
        }

        // From a minute before to a minute after now, which holds both requests.
        var request = new JournalRequest { From = Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(-1)), To = Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(1)) };
        var records = service.Call<JournalRequest, JournalReply>("GetJournal", request).Records;
        // Records come in request order, each with host, path and query, whether it passed, and
        // the category names for the ids appended above.
        Assert.Equal(new[] { ("127.0.0.1", "/casino?x=1", false, "Казино"), ("127.0.0.2", "/work", true, "Работа") },
            records.Select(r => (r.Host, r.Page, r.Allowed, r.CategoryNames)));
        Assert.All(records, r => Assert.InRange(r.Time.ToDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow));
        service.Call<Empty, Empty>("ClearJournal", new Empty());
        // After ClearJournal the same window is empty.
        Assert.Empty(service.Call<JournalRequest, JournalReply>("GetJournal", request).Records);
    }

    [Theory]
    [InlineData("/files/Setup.EXE", null, "exe")]
    [InlineData("/dir.d/readme", null, "")]
    [InlineData("/report", "attachment; filename=\"report.zip\"", "zip")]
    [InlineData("/report", "attachment; filename=data.7z", "7z")]
    [InlineData("/report.pdf", "attachment; filename*=UTF-8''%D0%BE%D1%82%D1%87%D1%91%D1%82.rar; filename=\"x.txt\"", "rar")]
    public void FileExtension_IsReadFromTheDispositionFileNameBeforeThePath(string path, string contentDisposition, string extension)
    {
        // A Content-Disposition file name, when there is one, replaces the path; for "/report.pdf"
        // the encoded filename* name gives "rar", so filename* wins over filename and both over
        // the path.
        string name = FileBlockingFilter.GetDispositionFileName(contentDisposition) ?? path;

        // "Setup.EXE" gives "exe" in lower case, and "/dir.d/readme" gives "", so a dot in a
        // folder name doesn't count.
        Assert.Equal(extension, FileBlockingFilter.GetExtension(name));
    }

    private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

    /// <summary>
    /// URLs always go to the current default profile's lists.
    /// </summary>
    private void AddUrl(string url, EnumURL list) =>
        service.Call<ListUrlAdd, Empty>("AddURLToList", new ListUrlAdd
        {
            Profile = new ListUrlProfile { GuidProfile = SelvaLio.Engine.ProfileData.GetPolicyDefaultString() },
            UrlData = new ListURL { EnumURL = list, Url = url }
        });

    private void RemoveUrl(string url) =>
        service.Call<ListUrlRemove, Empty>("RemoveURLFromList", new ListUrlRemove
        {
            Profile = new ListUrlProfile { GuidProfile = SelvaLio.Engine.ProfileData.GetPolicyDefaultString() },
            Url = url
        });

    /// <summary>
    /// Looks the extension up by name across all file types; Single fails if it's missing or listed
    /// twice.
    /// </summary>
    private int ExtensionId(string name) =>
        service.Call<Empty, FileTypesReply>("GetFileTypesAndExtensions", new Empty()).FileTypes.SelectMany(t => t.Extensions).Single(e => e.Name == name).Id;

    /// <summary>
    /// The standard policy can't be changed: a copy of it becomes the default for the test.
    /// </summary>
    private string UseCopyOfTheDefaultPolicy()
    {
        // The copy's guid is the one profile that wasn't listed before CreateNewProfile.
        var before = service.Call<Empty, ListProfiles>("GetProfiles", new Empty()).Profiles.Select(p => p.Data.GuidProfile).ToList();
        service.Call<ProfileDefault, Empty>("CreateNewProfile", new ProfileDefault { GuidProfile = standardGuid });
        string guid = service.Call<Empty, ListProfiles>("GetProfiles", new Empty()).Profiles.Select(p => p.Data.GuidProfile).Except(before).Single();
        // Made default so the proxy filters by it; Dispose undoes this.
        service.Call<ProfileDefault, Empty>("SetProfileDefault", new ProfileDefault { GuidProfile = guid });
        return guid;
    }

    private void SaveDefaultProfile(Action<ProfileData> change)
    {
        string guid = SelvaLio.Engine.ProfileData.GetPolicyDefaultString();
        // The default profile is read as the control API returns it, then changed and saved back
        // whole.
        ProfileData profile = service.Call<Empty, ListProfiles>("GetProfiles", new Empty()).Profiles.Single(p => p.Data.GuidProfile == guid).Data;
        change(profile);
        service.Call<ProfileData, Empty>("SaveProfile", profile);
    }

    public void Dispose()
    {
        string guid = SelvaLio.Engine.ProfileData.GetPolicyDefaultString();
        // If the default isn't the standard profile, a copy was made default, so the standard one
        // is restored before the copy is removed.
        if (guid != standardGuid)
        {
            service.Call<ProfileDefault, Empty>("SetProfileDefault", new ProfileDefault { GuidProfile = standardGuid });
            service.Call<ProfileDefault, Empty>("RemovePolicy", new ProfileDefault { GuidProfile = guid });
        }
        // The filter ends disabled, whatever the test set.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Disable);
        origin.Dispose();
    }
}
