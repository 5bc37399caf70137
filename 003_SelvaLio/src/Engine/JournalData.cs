/*
 * Writes and reads the filter's request journal in the engine library, converting between Entry
 * objects and LogUrlInfo records. Log packs one checked URL into a record with a UTC time in Unix
 * seconds and up to MaxCategories category cuids. GetEntries asks the engine for a time range and
 * copies each record out of the array it returns. Clear empties the journal in the engine.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// The journal of the requests the filter checked, kept by the engine as LogUrlInfo records.
    /// </summary>
    public static class JournalData
    {
        public class Entry
        {
            public string User { get; set; }
            public string Host { get; set; }
            public string Page { get; set; }
            public DateTime TimeUtc { get; set; }
            public bool Allowed { get; set; }
            public int[] CategoryCuids { get; set; }
        }

        /// <summary>
        /// Each record's category array is this long, and Log never stores more.
        /// </summary>
        private const int MaxCategories = 10;

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SaveLogUrl(ref LogUrlInfo info);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetLogUrls(long from, long to, int max, out IntPtr records, ref int count);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ClearLogUrls();

        /// <summary>
        /// Keeps the first count categories (at most ten).
        /// </summary>
        public static void Log(string user, Uri url, bool allowed, int[] categories, int count)
        {
            // Examples: count 15 with 12 categories gives min(15,10)=10, then min(10,12)=10. Null
            // categories give 0, and a negative count gives 0.
            int kept = Math.Max(0, Math.Min(Math.Min(count, MaxCategories), categories?.Length ?? 0));
            var info = new LogUrlInfo
            {
                m_username = user,
                m_domain = url.Host,
                m_page = url.PathAndQuery,
                m_params = url.Query,
                m_allowAct = allowed ? 1 : 0,
                m_datetime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                m_nCategories = kept,
                m_categories = new int[MaxCategories]
            };
            // A null array is replaced by an empty one, so the copy of 0 items does not throw.
            Array.Copy(categories ?? Array.Empty<int>(), info.m_categories, kept);
            SaveLogUrl(ref info);
        }

        /// <summary>
        /// The newest max entries between from and to, oldest first.
        /// </summary>
        public static List<Entry> GetEntries(DateTime from, DateTime to, int max)
        {
            var entries = new List<Entry>();
            int count = 0;
            // count starts at 0 and is filled by the engine. A failed call or a null pointer
            // yields an empty list.
            if (!GetLogUrls(ToUnixSeconds(from), ToUnixSeconds(to), max, out IntPtr records, ref count) || records == IntPtr.Zero)
                return entries;
            // Records sit back to back, so record i starts at records plus i times this size.
            int size = Marshal.SizeOf<LogUrlInfo>();
            for (int i = 0; i < count; i++)
            {
                var info = Marshal.PtrToStructure<LogUrlInfo>(records + i * size);
                entries.Add(new Entry
                {
                    User = info.m_username,
                    Host = info.m_domain,
                    Page = info.m_page,
                    TimeUtc = DateTimeOffset.FromUnixTimeSeconds(info.m_datetime).UtcDateTime,
                    Allowed = info.m_allowAct != 0,
                    CategoryCuids = info.m_categories.Take(info.m_nCategories).ToArray()
                });
            }
            return entries;
        }

        public static void Clear()
        {
            ClearLogUrls();
        }

        private static long ToUnixSeconds(DateTime time)
        {
            // Unspecified times are taken as UTC and Local ones are converted. For example, Local
            // 12:00 at UTC+3 becomes 09:00 UTC.
            return new DateTimeOffset(time.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(time, DateTimeKind.Utc) : time.ToUniversalTime()).ToUnixTimeSeconds();
        }
    }
}
