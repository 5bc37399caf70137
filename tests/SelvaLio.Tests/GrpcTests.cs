/*
 * Calls the service's control methods by name through ServiceFixture.Call. Request and reply types
 * here are message types, and the engine's types are written out in full. Each test reads back
 * what it writes and undoes its changes: the status goes back to Disable and created profiles and
 * URLs are removed. The standard profile is made default again, nppdb.db is deleted and the
 * updates file is restored.
 */
using Google.Protobuf.WellKnownTypes;
using SelvaLio.Engine;

namespace SelvaLio.Tests;

/// <summary>
/// The control API (S6) through a gRPC client on localhost:5200, as Program.CreateHostBuilder and
/// StartupGRPC join it.
/// </summary>
[Collection("service")]
public class GrpcTests
{
    private readonly ServiceFixture service;
    /// <summary>
    /// Read from the engine in the test process; used to tell the standard profile from created
    /// ones and to make it default again.
    /// </summary>
    private readonly string standardGuid = SelvaLio.Engine.ProfileData.GetPolicyDefaultString();

    public GrpcTests(ServiceFixture service)
    {
        this.service = service;
    }

    /// <summary>
    /// Shorthand for the many methods that take an Empty request.
    /// </summary>
    private TResponse Call<TResponse>(string method) where TResponse : class, Google.Protobuf.IMessage<TResponse>, new() =>
        service.Call<Empty, TResponse>(method, new Empty());

    private ListProfiles Profiles() => Call<ListProfiles>("GetProfiles");

    [Fact]
    public void Status_ComesBackAsSet_WithTheDefaultPolicysStealthMode()
    {
        // A pause with period 5; the period read back may already have run down a little, hence
        // the range of 4.9 to 5.
        service.Call<StatusRequest, Empty>("SetStatus", new StatusRequest { Status = (int)FilterData.StatusFilter.Pause, Period = 5 });

        var status = Call<StatusReply>("GetStatus");
        Assert.Equal((int)FilterData.StatusFilter.Pause, status.Status);
        Assert.InRange(status.Period, 4.9, 5);
        Assert.False(status.StealthMode);
        service.Call<StatusRequest, Empty>("SetStatus", new StatusRequest { Status = (int)FilterData.StatusFilter.Disable });
        Assert.Equal((int)FilterData.StatusFilter.Disable, Call<StatusReply>("GetStatus").Status);
    }

    [Fact]
    public void Profiles_AreListedCreatedSavedSwitchedAndRemoved()
    {
        // Only the standard profile exists at first, and all four of its category groups have
        // entries.
        ProfileData standard = Profiles().Profiles.Single().Data;
        Assert.True(standard.IsStandart);
        Assert.All(new[] { standard.Illegal.Categories, standard.Social.Categories, standard.NonEducational.Categories, standard.Other.Categories }, Assert.NotEmpty);
        Assert.True(standard.Illegal.Categories.Single(c => c.Name == "Казино").Block);

        // Saving the standard profile with SafeSearch on leaves it off, so the standard profile
        // can't be changed.
        standard.SafeSearch = true;
        service.Call<ProfileData, Empty>("SaveProfile", standard);
        Assert.False(Profiles().Profiles.Single().Data.SafeSearch);

        // Creating on the standard guid adds a non-standard copy, found as the one profile with
        // another guid.
        service.Call<ProfileDefault, Empty>("CreateNewProfile", new ProfileDefault { GuidProfile = standardGuid });
        ProfileData created = Profiles().Profiles.Single(p => p.Data.GuidProfile != standardGuid).Data;
        Assert.False(created.IsStandart);
        // Changes the name, two switches and one category in each of two groups, then reads all of
        // them back.
        created.Name = "Дети";
        created.SafeSearch = true;
        created.StealthMode = true;
        created.Illegal.Categories.Single(c => c.Name == "Казино").Block = false;
        created.Social.Categories.Single(c => c.Name == "Форумы").Block = true;
        service.Call<ProfileData, Empty>("SaveProfile", created);

        Profile saved = Profiles().Profiles.Single(p => p.Data.GuidProfile == created.GuidProfile);
        Assert.Equal("Дети", saved.Name);
        Assert.True(saved.Data.SafeSearch && saved.Data.StealthMode);
        Assert.False(saved.Data.Illegal.Categories.Single(c => c.Name == "Казино").Block);
        Assert.True(saved.Data.Social.Categories.Single(c => c.Name == "Форумы").Block);

        // Making the copy default shows in GetStatus too, which now reports the copy's stealth
        // mode.
        service.Call<ProfileDefault, Empty>("SetProfileDefault", new ProfileDefault { GuidProfile = created.GuidProfile });
        Assert.Equal(created.GuidProfile, Call<ProfileDefault>("GetProfileDefault").GuidProfile);
        Assert.True(Call<StatusReply>("GetStatus").StealthMode);
        // The standard profile is made default again before the copy is removed, leaving one
        // profile.
        service.Call<ProfileDefault, Empty>("SetProfileDefault", new ProfileDefault { GuidProfile = standardGuid });
        service.Call<ProfileDefault, Empty>("RemovePolicy", new ProfileDefault { GuidProfile = created.GuidProfile });
        Assert.Single(Profiles().Profiles);
    }

