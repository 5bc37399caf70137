/*
 * Describes journal records of web requests and the view model that holds them for one period,
 * with totals of allowed and blocked requests. The static GetPeriodRange turns a chosen period
 * into a pair of UTC bounds, worked out from local calendar days.
 */
using System;
using System.Collections.Generic;

namespace MelbeTix.Models
{
    public enum JournalPeriod
    {
        Today,
        Yesterday,
        CurrentWeek,
        LastWeek,
        CurrentMonth,
        LastMonth
    }

    public class JournalRecordItem
    {
        public DateTime RequestTime { get; set; }
        public string User { get; set; } = string.Empty;
        public string Host { get; set; } = string.Empty;
        public string Page { get; set; } = string.Empty;
        public string CategoryNames { get; set; } = string.Empty;
        public bool Accessed { get; set; }

        public string AccessText => Accessed ? "Разрешён" : "Заблокирован";

        /// <summary>
        /// An empty page or "/" gives just the host, so no slash is added. For example, Host
        /// "a.com" with Page "/news" gives "a.com/news".
        /// </summary>
        public string FullUrl =>
            string.IsNullOrEmpty(Page) || Page == "/"
                ? Host
                : Host + Page;
    }

    public class JournalViewModel
    {
        public JournalPeriod Period { get; set; }
        public bool SortDesc { get; set; }
        public string SearchHost { get; set; } = string.Empty;
        public string Sort { get; set; } = string.Empty;
        public List<JournalRecordItem> Records { get; set; } = new List<JournalRecordItem>();

        public int TotalCount => Records.Count;
        /// <summary>
        /// Scans the whole list on each read. BlockedCount is every record left over.
        /// </summary>
        public int AllowedCount => Records.FindAll(r => r.Accessed).Count;
        public int BlockedCount => TotalCount - AllowedCount;

        /// <summary>
        /// Works out both bounds in local time, then converts them to UTC when returning. Periods
        /// that are still running end at the current moment.
        /// </summary>
        public static (DateTime begin, DateTime end) GetPeriodRange(JournalPeriod period)
        {
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;

            DateTime begin, end;

            switch (period)
            {
                case JournalPeriod.Yesterday:          
                    begin = today.AddDays(-1);
                    end = today;
                    break;

                case JournalPeriod.CurrentWeek:       
                    // Gives the days since Monday. Sunday (0) maps to 6 and Monday (1) to 0, so a
                    // Wednesday (3) starts the week two days back.
                    int diffCur = (7 + (int)today.DayOfWeek - 1) % 7;
                    begin = today.AddDays(-diffCur);
                    end = now; 
                    break;

                case JournalPeriod.LastWeek:         
                    int diffLast = (7 + (int)today.DayOfWeek - 1) % 7;
                    // Ends at midnight of this week's Monday and starts seven days before it.
                    begin = today.AddDays(-diffLast - 7);
                    end = today.AddDays(-diffLast);
                    break;

                case JournalPeriod.CurrentMonth:         
                    begin = new DateTime(now.Year, now.Month, 1);
                    end = now;
                    break;

                case JournalPeriod.LastMonth:         
                    DateTime firstOfThisMonth = new DateTime(now.Year, now.Month, 1);
                    // Stepping back from the first of the month also crosses the year: 1 January
                    // goes to 1 December of the previous year.
                    begin = firstOfThisMonth.AddMonths(-1);
                    end = firstOfThisMonth; 
                    break;

                // Covers Today and any value that isn't defined in the enum.
                default:                               
                    begin = today;
                    end = now;
                    break;
            }

            return (begin.ToUniversalTime(), end.ToUniversalTime());
        }
    }
}
