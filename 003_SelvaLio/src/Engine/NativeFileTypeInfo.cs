/*
 * Raw interop form of a file type: an id and an inline 128-byte name buffer.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    struct NativeFileTypeInfo
    {
        public int m_id;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] m_name;
    }
}
