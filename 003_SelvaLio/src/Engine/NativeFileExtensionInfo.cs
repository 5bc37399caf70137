/*
 * Raw interop form of a file extension: two ids plus inline name and description buffers of 64 and
 * 256 bytes.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    struct NativeFileExtensionInfo
    {
        public int m_id;

        public int m_fileTypeId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_name;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] m_description;
    }
}
