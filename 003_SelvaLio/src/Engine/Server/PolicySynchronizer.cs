/*
 * Keeps the local policy profiles in step with a remote gateway and holds the local password and
 * login helpers. Every hour, after a 15-second delay, Synchronize loads the local database and
 * compares each current profile's hash with the hashes saved at the last sync to mark it New,
 * Changed or Deleted. It sends that list with the stored password hash through GateClient, applies
 * the returned list, rebuilds the saved hashes from the resulting profiles and saves. The password
 * and login helpers each reload the database file first, so they work on its saved contents rather
 * than on unsaved memory.
 */
using Microsoft.Extensions.Logging;
using SelvaLio.Engine.Entities;
using SelvaLio.Helpers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Policy synchronizer class
    /// </summary>
    public static class PolicySynchronizer
    {
        /***********************************************************************
        * Logger Microsoft.Extensions
        ***********************************************************************/
        private static ILogger _logger = null;
        /// <summary>
        /// Kept so Stop can halt the hourly synchronization.
        /// </summary>
        private static Timer m_timerPolicySynchronizer = null;

        /// <summary>
        /// Set logger from Microsoft.Extensions.Logging (Worker Service mode)
        /// </summary>
        public static void SetLogger(ILogger logger)
        {
            // Only the first logger is kept; later calls, including a second Start, do not replace
            // it.
            if (_logger == null)
            {
                _logger = logger;
            }
        }

        /// <summary>
        /// Get list of synchronized policies
        /// </summary>
        /// <returns>List of synchronized policies</returns>
        private static IEnumerable<SynchPolicy> GetSynchPolicies()
        {
            // This is the live dictionary inside LocalDB.Data, and matched ids are removed from it
            // below; callers must load the database first, since a null Data throws here.
            IDictionary<string, byte[]> synchronizedPolicies = LocalDB.Data.SynchronizedPolicies;

            List<SynchPolicy> synchPolicies = new List<SynchPolicy>();

            Policy[] policies = ProfileData.GetListProfiles();

            foreach (Policy policy in policies)
            {
                string debugLogStr = string.Empty;

                SynchPolicy synchPolicy = new SynchPolicy(policy);

                // For example, with stored hashes for A and B and current profiles A and C: A is
                // compared and removed from the dictionary, C is marked New, and B, left over
                // after the loop, is added below as Deleted. With no stored dictionary, every
                // profile is New and nothing is Deleted.
                if (synchronizedPolicies != null && synchronizedPolicies.ContainsKey(synchPolicy.Id))
                {
                    string oldHash = System.Convert.ToBase64String(synchronizedPolicies[synchPolicy.Id]);
                    string newHash = System.Convert.ToBase64String(synchPolicy.GetHash());

                    debugLogStr = ("Old: " + oldHash + ", New: " + newHash);

                    // The hashes are compared as Base64 text, which matches exactly when the bytes
                    // match; an unchanged policy keeps the state its constructor gave it.
                    if (!oldHash.Equals(newHash, System.StringComparison.InvariantCulture))
                    {
                        debugLogStr += "\nChanged!!!";
                        synchPolicy.State = SynchPolicyState.Changed;
                    }
                    else
                        debugLogStr += "\nNOT Changed.";

                    // Removing each match is what leaves only vanished ids for the Deleted pass
                    // after the loop.
                    synchronizedPolicies.Remove(synchPolicy.Id);
                }
                else
                {
                    synchPolicy.State = SynchPolicyState.New;
                }

                synchPolicies.Add(synchPolicy);

                debugLogStr += "\n" + synchPolicy.GetSettingsAsString();

                ServiceDebugLog.Print(debugLogStr, EventLogEntryType.Information);
            }

            if (synchronizedPolicies != null)
            {
                foreach (KeyValuePair<string, byte[]> hashPair in synchronizedPolicies)
                {
                    synchPolicies.Add(SynchPolicy.CreateDeletedPolicy(hashPair.Key));
                }
            }

            return synchPolicies;
        }

        /// <summary>
        /// Import suplied list of policies
        /// </summary>
        /// <param name="policies">List of policies</param>
        /// <param name="currentPolicyId">Current policy id</param>
        /// <returns>Result of operation (true - success, false - otherwise)</returns>
        private static bool SetSynchPolicies(IEnumerable<SynchPolicy> policies, string currentPolicyId)
        {
            // Changes are applied in three passes: import New and Changed policies, switch the
            // default, then remove Deleted ones, so a default named by currentPolicyId can refer
            // to a policy imported in the first pass.
            try
            {
                foreach (SynchPolicy synchPolicy in policies)
                {
                    if ((synchPolicy.State == SynchPolicyState.New) ||
                        (synchPolicy.State == SynchPolicyState.Changed))
                    {
                        string profile = synchPolicy.GetSettingsAsString();
                        if (profile != null)
                        {
                            // Импорт профиля по строке
                            if (!ProfileData.ImportPolicyFromString(profile))
                            {
                                // A failed import stops at once with false; policies imported
                                // earlier stay in place, and the saved hashes are not updated.
                                ServiceDebugLog.Print("[ImportPolicyFromString] ERROR inport profile: {0}", profile);
                                _logger?.LogError("[ImportPolicyFromString] ERROR import profile: {0}", profile);
                                return false;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(currentPolicyId))
                {
                    // Заменить дефолтный профиль на profile
                    if (!ProfileData.PutPolicyDefault(currentPolicyId))
                    {
                        // A failed default switch is only logged; the removals and the hash
                        // rebuild still run.
                        _logger?.LogError("[PutPolicyDefault] ERROR");
                    }
                }

                foreach (SynchPolicy synchPolicy in policies)
                {
                    if (synchPolicy.State == SynchPolicyState.Deleted)
                    {
                        try
                        {
                            ProfileData.RemovePolicy(synchPolicy.Id);
                        }
                        catch (System.Exception ex)
                        {
                            _logger?.LogError("[RemovePolicy] Exception: {0}", ex.Message);
                            // A removal failure returns false after the imports and the default
                            // switch have already been applied.
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ServiceDebugLog.Print("SetSynchPolicies: Exception {0}", ex.Message);
                _logger?.LogError("[SetSynchPolicies] Exception: {0}", ex.Message);
                return false;
            }

            // The hashes are rebuilt from the profiles actually present now rather than from the
            // server's list, so the next comparison starts from the applied result. The new
            // dictionary reaches disk only when the caller saves.
            SerializableDictionary<string, byte[]> hashPolicies = new SerializableDictionary<string, byte[]>();

            Policy[] profiles = ProfileData.GetListProfiles();

            foreach (Policy profile in profiles)
            {
                SynchPolicy synchPolicy = new SynchPolicy(profile);
                hashPolicies.Add(synchPolicy.Id, synchPolicy.GetHash());
            }

            LocalDB.SetSynchronizedData(hashPolicies, ProfileData.GetPolicyDefaultString());

            return true;
        }

        /// <summary>
        /// Save password hash into local database
        /// </summary>
        /// <param name="password">Password</param>
        public static void SavePasswordHash(string password)
        {
            // When the file is missing or unreadable, a new record is created and written,
            // replacing any existing file; otherwise only the hash changes.
            if (!LocalDB.Load())
            {
                LocalDB.CreateNew(password);
            }
            else
            {
                LocalDB.SetPasswordHash(password);
                LocalDB.Save();
            }
        }

        /// <summary>
        /// Save user login into local database.
        /// </summary>
        public static void SaveLogin(string login)
        {
            // Without a loadable database, the login is not stored and the caller gets no signal.
            if (LocalDB.Load())
            {
                LocalDB.SetLogin(login);
                LocalDB.Save();
            }
        }

        /// <summary>
        /// Returns saved login or empty string if none.
        /// </summary>
        public static string GetSavedLogin()
        {
            if (!LocalDB.Load())
            {
                return string.Empty;
            }

            return LocalDB.GetLogin();
        }

        /// <summary>
        /// Check if password hash is saved in local database.
        /// </summary>
        public static bool HasPassword()
        {
            if (!LocalDB.Load() || LocalDB.Data == null)
            {
                return false;
            }

            // An empty array counts as no password, the same as null.
            return LocalDB.Data.PasswordHash != null && LocalDB.Data.PasswordHash.Length > 0;
        }

        /// <summary>
        /// Check if password is required (password hash or login is saved).
        /// </summary>
        public static bool IsPasswordRequired()
        {
            if (!LocalDB.Load() || LocalDB.Data == null)
                return false;

            bool hasPasswordSet = LocalDB.Data.PasswordHash != null && LocalDB.Data.PasswordHash.Length > 0;
            bool hasLogin = !string.IsNullOrEmpty(LocalDB.Data.Login);

            // A saved login alone is enough to require a password, even after the hash has been
            // cleared by a server-requested reset.
            return hasPasswordSet || hasLogin;
        }

        /// <summary>
        /// Verify password against saved hash
        /// </summary>
        /// <param name="password">Password to verify</param>
        /// <returns>True if password is correct</returns>
        public static bool VerifyPassword(string password)
        {
            // Null or empty input is rejected before any file access.
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            // With no stored hash there is nothing to match, so verification fails.
            if (!LocalDB.Load() || LocalDB.Data == null || LocalDB.Data.PasswordHash == null || LocalDB.Data.PasswordHash.Length == 0)
            {
                return false;
            }

            byte[] passwordHash = HashMaker.MakeMD5(password);

            return HashMaker.CheckHashes(LocalDB.Data.PasswordHash, passwordHash);
        }

        /// <summary>
        /// Verify password - tries local hash first, then checks against the server
        /// </summary>
        /// <param name="password">Password to verify</param>
        /// <returns>True if password is correct</returns>
        public static bool CheckPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            // First try to verify against local hash (fast path)
            if (VerifyPassword(password))
            {
                return true;
            }

            // If local verification failed, try authorization against the server
            try
            {
                // The server fallback needs a login saved earlier; without one, the method returns
                // false.
                string login = GetSavedLogin();
                if (!string.IsNullOrEmpty(login))
                {
                    AuthorizationResult result = GateClient.Authorize(login, password);
                    if (result == AuthorizationResult.Done)
                    {
                        // Authorization successful - update local password hash
                        SavePasswordHash(password);
                        // The hash of the accepted password was stored just above, so the next
                        // check with it succeeds locally without the server.
                        return true;
                    }
                }
            }
            catch
            {
                // Ignore authorization errors
            }

            // A rejected login and any exception from the server attempt both end here as false.
            return false;
        }

        /// <summary>
        /// Synchronize policies
        /// </summary>
        /// <param name="state">Mutex</param>
        public static void Synchronize(object state = null)
        {
            // state is unused; the parameter matches the timer callback signature so this method
            // can serve as the callback.
            try
            {
                // The named mutex makes runs exclusive across processes as well as between
                // overlapping timer ticks; WaitOne(0) does not wait, so a busy mutex just skips
                // this run.
                using (Mutex mutexSynchronize = new Mutex(false, "Synchronize_Mutex"))
                {
                    // Выполнять синхронизацию только, если не установлен мутекс
                    if (!mutexSynchronize.WaitOne(0))
                    {
                        return;
                    }

                    try
                    {
                        // Nothing is synchronized without a local database; this and the early
                        // returns below still pass through the finally that releases the mutex.
                        if (!LocalDB.Load())
                        {
                            return;
                        }

                        string guidInstall = FilterData.GetGuidInstallationString();

                        if (!FilterData.IsValidGuidInstallation(guidInstall))
                        {
                            _logger?.LogError("[IsValidGuidInstallation] GUIDInstall: {0}", guidInstall);
                            return;
                        }

                        IEnumerable<SynchPolicy> synchPolicies = GetSynchPolicies();

                        // The server receives the stored password hash and the change list, and
                        // returns the policies to apply, a reset flag and the default policy id.
                        EnumRequestResult result = GateClient.SynchronizePolicies(guidInstall, LocalDB.Data.PasswordHash, synchPolicies,
                            out List<SynchPolicy> policies, out bool resetPassword, out string guidDefPolicy);
                        if (result != EnumRequestResult.Done)
                        {
                            ServiceDebugLog.Print("Synchronize: result: {0}", result);
                            _logger?.LogError("[Synchronize] result: {0}", result);
                            // On failure nothing is saved, so the dictionary shrunk by
                            // GetSynchPolicies is discarded when the next run reloads the file.
                            return;
                        }

                        if (resetPassword)
                        {
                            // The hash is cleared only in memory; the change reaches the file only
                            // if the import below succeeds and Save runs.
                            LocalDB.Data.PasswordHash = null;
                        }

                        if (SetSynchPolicies(policies, guidDefPolicy))
                        {
                            TermsLoad.LoadTermsFromDB();
                            // Save runs after the new hashes and default are in the record, so the
                            // file reflects the applied state.
                            LocalDB.Save();

                            _logger?.LogInformation("[Synchronize] Success");
                        }
                    }
                    finally
                    {
                        // Synchronize never awaits, so the release runs on the thread that
                        // acquired the mutex.
                        mutexSynchronize.ReleaseMutex();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ServiceDebugLog.Print("Synchronize: Exception {0}", ex.Message);
                _logger?.LogError("[Synchronize] Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Start policy synchronization
        /// </summary>
        public static void Start(ILogger logger)
        {
            SetLogger(logger);

            // The first run comes 15 000 ms after Start, then one every 3 600 000 ms (one hour).
            m_timerPolicySynchronizer = new Timer(Synchronize, null, 15 * 1000, 60 * 60 * 1000);
        }

        /// <summary>
        /// Stop policy synchronization
        /// </summary>
        public static void Stop()
        {
            // This stops future ticks only; a synchronization already in progress finishes.
            if (m_timerPolicySynchronizer != null)
                m_timerPolicySynchronizer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
