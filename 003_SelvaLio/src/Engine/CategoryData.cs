/*
 * Calls the native engine library for categories, policy categories and terms. The list methods
 * start count at 0 and pass an out pointer. Only when the call reports success do they turn the
 * returned block into managed objects with ReadArray, which ListUrlsData also uses; otherwise they
 * return null.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    public static class CategoryData
    {
        /// <summary>
        /// Categories go in only, so nothing is copied back, and count is passed apart from the
        /// array's length.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "SavePolicyCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SavePolicyCategories(string guidPolicy, [In] CategorySaveData[] categoris, int count);

        /// <summary>
        /// The struct goes by reference both ways, so the engine writes into the caller's Category.
        /// </summary>
        [DllImport("libNPEnginelib.so", EntryPoint = "GetStandartCategory", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetStandartCategory(StandartCategories cat, [In, Out] ref Category data);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetPolicyCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPolicyCategories(string guidPolicy, out nint pCategoris, ref int count);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetAllCategories", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAllCategories(out nint pCategoris, ref int count);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetTermsFromOSF")]
        public static extern long GetTermsFromOSF(string guidInstall, long curTermsVersion, out nint ppTermInfo, ref int count);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetTerms", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetTerms(string usid, out nint pTerms, ref int count);

        /// <summary>
        /// Passes the lookup straight to the engine; data is filled in place.
        /// </summary>
        public static bool GetStandartCategoryPublic(StandartCategories cat, ref Category data)
        {
            return GetStandartCategory(cat, ref data);
        }

        /// <summary>
        /// Null when the engine fails; the engine keeps the array it returns.
        /// </summary>
        public static CategoryClass[] GetListPolicyCategories(string guidPolicy)
        {
            int count = 0;
            return GetPolicyCategories(guidPolicy, out nint ptr, ref count) ? ReadArray<CategoryClass>(ptr, count) : null;
        }

        public static CategoryClass[] GetListAllCategories()
        {
            int count = 0;
            return GetAllCategories(out nint ptr, ref count) ? ReadArray<CategoryClass>(ptr, count) : null;
        }

        /// <summary>
        /// Throws EntryPointNotFoundException where the engine has no GetTerms.
        /// </summary>
        public static TermsInfoClass[] GetTerms(string usid)
        {
            int count = 0;
            return GetTerms(usid, out nint ptr, ref count) ? ReadArray<TermsInfoClass>(ptr, count) : null;
        }

        /// <summary>
        /// The terms newer than curTermsVersion, or null when there are none; newVersion is the
        /// version they bring.
        /// </summary>
        public static TermsInfoClass[] GetTermsFromOSF(string guidInstall, long curTermsVersion, out long newVersion)
        {
            int count = 0;
            newVersion = GetTermsFromOSF(guidInstall, curTermsVersion, out nint ptr, ref count);
            // Success is judged by count, not by the returned version, so newVersion is set even
            // when null comes back.
            return count > 0 ? ReadArray<TermsInfoClass>(ptr, count) : null;
        }

        /// <summary>
        /// Reads count consecutive unmanaged records of Marshal.SizeOf&lt;T&gt; bytes each; for a
        /// 16-byte record and count 3 it reads at ptr, ptr+16 and ptr+32.
        /// </summary>
        internal static T[] ReadArray<T>(nint ptr, int count) where T : class
        {
            // A zero pointer gives an empty array whatever count says, so nothing is read from
            // address zero.
            var items = new T[ptr == 0 ? 0 : count];
            int size = Marshal.SizeOf<T>();
            for (int i = 0; i < items.Length; i++)
                items[i] = Marshal.PtrToStructure<T>(ptr + i * size);
            return items;
        }
    }
}
