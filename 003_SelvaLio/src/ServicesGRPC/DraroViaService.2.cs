/*
 * Serves gRPC calls by turning each request into calls on the static Engine layer and mapping the
 * results back into reply messages. The Engine covers filter status, profiles and their
 * categories, login and licensing, URL black and white lists, and the version. Each public handler
 * catches every exception, logs it and returns a reply built from defaults, so a caller learns of
 * failure only through reply fields such as Login's code and message or the default values.
 * Profiles travel both ways: GetProfiles reads a policy and its category list through
 * FillDataForSend into grouped CategoryData, and SaveProfile turns that shape back into save
 * records through FillFromPolicy and FillDataForSave. Both directions share one rule: a category
 * present in a policy's category list is unblocked, and an absent one is reported as blocked.
 */
using Grpc.Core;

namespace SelvaLio.ServicesGRPC
{
    /// <summary>
    /// Overrides the generated gRPC base class, so each public override answers one RPC of the
    /// service; the class keeps no state besides the logger, and all profile, filter and license
    /// data lives behind the Engine calls.
    /// </summary>
    public class DraroViaService : DraroViaGRPC.DraroViaGRPCBase
    {
        private readonly ILogger<DraroViaService> _logger;
        /// <summary>
        /// Receives the logger through dependency injection; it is the only dependency this class
        /// holds.
        /// </summary>
        public DraroViaService(ILogger<DraroViaService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Reads the current filter state through the Engine's ref-parameter call and returns it as
        /// an integer; the elapsed-time value the Engine also fills is discarded.
        /// </summary>
        public override Task<StatusReply> GetStatus(Empty empty, ServerCallContext context)
        {
            try
            {
                // Disable is only the starting value handed in by ref, and it is what gets
                // returned if GetStatusFilter leaves the variable unchanged.
                Engine.FilterData.StatusFilter status = Engine.FilterData.StatusFilter.Disable;
                double usedTime = 0;
                Engine.FilterData.GetStatusFilter(ref status, ref usedTime);
                _logger.LogInformation("[GetStatusFilter] {0}", status);
                return Task.FromResult(new StatusReply() { Status = (int)status });
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetStatus] {0}", ex.Message);
                // On failure the reply carries the raw number 0 rather than a named status value.
                return Task.FromResult(new StatusReply() { Status = 0 });
            }
        }

        public override Task<Empty> SetStatus(StatusRequest status, ServerCallContext context)
        {
            try
            {
                // Casting an int to an enum does not check that the number names a defined member,
                // so any value the client sends reaches ChangeStatusFilter unchanged.
                Engine.FilterData.StatusFilter s = (Engine.FilterData.StatusFilter)status.Status;
                // This handler always passes 0 as the time argument.
                double usedTime = 0;
                Engine.FilterData.ChangeStatusFilter(s, usedTime);
                _logger.LogInformation("[ChangeStatusFilter] {0}", s);
                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                _logger.LogError("[SetStatus] {0}", ex.Message);
                return Task.FromResult(new Empty());
            }
        }

        public override Task<ProfileDefault> GetProfileDefault(Empty empty, ServerCallContext context)
        {
            try
            {
                string guid = Engine.ProfileData.GetPolicyDefault();
                _logger.LogInformation("[GetProfileDefault] {0}", guid);
                return Task.FromResult(new ProfileDefault() { GuidProfile = guid });
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetProfileDefault] {0}", ex.Message);
                // An empty GUID string is the failure signal the client receives.
                return Task.FromResult(new ProfileDefault() { GuidProfile = string.Empty });
            }
        }

