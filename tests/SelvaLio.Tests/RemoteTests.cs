/*
 * These tests share one ServiceFixture through the "service" collection: the servers process, the
 * initialized engine data and the running host. Each test drives an engine component that reaches
 * the servers through the URLs the fixture puts in environment variables. It then checks the
 * returned result code or the state left behind. Tests in the assembly run one at a time, so the
 * filter status and the database file they change are not touched concurrently.
 */
using System.Reflection;
using SelvaLio.Engine;
using SelvaLio.Engine.Server;

namespace SelvaLio.Tests;

/// <summary>
/// The background parts and the clients of the remote servers, against the stand-in servers.
/// </summary>
[Collection("service")]
public class RemoteTests
{
    [Fact]
    public void LicenceCheck_GetsNoLicence_AndStopsTheFilter()
    {
        // The status is set to Active first, so a Stop read afterwards can only come from the
        // licence check.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active);

        // CheckLicenseAsync is non-public and static, so it is reached by reflection with no
        // target and no arguments; the returned Task is waited on so the status is read only after
        // the check has finished.
        var check = (Task)typeof(License).GetMethod("CheckLicenseAsync", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        check.Wait();

        FilterStatusManager.GetStatus(out var status, out _);
        Assert.Equal(FilterData.StatusFilter.Stop, status);
        // Disable replaces the Stop this test leaves, so later tests do not start with a stopped
        // filter.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Disable);
    }

    [Fact]
    public void PolicySync_PostsThePolicies_AndRecordsTheServersAnswer()
    {
        PolicySynchronizer.SavePasswordHash("sync-pw");

        PolicySynchronizer.Synchronize();

        Assert.True(LocalDB.Load());
        // The last sync time must fall within the minute before the assert.
        Assert.InRange(LocalDB.Data.TimeLastSync, DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.Contains(SelvaLio.Engine.ProfileData.GetPolicyDefaultString(), LocalDB.Data.SynchronizedPolicies.Keys);
        // This is the same nppdb.db the fixture deletes at start, so later tests start without
        // this sync's data.
        File.Delete(Path.Combine(ServiceFixture.Bin, "nppdb.db"));
    }

    [Fact]
    public void ActivityReport_IsAcceptedByTheOsfService()
    {
        Assert.True(ActivityReporter.SendActivity(ServiceFixture.InstallationGuid.ToString(), 1, 0x02000100, DateTime.Now.ToOADate()));
    }

    [Fact]
    public void GateClient_ReadsEachResultCode()
    {
        // Fresh GUIDs give an email and nick that no earlier registration can share, so the first
        // RegisterUser can return Done.
        string email = Guid.NewGuid().ToString("N") + "@mail.test", nick = "n" + Guid.NewGuid().ToString("N");

        Assert.Equal(RegistrationResult.Done, GateClient.RegisterUser(nick, "A", "B", email, "pw"));
        // These two rely on the first registration: the same email gives UserExists, and the same
        // nick gives NickNameExists.
        Assert.Equal(RegistrationResult.UserExists, GateClient.RegisterUser(nick + "2", "A", "B", email, "pw"));
        Assert.Equal(RegistrationResult.NickNameExists, GateClient.RegisterUser(nick, "A", "B", "2" + email, "pw"));
        Assert.Equal(AuthorizationResult.Done, GateClient.Authorize(email, "pw"));
        Assert.Equal(AuthorizationResult.WrongAccount, GateClient.Authorize(email, "other"));
        // For this account and installation the three licence calls return Error, and the list
        // returned through out is still empty rather than null.
        Assert.Equal(GetLicenseResult.Error, GateClient.GetSetupKey(email, "pw", "host", 1, new SelvaLio.Engine.Entities.ClientVersion(0x02000100), "Linux", out _));
        Assert.Equal(EnumRequestResult.Error, GateClient.GetLicenses(ServiceFixture.InstallationGuid.ToString(), out var licenses));
        Assert.Empty(licenses);
        Assert.Equal(SetLicenseResult.Error, GateClient.SetLicense(ServiceFixture.InstallationGuid.ToString(), 1));
    }
}
