/*
 * Calls the engine's static data classes directly from the test process and checks that what each
 * call stores reads back. The tests change the standard policy's lists and the filter status, so
 * each ends by putting them back. Lists are stored empty again, created policies are removed and
 * the status returns to Disable. The aliases make these names mean the engine's types rather than
 * other types of the same names.
 */
using SelvaLio.Engine;

namespace SelvaLio.Tests;

using CategoryData = SelvaLio.Engine.CategoryData;
using EnumURL = SelvaLio.Engine.EnumURL;
using ListURL = SelvaLio.Engine.ListURL;
using ProfileData = SelvaLio.Engine.ProfileData;

/// <summary>
/// The engine as the service calls it (S2 and the engine side of the gRPC jobs).
/// </summary>
[Collection("service")]
public class EngineTests
{
    [Fact]
    public void InitDb_DataHoldsTheStandardDefaultPolicy()
    {
        // The user named "user" gets the default policy, which is the standard one and is listed
        // as "Стандартный".
        Policy policy = ProfileData.GetPolicyByUser("user");

        Assert.Equal(ProfileData.GetPolicyDefaultString(), policy.guid);
        Assert.Equal(1, policy.is_standart);
        Assert.Contains(ProfileData.GetListProfiles(), p => p.guid == policy.guid && p.name == "Стандартный");
    }

    [Fact]
    public void ProfileCreatedOnTheDefault_IsListedWithItsData_AndGoneAfterRemove()
    {
        string baseGuid = ProfileData.GetPolicyDefaultString();
        string guid = Guid.NewGuid().ToString();
        // A black-list entry on the base, to check that the copy takes lists along too.
        ListUrlsData.PutListURLs(baseGuid, 1, new[] { new StructListURL { m_url = "base.test" } }, EnumURL.UrlInBlackList);

        Assert.True(ProfileData.CreatePolicyOnBase(guid, baseGuid));

        Policy created = Assert.Single(ProfileData.GetListProfiles(), p => p.guid == guid);
        Assert.Equal(0, created.is_standart);
        // The copy holds the same category ids in the same order as its base.
        Assert.Equal(CategoryData.GetListPolicyCategories(baseGuid).Select(c => c.m_Cuid), CategoryData.GetListPolicyCategories(guid).Select(c => c.m_Cuid));
        Assert.Equal("base.test", Assert.Single(ListUrlsData.GetListURLs(guid, EnumURL.UrlInBlackList)).m_url);
        Assert.True(ProfileData.RemovePolicy(guid));
        Assert.DoesNotContain(ProfileData.GetListProfiles(), p => p.guid == guid);
        // The standard policy can't be removed, so RemovePolicy answers false for it.
        Assert.False(ProfileData.RemovePolicy(baseGuid));
        // Storing zero entries empties the base's black list again.
        ListUrlsData.PutListURLs(baseGuid, 0, Array.Empty<StructListURL>(), EnumURL.UrlInBlackList);
    }

    [Fact]
    public void ExportedPolicy_IsImportedBackWithItsSettingsListsAndCategories()
    {
        string guid = Guid.NewGuid().ToString();
        ProfileData.CreatePolicyOnBase(guid, ProfileData.GetPolicyDefaultString());
        // A name with & and < checks that such text survives the round trip.
        ProfileData.SavePolicy(new PolicySaveData { guid = guid, m_Name = "Export & <import>", m_bSafeSearchRedirect = 1, m_DynamicFiltration = 1 });
        ListUrlsData.PutListURLs(guid, 1, new[] { new StructListURL { m_url = "kept.test", m_stopTime = 3 } }, EnumURL.UrlInWhiteList);
        CategoryData.SavePolicyCategories(guid, new[] { new CategorySaveData { m_Cuid = 107 } }, 1);
        // Removed after export, so the import below has to recreate the policy under the same
        // guid.
        string exported = ProfileData.ExportPolicyToStringSafe(guid);
        ProfileData.RemovePolicy(guid);

        Assert.True(ProfileData.ImportPolicyFromString(exported));

        Policy imported = ProfileData.GetPolicy(guid);
        Assert.Equal(("Export & <import>", 1, 1, 0), (imported.name, imported.m_bSafeSearchRedirect, imported.m_DynamicFiltration, imported.is_standart));
        // The white-list entry comes back with its stop time of 3, and category 107 as the only
        // category.
        Assert.Equal(("kept.test", 3L), (ListUrlsData.GetListURLs(guid, EnumURL.UrlInWhiteList).Single().m_url, ListUrlsData.GetListURLs(guid, EnumURL.UrlInWhiteList).Single().m_stopTime));
        Assert.Equal(107, CategoryData.GetListPolicyCategories(guid).Single().m_Cuid);
        // A second export matches the first, so the round trip neither lost nor added anything.
        Assert.Equal(exported, ProfileData.ExportPolicyToStringSafe(guid));
        ProfileData.RemovePolicy(guid);
    }

    [Fact]
    public void ListStored_IsReadBackInItsOwnList()
    {
        string guid = ProfileData.GetPolicyDefaultString();
        // The second entry leaves its times at their defaults; only the first is checked for 5 and
        // 9.
        var urls = new[] { new StructListURL { m_url = "one.test", m_startTime = 5, m_stopTime = 9 }, new StructListURL { m_url = "two.test" } };

        Assert.True(ListUrlsData.PutListURLs(guid, urls.Length, urls, EnumURL.UrlInWhiteList));

        ListURL[] read = ListUrlsData.GetListURLs(guid, EnumURL.UrlInWhiteList);
        Assert.Equal(new[] { "one.test", "two.test" }, read.Select(u => u.m_url));
        Assert.Equal((5L, 9L), (read[0].m_startTime, read[0].m_stopTime));
        // Entries stored in the white list don't show up in the black list.
        Assert.Empty(ListUrlsData.GetListURLs(guid, EnumURL.UrlInBlackList));
        ListUrlsData.PutListURLs(guid, 0, Array.Empty<StructListURL>(), EnumURL.UrlInWhiteList);
    }

    [Fact]
    public void TermInAQuery_IsMaskedByTheEngine()
    {
        // The term is replaced by one asterisk per letter ("bad" → "***"); a query without it
        // gives an empty string, not the query unchanged.
        Assert.Equal("q=a *** word", FilterData.TermReplaceInParam("bad", "q=a bad word"));
        Assert.Equal(string.Empty, FilterData.TermReplaceInParam("bad", "q=good"));
    }

    [Fact]
    public void StatusSet_IsReadBack_AndAPauseEndsByItself()
    {
        // A very short pause; the 1.6 s sleep below outlasts it.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Pause, 0.02);

        FilterStatusManager.GetStatus(out var status, out double period);
        Assert.Equal(FilterData.StatusFilter.Pause, status);
        // The remaining period lies between 0.001 and the 0.02 set.
        Assert.InRange(period, 0.001, 0.02);
        Thread.Sleep(1600);
        FilterStatusManager.GetStatus(out status, out _);
        // With no further call, the status is Active again once the pause has run out.
        Assert.Equal(FilterData.StatusFilter.Active, status);
        // Disable is the state the other tests expect to find.
        FilterStatusManager.SetStatus(FilterData.StatusFilter.Disable);
    }
}
