/*
 * Keeps one in-memory SynchronizedData record and persists it as XML in a file beside the
 * application. Load replaces the in-memory record with the file's contents, or with null when
 * reading fails. The setters change only memory and do nothing while the record is null, so
 * callers load or create it first and call Save to persist. CreateNew starts a fresh record, sets
 * the password hash and writes the file. Only Load and Save take the file lock.
 */
using SelvaLio.Engine.Entities;
using SelvaLio.Helpers;
using System;
using System.IO;
using System.Xml.Serialization;

namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Local Database
    /// </summary>
    internal static class LocalDB
    {
        // sync object
        private static readonly object _fileLock = new object();

        // Synchronized data
        private static SynchronizedData data = null;

        /// <summary>
        /// Path and name of databasse file
        /// </summary>
        static private string FileDB
        {
            get
            {
                // Rebuilt on each access from the application base directory, so the file location
                // does not depend on the process's current directory.
                return Path.Combine(AppContext.BaseDirectory, "nppdb.db");
            }
        }

        /// <summary>
        /// Synchronized data
        /// </summary>
        public static SynchronizedData Data
        {
            get
            {
                // Returns the live instance, so callers that change its properties alter what the
                // next Save writes.
                return data;
            }
        }

        /// <summary>
        /// Set synchronhize data
        /// </summary>
        /// <param name="policies">Policies</param>
        /// <param name="guidDefPolicy">Guid default policy</param>
        public static void SetSynchronizedData(SerializableDictionary<string, byte[]> policies, string guidDefPolicy)
        {
            // Replaces both values and stamps local time; nothing is written to the file until
            // Save.
            if (data != null)
            {
                Data.SynchronizedPolicies = policies;
                Data.SynchronizedDefaultPolicy = guidDefPolicy;

                Data.TimeLastSync = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Creates synchronized data
        /// </summary>
        /// <param name="password">Password</param>
        public static void CreateNew(string password)
        {
            // Order matters here: the record must exist before SetPasswordHash, which is a no-op
            // on null, and Save then writes it, replacing any existing file.
            data = new SynchronizedData();
            SetPasswordHash(password);
            Save();
        }

        /// <summary>
        /// Set password hash
        /// </summary>
        /// <param name="password">Password</param>
        public static void SetPasswordHash(string password)
        {
            if (data != null)
            {
                // Only the hash is kept in the record, not the password itself; VerifyPassword
                // hashes its input the same way to compare.
                Data.PasswordHash = HashMaker.MakeMD5(password);
            }
        }

        /// <summary>
        /// Set login
        /// </summary>
        /// <param name="login">Login</param>
        public static void SetLogin(string login)
        {
            if (data != null)
            {
                Data.Login = login;
            }
        }

        /// <summary>
        /// Get login
        /// </summary>
        /// <returns>Login</returns>
        public static string GetLogin()
        {
            if (data != null)
            {
                // Both a missing record and a null login give an empty string.
                return Data.Login ?? string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Set terms version (user agreement / privacy policy).
        /// </summary>
        public static void SetTermsVersion(long termsVersion)
        {
            if (data != null)
            {
                Data.TermsVersion = termsVersion;
            }
        }

        /// <summary>
        /// Get terms version (0 if not set).
        /// </summary>
        public static long GetTermsVersion()
        {
            // 0 is returned both when there is no record and when the version was never set, since
            // that is the default for long.
            if (data != null)
            {
                return Data.TermsVersion;
            }
            return 0;
        }

        /// <summary>
        /// Save data
        /// </summary>
        public static void Save()
        {
            // With no record there is nothing to write, and the existing file is left untouched.
            if (data == null)
                return;

            lock (_fileLock)
            {
                // FileMode.Create creates the file or truncates an existing one before
                // serializing. Only SerializationException is caught and logged; other exceptions,
                // including failure to open the file, propagate to the caller.
                using (FileStream file = new FileStream(FileDB, FileMode.Create))
                {
                    XmlSerializer xml = new XmlSerializer(typeof(SynchronizedData));

                    try
                    {
                        xml.Serialize(file, data);
                    }
                    catch (System.Runtime.Serialization.SerializationException ex)
                    {
                        ServiceDebugLog.Print("LocalDB::Save: Exception {0}", ex.Message);
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Load data
        /// </summary>
        /// <returns>Operation result</returns>
        public static bool Load()
        {
            lock (_fileLock)
            {
                // Read into a local, so other threads never see the data missing while it loads.
                SynchronizedData loaded = null;

                try
                {
                    // FileMode.Open throws when the file is missing; the outer catch logs it, and
                    // loaded stays null.
                    using (FileStream file = new FileStream(FileDB, FileMode.Open))
                    {
                        try
                        {
                            XmlSerializer xml = new XmlSerializer(typeof(SynchronizedData));
                            loaded = (SynchronizedData)xml.Deserialize(file);
                        }
                        catch (System.Runtime.Serialization.SerializationException ex)
                        {
                            ServiceDebugLog.Print("LocalDB::Load: Exception {0}", ex.Message);
                        }
                        catch (Exception ex)
                        {
                            ServiceDebugLog.Print("LocalDB::Load: Exception {0}", ex.Message);
                        }
                        finally
                        {
                            file.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ServiceDebugLog.Print("LocalDB::Load: Exception {0}", ex.Message);
                }

                // A failed load therefore clears the in-memory record, and every setter becomes a
                // no-op until Load succeeds or CreateNew runs.
                data = loaded;
                return data != null;
            }
        }
    }
}
