/*
 * Serves a gRPC API through which a client UI reads and changes the local filter engine: filter
 * status, policies (profiles) and their category lists, black and white URL lists, login,
 * registration and licenses, updates, the journal and blocked file extensions. Each handler calls
 * static engine classes such as FilterData, ProfileData, CategoryData, ListUrlsData, GateClient
 * and PolicySynchronizer, maps their results onto reply messages and logs the outcome. Most
 * handlers catch exceptions themselves and return a default or empty reply, so a failure usually
 * reaches the client only as default fields. Profiles are read through FillDataForSend and saved
 * through FillFromPolicy and then FillDataForSave, and the two sides keep the same mapping between
 * UI flags and the stored category list. Writes that change filtering, such as saving a profile or
 * the default profile, are followed by TermsLoad.LoadTermsFromDB so the engine reloads its data.
 */
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Google.Protobuf.WellKnownTypes;
using SelvaLio.Engine;
using SelvaLio.Engine.Server;
using SelvaLio.Engine.Entities;
using SelvaLio.Helpers;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using License = SelvaLio.Engine.Server.License;

namespace SelvaLio.ServicesGRPC
{
    /// <summary>
    /// Implements the handlers of the generated DraroViaGRPC base class; apart from the logger it
    /// keeps no state, so all shared state lives in the engine's static classes it calls.
    /// </summary>
    public class DraroViaService : DraroViaGRPC.DraroViaGRPCBase
    {
        /// <summary>
        /// Used by every handler; each message starts with a bracketed tag naming the handler, so a
        /// log line can be traced back to its call.
        /// </summary>
        private readonly ILogger<DraroViaService> _logger;
        public DraroViaService(ILogger<DraroViaService> logger)
        {
            _logger = logger;
        }
        #region Methods

        #region DraroVia

        /// <summary>
        /// Reads the filter status and period through out parameters and the stealth flag from
        /// ProfileData, then returns all three, with the enum sent as its int value. On any
        /// exception the reply carries Status 0 and Period 0, and StealthMode keeps the protobuf
        /// default of false.
        /// </summary>
        public override Task<StatusReply> GetStatus(Empty empty, ServerCallContext context)
        {
            try {
                // These starting values only satisfy definite assignment;
                // FilterStatusManager.GetStatus overwrites both through its out parameters.
                FilterData.StatusFilter statusFilter = FilterData.StatusFilter.Disable;
                double periodFilter = 0;
                FilterStatusManager.GetStatus(out statusFilter, out periodFilter);
                bool stealthMode = Engine.ProfileData.IsStealthMode();
                _logger.LogInformation("[GetStatusFilter] {0}, period: {1}, stealth: {2}", statusFilter, periodFilter, stealthMode);

                return Task.FromResult(new StatusReply { Status = (int)statusFilter, Period = periodFilter, StealthMode = stealthMode });

            } catch (Exception ex) {
                _logger.LogError("[GetStatus] {0}", ex.Message);
                return Task.FromResult(new StatusReply { Status = 0, Period = 0 });
            }
        }

