/*
 * Compresses and decompresses whole byte arrays in memory in gzip format. Each method copies the
 * input into a MemoryStream, rewinds it and pumps it through a GZipStream in 1 KB chunks with
 * CopyStream, then returns the result as a new array.
 */
using System.IO;
using System.IO.Compression;

namespace SelvaLio.Engine.Entities
{
    public static class GZip
    {
        public static byte[] Compress(byte[] Data)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                buffer.Write(Data, 0, Data.Length);
                buffer.Flush();
                buffer.Seek(0, SeekOrigin.Begin);


                using (MemoryStream mem = new MemoryStream())
                using (GZipStream gzip = new GZipStream(mem, CompressionMode.Compress))
                {
                    CopyStream(buffer, gzip);
                    // Closing the GZipStream writes its final block and footer into mem, so it
                    // must happen before mem is read. ToArray still works on a closed
                    // MemoryStream.
                    gzip.Close();
                    buffer.Close();                    

                    mem.Close();
                    return mem.ToArray();
                }
            }
        }	    
		
        /// <summary>
        /// Input must be gzip data, such as Compress output; GZipStream throws InvalidDataException
        /// on a bad header.
        /// </summary>
        public static byte[] Decompress(byte[] Data)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                buffer.Write(Data, 0, Data.Length);
                buffer.Flush();
                buffer.Seek(0, SeekOrigin.Begin);

                using (MemoryStream mem = new MemoryStream())
                using (GZipStream gz = new GZipStream(buffer, CompressionMode.Decompress))
                {
                    CopyStream(gz, mem);
                    gz.Flush();

                    mem.Flush();
                    return mem.ToArray();
                }
            }
        }

        static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] data = new byte[1024];
            int read;

            // Read returns 0 only at end of stream, which ends the loop. Each write uses the count
            // actually read, so a short last chunk is copied exactly.
            while ((read = input.Read(data, 0, data.Length)) > 0)
            {
                output.Write(data, 0, read);
            }

            output.Flush();
        }
    }
}
