/*
 * Lays out check results in field order for native interop: three short flags, a domain type, a
 * count and an inline block of category ids.
 */
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;

namespace SelvaLio.Engine
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CheckParams
    {
        public short bCheckSuccess;
        public short bMonitoring;
        public short bUrlIsProccess;
        public int typeDomain;
        public uint nCategories;
        /// <summary>
        /// This array is marshalled inline as exactly 256 four-byte ints, so a managed array of any
        /// other length fails to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = 256)]
        public int[] categories;
    }
}
