/*
 * Declares managed bindings to functions exported by a native shared library for filter status,
 * version information, licensing, the installation GUID and term replacement, and adds managed
 * wrappers around some of them. The private externs return native string pointers, which the
 * public wrappers copy into .NET strings with UTF-8 decoding. The GUID helpers build on those
 * wrappers, and the string overload of TermReplaceInParam hands the native function an editable
 * buffer.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    public class FilterData
    {
        #region ENUM

        /// <summary>
        /// Members take default int values, so the native side receives Disable as 0, Active 1,
        /// Stop 2 and Pause 3.
        /// </summary>
        public enum StatusFilter
        {
            Disable,
            Active,
            Stop,
            Pause
        }

        #endregion ENUM

        #region  IMPORT METHODS

        [DllImport("libNPEnginelib.so", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ChangeStatusFilter(StatusFilter status, double period);

        /// <summary>
        /// Both arguments go by reference, so callers must initialise them and the native call may
        /// overwrite them.
        /// </summary>
        [DllImport("libNPEnginelib.so", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetStatusFilter(ref StatusFilter status, ref double period);

        [DllImport("libNPEnginelib.so", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetVersionDraroVia(out int version, out int typeCF);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetVersionDisplayDraroVia", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetVersionDisplayDraroViaPtr();

        [DllImport("libNPEnginelib.so", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PutLicenseDraroVia(string licence, string login);

        [DllImport("libNPEnginelib.so", EntryPoint = "GetGuidInstallation", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetGuidInstallationPtr();

        /// <summary>
        /// The char array is marshalled both ways, so native edits come back in it; its length is
        /// fixed by the caller.
        /// </summary>
        [DllImport("libNPEnginelib.so", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool TermReplaceInParam(string term, [In, Out] char[] query);

        #endregion IMPORT METHODS

        #region METHODS

        // The engine keeps the strings it returns, so they are copied and not freed.
        public static string GetVersionDisplayDraroVia() => Marshal.PtrToStringUTF8(GetVersionDisplayDraroViaPtr());

        public static string GetGuidInstallation() => Marshal.PtrToStringUTF8(GetGuidInstallationPtr());

        /// <summary>
        /// TryParse sets result to Guid.Empty on failure, so a null, empty or unparsable value
        /// yields Guid.Empty.
        /// </summary>
        public static Guid GetGuidInstallation_GUID()
        {
            Guid result = Guid.Empty;
            string guid = GetGuidInstallation();
            if (!String.IsNullOrEmpty(guid))
            {
                Guid.TryParse(guid, out result);
            }
            return result;
        }

        /// <summary>
        /// A string counts as valid only if it parses and is not Guid.Empty.
        /// </summary>
        public static bool IsValidGuidInstallation(string strGuid)
        {
            Guid result = Guid.Empty;
            if (!String.IsNullOrEmpty(strGuid))
            {
                return (Guid.TryParse(strGuid, out result) && result != Guid.Empty);
            }
            return false;
        }

        /// <summary>
        /// A null query throws at ToCharArray. On success the edited buffer is returned, still as
        /// long as query. On failure an empty string is returned.
        /// </summary>
        public static string TermReplaceInParam(string term, string query)
        {
            char[] q = query.ToCharArray();
            if (TermReplaceInParam(term, q))
            {
                return new string(q);
            }
            return String.Empty;
        }

        #endregion METHODS
    }
}
