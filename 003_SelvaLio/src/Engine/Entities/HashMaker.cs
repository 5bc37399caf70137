/*
 * Computes MD5 digests of raw bytes or of a string's UTF-8 encoding, and compares two digests byte
 * by byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace SelvaLio.Engine.Entities
{
    public static class HashMaker
    {
        public static byte[] MakeMD5(byte[] Data)
        {
#pragma warning disable CA5351
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Data);
            }
#pragma warning restore CA5351
        }

        public static byte[] MakeMD5(string Data)
        {
#pragma warning disable CA5351
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(Data));
            }
#pragma warning restore CA5351
        }

        /// <summary>
        /// Returns false if either array is null, if the first is empty (so two empty arrays do not
        /// match) or if the lengths differ. Otherwise it stops at the first byte that differs.
        /// </summary>
        public static bool CheckHashes(byte[] hash1, byte[] hash2)
        {
            if (hash1 == null || hash2 == null)
                return false;

            if (hash1.Length == 0)
                return false;

            if (hash1.Length != hash2.Length)
                return false;

            for (int i = 0; i < hash1.Length; i++)
                if (hash1[i] != hash2[i])
                    return false;

            return true;
        }
    }
}