        /// <summary>
        /// The reply is empty whether or not the change succeeded, so a failed SetStatus shows only
        /// in the log.
        /// </summary>
        public override Task<Empty> SetStatus(StatusRequest status, ServerCallContext context)
        {
            try {
                // The incoming int is cast straight to FilterData.StatusFilter and handed on as
                // given, together with the period.
                FilterData.StatusFilter statusFilter = (FilterData.StatusFilter)status.Status;
                double periodFilter = status.Period;
                FilterStatusManager.SetStatus(statusFilter, periodFilter);
                _logger.LogInformation("[ChangeStatusFilter] {0}, period: {1}", statusFilter, periodFilter);

            } catch (Exception ex) {
                _logger.LogError("[SetStatus] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Returns the GUID string of the default policy; if reading it throws, the client gets an
        /// empty string rather than a gRPC error.
        /// </summary>
        public override Task<ProfileDefault> GetProfileDefault(Empty empty, ServerCallContext context)
        {
            try {
                string guidProfile = Engine.ProfileData.GetPolicyDefaultString();
                _logger.LogInformation("[GetProfileDefault] {0}", guidProfile);
                return Task.FromResult(new ProfileDefault { GuidProfile = guidProfile });

            } catch (Exception ex) {
                _logger.LogError("[GetProfileDefault] {0}", ex.Message);

                return Task.FromResult(new ProfileDefault { GuidProfile = string.Empty });
            }
        }

        /// <summary>
        /// Stores the given GUID as the default policy and reloads the filtering terms from the
        /// database so the engine applies the new policy.
        /// </summary>
        public override Task<Empty> SetProfileDefault(ProfileDefault guidProfile, ServerCallContext context)
        {
            try {
                // Terms are reloaded only when PutPolicyDefault reports success; a false return is
                // logged and nothing else changes.
                if (Engine.ProfileData.PutPolicyDefault(guidProfile.GuidProfile)) {
                    TermsLoad.LoadTermsFromDB();
                    _logger.LogInformation("[SetProfileDefault] {0}", guidProfile.GuidProfile);
                } else {
                    _logger.LogError("[SetProfileDefault] Error on set def profile: {0}", guidProfile.GuidProfile);
                }

            } catch (Exception ex) {
                _logger.LogError("[SetProfileDefault] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Builds the full profile list for the UI. For each stored policy it creates a ProfileData
        /// with four empty category groups, fetches the categories attached to that policy and lets
        /// FillDataForSend fill the flags and groups. Any exception throws away everything built so
        /// far and returns an empty list, logging the stack trace.
        /// </summary>
        public override Task<ListProfiles> GetProfiles(Empty empty, ServerCallContext context)
        {
            try {
                Policy[] policies = Engine.ProfileData.GetListProfiles();
                ListProfiles policyList = new ListProfiles();

                foreach (Policy pol in policies) {
                    // The four group objects must exist before FillDataForSend runs, because it
                    // adds into Illegal, Social, NonEducational and Other directly.
                    var profile = new ProfileData
                    {
                        IdProfile = pol.id,
                        GuidProfile = pol.guid,
                        Illegal = new IllegalData(),
                        Social = new SocialData(),
                        NonEducational = new NonEducationalData(),
                        Other = new OtherData(),
                        IsStandart = pol.is_standart != 0
                    };

                    // This may be null; FillDataForSend treats a null array as a policy with no
                    // attached categories, so every membership-based flag and Block value comes
                    // out true.
                    CategoryClass[] categories = Engine.CategoryData.GetListPolicyCategories(pol.guid);
                    FillDataForSend(pol, categories, ref profile);

                    string namePolicy = pol.name;

                    policyList.Profiles.Add(new Profile { Name = namePolicy, Data = profile });
                    _logger.LogInformation("[Profile] ID: {0}; Name: {1}; m_IdActionUnknown: {2}", pol.id, namePolicy, pol.m_IdActionUnknown);
                }

                _logger.LogInformation("[GetProfiles] count: {0}", policyList.Profiles.Count);

                return Task.FromResult(policyList);
            } catch (Exception ex) {
                _logger.LogError("[GetProfiles] {0}", ex.StackTrace);
            }

            return Task.FromResult(new ListProfiles());
        }

        /// <summary>
        /// Writes a profile edited in the UI back to storage in a fixed order: reject standard
        /// policies, copy the stored settings, overlay the form values, save the policy row, save
        /// its category list, then reload terms. Each failure is logged and ends the call with an
        /// empty reply. Because the policy row is saved before the categories, a failed category
        /// save leaves the new policy settings stored while the terms are not reloaded.
        /// </summary>
        public override Task<Empty> SaveProfile(ProfileData profile, ServerCallContext context)
        {
            try {
                // Only id and guid come from the request at this point; FillFromPolicy and
                // FillDataForSave fill the remaining fields.
                PolicySaveData policySave = new PolicySaveData
                {
                    id = profile.IdProfile,
                    guid = profile.GuidProfile
                };

                // Standard policies (is_standart = 1) are not editable
                Policy existingPolicy = Engine.ProfileData.GetPolicy(profile.GuidProfile);
                // Any nonzero is_standart stops the save before anything is written.
                if (existingPolicy.is_standart != 0) {
                    _logger.LogError("[SavePolicy] The standard policy is not editable. Guid: {0}", profile.GuidProfile);
                    return Task.FromResult(new Empty());
                }

                // Copying the stored settings first lets fields the form does not carry, such as
                // cookies, banners and HTML info, keep their stored values instead of being reset
                // when the save record is written.
                FillFromPolicy(existingPolicy, ref policySave);

                // Список категорий для сохранения
                List<CategorySaveData> catSaveData = new List<CategorySaveData>();

                // Fills the category list to store and overwrites the name, the unknown and
                // indefinite actions, dynamic filtering, safe search and stealth mode from the
                // request.
                FillDataForSave(profile, ref policySave, ref catSaveData);

                // The category list is saved only after the policy row has been written
                // successfully.
                if (!Engine.ProfileData.SavePolicy(policySave)) {
                    _logger.LogError("[SavePolicy] guid: {0}", profile.GuidProfile);
                    return Task.FromResult(new Empty());
                }

                // SavePolicyCategories takes an array together with its length, so the list is
                // copied to an array first.
                CategorySaveData[] categories = catSaveData.ToArray();
                if (!Engine.CategoryData.SavePolicyCategories(profile.GuidProfile, categories, categories.Length)) {
                    _logger.LogError("[SavePolicyCategories] guid: {0}; count cats: {1}", profile.GuidProfile, categories.Length);
                    return Task.FromResult(new Empty());
                }

                // Reached only when both writes succeeded, so the terms the engine reloads match
                // the saved policy.
                TermsLoad.LoadTermsFromDB();

                _logger.LogInformation("[SaveProfile] id: {0}; GUID: {1}", profile.IdProfile, profile.GuidProfile);

            } catch (Exception ex) {
                _logger.LogError("[SaveProfile] {0}", ex.StackTrace);
            }

            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Copies twelve setting fields from the stored Policy into the save record one by one; the
        /// name and the category data are not copied here, as FillDataForSave supplies them.
        /// </summary>
        private void FillFromPolicy(Policy policy, ref PolicySaveData data)
        {
            data.m_IdActionIndefinite = policy.m_IdActionIndefinite;
            data.m_IdActionKnown = policy.m_IdActionKnown;
            data.m_IdActionUnknown = policy.m_IdActionUnknown;
            data.m_AllowCookies = policy.m_AllowCookies;
            data.m_bSafeSearchRedirect = policy.m_bSafeSearchRedirect;
            data.m_ContentFiltering = policy.m_ContentFiltering;
            data.m_DenyBanner = policy.m_DenyBanner;
            data.m_DynamicFiltration = policy.m_DynamicFiltration;
            data.m_PostQuery = policy.m_PostQuery;
            data.m_ProcessingURL = policy.m_ProcessingURL;
            data.m_StealthMode = policy.m_StealthMode;
            data.m_ViewHTMLInfo = policy.m_ViewHTMLInfo;
        }

        /// <summary>
        /// Turns the UI form into what the database stores. The stored category list holds exactly
        /// the categories whose UI flag is false: RosReestr and Federal are added when their flag
        /// is off, and group entries when Block is false. This is the inverse of FillDataForSend,
        /// which sets a flag true when its category is absent. Example: a form with Federal false,
        /// RosReestr true and an Illegal group holding Casino with Block true and Drugs with Block
        /// false yields a list of the Federal category and Drugs only.
        /// </summary>
        private void FillDataForSave(ProfileData profile, ref PolicySaveData policy, ref List<CategorySaveData> categories)
        {
            // A null or empty name leaves m_Name untouched here, so the form can only set a name,
            // not clear it.
            if (!string.IsNullOrEmpty(profile.Name)) {
                policy.m_Name = profile.Name;
            }

            if (!profile.RosReestr) {
                Category cat = new Category();
                // The lookup fills cat by reference and returns false when the standard category
                // cannot be found, in which case nothing is added.
                if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.RosReestr, ref cat)) {
                    categories.Add(new CategorySaveData { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
                }
            }
            if (!profile.Federal) {
                Category cat = new Category();
                if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.Federal, ref cat)) {
                    categories.Add(new CategorySaveData { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
                }
            }

            //категории по - Незаконный контент
            if (profile.Illegal != null) {
                // A null group is skipped; only entries with Block false go into the stored list,
                // each with its id and Cuid.
                foreach (CategoryData cat in profile.Illegal.Categories) {
                    if (!cat.Block) {
                        categories.Add(new CategorySaveData { m_IdCategory = cat.IdCategory, m_Cuid = cat.Cuid });
                    }
                }
            }

            //категории по - Социальные сети
            if (profile.Social != null) {
                foreach (CategoryData cat in profile.Social.Categories) {
                    if (!cat.Block)
                        categories.Add(new CategorySaveData { m_IdCategory = cat.IdCategory, m_Cuid = cat.Cuid });
                }
            }

            //разрешить откртые полном режиме
            if (!profile.Uncategory) {
                // With Uncategory off, both the unknown and indefinite actions get 4;
                // FillDataForSend reads only 1 or 2 as Uncategory true, so this value reads back
                // as false.
                policy.m_IdActionUnknown = 4;
                policy.m_IdActionIndefinite = 4;

            } else {
                // With Uncategory on, both actions get 2, which FillDataForSend reads back as
                // true.
                policy.m_IdActionUnknown = 2; // pass-allow
                policy.m_IdActionIndefinite = 2;
            }

            //динамическая фильтрация
            if (!profile.Dynamic) {
                // With dynamic filtering off, the FouLanguage and Slang standard categories join
                // the stored list and m_DynamicFiltration becomes 0; with it on, neither is added
                // and the field becomes 1. On reads, Dynamic comes only from m_DynamicFiltration.
                Category catDyn = new Category();
                // catDyn is reused for both lookups; each add depends on its own lookup returning
                // true, so a failed second lookup adds nothing.
                if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.FouLanguage, ref catDyn)) {
                    categories.Add(new CategorySaveData { m_IdCategory = catDyn.m_IdCategory, m_Cuid = catDyn.m_Cuid });
                }
                if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.Slang, ref catDyn)) {
                    categories.Add(new CategorySaveData { m_IdCategory = catDyn.m_IdCategory, m_Cuid = catDyn.m_Cuid });
                }
                policy.m_DynamicFiltration = 0;
            } else {
                policy.m_DynamicFiltration = 1;
            }

            //принудительный безопасный поиск
            policy.m_bSafeSearchRedirect = profile.SafeSearch ? 1 : 0;

            //скрытый режим
            policy.m_StealthMode = profile.StealthMode ? 1 : 0;

            //прочие 
            if (profile.NonEducational != null) {
                // NonEducational follows the same rule as the groups above: entries with Block
                // false are stored.
                foreach (CategoryData cat in profile.NonEducational.Categories) {
                    if (!cat.Block)
                        categories.Add(new CategorySaveData { m_IdCategory = cat.IdCategory, m_Cuid = cat.Cuid });
                }
            }

            //прочие 
            if (profile.Other != null) {
                // On reads, Other holds the categories not placed in a named group or handled by a
                // flag; its entries with Block false are stored the same way.
                foreach (CategoryData cat in profile.Other.Categories) {
                    if (!cat.Block)
                        categories.Add(new CategorySaveData { m_IdCategory = cat.IdCategory, m_Cuid = cat.Cuid });
                }
            }
        }

        /// <summary>
        /// Maps a stored policy and its attached categories onto the UI profile. A flag or Block
        /// value is true when its category is absent from the attached list, checked with
        /// CategoryComparer against a probe that carries only the Cuid. It fills the Illegal,
        /// Social and NonEducational groups from fixed standard categories, sets Uncategory,
        /// Dynamic, SafeSearch and StealthMode from policy fields, and offers every remaining
        /// database category to Other. The cats list gathers everything already placed or handled,
        /// so the last loop can leave it out of Other.
        /// </summary>
        private void FillDataForSend(Policy policy, CategoryClass[] categories, ref ProfileData profile)
        {
            List<CategoryData> cats = new List<CategoryData>();
            // One Category instance serves several lookups; each use is guarded by the lookup's
            // own return value.
            Category category = new Category();

            if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.RosReestr, ref category)) {
                // RosReestr is true when the attached list is null or lacks this Cuid, and
                // FillDataForSave stores the category only when the flag is false, so the value
                // survives a read-save round trip. The Cuid also goes into cats to keep it out of
                // Other; Federal below works the same way.
                profile.RosReestr = (categories == null || !categories.Contains(new CategoryClass { m_Cuid = category.m_Cuid }, new CategoryComparer()));
                cats.Add(new CategoryData { Cuid = category.m_Cuid });
            }
            if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.Federal, ref category)) {
                profile.Federal = (categories == null || !categories.Contains(new CategoryClass { m_Cuid = category.m_Cuid }, new CategoryComparer()));
                cats.Add(new CategoryData { Cuid = category.m_Cuid });
            }
			
