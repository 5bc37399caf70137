/*
 * URL list entry for PutListURLs; the URL is inlined as a 512-character buffer ahead of two long
 * fields.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    internal struct StructListURL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_url;
        public long m_startTime;
        public long m_stopTime;
    }
}