        public override Task<Empty> SetProfileDefault(ProfileDefault guidProfile, ServerCallContext context)
        {
            try
            {
                // PutPolicyDefault reports failure by returning false rather than throwing; both
                // outcomes reply with Empty, so only the log shows which one happened.
                if (Engine.ProfileData.PutPolicyDefault(guidProfile.GuidProfile))
                {
                    _logger.LogInformation("[SetProfileDefault] {0}", guidProfile.GuidProfile);
                    return Task.FromResult(new Empty());
                }
                else
                {
                    _logger.LogError("[SetProfileDefault] Error on set def profile: {0}", guidProfile.GuidProfile);
                    return Task.FromResult(new Empty());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[SetProfileDefault] {0}", ex.Message);
                return Task.FromResult(new Empty());
            }
        }

        /// <summary>
        /// Builds the full profile list: for each policy it creates ProfileData with the four group
        /// containers already allocated, loads that policy's category list, and lets
        /// FillDataForSend sort every known category into groups and flags.
        /// </summary>
        public override Task<ListProfiles> GetProfiles(Empty empty, ServerCallContext context)
        {
            try
            {
                Engine.Policy[] listPolicy = Engine.ProfileData.GetListProfiles();
                ListProfiles lp = new ListProfiles();
                foreach (Engine.Policy policy in listPolicy)
                {
                    // The four group objects must exist before FillDataForSend runs, because it
                    // adds to their Categories collections without creating them; is_standart is
                    // numeric and any nonzero value reads as true.
                    ProfileData p = new ProfileData()
                    {
                        IdProfile = (int)policy.id,
                        GuidProfile = policy.guid,
                        Illegal = new IllegalData(),
                        Social = new SocialData(),
                        NonEducational = new NonEducationalData(),
                        Other = new OtherData(),
                        IsStandart = policy.is_standart != 0
                    };
                    // This list holds the categories the policy leaves unblocked; FillDataForSend
                    // treats a null list as every category blocked.
                    Engine.CategoryClass[] categories = Engine.CategoryData.GetListPolicyCategories(policy.guid);
                    FillDataForSend(policy, categories, ref p);

                    lp.Profiles.Add(new Profile() { Name = policy.name, Data = p });
                    _logger.LogInformation("[Profile] ID: {0}; Name: {1}; m_IdActionUnknown: {2}",
                        policy.id, policy.name, policy.m_IdActionUnknown);
                }
                _logger.LogInformation("[GetProfiles] count: {0}", lp.Profiles.Count);
                return Task.FromResult(lp);
            }
            catch (Exception ex)
            {
                // A failure on any single policy abandons the whole partially built list, and the
                // reply below is an empty ListProfiles.
                _logger.LogError("[GetProfiles] {0}", ex.StackTrace);
            }
            return Task.FromResult(new ListProfiles());
        }

        /// <summary>
        /// Saves one profile in two steps, the policy record first and then its category list. If
        /// the policy save returns false, the categories are not written. Every outcome replies
        /// with Empty.
        /// </summary>
        public override Task<Empty> SaveProfile(ProfileData profile, ServerCallContext context)
        {
            try
            {
                // Only id and guid come from the request here; the other policy fields are first
                // copied from the stored policy and then overridden by FillDataForSave.
                Engine.PolicySaveData policyData = new Engine.PolicySaveData()
                {
                    id = profile.IdProfile,
                    guid = profile.GuidProfile,
                };
                // Reading the stored policy first keeps the switches the client does not send,
                // such as cookies, banners and stealth mode, at their current values instead of
                // resetting them.
                Engine.Policy origPolicy = Engine.ProfileData.GetPolicy(profile.GuidProfile);
                FillFromPolicy(origPolicy, ref policyData);
                List<Engine.CategorySaveData> cats = new List<Engine.CategorySaveData>();
                // After this call cats holds every category the user left unblocked, which is the
                // form SavePolicyCategories receives.
                FillDataForSave(profile, ref policyData, ref cats);
                if (!Engine.ProfileData.SavePolicy(policyData))
                {
                    _logger.LogError("[SavePolicy] guid: {0}", profile.GuidProfile);
                    return Task.FromResult(new Empty());
                }

                Engine.CategorySaveData[] catsArray = cats.ToArray();
                // The array goes out with its length as an explicit count; when every category is
                // blocked the array is empty and the count is 0.
                if (!Engine.CategoryData.SavePolicyCategories(profile.GuidProfile, catsArray, catsArray.Length))
                {
                    _logger.LogError("[SavePolicyCategories] guid: {0}; count cats: {1}", profile.GuidProfile, catsArray.Length);
                    return Task.FromResult(new Empty());
                }

                _logger.LogInformation("[SaveProfile] id: {0}; GUID: {1}", profile.IdProfile, profile.GuidProfile);

            }
            catch (Exception ex)
            {
                // Exceptions are logged by stack trace only, and the caller still receives Empty.
                _logger.LogError("[SaveProfile] {0}", ex.StackTrace);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Copies the policy-level switches from the stored policy into the save record; the name
        /// is not among them, so the record's name comes only from FillDataForSave.
        /// </summary>
        private void FillFromPolicy(Engine.Policy policy, ref Engine.PolicySaveData data)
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
        /// Reverses FillDataForSend: each category the user did not block is added to categories,
        /// because the stored list names allowed categories. The RosReestr, Federal and Dynamic
        /// flags map to fixed standard categories, Uncategory maps to the two unknown-content
        /// action ids, and the four groups contribute their own unblocked entries.
        /// </summary>
        private void FillDataForSave(ProfileData profile, ref Engine.PolicySaveData policy, ref List<Engine.CategorySaveData> categories)
        {
            // An empty or missing name leaves whatever name the record already had.
            if (!string.IsNullOrEmpty(profile.Name)) policy.m_Name = profile.Name;
            
            // RosReestr true means the category is blocked, so it is added to the allowed list
            // only when the flag is false; if GetStandartCategory fails, nothing is added and the
            // category stays absent, which reads back as blocked.
            if (!profile.RosReestr)
            {
                Engine.Category cat = new Engine.Category();
                if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.RosReestr, ref cat))
                    categories.Add(new Engine.CategorySaveData() { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
            }
            if (!profile.Federal)
            {
                Engine.Category cat = new Engine.Category();
                if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.Federal, ref cat))
                    categories.Add(new Engine.CategorySaveData() { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
            }
            // A group missing from the request contributes nothing, so all its categories end up
            // absent from the list and therefore read back as blocked.
            if (profile.Illegal != null)
            {
                foreach (CategoryData cd in profile.Illegal.Categories)
                {
                    if (!cd.Block)
                        categories.Add(new Engine.CategorySaveData() { m_IdCategory = cd.IdCategory, m_Cuid = cd.Cuid });
                }
            }
            if (profile.Social != null)
            {
                foreach (CategoryData cd in profile.Social.Categories)
                {
                    if (!cd.Block)
                        categories.Add(new Engine.CategorySaveData() { m_IdCategory = cd.IdCategory, m_Cuid = cd.Cuid });
                }
            }
            // Uncategory true writes action id 2 to both the unknown and indefinite actions, and
            // false writes 4. FillDataForSend reads ids 1 and 2 as true, so a stored 1 comes back
            // as 2 after a load and save.
            if (!profile.Uncategory)
            {
                policy.m_IdActionUnknown = 4;
                policy.m_IdActionIndefinite = 4;
            }
            else
            {
                policy.m_IdActionUnknown = 2;
                policy.m_IdActionIndefinite = 2;
            }
            // With dynamic filtering off, the FouLanguage and Slang categories are allowed; with
            // it on, they are left out of the list and so read back as blocked. cat is reused
            // between the two lookups, and each add happens only after its own lookup succeeds.
            if (!profile.Dynamic)
            {
                Engine.Category cat = new Engine.Category();
                if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.FouLanguage, ref cat))
                    categories.Add(new Engine.CategorySaveData() { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
                if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.Slang, ref cat))
                    categories.Add(new Engine.CategorySaveData() { m_IdCategory = cat.m_IdCategory, m_Cuid = cat.m_Cuid });
                policy.m_DynamicFiltration = 0;
            }
            else policy.m_DynamicFiltration = 1;
            if (profile.NonEducational != null)
            {
                foreach (CategoryData cd in profile.NonEducational.Categories)
                {
                    if (!cd.Block)
                        categories.Add(new Engine.CategorySaveData() { m_IdCategory = cd.IdCategory, m_Cuid = cd.Cuid });
                }
            }
            if (profile.Other != null)
            {
                foreach (CategoryData cd in profile.Other.Categories)
                {
                    if (!cd.Block)
                        categories.Add(new Engine.CategorySaveData() { m_IdCategory = cd.IdCategory, m_Cuid = cd.Cuid });
                }
            }

        }

        /// <summary>
        /// Turns a policy and its allowed-category list into the grouped client view.
        /// listAnotherCategories collects every category placed in a named group or tied to a flag,
        /// so the final pass over all known categories puts only the remaining ones into Other. The
        /// four group containers on profile must already exist.
        /// </summary>
        private void FillDataForSend(Engine.Policy policy, Engine.CategoryClass[] categories, ref ProfileData profile)
        {
            List<CategoryData> listAnotherCategories = new List<CategoryData>();
            // cat is reused for every standard lookup below, and each use sits inside the branch
            // of a successful lookup, so a failed lookup never reports a stale category.
            Engine.Category cat = new Engine.Category();
            if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.RosReestr, ref cat))
            {
                // A category counts as blocked when the list is null or does not contain it; the
                // probe object sets only m_Cuid and is matched through CategoryComparer.
                profile.RosReestr = categories == null || !categories.Contains(new Engine.CategoryClass() { m_Cuid = cat.m_Cuid }, new CategoryComparer());
                // This entry carries only a Cuid and is never sent; it exists for the exclusion
                // check against all categories at the end.
                listAnotherCategories.Add(new CategoryData() { Cuid = (int)cat.m_Cuid });
            }
            if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.Federal, ref cat))
            {
                profile.Federal = categories == null || !categories.Contains(new Engine.CategoryClass() { m_Cuid = cat.m_Cuid }, new CategoryComparer());
                listAnotherCategories.Add(new CategoryData() { Cuid = (int)cat.m_Cuid });
            }
            List<CategoryData> cats = new List<CategoryData>();
            // Each AddCategory call appends one entry when the Engine knows that standard
            // category, so the group lists them in this fixed order and skips any lookup that
            // fails.
            AddCategory(Engine.StandartCategories.Porno, categories, ref cats);
            AddCategory(Engine.StandartCategories.Casino, categories, ref cats);
            AddCategory(Engine.StandartCategories.Alcohol, categories, ref cats);
            AddCategory(Engine.StandartCategories.Tabacco, categories, ref cats);
            AddCategory(Engine.StandartCategories.Drugs, categories, ref cats);
            AddCategory(Engine.StandartCategories.Terrorism, categories, ref cats);
            AddCategory(Engine.StandartCategories.Murder, categories, ref cats);
            foreach (CategoryData ic in cats)
            {
                profile.Illegal.Categories.Add(ic);
                listAnotherCategories.Add(ic);
            }
            // The scratch list is cleared between groups so each group receives only its own
            // entries.
            cats.Clear();
            AddCategory(Engine.StandartCategories.SocialNet, categories, ref cats);
            AddCategory(Engine.StandartCategories.DatingSites, categories, ref cats);
            AddCategory(Engine.StandartCategories.IMS, categories, ref cats);
            AddCategory(Engine.StandartCategories.Chat, categories, ref cats);
            AddCategory(Engine.StandartCategories.Forums, categories, ref cats);
            AddCategory(Engine.StandartCategories.Mail, categories, ref cats);
            foreach (CategoryData cd in cats)
            {
                profile.Social.Categories.Add(cd);
                listAnotherCategories.Add(cd);
            }
            // Action ids 1 and 2 both read as Uncategory true; any other id, such as the 4 that
            // FillDataForSave writes, reads as false.
            profile.Uncategory = policy.m_IdActionUnknown == 2 || policy.m_IdActionUnknown == 1;
            // Dynamic comes from the policy flag alone, not from whether FouLanguage and Slang are
            // in the list.
            profile.Dynamic = policy.m_DynamicFiltration != 0;
            cats.Clear();

            AddCategory(Engine.StandartCategories.Anonymous, categories, ref cats);
            AddCategory(Engine.StandartCategories.HumorMinus, categories, ref cats);
            AddCategory(Engine.StandartCategories.MedicineMinus, categories, ref cats);
            AddCategory(Engine.StandartCategories.Private, categories, ref cats);
            AddCategory(Engine.StandartCategories.Referats, categories, ref cats);
            AddCategory(Engine.StandartCategories.Harmful, categories, ref cats);
            foreach (CategoryData cd in cats)
            {
                profile.NonEducational.Categories.Add(cd);
                listAnotherCategories.Add(cd);
            }

            // FouLanguage and Slang are shown to the client through the Dynamic flag, so here they
            // are only recorded for exclusion from Other.
            if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.FouLanguage, ref cat))
                listAnotherCategories.Add(new CategoryData() { Cuid = (int)cat.m_Cuid });
            if (Engine.CategoryData.GetStandartCategory(Engine.StandartCategories.Slang, ref cat))
                listAnotherCategories.Add(new CategoryData() { Cuid = (int)cat.m_Cuid });

            // This runs once per profile. Each known category not already placed in a group lands
            // in Other, with Block worked out as above. Example: with an allowed list holding only
            // category A, every Other entry except A has Block true.
            Engine.CategoryClass[] listAllCategories = Engine.CategoryData.GetListAllCategories();
            foreach (Engine.CategoryClass cl in listAllCategories)
            {
                CategoryData cd = new CategoryData()
                {
                    IdCategory = (int)cl.m_IdCategory,
                    Cuid = (int)cl.m_Cuid,
                    Name = cl.m_NameCategory,
                    Block = categories == null || !categories.Contains(new Engine.CategoryClass() { m_Cuid = cl.m_Cuid }, new CategoryComparer()),
                };
                if (!listAnotherCategories.Contains(cd, new CategoryDataComparer()))
                    profile.Other.Categories.Add(cd);
            }
        }

        /// <summary>
        /// Looks up one standard category and, if the Engine knows it, appends it with id, Cuid,
        /// name and a Block flag that is true when the allowed list is null or lacks it; when the
        /// lookup fails the list is left unchanged.
        /// </summary>
        private void AddCategory(Engine.StandartCategories typeCat, Engine.CategoryClass[] categories, ref List<CategoryData> profileCategories)
        {
            Engine.Category cat = new Engine.Category();
            if (Engine.CategoryData.GetStandartCategory(typeCat, ref cat))
            {
                Engine.CategoryClass cc = new Engine.CategoryClass() { m_Cuid = cat.m_Cuid };
                CategoryData pcd = new CategoryData()
                {
                    IdCategory = (int)cat.m_IdCategory,
                    Cuid = (int)cat.m_Cuid,
                    Block = categories == null || !categories.Contains(cc, new CategoryComparer()),
                    Name = cat.m_NameCategory
                };
                profileCategories.Add(pcd);
            }
        }

        /// <summary>
        /// Logs the client in along one of two paths, chosen by whether this installation already
        /// has a GUID: a first login fetches and stores a license, and later logins only authorize.
        /// The reply code is the integer of a GetLicenseResult that starts as Error, and the
        /// message stays empty on success.
        /// </summary>
        public override Task<LoginResult> Login(LoginData login, ServerCallContext context)
        {
            Engine.Server.GetLicenseResult result = Engine.Server.GetLicenseResult.Error;
            string message = string.Empty;
            try
            {
                // Guid.Empty here means no installation is registered yet, which selects the
                // license setup path.
                Guid guidExist = Engine.FilterData.GetGuidInstallation_GUID();
                Int32 versionDraroVia = 0;
                Int32 versionDisplayDraroVia = 0;
                Engine.FilterData.GetVersionDraroVia(out versionDraroVia, out versionDisplayDraroVia);
                Engine.Entities.ClientVersion clientVersion = new Engine.Entities.ClientVersion(versionDraroVia);
                if (guidExist == Guid.Empty)
                {
                    // The machine name sent to the server is capped at 32 characters: a
                    // 40-character name is cut to its first 32, and a 10-character name is passed
                    // whole.
                    string nameComputer = System.Environment.MachineName.Length > 32 ? System.Environment.MachineName.Substring(0, 32) : System.Environment.MachineName;
                    string license;
                    try
                    {
                        result = Engine.Server.GateClient.GetSetupKey(
                            login.Login,
                            login.Password,
                            nameComputer,
                            versionDisplayDraroVia,
                            clientVersion,
                            out license);
                    }
                    catch (System.Net.WebException ex)
                    {
                        // Network errors are logged and rethrown so the outer catch turns them
                        // into the reply message; result is still Error at that point.
                        _logger.LogError("[GetSetupKey] {0}", ex.StackTrace);
                        throw;
                    }
                    switch (result)
                    {
                        case Engine.Server.GetLicenseResult.Done:
                            try
                            {
                                _logger.LogInformation("[PutLicenseDraroVia] success; license received");
                                // The password hash, policy sync, terms load and filter activation
                                // run only after the license is stored and the call returns true.
                                if (Engine.FilterData.PutLicenseDraroVia(license, login.Login))
                                {
                                    string guid = Engine.FilterData.GetGuidInstallation();
                                    _logger.LogInformation("[PutLicenseDraroVia] success; GUID = {0}", guid);

                                    Engine.Server.PolicySynchronizer.SavePasswordHash(login.Password);
                                    Engine.Server.PolicySynchronizer.Synchronize();
                                    Engine.Server.TermsLoad.LoadData();

                                    // A successful first login switches filtering on.
                                    Engine.FilterData.StatusFilter statusFilter = Engine.FilterData.StatusFilter.Active;
                                    double usedTime = 0;
                                    Engine.FilterData.ChangeStatusFilter(statusFilter, usedTime);
                                    _logger.LogInformation("[Login] success.");
                                }
                                else
                                {
                                    result = Engine.Server.GetLicenseResult.Error;
                                    message = "Login success, but save license is Error.";
                                    _logger.LogError("[Login] Login success, but save license is Error.");
                                }
                            }
                            catch
                            {
                                // The code and message are set here, but the rethrow sends control
                                // to the outer catch, which replaces the message with the
                                // exception's own text; the code stays Error.
                                result = Engine.Server.GetLicenseResult.Error;
                                message = "Login success, but save license is Error.";
                                _logger.LogError("[Login] Login success, but save license is Error.");
                                throw;
                            }
                            break;
                        // A wrong account leaves result as WrongAccount, which becomes the reply
                        // code.
                        case Engine.Server.GetLicenseResult.WrongAccount:
                            message = "Login incorrect";
                            _logger.LogWarning("[Login] unsuccess");
                            break;
                        // Any other server result is returned unchanged as the code, with a
                        // generic message.
                        default:
                            message = "Login error";
                            _logger.LogError("[Login] Error '{0}'", result);
                            break;
                    }
                }
                else
                {
                    try
                    {
                        // For an installation that already exists, only the credentials are
                        // checked. No license is fetched and no policy sync runs, but the password
                        // hash is stored and filtering is switched on as in the first path.
                        Engine.Server.AuthorizationResult authorizationResult = Engine.Server.GateClient.Authorize(login.Login, login.Password);
                        switch (authorizationResult)
                        {
                            case Engine.Server.AuthorizationResult.Done:
                                Engine.Server.PolicySynchronizer.SavePasswordHash(login.Password);
                                Engine.FilterData.StatusFilter statusFilter = Engine.FilterData.StatusFilter.Active;
                                double usedTime = 0;
                                Engine.FilterData.ChangeStatusFilter(statusFilter, usedTime);
                                // Authorization outcomes are mapped onto GetLicenseResult so both
                                // paths report through the same code values.
                                result = Engine.Server.GetLicenseResult.Done;
                                _logger.LogInformation("[Login] success");
                                break;
                            case Engine.Server.AuthorizationResult.WrongAccount:
                                result = Engine.Server.GetLicenseResult.WrongAccount;
                                message = "Login incorrect";
                                _logger.LogWarning("[Login] unsuccess");
                                break;
                            default:
                                result = Engine.Server.GetLicenseResult.Error;
                                message = "Login error";
                                _logger.LogError("[Login] Error '{0}'", result);
                                break;
                        }
                    }
                    catch (System.Net.WebException ex)
                    {
                        _logger.LogError("[Authorize] {0}", ex.StackTrace);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here and becomes the reply message; an inner exception, if
                // present, is only logged.
                message = ex.Message;
                if (ex.InnerException != null)
                {
                    _logger.LogError("[Login] {0} {1}", ex.Message, ex.InnerException.Message);
                }
                else
                {
                    _logger.LogError("[Login] {0}", ex.Message);
                }
            }
            return Task.FromResult(new LoginResult { Code = (int)result, Message = message });
        }

        /// <summary>
        /// Starts from a pessimistic reply of Error, zero days and trial, and replaces fields only
        /// when the installation GUID is valid and the server answers. NoLicense and NetworkError
        /// change only Result, and a null answer or an unlisted result keeps the defaults.
        /// </summary>
        public override async Task<LicenseInfo> GetLicenseInfo(Empty empty, ServerCallContext context)
        {
            LicenseInfo result = new LicenseInfo();
            result.Result = EnumExpirationDateResult.Error;
            result.WorkDays = 0;
            result.IsTrial = true;
            try
            {
                string guidInstall = Engine.FilterData.GetGuidInstallation();
                if (Engine.FilterData.IsValidGuidInstallation(guidInstall))
                {
                    // This is the only awaited call in the class.
                    Engine.Server.License.GetExpirationDateResult licenseInfo = await Engine.Server.License.GetExpirationDate(guidInstall);
                    if (licenseInfo != null)
                        switch (licenseInfo.result)
                        {
                            case Engine.Server.License.EnumExpirationDateResult.Done:
                                result.Result = EnumExpirationDateResult.Done;
                                result.WorkDays = licenseInfo.restWorkDays;
                                result.IsTrial = licenseInfo.isTrial;
                                result.Number = licenseInfo.Number;
                                _logger.LogInformation("[GetLicenseInfo] success");
                                break;
                            case Engine.Server.License.EnumExpirationDateResult.NoLicense:
                                result.Result = EnumExpirationDateResult.NoLicense;
                                break;
                            case Engine.Server.License.EnumExpirationDateResult.NetworkError:
                                result.Result = EnumExpirationDateResult.NetworkError;
                                break;
                        }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetLicenseInfo] {0}", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the licenses the server lists for this installation; the reply list stays empty
        /// when the GUID is invalid, the request does not return Done, or an exception occurs.
        /// </summary>
        public override Task<ListLicenses> GetListLicenses(Empty empty, ServerCallContext context)
        {
            ListLicenses result = new ListLicenses();
            try
            {
                string guidInstall = Engine.FilterData.GetGuidInstallation();
                if (Engine.FilterData.IsValidGuidInstallation(guidInstall))
                {
                    List<Engine.Entities.License> objList;
                    Engine.Server.EnumRequestResult requestResult = Engine.Server.GateClient.GetLicenses(guidInstall, out objList);
                    switch (requestResult)
                    {
                        case Engine.Server.EnumRequestResult.Done:
                            foreach (Engine.Entities.License objLicense in objList)
                            {
                                // CreateDate becomes Unix seconds by subtracting 1970-01-01 and
                                // truncating through the int cast: 1970-01-02 00:00:00.7 gives
                                // 86400.7 seconds and then 86400. The subtraction ignores
                                // DateTime.Kind, so the stored value is used as given.
                                int timeCreated = (int)(objLicense.CreateDate - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
                                // Every returned entry is marked Done, and a license is reported
                                // as trial when its TrialDays is above 0.
                                result.License.Add(new LicenseInfo()
                                {
                                    Result = EnumExpirationDateResult.Done,
                                    WorkDays = objLicense.WorkDays,
                                    Number = objLicense.Id,
                                    SlotsCount = objLicense.SlotsCount,
                                    SlotsLeft = objLicense.SlotsLeft,
                                    IsTrial = objLicense.TrialDays > 0,
                                    CreateDate = new Google.Protobuf.WellKnownTypes.Timestamp()
                                    {
                                        Seconds = timeCreated
                                    }
                                });
                            }
                            _logger.LogInformation("[GetListLicenses] Count: {0}; success", result.License.Count);
                            break;
                        // WrongGuid shares the NetworkError branch, so both are logged with the
                        // same text.
                        case Engine.Server.EnumRequestResult.WrongGuid:
                        case Engine.Server.EnumRequestResult.NetworkError:
                            _logger.LogError("[GetListLicenses] NetworkError");
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetListLicenses] {0}", ex.Message);
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// Asks the server to assign the chosen license number to this installation; the result is
        /// only logged, and the reply is Empty whatever happens.
        /// </summary>
        public override Task<Empty> SetLicense(LicenseID idLicense, ServerCallContext context)
        {
            try
            {
                string guidInstall = Engine.FilterData.GetGuidInstallation();
                if (Engine.FilterData.IsValidGuidInstallation(guidInstall))
                {
                    Engine.Server.SetLicenseResult result = Engine.Server.GateClient.SetLicense(guidInstall, idLicense.Number);
                    switch (result)
                    {
                        case Engine.Server.SetLicenseResult.Done:
                            _logger.LogInformation("[SetLicense] success");
                            break;
                        case Engine.Server.SetLicenseResult.NoLicense:
                        case Engine.Server.SetLicenseResult.NoSlots:
                        case Engine.Server.SetLicenseResult.WrongGuid:
                            _logger.LogError("[SetLicense] Code: {0}", result);
                            break;
                        case Engine.Server.SetLicenseResult.NetworkError:
                        default:
                            _logger.LogError("[SetLicense] Code: {0}", result);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[SetLicense] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Creates a profile based on the one named in the request, under a fresh GUID in the
        /// standard hyphenated 36-character text form; the new GUID is only logged, not returned to
        /// the caller.
        /// </summary>
        public override Task<Empty> CreateNewProfile(ProfileDefault profileDefault, ServerCallContext context)
        {
            try
            {
                string newGuidProfile = Guid.NewGuid().ToString();
                if (Engine.ProfileData.CreatePolicyOnBase(newGuidProfile, profileDefault.GuidProfile))
                {
                    _logger.LogInformation("[CreateNewProfile] success {0}", newGuidProfile);
                }
                else
                {
                    _logger.LogError("[CreateNewProfile] Fail");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[CreateNewProfile] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Deletes the named policy; a false return or an exception is only logged.
        /// </summary>
        public override Task<Empty> RemovePolicy(ProfileDefault profileDefault, ServerCallContext context)
        {
            try
            {
                if (Engine.ProfileData.RemovePolicy(profileDefault.GuidProfile))
                {
                    _logger.LogInformation("[RemovePolicy] success {0}", profileDefault.GuidProfile);
                }
                else
                {
                    _logger.LogError("[RemovePolicy] Fail");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("[RemovePolicy] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Merges both stored lists for the profile into one reply, black-list entries first, each
        /// tagged with its list type; a null list from the Engine adds nothing.
        /// </summary>
        public override Task<ListUrlResponse> GetListURLs(ListUrlProfile listUrlProfile, ServerCallContext context)
        {
            ListUrlResponse result = new ListUrlResponse();
            try
            {
                Engine.ListURL[] listURLBlack = Engine.ListUrlsData.GetListURLs(listUrlProfile.GuidProfile, Engine.EnumURL.UrlInBlackList);
                if (listURLBlack != null)
                {
                    foreach (Engine.ListURL item in listURLBlack)
                    {
                        result.ListUrls.Add(new ListURL
                        {
                            EnumURL = EnumURL.UrlInBlackList,
                            Url = item.m_url,
                            StartTime = item.m_startTime,
                            StopTime = item.m_stopTime
                        });
                    }
                }
                Engine.ListURL[] listURLwhite = Engine.ListUrlsData.GetListURLs(listUrlProfile.GuidProfile, Engine.EnumURL.UrlInWhiteList);
                if (listURLwhite != null)
                {
                    foreach (Engine.ListURL item in listURLwhite)
                    {
                        result.ListUrls.Add(new ListURL
                        {
                            EnumURL = EnumURL.UrlInWhiteList,
                            Url = item.m_url,
                            StartTime = item.m_startTime,
                            StopTime = item.m_stopTime
                        });
                    }
                }
                // The logged count covers only the white list.
                _logger.LogInformation("[GetListURLs] Success for profile: {0}; count urls: {1}", listUrlProfile.GuidProfile, (listURLwhite != null ? listURLwhite.Count() : 0));
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetListURLs] {0}", ex.Message);
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// Validates the URL, reduces it to the part that is stored, and writes it into the chosen
        /// list after removing it from both lists, so after the call the URL appears in the chosen
        /// list only.
        /// </summary>
        public override Task<Empty> AddURLToList(ListUrlAdd listUrlRequest, ServerCallContext context)
        {
            try
            {
                string clearURL = listUrlRequest.UrlData.Url;
                // The pattern accepts an optional http, https or ftp scheme, then either a
                // wildcard form with a leading star or a trailing star, or a domain or dotted IPv4
                // address with an optional port and path. IgnoreCase lets uppercase letters match
                // the lowercase classes.
                var regExURL = new System.Text.RegularExpressions.Regex(@"^((http|https|ftp)://)?(?<host>(\*?[a-z0-9\_\.\-\/]+\*)|(\*[a-z0-9\_\.\-\/]+)|((([0-9a-z\-]+\.)+([a-z]{2,6}))|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[a-z0-9]*)?/?([a-z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match m = regExURL.Match(clearURL);
                if (!m.Success)
                {
                    _logger.LogError("[AddURLToList] URL is not valid");
                    return Task.FromResult(new Empty());
                }
                clearURL = m.Groups["host"].Value;
                // The last # and everything after it are removed; for the example above,
                // LastIndexOf returns 16.
                int iSharp = clearURL.LastIndexOf("#");
                if (iSharp > 0)
                {
                    clearURL = clearURL.Substring(0, iSharp);
                }

                // Any list type other than the black list is treated as the white list.
                Engine.EnumURL typeUrl = (Engine.EnumURL)(listUrlRequest.UrlData.EnumURL == EnumURL.UrlInBlackList ? Engine.EnumURL.UrlInBlackList : 
                    Engine.EnumURL.UrlInWhiteList);
                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, clearURL, typeUrl, new Engine.StructListURL()
                {
                    m_url = clearURL,
                    m_startTime = listUrlRequest.UrlData.StartTime,
                    m_stopTime = listUrlRequest.UrlData.StopTime
                });
            }
            catch (Exception ex)
            {
                _logger.LogError("[AddURLToList] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Removal skips the validation used when adding, so the URL must equal the stored,
        /// scheme-less form to match; it is dropped from both lists.
        /// </summary>
        public override Task<Empty> RemoveURLFromList(ListUrlRemove listUrlRequest, ServerCallContext context)
        {
            try
            {
                string clearURL = listUrlRequest.Url;

                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, clearURL, Engine.EnumURL.UrlInBlackList);
                AddUrlsExcept(listUrlRequest.Profile.GuidProfile, clearURL, Engine.EnumURL.UrlInWhiteList);
            }
            catch (Exception ex)
            {
                _logger.LogError("[RemoveURLFromList] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Triggers a policy sync on demand; errors are only logged.
        /// </summary>
        public override Task<Empty> SynchronizePolicy(Empty empty, ServerCallContext context)
        {
            try
            {
                Engine.Server.PolicySynchronizer.Synchronize();
            }
            catch (Exception ex)
            {
                _logger.LogError("[SynchronizePolicy] {0}", ex.Message);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Returns the display version string, or 0.0.0 when reading it throws.
        /// </summary>
        public override Task<VersionDraroVia> GetVersionDraroVia(Empty empty, ServerCallContext context)
        {
            try
            {
                string version = Engine.FilterData.GetVersionDisplayDraroVia();
                return Task.FromResult(new VersionDraroVia { Version = version });
            }
            catch (Exception ex)
            {
                _logger.LogError("[GetVersionDraroVia] {0}", ex.Message);
            }
            return Task.FromResult(new VersionDraroVia { Version = "0.0.0" });
        }

        /// <summary>
        /// Removes one URL from a single list: it reads the list, keeps every entry whose text
        /// differs and writes the rest back as a whole. When the Engine returns null for the list,
        /// nothing is written.
        /// </summary>
        private void AddUrlsExcept(string guidProfile, string strUrlNew, Engine.EnumURL typeUrl)
        {
            Engine.ListURL[] listURLBlack = Engine.ListUrlsData.GetListURLs(guidProfile, typeUrl);
            if (listURLBlack != null)
            {
                List<Engine.StructListURL> listData = new List<Engine.StructListURL>();
                foreach (Engine.ListURL item in listURLBlack)
                {
                    // string.CompareTo compares by the current culture, so equality here follows
                    // culture rules rather than a plain ordinal match; every equal entry is
                    // dropped, duplicates included.
                    if (item.m_url.CompareTo(strUrlNew) == 0) continue;
                    listData.Add(new Engine.StructListURL()
                    {
                        m_url = item.m_url,
                        m_startTime = item.m_startTime,
                        m_stopTime = item.m_stopTime
                    });
                }
                // The whole remaining list is written back with its count, and success or failure
                // is only logged.
                if (Engine.ListUrlsData.PutListURLs(guidProfile, listData.Count(), listData.ToArray(), typeUrl))
                {
                    _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}",
                        guidProfile, typeUrl, listData.Count());
                }
                else
                {
                    _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}",
                        guidProfile, typeUrl);
                }
            }

        }


        /// <summary>
        /// Rebuilds both lists for the profile: each loses every entry equal to strUrlNew, and the
        /// new entry is appended to the list named by typeUrl. Example: black holds a.com and b.com
        /// and white holds a.com; adding a.com as white writes black as b.com alone and white as
        /// a.com with the new times. A null list is treated as empty and still written.
        /// </summary>
        private void AddUrlsExcept(string guidProfile, string strUrlNew, Engine.EnumURL typeUrl, Engine.StructListURL newUrlData)
        {
            List<Engine.StructListURL> listData = new List<Engine.StructListURL>();

            Engine.ListURL[] listURLBlack = Engine.ListUrlsData.GetListURLs(guidProfile, Engine.EnumURL.UrlInBlackList);
            if (listURLBlack != null)
            {
                foreach (Engine.ListURL item in listURLBlack)
                {
                    if (item.m_url.CompareTo(strUrlNew) == 0)
                        continue;
                    listData.Add(new Engine.StructListURL()
                    {
                        m_url = item.m_url,
                        m_startTime = item.m_startTime,
                        m_stopTime = item.m_stopTime
                    });
                }
            }
            // Appending after filtering means re-adding an existing URL replaces its old time
            // range instead of duplicating it.
            if (typeUrl == Engine.EnumURL.UrlInBlackList) listData.Add(newUrlData);
            if (Engine.ListUrlsData.PutListURLs(guidProfile, listData.Count(), listData.ToArray(), Engine.EnumURL.UrlInBlackList))
            {
                _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}",
                    guidProfile, typeUrl, listData.Count());
            }
            else
            {
                _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}",
                    guidProfile, typeUrl);
            }

            // The same list object is reused for the white list, so it has to be cleared after the
            // black list has been written.
            listData.Clear();

            Engine.ListURL[] listURLWhite = Engine.ListUrlsData.GetListURLs(guidProfile, Engine.EnumURL.UrlInWhiteList);
            if (listURLWhite != null)
            {
                foreach (Engine.ListURL item in listURLWhite)
                {
                    if (item.m_url.CompareTo(strUrlNew) == 0)
                        continue;
                    listData.Add(new Engine.StructListURL()
                    {
                        m_url = item.m_url,
                        m_startTime = item.m_startTime,
                        m_stopTime = item.m_stopTime
                    });
                }
            }
            if (typeUrl == Engine.EnumURL.UrlInWhiteList) listData.Add(newUrlData);
            if (Engine.ListUrlsData.PutListURLs(guidProfile, listData.Count(), listData.ToArray(), Engine.EnumURL.UrlInWhiteList))
            {
                _logger.LogInformation("[AddUrlsExcept] Success for profile: {0}; type: {1}; count: {2}",
                    guidProfile, typeUrl, listData.Count());
            }
            else
            {
                _logger.LogError("[AddUrlsExcept] Fail for profile: {0}; type: {1}",
                    guidProfile, typeUrl);
            }
        }
    }


}