			// A scratch list shared by the three named groups, cleared between them so entries do
			// not carry over.
			List<CategoryData> tmpCategories = new List<CategoryData>();

			//категории по - незаконный контент
			AddCategory(StandartCategories.Porno, categories, ref tmpCategories);
			AddCategory(StandartCategories.Casino, categories, ref tmpCategories);
			AddCategory(StandartCategories.Alcohol, categories, ref tmpCategories);
			AddCategory(StandartCategories.Tabacco, categories, ref tmpCategories);
			AddCategory(StandartCategories.Drugs, categories, ref tmpCategories);
			AddCategory(StandartCategories.Terrorism, categories, ref tmpCategories);
			AddCategory(StandartCategories.Murder, categories, ref tmpCategories);
			
			// Each group receives its standard categories in the order of the AddCategory calls
			// above; a category the lookup cannot find is simply missing from the group. Every
			// entry added to the group is also recorded in cats.
			foreach (CategoryData cat in tmpCategories) {
				profile.Illegal.Categories.Add(cat);
				cats.Add(cat);
			}
			
			// Without this clear, the Social group would also receive the Illegal categories.
			tmpCategories.Clear();

			//категории по - социальные сети
			AddCategory(StandartCategories.SocialNet, categories, ref tmpCategories);
			AddCategory(StandartCategories.DatingSites, categories, ref tmpCategories);
			AddCategory(StandartCategories.IMS, categories, ref tmpCategories);
			AddCategory(StandartCategories.Chat, categories, ref tmpCategories);
			AddCategory(StandartCategories.Forums, categories, ref tmpCategories);
			AddCategory(StandartCategories.Mail, categories, ref tmpCategories);

			// The Social group is filled the same way, and its entries are likewise recorded in
			// cats.
			foreach (CategoryData cat in tmpCategories) {
				profile.Social.Categories.Add(cat);
				cats.Add(cat);
			}

            //разрешить открытый в полном режиме 
            profile.Uncategory = (policy.m_IdActionUnknown == 2 || policy.m_IdActionUnknown == 1);

            //динамическая фильтрация
            profile.Dynamic = (policy.m_DynamicFiltration != 0);

            //принуд. безопасный поиск
            profile.SafeSearch = (policy.m_bSafeSearchRedirect != 0);

			//скрытый режим
			profile.StealthMode = (policy.m_StealthMode != 0);

			// Uncategory, set above, is true only for an unknown action of 1 or 2, while Dynamic,
			// SafeSearch and StealthMode are true for any nonzero field. The scratch list is
			// cleared again so the NonEducational group gets only the six categories added next.
			tmpCategories.Clear();

            //прочие 
            AddCategory(StandartCategories.Anonymous, categories, ref tmpCategories);
			AddCategory(StandartCategories.HumorMinus, categories, ref tmpCategories);
			AddCategory(StandartCategories.MedicineMinus, categories, ref tmpCategories);
			AddCategory(StandartCategories.Private, categories, ref tmpCategories);
			AddCategory(StandartCategories.Referats, categories, ref tmpCategories);
			AddCategory(StandartCategories.Harmful, categories, ref tmpCategories);

			foreach (CategoryData cat in tmpCategories) {
                profile.NonEducational.Categories.Add(cat);
                cats.Add(cat);
            }

