/*
 * Keeps the local policies in step with the server on a timer. Synchronize runs 15 seconds after
 * Start and then hourly. It loads the LocalDB snapshot, diffs the current profiles against the
 * hashes saved at the last sync (GetSynchPolicies), and sends that diff with the installation GUID
 * and password hash through GateClient.SynchronizePolicies. It then applies the server's answer
 * (SetSynchPolicies). Only after a successful apply is the snapshot rebuilt from the resulting
 * profile list and saved, so the next run diffs against that state. A named mutex keeps runs from
 * overlapping.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SelvaLio.Engine.Entities
{
    public static class PolicySynchronizer
    {
        /// <summary>
        /// Set once: SetLogger ignores any later logger, and every log call is skipped while this
        /// is null.
        /// </summary>
        private static ILogger? _logger;
        private static Timer? m_timerPolicySynchronizer;

        public static void SetLogger(ILogger logger)
        {
            if (_logger == null)
            {
                _logger = logger;
            }
        }

        /// <summary>
        /// Builds the outgoing diff. Example: saved {A, B} and local A with a new hash plus C give
        /// A Changed, C New and B Deleted. A policy whose hash matches keeps the state SynchPolicy
        /// gives it on construction. Reads LocalDB.Data without a null check, so it relies on
        /// Synchronize having loaded it first.
        /// </summary>
        private static IEnumerable<SynchPolicy> GetSynchPolicies()
        {
            IDictionary<string, byte[]>? syncPolicies = LocalDB.Data.SynchronizedPolicies;
            List<SynchPolicy> policies = new List<SynchPolicy>();
            Policy[] localPolicies = ProfileData.GetListProfiles();
            foreach (Policy profile in localPolicies)
            {
                SynchPolicy policy = new SynchPolicy(profile);
                if (syncPolicies != null && syncPolicies.ContainsKey(policy.Id))
                {
                    string syncHash = Convert.ToBase64String(syncPolicies[policy.Id]);
                    string currentHash = Convert.ToBase64String(policy.GetHash());
                    // Base64 strings are equal exactly when the underlying hash bytes are equal.
                    if (!syncHash.Equals(currentHash, StringComparison.InvariantCulture))
                        policy.State = SynchPolicyState.Changed;

                    // This removes the key from the loaded snapshot dictionary itself, so the keys
                    // left after the loop are the locally deleted policies. Synchronize reloads
                    // LocalDB on every run, and SetSynchPolicies replaces this dictionary on
                    // success.
                    syncPolicies.Remove(policy.Id);
                }
                else
                    policy.State = SynchPolicyState.New;
                policies.Add(policy);
            }
            if (syncPolicies != null)
            {
                foreach (var policy in syncPolicies)
                    policies.Add(SynchPolicy.CreateDeletedPolicy(policy.Key));
            }

            return policies;
        }

        /// <summary>
        /// Applies the server's actions in a fixed order: it imports New and Changed policies, then
        /// sets the current default, then removes Deleted ones. A failed import or removal, or any
        /// exception, returns false before the snapshot is rebuilt. A failed PutPolicyDefault is
        /// only logged.
        /// </summary>
        private static bool SetSynchPolicies(IEnumerable<SynchPolicy> policies, string? currentPolicyId)
        {
            try
            {
                foreach (SynchPolicy policy in policies)
                {
                    if (policy.State == SynchPolicyState.New || policy.State == SynchPolicyState.Changed)
                    {
                        string? settings = policy.GetSettingsAsString();
                        // A policy with no settings text is skipped without error.
                        if (settings != null && !ProfileData.ImportPolicyFromString(settings))
                        {
                            _logger?.LogError("[ImportPolicyFromString] ERROR import profile: {0}", settings);
                            return false;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(currentPolicyId) && !ProfileData.PutPolicyDefault(currentPolicyId))
                {
                    _logger?.LogError("[PutPolicyDefault] ERROR");
                }

                foreach (SynchPolicy policy in policies)
                {
                    if (policy.State == SynchPolicyState.Deleted)
                    {
                        try
                        {
                            ProfileData.RemovePolicy(policy.Id);
                        }
                        catch (Exception exp)
                        {
                            _logger?.LogError("[RemovePolicy] Exception: {0}", exp.Message);
                            return false;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                _logger?.LogError("[SetSynchPolicies] Exception: {0}", exp.Message);
                return false;
            }

            // The snapshot is rebuilt from the profile list as it now stands, not from the
            // server's list, and is stored in memory only. Synchronize persists it with
            // LocalDB.Save.
            SerializableDictionary<string, byte[]> syncPolicies = new SerializableDictionary<string, byte[]>();
            Policy[] profiles = ProfileData.GetListProfiles();
            foreach (Policy profile in profiles)
            {
                SynchPolicy policy = new SynchPolicy(profile);
                syncPolicies.Add(policy.Id, policy.GetHash());
            }
            LocalDB.SetSynchronizedData(syncPolicies, ProfileData.GetPolicyDefault());

            return true;
        }

        /// <summary>
        /// Without a readable database file, CreateNew builds, hashes and saves a fresh one.
        /// Otherwise only the hash is replaced and the file is rewritten.
        /// </summary>
        public static void SavePasswordHash(string password)
        {
            if (!LocalDB.Load())
                LocalDB.CreateNew(password);
            else
            {
                LocalDB.SetPasswordHash(password);
                LocalDB.Save();
            }
        }

        public static void Synchronize(object? state)
        {
            try
            {
                // The mutex is not taken on creation, and WaitOne(0) tries only once. Overlapping
                // ticks, direct calls or another process holding it therefore return at once.
                using (Mutex mutex = new Mutex(false, "Synchronize_Mutex"))
                {
                    if (!mutex.WaitOne(0))
                    {
                        return;
                    }

                    try
                    {
                        if (!LocalDB.Load())
                        {
                            return;
                        }

                        string guidInstall = FilterData.GetGuidInstallation();
                        if (!FilterData.IsValidGuidInstallation(guidInstall))
                        {
                            _logger?.LogError("[IsValidGuidInstallation] GUIDInstall: {0}", guidInstall);
                            return;
                        }

                        IEnumerable<SynchPolicy> clientPolicies = GetSynchPolicies();

                        List<SynchPolicy>? serverPolicies;
                        string? currentPolicyId;
                        bool isPasswordChanged;

                        EnumRequestResult result = Server.GateClient.SynchronizePolicies(guidInstall,
                                                                                         LocalDB.Data.PasswordHash,
                                                                                         clientPolicies,
                                                                                         out serverPolicies,
                                                                                         out isPasswordChanged,
                                                                                         out currentPolicyId);
                        if (result != EnumRequestResult.Done)
                        {
                            _logger?.LogError("[Synchronize] result: {0}", result);
                            return;
                        }

                        // The cleared hash reaches disk only through the Save below, which runs
                        // only when SetSynchPolicies succeeds. From then on GateClient sends an
                        // empty passwordHash.
                        if (isPasswordChanged)
                        {
                            LocalDB.Data.PasswordHash = null; // Сбрасываем хеш пароля, забыв о факте его существования на сервере
                        }

                        if (SetSynchPolicies(serverPolicies, currentPolicyId))
                        {
                            LocalDB.Save();
                            _logger?.LogInformation("[Synchronize] Success");
                        }
                    }
                    finally
                    {
                        // Only paths that acquired the mutex reach this finally, and every early
                        // return after WaitOne succeeded passes through it.
                        mutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception exp)
            {
                // Also receives the WebException that GateClient.SynchronizePolicies rethrows, so
                // network failures end up here as a log entry.
                _logger?.LogError("[Synchronize] Exception: {0}", exp.Message);
            }
        }

        public static void Start(ILogger logger)
        {
            SetLogger(logger);
            // The first run comes after 15 * 1000 = 15,000 ms, then every 3,600,000 ms (one hour).
            m_timerPolicySynchronizer = new Timer(new TimerCallback(Synchronize), null, 15 * 1000, 60 * 60 * 1000);
        }

        public static void Stop() => m_timerPolicySynchronizer?.Change(Timeout.Infinite, Timeout.Infinite);
    }
}
