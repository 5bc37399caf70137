/*
 * Reads and writes a policy's black or white URL list through the native engine; GetListURLs turns
 * the returned block into ListURL objects with CategoryData.ReadArray.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    internal static class ListUrlsData
    {
        /// <summary>
        /// Here the count comes before the out pointer, unlike the category imports.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "GetListURLs", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetListURLs(string guidPolicy, ref int nItems, out nint pUrl, EnumURL enumUrl);

        /// <summary>
        /// Entries go in only, with nothing copied back.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "PutListURLs", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PutListURLs(string guidPolicy, int nItems, [In] StructListURL[] url, EnumURL enumUrl);

        /// <summary>
        /// The entries of one list of the policy; null when the engine fails.
        /// </summary>
        public static ListURL[] GetListURLs(string guidPolicy, EnumURL enumUrl)
        {
            int count = 0;
            return GetListURLs(guidPolicy, ref count, out nint ptr, enumUrl) ? CategoryData.ReadArray<ListURL>(ptr, count) : null;
        }
    }
}
