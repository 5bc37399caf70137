using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    public static class CategoryData
    {
        /// <summary>
        /// The count must equal the number of array elements, or the engine reads past the array.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "SavePolicyCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SavePolicyCategories(string guidPolicy, [In] CategorySaveData[] categoris, int count);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetStandartCategory", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetStandartCategory(StandartCategories cat, [In, Out] ref Category data);

        /// <summary>
        /// The engine returns an unmanaged array through the pointer with its length in count; the
        /// caller reads count Category structs from it.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "GetPolicyCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPolicyCategories(string guidPolicy, out nint pCategoris, ref int count);

        /// <summary>
        /// Same contract as GetPolicyCategories, for every category known to the engine.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "GetAllCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAllCategories(out nint pCategoris, ref int count);

        /// <summary>
        /// No calling convention is given, so this uses the platform default rather than Cdecl like
        /// the other imports.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "GetTermsFromOSF")]
        public static extern long GetTermsFromOSF(string guidInstall, long curTermsVersion, out nint ppTermInfo, ref int count);
    }
}
