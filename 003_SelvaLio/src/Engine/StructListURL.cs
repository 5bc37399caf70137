/*
 * A URL in an inline 512-character string, with its start and stop times stored as 64-bit values.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    struct StructListURL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_url;

        public long m_startTime;

        public long m_stopTime;
    }
}
