/*
 * Holds the state that persists between policy synchronizations and stores it as an XML file.
 * SynchronizedData is the serialized shape. LocalDB keeps one loaded instance in a static field,
 * and its setters do nothing until Load or CreateNew has filled that field. Save overwrites the
 * whole file, and Load replaces the instance, leaving it null when the file is missing or
 * unreadable.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SelvaLio.Engine.Entities
{
    public class SynchronizedData
    {
        public byte[] PasswordHash { get; set; }
        public SerializableDictionary<string, byte[]> SynchronizedPolicies { get; set; }
        public string SynchronizedDefaultPolicy { get; set; }
        public DateTime TimeLastSync { get; set; }
        public long TermsVersion { get; set; }
    }

    internal static class LocalDB
    {
        /// <summary>
        /// A relative path, so it resolves against the process's current directory at each Save and
        /// Load.
        /// </summary>
        private static string FileDB = "nppdb.db";
        /// <summary>
        /// Shared by all callers; it is null until Load or CreateNew succeeds.
        /// </summary>
        private static SynchronizedData data = null;

        public static SynchronizedData Data => data;

        /// <summary>
        /// Обновляет данные о синхронизированном состоянии
        /// </summary>
        /// <param name="policies">Коллекция кодов политик</param>
        /// <param name="guidDefPolicy">Код политики, используемой по умолчанию</param>
        public static void SetSynchronizedData(SerializableDictionary<string, byte[]> policies, string guidDefPolicy)
        {
            // Stamps local time rather than UTC, and nothing reaches disk until Save.
            if (data != null)
            {
                Data.SynchronizedPolicies = policies;
                Data.SynchronizedDefaultPolicy = guidDefPolicy;
                Data.TimeLastSync = DateTime.Now;
            }
        }

        public static void CreateNew(string password)
        {
            data = new SynchronizedData();
            SetPasswordHash(password);
            Save();
        }

        public static void SetPasswordHash(string password)
        {
            if (data != null)
            {
                Data.PasswordHash = HashMaker.MakeMD5(password);
            }
        }

        public static void SetTermsVersion(long termsVersion)
        {
            if (data != null)
            {
                Data.TermsVersion = termsVersion;
            }
        }

        /// <summary>
        /// Returns 0 when nothing is loaded, which looks the same as a stored 0.
        /// </summary>
        public static long GetTermsVersion()
        {
            if (data != null)
            {
                return Data.TermsVersion;
            }
            return 0;
        }

        public static void Save()
        {
            if (data == null)
            {
                return;
            }

            // FileMode.Create truncates an existing file, so each Save rewrites the whole
            // document. Only SerializationException is caught here; other exceptions reach the
            // caller.
            using (var file = new FileStream(FileDB, FileMode.Create))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SynchronizedData));
                try
                {
                    xmlSerializer.Serialize(file, data);
                }
                catch (System.Runtime.Serialization.SerializationException)
                {}
                finally
                {
                    file.Close();
                }
            }
        }

        public static bool Load()
        {
            // Read into a local, so other threads never see the data missing while it loads.
            SynchronizedData loaded = null;
            try
            {
                using (var file = new FileStream(FileDB, FileMode.Open))
                {
                    try
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SynchronizedData));
                        loaded = (SynchronizedData)xmlSerializer.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {}
                    catch (Exception)
                    {}
                    finally
                    {
                        file.Close();
                    }
                }
            }
            catch (Exception)
            {}

            // Assigned even on failure, so a missing or unreadable file sets data to null and
            // drops any instance loaded earlier.
            data = loaded;
            return data != null;
        }
    }
}
