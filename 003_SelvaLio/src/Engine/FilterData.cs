/*
 * Exposes a native engine library through cdecl P/Invoke imports for filter status, version,
 * licence and installation identifier. Managed helpers sit on top: they turn the returned UTF-8
 * pointers into strings, parse the identifier into a Guid, and run a term replacement over a
 * copied character buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    public class FilterData
    {
        public enum StatusFilter
        {
            Disable = 0,
            Active = 1,
            Stop = 2,
            Pause = 3
        }

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ChangeStatusFilter(StatusFilter status, double period);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetStatusFilter(ref StatusFilter status, ref double period);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetVersionDraroVia(out int version, out int typeCF);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetVersionDisplayDraroVia();

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PutLicenseDraroVia(string licence, string login);

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetGuidInstallation();

        [DllImport("NPEnginelib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool TermReplaceInParam(string term, [In, Out] char[] query);

        public static string GetVersionDisplayDraroViaString()
        {
            var ret = GetVersionDisplayDraroVia();
            // A zero pointer becomes null. Otherwise the text is read as UTF-8 up to its first
            // zero byte.
            return ret == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(ret);
        }

        public static string GetGuidInstallationString()
        {
            var ptr = GetGuidInstallation();
            return ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(ptr);
        }

        public static Guid GetGuidInstallation_GUID()
        {
            var guid = Guid.Empty;
            var str = GetGuidInstallationString();
            if (!String.IsNullOrEmpty(str))
            {
                // TryParse sets the out value to Guid.Empty on failure, so null, empty or
                // malformed text all yield Guid.Empty.
                _ = Guid.TryParse(str, out guid);
            }
            return guid;
        }

        public static bool IsValidGuidInstallation(String strGuid)
        {
            var guid = Guid.Empty;
            if (!String.IsNullOrEmpty(strGuid))
            {
                // Text of all zeros parses successfully, so the extra comparison is what rejects
                // Guid.Empty.
                return Guid.TryParse(strGuid, out guid) && guid != Guid.Empty;
            }
            return false;
        }

        public static string TermReplaceInParam(string term, string query)
        {
            // The buffer is exactly as long as query, so the native call cannot return longer
            // text. A null query throws here.
            char[] buf = query.ToCharArray();
            if (TermReplaceInParam(term, buf))
            {
                return new string(buf);
            }
            // On failure this returns an empty string, not the unchanged query.
            return String.Empty;
        }
    }
}