    [Fact]
    public void Register_ThenLogin_WithTheInstallationGuidPresent()
    {
        string email = Guid.NewGuid().ToString("N") + "@mail.test";
        var register = new RegisterData { Nick = "n" + Guid.NewGuid().ToString("N"), Name = "Ivan", LastName = "Petrov", Email = email, Password = "pw1" };

        Assert.Equal(0, service.Call<RegisterData, RegisterResult>("Register", register).Code);
        // Registering the same data a second time gives code 2.
        Assert.Equal(2, service.Call<RegisterData, RegisterResult>("Register", register).Code);
        Assert.Equal(0, service.Call<LoginData, LoginResult>("Login", new LoginData { Login = email, Password = "pw1" }).Code);
        // A successful login saves the email, which GetSavedLogin then returns.
        Assert.Equal(email, Call<SavedLoginReply>("GetSavedLogin").Login);
        // With no login given, the right password still succeeds, so the saved login is used; a
        // wrong password gives WrongAccount.
        var wrong = service.Call<LoginData, LoginResult>("Login", new LoginData { Password = "nope" });
        Assert.Equal((int)SelvaLio.Engine.Server.GetLicenseResult.WrongAccount, wrong.Code);
        Assert.Equal(0, service.Call<LoginData, LoginResult>("Login", new LoginData { Password = "pw1" }).Code);
        // Deletes nppdb.db, as CommandTests does, so later tests don't start with what this login
        // left there.
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
    }

    [Fact]
    public void Licence_IsReportedMissing_ListedEmpty_AndCantBeSet()
    {
        // No licence at start and none offered; setting number 7 doesn't change that.
        Assert.Equal(EnumExpirationDateResult.NoLicense, Call<LicenseInfo>("GetLicenseInfo").Result);
        Assert.Empty(Call<ListLicenses>("GetListLicenses").License);

        service.Call<LicenseID, Empty>("SetLicense", new LicenseID { Number = 7 });

        Assert.Equal(EnumExpirationDateResult.NoLicense, Call<LicenseInfo>("GetLicenseInfo").Result);
    }

    [Fact]
    public void Urls_AreAddedToEitherList_MovedBetweenThem_Removed_AndInvalidOnesRefused()
    {
        var profile = new ListUrlProfile { GuidProfile = standardGuid };
        // Every entry goes to the standard profile with a stop time of 99, so the read-back also
        // checks that the time is kept.
        void Add(string url, EnumURL list) =>
            service.Call<ListUrlAdd, Empty>("AddURLToList", new ListUrlAdd { Profile = profile, UrlData = new ListURL { EnumURL = list, Url = url, StopTime = 99 } });
        IEnumerable<(EnumURL, string, long)> Lists() =>
            service.Call<ListUrlProfile, ListUrlResponse>("GetListURLs", profile).ListUrls.Select(u => (u.EnumURL, u.Url, u.StopTime));

        Add("http://Bad.Site.com/page", EnumURL.UrlInBlackList);
        Add("*.good.org", EnumURL.UrlInWhiteList);
        Assert.Equal(new[] { (EnumURL.UrlInBlackList, "bad.site.com/page", 99L), (EnumURL.UrlInWhiteList, "*.good.org", 99L) }, Lists());

        // Adding a black-listed URL to the white list moves it rather than keeping two entries,
        // and the invalid text is refused without changing anything.
        Add("bad.site.com/page", EnumURL.UrlInWhiteList);
        Add("not a url!", EnumURL.UrlInBlackList);
        Assert.Equal(new[] { (EnumURL.UrlInWhiteList, "*.good.org", 99L), (EnumURL.UrlInWhiteList, "bad.site.com/page", 99L) }, Lists());

        // Removal names only the URL, not the list it is in.
        service.Call<ListUrlRemove, Empty>("RemoveURLFromList", new ListUrlRemove { Profile = profile, Url = "*.good.org" });
        service.Call<ListUrlRemove, Empty>("RemoveURLFromList", new ListUrlRemove { Profile = profile, Url = "bad.site.com/page" });
        Assert.Empty(Lists());
    }

    [Fact]
    public void SyncVersionAndUpdates_AnswerFromTheEngineAndTheStandInServers()
    {
        // Only checked to answer without error.
        Call<Empty>("SynchronizePolicy");
        Assert.Equal("2.0.1.0", Call<VersionDraroVia>("GetVersionDraroVia").Version);
        Assert.False(Call<UpdateStatusReply>("CheckForUpdates").Found);

        // The Servers program reads this file on each check, so rewriting it changes the next
        // answer.
        string updates = Path.Combine(ServiceFixture.ServersDir, "updates.xml");
        string none = File.ReadAllText(updates);
        // One update, which the service reports as version 2.1.0.0.
        File.WriteAllText(updates, "<updates><UpdateInfo><Version>33619968</Version><Critical>false</Critical>" +
            "<FileLink>http://127.0.0.1:9/setup.msi</FileLink></UpdateInfo></updates>");
        try
        {
            var found = Call<UpdateStatusReply>("CheckForUpdates");
            // A found update waits in the Confirmation state; declining it moves it to Cancelled.
            Assert.Equal((true, "2.1.0.0", (int)SelvaLio.Engine.Server.UpdateState.Confirmation), (found.Found, found.Version, found.State));
            service.Call<UpdateConfirmRequest, Empty>("ConfirmUpdate", new UpdateConfirmRequest { Accept = false });
            Assert.Equal((int)SelvaLio.Engine.Server.UpdateState.Cancelled, Call<UpdateStatusReply>("GetUpdateStatus").State);
        }
        finally
        {
            // Written back even when an assertion fails, so later checks find no update.
            File.WriteAllText(updates, none);
        }
    }

    [Fact]
    public void FileTypes_ComeWithTheirExtensions()
    {
        var types = Call<FileTypesReply>("GetFileTypesAndExtensions").FileTypes;

        // Each extension carries the id of the type that lists it, every type has at least one,
        // and "exe" is among them.
        Assert.Contains(types, t => t.Extensions.Any(e => e.Name == "exe" && e.FileTypeId == t.Id));
        Assert.All(types, t => Assert.NotEmpty(t.Extensions));
    }
}
