/*
 * Wraps the native NPEnginelib.dll policy engine through cdecl P/Invoke and turns its results into
 * managed values. Returned string pointers are decoded as UTF-8, and returned arrays are copied
 * into managed arrays. The file-type, extension and blocked-extension lists are then handed back
 * to their matching Free function in a finally block. Failures, null pointers and zero counts
 * become null for the policy lookups and empty arrays for the list helpers.
 */
using System;
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    public class ProfileData
    {
        /// <summary>
        /// String parameters without MarshalAs use default DllImport marshalling, while
        /// ImportPolicyFromString passes its XML explicitly as UTF-8.
        /// </summary>
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetPolicies(out IntPtr policies, ref int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetPolicy(string guidPolicy, out IntPtr policies);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetPolicyByUser(string usid, out IntPtr pPolicy);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SavePolicy(PolicySaveData policy);
        /// <summary>
        /// Returns a pointer to the default policy's guid string. GetPolicyDefaultString decodes it
        /// for IsStealthMode and SynchPolicy.
        /// </summary>
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPolicyDefault();
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PutPolicyDefault(string guidPolicy);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RemovePolicy(string guidPolicy);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CreatePolicyOnBase(string guidPolicy, string guidBasePolicy);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ExportPolicyToString(string guidPolicy);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ImportPolicyFromString([MarshalAs(UnmanagedType.LPUTF8Str)] string policyXml);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetFileTypes(out IntPtr pTypes, ref int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFileTypes(IntPtr types);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetFileExtensions(out IntPtr pExtensions, ref int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeFileExtensions(IntPtr extensions);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPolicyBlockedExtensions(string guidPolicy, out IntPtr pExtensionIds, ref int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeBlockedExtensions(IntPtr extensionIds);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SavePolicyBlockedExtensions(string guidPolicy, int[] extensionIds, int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPolicyBlockedExtensionNames(string guidPolicy, out IntPtr pNames, ref int count);
        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeBlockedExtensionNames(IntPtr names, int count);

        /// <summary>
        /// IntPtr.Zero maps to null. Otherwise the bytes up to the first zero are copied into a
        /// managed string as UTF-8, and the native buffer is not released here.
        /// </summary>
        private static string MarshalNativeString(IntPtr nativeString)
        {
            return nativeString == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(nativeString);
        }

        public static string GetPolicyDefaultString()
        {
            return MarshalNativeString(GetPolicyDefault());
        }

        public static string ExportPolicyToStringSafe(string guidPolicy)
        {
            return MarshalNativeString(ExportPolicyToString(guidPolicy));
        }

        /// <summary>
        /// A failed call or a null pointer yields null, not an empty array as in the list helpers
        /// below. A successful call with count 0 yields an empty array through MarshalPolicies.
        /// </summary>
        public static Policy[] GetListProfiles()
        {
            IntPtr policies;
            int count = 0;

            if (GetPolicies(out policies, ref count))
            {
                if (policies == IntPtr.Zero)
                    return null;

                return MarshalPolicies(policies, count);
            }

            return null;
        }

        /// <summary>
        /// Handles two layouts for the same out pointer: an array of pointers to Policy structs, or
        /// Policy structs laid end to end. In the pointer form, null entries become a default
        /// Policy and each struct is copied through the Policy copy constructor. In the inline
        /// form, entries sit at a stride of Marshal.SizeOf&lt;Policy&gt;(), so entry 2 is at
        /// outArray plus twice that size.
        /// </summary>
        private static Policy[] MarshalPolicies(IntPtr outArray, int count)
        {
            if (LooksLikePolicyPointerArray(outArray, count))
            {
                var policies = new Policy[count];
                for (int i = 0; i < count; i++)
                {
                    IntPtr policyPtr = Marshal.ReadIntPtr(outArray, i * IntPtr.Size);
                    policies[i] = policyPtr == IntPtr.Zero ? new Policy() : new Policy(Marshal.PtrToStructure<Policy>(policyPtr));
                }
                return policies;
            }

            var inlineArray = new Policy[count];
            IntPtr entry = outArray;
            int entrySize = Marshal.SizeOf<Policy>();
            for (int i = 0; i < count; i++)
            {
                inlineArray[i] = Marshal.PtrToStructure<Policy>(entry);
                entry = IntPtr.Add(entry, entrySize);
            }
            return inlineArray;
        }

        /// <summary>
        /// Looks only at the first pointer-sized word, which must exceed 0x10000 and be a multiple
        /// of IntPtr.Size. On 64-bit, 0x20008 passes because it is 8-aligned, while 0x20004 fails
        /// and selects the inline layout. A count of 0 returns false without reading memory.
        /// </summary>
        private static bool LooksLikePolicyPointerArray(IntPtr outArray, int count)
        {
            if (count <= 0)
                return false;

            long first = Marshal.ReadIntPtr(outArray).ToInt64();
            return first > 0x10000 && (first % IntPtr.Size) == 0;
        }

        /// <summary>
        /// Marshal.PtrToStructure(ptr, policy) fills the new Policy object in place, which needs
        /// Policy to be a class with sequential or explicit layout.
        /// </summary>
        public static Policy GetPolicy(string guidPolicy)
        {
            IntPtr ptr;
            if (GetPolicy(guidPolicy, out ptr))
            {
                if (ptr == IntPtr.Zero)
                    return null;

                Policy policy = new Policy();
                Marshal.PtrToStructure(ptr, policy);
                return policy;
            }

            return null;
        }

        /// <summary>
        /// Reads one Policy struct from the returned pointer; a failed call or a null pointer gives
        /// null.
        /// </summary>
        public static Policy GetPolicyByUser(string usid)
        {
            IntPtr policies;
            if (GetPolicyByUser(usid, out policies))
            {
                if (policies == IntPtr.Zero)
                    return null;

                return Marshal.PtrToStructure<Policy>(policies);
            }

            return null;
        }

        /// <summary>
        /// Проверяет, входит ли текущий профиль в режим невидимости.
        /// </summary>
        /// <returns>true, если профиль активен в режим невидимости; false иначе</returns>
        public static bool IsStealthMode()
        {
            // The catch turns any exception, such as a failure to load the native library, into
            // false.
            try
            {
                var currentGuid = GetPolicyDefaultString();
                if (string.IsNullOrEmpty(currentGuid))
                {
                    return false;
                }

                var policy = GetPolicy(currentGuid);
                // A non-zero m_StealthMode counts as stealth; a missing policy does not.
                return policy != null && policy.m_StealthMode != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decodes a byte buffer from a native struct as UTF-8, up to its first zero byte. A
        /// 32-byte buffer whose sixth byte is zero yields its first five bytes, a buffer with no
        /// zero byte is decoded whole, and null or empty gives an empty string.
        /// </summary>
        private static string DecodeNativeString(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return string.Empty;
            }

            int length = Array.IndexOf(bytes, (byte)0);
            if (length < 0)
            {
                length = bytes.Length;
            }

            return System.Text.Encoding.UTF8.GetString(bytes, 0, length);
        }

        /// <summary>
        /// Entries sit end to end at Marshal.SizeOf&lt;NativeFileTypeInfo&gt;() strides and are
        /// copied with their names decoded. FreeFileTypes runs in finally, so the native list is
        /// released even if copying throws. It is not called when the native call fails or returns
        /// a null pointer or no entries.
        /// </summary>
        public static FileTypeInfo[] GetFileTypesList()
        {
            IntPtr ptr;
            int count = 0;
            if (GetFileTypes(out ptr, ref count) && ptr != IntPtr.Zero && count > 0)
            {
                try
                {
                    var types = new FileTypeInfo[count];
                    int stride = Marshal.SizeOf<NativeFileTypeInfo>();
                    for (int i = 0; i < count; i++)
                    {
                        var item = Marshal.PtrToStructure<NativeFileTypeInfo>(IntPtr.Add(ptr, i * stride));
                        types[i] = new FileTypeInfo
                        {
                            m_id = item.m_id,
                            m_name = DecodeNativeString(item.m_name)
                        };
                    }
                    return types;
                }
                finally
                {
                    FreeFileTypes(ptr);
                }
            }

            return Array.Empty<FileTypeInfo>();
        }

        /// <summary>
        /// Follows the same pattern as GetFileTypesList, copying both ids and decoding name and
        /// description before FreeFileExtensions releases the native list.
        /// </summary>
        public static FileExtensionInfo[] GetFileExtensionsList()
        {
            IntPtr ptr;
            int count = 0;
            if (GetFileExtensions(out ptr, ref count) && ptr != IntPtr.Zero && count > 0)
            {
                try
                {
                    var extensions = new FileExtensionInfo[count];
                    int stride = Marshal.SizeOf<NativeFileExtensionInfo>();
                    for (int i = 0; i < count; i++)
                    {
                        var item = Marshal.PtrToStructure<NativeFileExtensionInfo>(IntPtr.Add(ptr, i * stride));
                        extensions[i] = new FileExtensionInfo
                        {
                            m_id = item.m_id,
                            m_fileTypeId = item.m_fileTypeId,
                            m_name = DecodeNativeString(item.m_name),
                            m_description = DecodeNativeString(item.m_description)
                        };
                    }
                    return extensions;
                }
                finally
                {
                    FreeFileExtensions(ptr);
                }
            }

            return Array.Empty<FileExtensionInfo>();
        }

        /// <summary>
        /// Copies count ints from the native buffer with Marshal.Copy before FreeBlockedExtensions
        /// releases it.
        /// </summary>
        public static int[] GetPolicyBlockedExtensionIds(string guidPolicy)
        {
            IntPtr ptr;
            int count = 0;
            if (GetPolicyBlockedExtensions(guidPolicy, out ptr, ref count) && ptr != IntPtr.Zero && count > 0)
            {
                try
                {
                    var ids = new int[count];
                    Marshal.Copy(ptr, ids, 0, count);
                    return ids;
                }
                finally
                {
                    FreeBlockedExtensions(ptr);
                }
            }

            return Array.Empty<int>();
        }

        /// <summary>
        /// A null array is sent as an empty one with count 0; otherwise the count is the array
        /// length.
        /// </summary>
        public static bool SavePolicyBlockedExtensionIds(string guidPolicy, int[] extensionIds)
        {
            return SavePolicyBlockedExtensions(guidPolicy, extensionIds ?? Array.Empty<int>(), extensionIds?.Length ?? 0);
        }

        /// <summary>
        /// The native result is an array of UTF-8 string pointers. Each one is copied before
        /// FreeBlockedExtensionNames, which also takes the count, releases them. A null entry
        /// becomes a null string.
        /// </summary>
        public static string[] GetPolicyBlockedExtensionNamesList(string guidPolicy)
        {
            IntPtr ptr;
            int count = 0;
            if (GetPolicyBlockedExtensionNames(guidPolicy, out ptr, ref count) && ptr != IntPtr.Zero && count > 0)
            {
                try
                {
                    var names = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        IntPtr itemPtr = Marshal.ReadIntPtr(ptr, i * IntPtr.Size);
                        names[i] = Marshal.PtrToStringUTF8(itemPtr);
                    }
                    return names;
                }
                finally
                {
                    FreeBlockedExtensionNames(ptr, count);
                }
            }

            return Array.Empty<string>();
        }
    }
}
