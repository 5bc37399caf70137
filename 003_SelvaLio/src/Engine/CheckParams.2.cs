/*
 * Engine check-result record; the categories array is inlined as 256 slots, so its native size is
 * fixed.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    public struct CheckParams
    {
        public short bCheckSuccess;
        public short bMonitoring;
        public short bUrlIsProccess;
        public int typeDomain;
        public uint nCategories;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public int[] categories;
    }
}
