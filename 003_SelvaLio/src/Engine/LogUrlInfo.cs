/*
 * Describes one logged URL request for interop. It holds the user, domain, page and query as
 * fixed-size inline strings, then action, traffic, time, search and scheme values, then a category
 * count and a fixed category array.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    struct LogUrlInfo
    {
        /// <summary>
        /// ByValTStr reserves a fixed inline buffer, so a longer string is cut short when it is
        /// marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string m_username;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_domain;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_page;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string m_params;

        public int m_allowAct;

        public int m_traffic;

        public long m_datetime;

        public int m_search;

        public int m_scheme;

        public int m_nCategories;

        /// <summary>
        /// Inline array of exactly 10 ints; a managed array of any other length cannot be
        /// marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] m_categories;
    }
}