            //dinamic
            if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.FouLanguage, ref category)) {
                // FouLanguage and Slang appear in no group; they go into cats only so the loop
                // below keeps them out of Other, since FillDataForSave manages them through the
                // Dynamic flag.
                cats.Add(new CategoryData { Cuid = category.m_Cuid });
            }
            if (Engine.CategoryData.GetStandartCategoryPublic(StandartCategories.Slang, ref category)) {
                cats.Add(new CategoryData { Cuid = category.m_Cuid });
            }
            // Every category in the database is offered to Other; its Block value follows the same
            // absent-means-true rule as the named groups.
            CategoryClass[] listCats = Engine.CategoryData.GetListAllCategories();

            foreach (CategoryClass cat in listCats) {
                CategoryData categoryData = new CategoryData
                {
                    IdCategory = cat.m_IdCategory,
                    Cuid = cat.m_Cuid,
                    Name = cat.m_NameCategory,
                    Block = (categories == null || !categories.Contains(new CategoryClass { m_Cuid = cat.m_Cuid }, new CategoryComparer()))
                };

                // The check against cats, done with CategoryDataComparer, is what keeps the
                // categories collected above from being listed again in Other.
                if (!cats.Contains(categoryData, new CategoryDataComparer())) {
                    profile.Other.Categories.Add(categoryData);
                }
            }
        }

        /// <summary>
        /// Looks up one standard category and appends it, with id, Cuid, name and a Block value, to
        /// the given list. Block is true when the attached list is null or holds no entry equal
        /// under CategoryComparer to a probe carrying only this Cuid. The list is passed by ref but
        /// is only appended to.
        /// </summary>
        private void AddCategory(StandartCategories typeCat, CategoryClass[] categories, ref List<CategoryData> profileCategories)
        {
            Category category = new Category();

            // When the standard category cannot be found nothing is appended, so the group simply
            // lacks that category.
            if (!Engine.CategoryData.GetStandartCategoryPublic(typeCat, ref category)) return;

            CategoryClass cat = new CategoryClass { m_Cuid = category.m_Cuid };

            CategoryData catData = new CategoryData
            {
                IdCategory = category.m_IdCategory,
                Cuid = category.m_Cuid,
                Block = (categories == null || !categories.Contains(cat, new CategoryComparer())),
                Name = category.m_NameCategory
            };

            profileCategories.Add(catData);
        }

        /// <summary>
        /// Authenticates the user and, when the installation has no GUID yet, also obtains and
        /// stores a license. Without a GUID it calls GetSetupKey and, on Done with a license
        /// string, stores the license and credentials, synchronizes policies, loads data and
        /// activates the filter. With a GUID it only calls Authorize and stores the credentials on
        /// success. On both paths a network failure falls back to checking the password against the
        /// saved hash. The reply carries the GetLicenseResult as an int plus a message.
        /// </summary>
        public override Task<LoginResult> Login(LoginData login, ServerCallContext context)
        {
            // Starts as Error, so any path that leaves it unchanged, including the outer catch,
            // reports Error.
            GetLicenseResult result = GetLicenseResult.Error;
            string message = string.Empty;

            try {
                // An empty login falls back to the one stored earlier through
                // PolicySynchronizer.SaveLogin.
                if (string.IsNullOrEmpty(login.Login)) {
                    login.Login = PolicySynchronizer.GetSavedLogin();
                }

                // An empty GUID selects the setup-key path below; any other value takes the plain
                // Authorize path.
                Guid guidInstall = FilterData.GetGuidInstallation_GUID();
                int verBuild = 0;
                int typeNP = 0;
                // verBuild becomes the ClientVersion sent with the setup-key request, and typeNP
                // is passed on unchanged.
                FilterData.GetVersionDraroVia(out verBuild, out typeNP);
                ClientVersion ver = new ClientVersion(verBuild);

                if (guidInstall == Guid.Empty) {
                    // The machine name, cut to at most 32 characters, goes into the GUID argument
                    // of GetSetupKey; a 40-character name sends its first 32 characters.
                    string strGuid = Environment.MachineName.Length > 32 ? Environment.MachineName.Substring(0, 32) : Environment.MachineName;
                    string strLicense = string.Empty;
                    string os = OsInfoHelper.GetOsInfo();
                    try {
                        _logger.LogInformation("[GetSetupKey] Version: {0}; Type: {1}; OS: {2}", ver.ToString(), typeNP, os);
                        // Only a Done result together with a non-empty strLicense leads to a
                        // license being stored below.
                        result = GateClient.GetSetupKey(login.Login, login.Password, strGuid, typeNP, ver, os, out strLicense);
                    } catch (System.Net.WebException webEx) {
                        _logger.LogError("[GetSetupKey] Version: {0}; Type: {1}; OS: {2}\n{3}", ver.ToString(), typeNP, os, webEx.StackTrace);
                        // With the network unreachable, a password that matches the saved hash
                        // yields Done. If strLicense is empty, the Done case below stores nothing
                        // and the reply reports Done with the offline message.
                        if (PolicySynchronizer.VerifyPassword(login.Password)) {
                            result = GetLicenseResult.Done;
                            message = "Offline login success";
                            _logger.LogInformation("[GetSetupKey] Offline authentication succeeded");
                        } else {
                            result = GetLicenseResult.Error;
                            message = "Network error";
                        }
                    }

                    switch (result) {
                        case GetLicenseResult.Done:
                            // The license is stored first, and only if PutLicenseDraroVia succeeds
                            // are the password hash and login saved, policies synchronized, data
                            // loaded and the filter set active with period 0.
                            if (!string.IsNullOrEmpty(strLicense)) {
                                try {
                                    _logger.LogInformation("[PutLicenseDraroVia] license received");
                                    if (FilterData.PutLicenseDraroVia(strLicense, login.Login)) {
                                        string strGuid2 = FilterData.GetGuidInstallationString();

                                        _logger.LogInformation("[PutLicenseDraroVia] success; GUID = {0}", strGuid2);

                                        PolicySynchronizer.SavePasswordHash(login.Password);
                                        PolicySynchronizer.SaveLogin(login.Login);
                                        PolicySynchronizer.Synchronize();
                                        TermsLoad.LoadData();

                                        FilterStatusManager.SetStatus(FilterData.StatusFilter.Active, 0.0d);
                                        _logger.LogInformation("[Login] success."); 
                                    } else {
                                        // A false return from PutLicenseDraroVia turns the result
                                        // into Error even though the server accepted the login.
                                        result = GetLicenseResult.Error;
                                        message = "Login success, but save license is Error.";
                                        _logger.LogError("[Login] Login success, but save license is Error.");
                                    }
                                } catch {
                                    // Sets Error and the message, then rethrows; the outer catch
                                    // replaces the message with the exception text, and the reply
                                    // goes out with Error.
                                    result = GetLicenseResult.Error;
                                    message = "Login success, but save license is Error.";
                                    _logger.LogError("[Login] Login success, but save license is Error.");
                                    throw;
                                }
                            }
                            break;
                        // WrongAccount keeps its own code, which lets the client tell bad
                        // credentials apart from other failures.
                        case GetLicenseResult.WrongAccount:
                            message = "Login incorrect";
                            _logger.LogWarning("[Login] unsuccess");
                            break;
                        // Every other result lands here, including Error from the failed offline
                        // check above, and the message is overwritten with the generic one.
                        default:
                            message = "Login error";
                            _logger.LogError("[Login] Error '{0}'", result);
                            break;
                    }
                }
                else {
                    // UUID есть - простая аутентификация без создания ключа
                    try {
                        // With a GUID present, only the account is checked; no license is
                        // requested.
                        AuthorizationResult authResult = GateClient.Authorize(login.Login, login.Password);
                        switch (authResult) {
                            case AuthorizationResult.Done:
                                // On this path only the credentials are stored; no license,
                                // synchronization or filter status change happens.
                                PolicySynchronizer.SavePasswordHash(login.Password);
                                PolicySynchronizer.SaveLogin(login.Login);
                                result = GetLicenseResult.Done;
                                _logger.LogInformation("[Login] success");
                                break;
                            case AuthorizationResult.WrongAccount:
                                result = GetLicenseResult.WrongAccount;
                                message = "Login incorrect";
                                _logger.LogWarning("[Login] unsuccess");
                                break;
                            default:
                                // Any result other than Done and WrongAccount tries the offline
                                // password check; if that fails, NetworkError maps to NetworkError
                                // and everything else to Error.
                                if (PolicySynchronizer.VerifyPassword(login.Password)) {
                                    result = GetLicenseResult.Done;
                                    message = "Offline login success";
                                    _logger.LogInformation("[Login] Offline authentication succeeded");
                                } else {
                                    result = authResult == AuthorizationResult.NetworkError ? GetLicenseResult.NetworkError : GetLicenseResult.Error;
                                    message = authResult == AuthorizationResult.NetworkError ? "Network error and password verification failed" : "Login error";
                                    _logger.LogError("[Login] Error '{0}'", authResult);
                                }
                                break;
                        }
                    } catch (System.Net.WebException webEx) {
                        // A WebException thrown by Authorize gets the same offline check; if it
                        // fails, the code is NetworkError.
                        _logger.LogError("[Authorize] WebException: {0}", webEx.Message);
                        if (PolicySynchronizer.VerifyPassword(login.Password)) {
                            result = GetLicenseResult.Done;
                            message = "Offline login success";
                            _logger.LogInformation("[Login] Offline authentication succeeded (WebException)");
                        } else {
                            result = GetLicenseResult.NetworkError;
                            message = "Network error and password verification failed";
                        }
                    }
                }
            } catch (Exception ex) {
                // The outer catch keeps result as it stood and puts the exception text in the
                // message; an inner exception's message is logged alongside.
                message = ex.Message;
                if (ex.InnerException != null) {
                    _logger.LogError("[Login] {0} {1}", ex.Message, ex.InnerException.Message);
                } else {
                    _logger.LogError("[Login] {0}", ex.Message);
                }
            }

            return Task.FromResult(new LoginResult { Code = (int)result, Message = message });
        }

        /// <summary>
        /// Calls GateClient.RegisterUser and maps its result to a numeric code with a Russian
        /// user-facing message: 0 success, 1 generic error, 2 email already taken, 3 nickname
        /// already taken, 4 network error. The code starts at 1, so an exception reports 1 with the
        /// exception text as the message.
        /// </summary>
        public override Task<RegisterResult> Register(RegisterData request, ServerCallContext context)
        {
            int code = 1;
            string message = string.Empty;

            try {
                RegistrationResult result = GateClient.RegisterUser(
                    request.Nick,
                    request.Name,
                    request.LastName,
                    request.Email,
                    request.Password);

                switch (result) {
                    case RegistrationResult.Done:
                        code = 0;
                        _logger.LogInformation("[Register] success for {0}", request.Email);
                        break;
                    case RegistrationResult.UserExists:
                        code = 2;
                        message = "Пользователь с таким Email уже зарегистрирован";
                        _logger.LogWarning("[Register] UserExists: {0}", request.Email);
                        break;
                    case RegistrationResult.NickNameExists:
                        code = 3;
                        message = "Пользователь с таким ником уже зарегистрирован";
                        _logger.LogWarning("[Register] NickNameExists: {0}", request.Nick);
                        break;
                    case RegistrationResult.NetworkError:
                        code = 4;
                        message = "Ошибка сетевого подключения";
                        _logger.LogError("[Register] NetworkError");
                        break;
                    default:
                        code = 1;
                        message = "Ошибка при регистрации";
                        _logger.LogError("[Register] Error '{0}'", result);
                        break;
                }
            } catch (Exception ex) {
                message = ex.Message;
                _logger.LogError("[Register] {0}", ex.Message);
            }

            return Task.FromResult(new RegisterResult { Code = code, Message = message });
        }

        /// <summary>
        /// Async because License.GetExpirationDate is awaited. The reply starts as Error, 0 work
        /// days and trial true, and changes only when the installation GUID is valid, a non-null
        /// result comes back and its code is one of the three handled. Done copies the days, trial
        /// flag and number; NoLicense and NetworkError set only the code; any other code leaves the
        /// Error defaults.
        /// </summary>
        public override async Task<LicenseInfo> GetLicenseInfo(Empty empty, ServerCallContext context)
        {
            LicenseInfo result = new LicenseInfo
            {
                Result = EnumExpirationDateResult.Error,
                WorkDays = 0,
                IsTrial = true
            };

            try {
                string guidInstall = FilterData.GetGuidInstallationString();
                if (FilterData.IsValidGuidInstallation(guidInstall)) {
                    var licenseInfo = await License.GetExpirationDate(guidInstall);
                    if (licenseInfo != null)
                        switch (licenseInfo.result) {
                            case License.EnumExpirationDateResult.Done:
                                result.Result = EnumExpirationDateResult.Done;
                                result.WorkDays = licenseInfo.restWorkDays;
                                result.IsTrial = licenseInfo.isTrial;
                                result.Number = licenseInfo.Number;
                                _logger.LogInformation("[GetLicenseInfo] success");
                                break;
                            case License.EnumExpirationDateResult.NoLicense:
                                result.Result = EnumExpirationDateResult.NoLicense;
                                break;
                            case License.EnumExpirationDateResult.NetworkError:
                                result.Result = EnumExpirationDateResult.NetworkError;
                                break;
                        }
                }
            } catch (Exception ex) {
                _logger.LogError("[GetLicenseInfo] {0}", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Lists the licenses GateClient returns for a valid installation GUID; an invalid GUID,
        /// NetworkError or Error all leave the reply list empty.
        /// </summary>
        public override Task<ListLicenses> GetListLicenses(Empty empty, ServerCallContext context)
        {
            ListLicenses result = new ListLicenses();

            try {
                string guidInstall = FilterData.GetGuidInstallationString();
                if (FilterData.IsValidGuidInstallation(guidInstall)) {
                    List<Engine.Entities.License> licenses;
                    var res = GateClient.GetLicenses(guidInstall, out licenses);
                    switch (res) {
                        case EnumRequestResult.Done:
                            foreach (var license in licenses) {
                                // Seconds from 1970-01-01 to CreateDate, taken as written with no
                                // time-zone conversion; a CreateDate of 1970-01-02 00:00 gives
                                // 86400. The value is cast to int before it goes into the
                                // Timestamp, and IsTrial below is true when TrialDays is positive.
                                var timestamp = (int)(license.CreateDate - new DateTime(1970, 1, 1)).TotalSeconds;
                                result.License.Add(new LicenseInfo
                                {
                                    Result = EnumExpirationDateResult.Done,
                                    WorkDays = license.WorkDays,
                                    Number = license.Id,
                                    SlotsCount = license.SlotsCount,
                                    SlotsLeft = license.SlotsLeft,
                                    IsTrial = license.TrialDays > 0,
                                    CreateDate = new Timestamp { Seconds = timestamp }
                                });
                            }

                            _logger.LogInformation("[GetListLicenses] Count: {0}; success", result.License.Count);
                            break;
                        case EnumRequestResult.NetworkError:
                        case EnumRequestResult.Error:
                            _logger.LogError("[GetListLicenses] NetworkError");
                            break;
                    }
                }
            } catch (Exception ex) {
                _logger.LogError("[GetListLicenses] {0}", ex.Message);
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Binds a license number to this installation through GateClient, first reading the
        /// current license and refusing to replace it while it is a paid one still running. The
        /// GateClient result is only logged; the client always receives an empty reply.
        /// </summary>
        public override async Task<Empty> SetLicense(LicenseID idLicense, ServerCallContext context)
        {
            try {
                string guidInstall = FilterData.GetGuidInstallationString();
                if (FilterData.IsValidGuidInstallation(guidInstall)) {
                    // Проверка: нельзя заменять платную лицензию (инвариант - защита от случайной/злонамеренной подмены)
                    var currentLicense = await License.GetExpirationDate(guidInstall);
                    // All four conditions must hold to refuse: Done, not a trial, Number above 0
                    // and restWorkDays above 0. A trial with 5 days left can be replaced, and so
                    // can a paid license with 0 days left; a null result also lets the replacement
                    // go ahead.
                    if (currentLicense != null &&
                        currentLicense.result == License.EnumExpirationDateResult.Done &&
                        !currentLicense.isTrial &&
                        currentLicense.Number > 0 &&
                        currentLicense.restWorkDays > 0) {
                        _logger.LogWarning("[SetLicense] Active license {Number} is present and cannot be replaced.", currentLicense.Number);
                        return new Empty();
                    }

                    var result = GateClient.SetLicense(guidInstall, idLicense.Number);
                    switch (result) {
                        case SetLicenseResult.Done:
                            _logger.LogInformation("[SetLicense] success");
                            break;
                        case SetLicenseResult.WrongGuid:
                        case SetLicenseResult.NoLicense:
                        case SetLicenseResult.NoSlots:
                            _logger.LogError("[SetLicense] Code: {0}", result);
                            break;
                        case SetLicenseResult.NetworkError:
                        default:
                            _logger.LogError("[SetLicense] Code: {0}", result);
                            break;
                    }
                }
            } catch (Exception ex) {
                _logger.LogError("[SetLicense] {0}", ex.Message);
            }

            return new Empty();
        }

        /// <summary>
        /// Creates a policy under a freshly generated GUID, based on the profile whose GUID the
        /// request carries; the new GUID appears only in the log, not in the reply.
        /// </summary>
        public override Task<Empty> CreateNewProfile(ProfileDefault profileDefault, ServerCallContext context)
        {
            try {
                string guid = Guid.NewGuid().ToString();
                // Создаем новый профиль на основе переданного профиля
                if (Engine.ProfileData.CreatePolicyOnBase(guid, profileDefault.GuidProfile)) {
                    _logger.LogInformation("[CreateNewProfile] success {0}", guid);
                } else {
                    _logger.LogError("[CreateNewProfile] Fail");
                }

            } catch (Exception ex) {
                _logger.LogError("[CreateNewProfile] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Removes the policy with the given GUID; success or failure is only logged.
        /// </summary>
        public override Task<Empty> RemovePolicy(ProfileDefault profileDefault, ServerCallContext context)
        {
            try {
                if (Engine.ProfileData.RemovePolicy(profileDefault.GuidProfile)) {
                    _logger.LogInformation("[RemovePolicy] success {0}", profileDefault.GuidProfile);
                } else {
                    _logger.LogError("[RemovePolicy] Fail");
                }

            } catch (Exception ex) {
                _logger.LogError("[RemovePolicy] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

		#endregion

		#region vue-listSites.vue

		/// <summary>
		/// Returns the profile's black-list entries followed by its white-list entries, each tagged
		/// with its list type and carrying its start and stop times; a null array from ListUrlsData
		/// adds nothing.
		/// </summary>
		public override Task<ListUrlResponse> GetListURLs(ListUrlProfile listUrlProfile, ServerCallContext context)
        {
            ListUrlResponse result = new ListUrlResponse();
            try {
                Engine.ListURL[] listsURL = ListUrlsData.GetListURLs(listUrlProfile.GuidProfile, Engine.EnumURL.UrlInBlackList);
				if (listsURL != null) {
					foreach (Engine.ListURL url in listsURL) {
						result.ListUrls.Add(new ListURL
						{
							EnumURL = EnumURL.UrlInBlackList,
							Url = url.m_url,
							StartTime = url.m_startTime,
							StopTime = url.m_stopTime
						});
					}
				}

				listsURL = ListUrlsData.GetListURLs(listUrlProfile.GuidProfile, Engine.EnumURL.UrlInWhiteList);
				if (listsURL != null) {
					foreach (Engine.ListURL url in listsURL) {
						result.ListUrls.Add(new ListURL
						{
							EnumURL = EnumURL.UrlInWhiteList,
							Url = url.m_url,
							StartTime = url.m_startTime,
							StopTime = url.m_stopTime
						});
					}
				}

				// The count logged is that of the array fetched last, the white list.
				_logger.LogInformation("[GetListURLs] Success for profile: {0}; count urls: {1}", listUrlProfile.GuidProfile, listsURL != null ? listsURL.Count() : 0);
            } catch (Exception ex) {
                _logger.LogError("[GetListURLs] {0}", ex.Message);
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Validates the URL, keeps only the named host group, lowercases it and cuts any '#'
        /// label, then places it in the chosen list; an invalid URL is logged and nothing changes.
        /// </summary>
        public override Task<Empty> AddURLToList(ListUrlAdd listUrlRequest, ServerCallContext context)
        {
            try {
                string strURL = listUrlRequest.UrlData.Url;

                // Case-insensitive; the scheme is optional and lies outside the host group. The
                // host group accepts a wildcard form starting or ending with '*', or a dotted name
                // with a 2 to 6 letter final label or a four-number dotted address, either of
                // those optionally followed by port and path.
                System.Text.RegularExpressions.Regex validateRegEx = new System.Text.RegularExpressions.Regex(@"^((http|https|ftp)://)?(?<host>(\*?[a-z0-9_.\-/]+\*)|(\*[a-z0-9_.\-/]+)|((([0-9a-z\-]+\.)+([a-z]{2,6}))|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[a-z0-9]*)?/?([a-z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match matchUrl = validateRegEx.Match(strURL);
                if (!matchUrl.Success) {
                    _logger.LogError("[AddURLToList] URL is not valid");
                    return Task.FromResult(new Empty());
                }

                strURL = matchUrl.Groups["host"].Value.ToLowerInvariant();
                int posLabel = strURL.LastIndexOf("#");
                // posLabel > 0 leaves a '#' at index 0 in place; only a label after at least one
                // character is cut.
                if (posLabel > 0) {
                    strURL = strURL.Substring(0, posLabel);
                }

                // Any type other than the black list is treated as the white list.
                Engine.EnumURL typeUrl = (listUrlRequest.UrlData.EnumURL == EnumURL.UrlInBlackList ? Engine.EnumURL.UrlInBlackList : Engine.EnumURL.UrlInWhiteList);
                // The four-argument overload drops the URL from both lists before appending it to
                // one, so adding it to one list takes it out of the other.
                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, strURL, typeUrl, new StructListURL
                {
                    m_url = strURL,
                    m_startTime = listUrlRequest.UrlData.StartTime,
                    m_stopTime = listUrlRequest.UrlData.StopTime
                });
            } catch (Exception ex) {
                _logger.LogError("[AddURLToList] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Rewrites both lists without the given URL. The URL is compared as sent, ignoring case,
        /// but without the host extraction and lowercasing that AddURLToList applies.
        /// </summary>
        public override Task<Empty> RemoveURLFromList(ListUrlRemove listUrlRequest, ServerCallContext context)
        {
            try {
                string strURL = listUrlRequest.Url;
                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, strURL, Engine.EnumURL.UrlInBlackList);
                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, strURL, Engine.EnumURL.UrlInWhiteList);
            } catch (Exception ex) {
                _logger.LogError("[RemoveURLFromList] {0}", ex.Message);
            }

            return Task.FromResult(new Empty());
        }

		#endregion

		#region CategoryWindow.vue

		/// <summary>
		/// Runs a policy synchronization on demand; errors are only logged.
		/// </summary>
		public override Task<Empty> SynchronizePolicy(Empty empty, ServerCallContext context)
		{
			try {
                PolicySynchronizer.Synchronize();
            } catch (Exception ex) {
                _logger.LogError("[SynchronizePolicy] {0}", ex.Message);
            }

			return Task.FromResult(new Empty());
		}

		#endregion

		#region NotifyReceiversWindow.vue

		/// <summary>
		/// Returns the display version string, or "0.0.0" when reading it throws.
		/// </summary>
		public override Task<VersionDraroVia> GetVersionDraroVia(Empty empty, ServerCallContext context)
		{
			try {
				string version = FilterData.GetVersionDisplayDraroViaString();
				return Task.FromResult(new VersionDraroVia { Version = version });
			} catch (Exception ex) {
				_logger.LogError("[GetVersionDraroVia] {0}", ex.Message);
			}

			return Task.FromResult(new VersionDraroVia { Version = "0.0.0" });
		}

		#endregion

		#region Обновление DraroVia (AppUpdateService)

		/// <summary>
		/// Reports the updater's current state without running a check; Found is always false here,
		/// and only CheckForUpdates can report true.
		/// </summary>
		public override Task<UpdateStatusReply> GetUpdateStatus(Empty request, ServerCallContext context)
		{
			return Task.FromResult(MakeUpdateStatusReply(found: false));
		}

		public override Task<UpdateStatusReply> CheckForUpdates(Empty request, ServerCallContext context)
		{
			// Проверка - сетевая, может быть долгой;  на UI-потоке блокировать нельзя.
			return Task.Run(() =>
			{
				// The check runs via Task.Run; an exception is logged, and the reply reports found
				// as false together with whatever state the updater holds.
				bool found = false;
				try
				{
					found = Engine.Server.Updater.CheckForUpdates(true);
				}
				catch (Exception ex)
				{
					_logger.LogError("[CheckForUpdates] {0}", ex.Message);
				}
				return MakeUpdateStatusReply(found);
			});
		}

		/// <summary>
		/// Passes the client's accept or decline to the updater; the reply is empty either way.
		/// </summary>
		public override Task<Empty> ConfirmUpdate(UpdateConfirmRequest request, ServerCallContext context)
		{
			try
			{
				Engine.Server.Updater.Confirm(request.Accept);
			}
			catch (Exception ex)
			{
				_logger.LogError("[ConfirmUpdate] {0}", ex.Message);
			}

			return Task.FromResult(new Empty());
		}

		/// <summary>
		/// Reads Updater.Current once and builds the reply from it, with the version formatted by
		/// Updater.FormatVersion and progress read from Updater.Progress; Supported is always true.
		/// </summary>
		private static UpdateStatusReply MakeUpdateStatusReply(bool found)
		{
			var s = Engine.Server.Updater.Current;
			return new UpdateStatusReply
			{
				Supported = true,
				State = (int)s.State,
				Version = Engine.Server.Updater.FormatVersion(s.Version),
				IsCritical = s.IsCritical,
				Found = found,
				Progress = Engine.Server.Updater.Progress
			};
		}

		#endregion

		#region Блокировочные страницы (NotifyWindow.razor)

		/// <summary>
		/// HasPending is true exactly when TakePendingUnblockDomain returned non-null; a null
		/// becomes an empty string because protobuf string fields do not accept null. There is no
		/// try block, so an exception from the call propagates out of the handler.
		/// </summary>
		public override Task<PendingUnblockReply> GetPendingUnblockDomain(Empty request, ServerCallContext context)
		{
			string domain = DraroVia.BlockPages.TakePendingUnblockDomain();
			return Task.FromResult(new PendingUnblockReply { HasPending = domain != null, Domain = domain ?? string.Empty });
		}

		#endregion

		#region Сохраненный логин (VPN-клиент)

		/// <summary>
		/// Null from the saved-login store becomes an empty string, and so does any exception.
		/// </summary>
		public override Task<SavedLoginReply> GetSavedLogin(Empty request, ServerCallContext context)
		{
			try
			{
				string login = PolicySynchronizer.GetSavedLogin();
				return Task.FromResult(new SavedLoginReply { Login = login ?? string.Empty });
			}
			catch (Exception ex)
			{
				_logger.LogError("[GetSavedLogin] {0}", ex.Message);
			}
			return Task.FromResult(new SavedLoginReply { Login = string.Empty });
		}

		#endregion

		#region Журнал (NotifyWindow.razor)

		/// <summary>
		/// Reads journal entries in a time range and turns each entry's category Cuids into
		/// readable names. Names come from a dictionary seeded with the black and white list labels
		/// under the int values of EnumURL and then filled from all database categories; a Cuid
		/// with no name is shown as its number.
		/// </summary>
		public override Task<JournalReply> GetJournal(JournalRequest request, ServerCallContext context)
		{
			var reply = new JournalReply();
			try
			{
				// A missing From defaults to seven days before now in UTC and a missing To to now;
				// a MaxCount of zero or less becomes 5000.
				DateTime from = request.From != null ? request.From.ToDateTime() : DateTime.UtcNow.AddDays(-7);
				DateTime to = request.To != null ? request.To.ToDateTime() : DateTime.UtcNow;
				int maxCount = request.MaxCount > 0 ? request.MaxCount : 5000;

				var entries = JournalData.GetEntries(from, to, maxCount);

				// Cached category names
				var categoryNames = new Dictionary<int, string>
				{
					[(int)Engine.EnumURL.UrlInBlackList] = "Чёрный список",
					[(int)Engine.EnumURL.UrlInWhiteList] = "Белый список"
				};

				// Category loading has its own catch, so if it fails the journal is still
				// returned, with categories shown as list labels or numbers.
				try
				{
					// Load category names from database
					var allCategories = Engine.CategoryData.GetListAllCategories();
					if (allCategories != null)
					{
						foreach (var cat in allCategories)
						{
							// Keys already present win, so if a Cuid equals one of the EnumURL
							// values the list label stays; categories with empty names are skipped
							// and later shown as numbers.
							if (!categoryNames.ContainsKey(cat.m_Cuid) && !string.IsNullOrEmpty(cat.m_NameCategory))
							{
								categoryNames[cat.m_Cuid] = cat.m_NameCategory;
							}
						}
					}
				}
				catch (Exception ex)
				{
					_logger.LogWarning("[GetJournal] Error loading categories: {0}", ex.Message);
				}

				foreach (var entry in entries)
				{
					// Use names from cache if present
					string categoryNamesStr = string.Empty;
					// Example: Cuids [12, 99] where only 12 has the name "Games" give "Games, 99";
					// an entry with no Cuids gets an empty string.
					if (entry.CategoryCuids != null && entry.CategoryCuids.Length > 0)
					{
						var names = new List<string>();
						foreach (int cuid in entry.CategoryCuids)
						{
							if (categoryNames.TryGetValue(cuid, out var name))
							{
								names.Add(name);
							}
							else
							{
								names.Add(cuid.ToString());
							}
						}
						// Use comma and space as a separator
						categoryNamesStr = string.Join(", ", names);
					}

					// Timestamp.FromDateTime requires a DateTime of kind Utc, so TimeUtc must be
					// UTC. Records added before an exception stay in the reply, because the outer
					// catch still returns it.
					reply.Records.Add(new JournalRecord
					{
						User = entry.User,
						Host = entry.Host,
						Page = entry.Page,
						Time = Timestamp.FromDateTime(entry.TimeUtc),
						Allowed = entry.Allowed,
						CategoryNames = categoryNamesStr
					});
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("[GetJournal] {0}", ex.Message);
			}
			return Task.FromResult(reply);
		}

		/// <summary>
		/// Clears the journal; the outcome is only logged.
		/// </summary>
		public override Task<Empty> ClearJournal(Empty request, ServerCallContext context)
		{
			try
			{
				JournalData.Clear();
				_logger.LogInformation("[ClearJournal] Journal cleared successfully.");
			}
			catch (Exception ex)
			{
				_logger.LogError("[ClearJournal] {0}", ex.Message);
			}

			return Task.FromResult(new Empty());
		}

		#endregion

		#region Блокировка файлов (Block.razor)

		/// <summary>
		/// Returns every file type together with its extensions. Null names and descriptions become
		/// empty strings, because protobuf string fields reject null.
		/// </summary>
		public override Task<FileTypesReply> GetFileTypesAndExtensions(Empty request, ServerCallContext context)
		{
			var reply = new FileTypesReply();
			try
			{
				var fileTypes = Engine.ProfileData.GetFileTypesList();
				var extensions = Engine.ProfileData.GetFileExtensionsList();

				// Extensions are grouped by m_fileTypeId in one pass; types with no extensions get
				// an empty list, and extensions whose type id matches no listed type are never
				// sent.
				var extensionsByType = new Dictionary<int, List<FileExtension>>();
				foreach (var ext in extensions)
				{
					if (!extensionsByType.ContainsKey(ext.m_fileTypeId))
					{
						extensionsByType[ext.m_fileTypeId] = new List<FileExtension>();
					}
					extensionsByType[ext.m_fileTypeId].Add(new FileExtension
					{
						Id = ext.m_id,
						FileTypeId = ext.m_fileTypeId,
						Name = ext.m_name ?? string.Empty,
						Description = ext.m_description ?? string.Empty
					});
				}

				foreach (var ft in fileTypes)
				{
					var grpcFileType = new FileType
					{
						Id = ft.m_id,
						Name = ft.m_name ?? string.Empty
					};

					if (extensionsByType.TryGetValue(ft.m_id, out var exts))
					{
						grpcFileType.Extensions.AddRange(exts);
					}

					reply.FileTypes.Add(grpcFileType);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("[GetFileTypesAndExtensions] {0}", ex.Message);
			}
			return Task.FromResult(reply);
		}

		/// <summary>
		/// Returns the blocked extension ids of the given policy, or of the default policy when the
		/// request's GUID is empty; if both are empty or the engine returns null, the list is
		/// empty.
		/// </summary>
		public override Task<BlockedExtensionsReply> GetPolicyBlockedExtensions(ProfileDefault request, ServerCallContext context)
		{
			var reply = new BlockedExtensionsReply();
			try
			{
				string profileGuid = request.GuidProfile;
				if (string.IsNullOrEmpty(profileGuid))
				{
					profileGuid = Engine.ProfileData.GetPolicyDefaultString();
				}

				if (!string.IsNullOrEmpty(profileGuid))
				{
					int[] ids = Engine.ProfileData.GetPolicyBlockedExtensionIds(profileGuid);
					if (ids != null)
					{
						reply.ExtensionIds.AddRange(ids);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("[GetPolicyBlockedExtensions] {0}", ex.Message);
			}
			return Task.FromResult(reply);
		}

		/// <summary>
		/// Saves the request's full list of blocked extension ids for the given policy, falling
		/// back to the default policy when the GUID is empty; an empty result of both does nothing.
		/// </summary>
		public override Task<Empty> SavePolicyBlockedExtensions(SaveBlockedExtensionsRequest request, ServerCallContext context)
		{
			try
			{
				string profileGuid = request.GuidProfile;
				if (string.IsNullOrEmpty(profileGuid))
				{
					profileGuid = Engine.ProfileData.GetPolicyDefaultString();
				}

				if (!string.IsNullOrEmpty(profileGuid))
				{
					// Check if policy is standard (is_standart = 1) - file blocking is not editable for standard policies
					Policy existingPolicy = Engine.ProfileData.GetPolicy(profileGuid);
					// Standard policies are refused before anything is written, as in SaveProfile.
					if (existingPolicy.is_standart != 0)
					{
						_logger.LogWarning("[SavePolicyBlockedExtensions] The standard policy is not editable. Guid: {0}", profileGuid);
						return Task.FromResult(new Empty());
					}

					int[] ids = request.ExtensionIds.ToArray();
					bool success = Engine.ProfileData.SavePolicyBlockedExtensionIds(profileGuid, ids);
					if (success)
					{
						// The filter's cache is invalidated only after the save succeeded, so it
						// never reloads ahead of the database.
						FileBlockingFilter.InvalidateCache();
						_logger.LogInformation("[SavePolicyBlockedExtensions] Saved {0} blocked extensions for profile {1}", ids.Length, profileGuid);
					}
					else
					{
						_logger.LogWarning("[SavePolicyBlockedExtensions] Failed to save blocked extensions for profile {0}", profileGuid);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("[SavePolicyBlockedExtensions] {0}", ex.Message);
			}
			return Task.FromResult(new Empty());
		}

		#endregion

		#region Вспомогательные методы

		/// <summary>
		/// Rewrites one list of the profile without any entry equal to strUrlNew, ignoring case,
		/// keeping the times of the remaining entries. A null list means nothing is written;
		/// otherwise the list is written back even when nothing was removed.
		/// </summary>
		private void AddUrlsExcept(string guidProfile, string strUrlNew, Engine.EnumURL typeUrl)
        {
            Engine.ListURL[] arrURLs = ListUrlsData.GetListURLs(guidProfile, typeUrl);

            if (arrURLs != null) {
                List<StructListURL> arrUrls = new List<StructListURL>();
                foreach (Engine.ListURL url in arrURLs) {
                    if (!string.Equals(url.m_url, strUrlNew, StringComparison.OrdinalIgnoreCase)) {
                        arrUrls.Add(new StructListURL { m_url = url.m_url, m_startTime = url.m_startTime, m_stopTime = url.m_stopTime });
                    }
                }

                if (ListUrlsData.PutListURLs(guidProfile, arrUrls.Count(), arrUrls.ToArray(), typeUrl)) {
                    _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}", guidProfile, typeUrl, arrUrls.Count());
                } else {
                    _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}", guidProfile, typeUrl);
                }
            }
        }

        /// <summary>
        /// Rewrites both lists: every entry equal to strUrlNew, ignoring case, is dropped from
        /// both, and newUrlData is appended to the list named by typeUrl. The black list is written
        /// before the white list, each with its own log line, and a null fetch still writes a list
        /// holding only the new entry or nothing. Example: "example.com" in the white list, added
        /// to the black list, ends in the black list only.
        /// </summary>
        private void AddUrlsExcept(string guidProfile, string strUrlNew, Engine.EnumURL typeUrl, StructListURL newUrlData)
        {
            List<StructListURL> arrUrls = new List<StructListURL>();

            // BlackList
            Engine.ListURL[] arrURLs = ListUrlsData.GetListURLs(guidProfile, Engine.EnumURL.UrlInBlackList);
            if (arrURLs != null) {
                foreach (Engine.ListURL url in arrURLs)
                {
                    if (!string.Equals(url.m_url, strUrlNew, StringComparison.OrdinalIgnoreCase)) {
                        arrUrls.Add(new StructListURL { m_url = url.m_url, m_startTime = url.m_startTime, m_stopTime = url.m_stopTime });
                    }
                }
            }
            // newUrlData is appended after the filtering, so it does not remove itself.
            if (typeUrl == Engine.EnumURL.UrlInBlackList) {
                arrUrls.Add(newUrlData);
            }

            if (ListUrlsData.PutListURLs(guidProfile, arrUrls.Count(), arrUrls.ToArray(), Engine.EnumURL.UrlInBlackList)) {
                _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}", guidProfile, typeUrl, arrUrls.Count());
            } else {
                _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}", guidProfile, typeUrl);
            }

            // The same list is reused for the white list, so it is cleared to keep black-list
            // entries from being written into the white list.
            arrUrls.Clear();

            // WhiteList
            arrURLs = ListUrlsData.GetListURLs(guidProfile, Engine.EnumURL.UrlInWhiteList);
            if (arrURLs != null) {
                foreach (Engine.ListURL url in arrURLs)
                {
                    if (!string.Equals(url.m_url, strUrlNew, StringComparison.OrdinalIgnoreCase)) {
                        arrUrls.Add(new StructListURL { m_url = url.m_url, m_startTime = url.m_startTime, m_stopTime = url.m_stopTime });
                    }
                }
            }
            if (typeUrl == Engine.EnumURL.UrlInWhiteList) {
                arrUrls.Add(newUrlData);
            }

            if (ListUrlsData.PutListURLs(guidProfile, arrUrls.Count(), arrUrls.ToArray(), Engine.EnumURL.UrlInWhiteList)) {
                _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}", guidProfile, typeUrl, arrUrls.Count());
            } else {
                _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}", guidProfile, typeUrl);
            }
        }

        #endregion Other methods
        #endregion

    }
}
