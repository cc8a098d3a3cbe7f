/*
 * Compresses and decompresses gzip data with GZipStream, for byte arrays, Base64 strings and
 * files. The string methods wrap the byte methods: text becomes UTF-8 bytes, then gzip, then
 * Base64, and the same steps run in reverse on the way back. The file methods stream through a
 * 4096-byte buffer and return how many uncompressed bytes they moved. ByteDecompression reports
 * any failure as null, while the other methods let exceptions reach the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace EVDANO.Common.Compression
{
    public class GZipHelper
    {
        #region 压缩文件

        /// <summary>
        /// 压缩字节数组
        /// </summary>
        public static byte[] ByteCompression(byte[] input)
        {
            byte[] outBytes = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // leaveOpen is true so that ms stays usable after the GZipStream is disposed
                    // at the end of this block.
                    using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        gzip.Write(input, 0, input.Length);
                    }
                    // Read only after the GZipStream is disposed, because disposing it writes the
                    // final block and the gzip trailer into ms.
                    outBytes = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return outBytes;
        }

        /// <summary>
        /// 解压缩字节数组
        /// </summary>
        public static byte[] ByteDecompression(byte[] input)
        {
            byte[] outBytes = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    MemoryStream inputStream = new MemoryStream(input);
                    using (GZipStream gzip = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        byte[] bytes = new byte[4096];
                        int n;
                        // Read returns 0 only at the end of the decompressed data, so the loop
                        // copies everything in chunks of up to 4096 bytes.
                        while ((n = gzip.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            ms.Write(bytes, 0, n);
                        }
                    }
                    inputStream.Dispose();
                    inputStream.Close();
                    outBytes = ms.ToArray();
                }
            }
            catch
            {
                // Any error, such as input that is not gzip data or a null array, yields null
                // instead of an exception.
                outBytes = null;
            }
            return outBytes;
        }

        /// <summary>
        /// 压缩字符串
        /// </summary>
        public static string StringCompression(string input)
        {
            // Example: "abc" becomes 3 UTF-8 bytes, which are gzipped and returned as Base64 text.
            // A null input throws from GetBytes.
            return Convert.ToBase64String(ByteCompression(Encoding.UTF8.GetBytes(input)));
        }

        /// <summary>
        /// 解压缩字符串
        /// </summary>
        public static string StringDecompression(string input)
        {
            // Text that is not valid Base64 throws FormatException here, before decompression is
            // tried.
            byte[] bytes = ByteDecompression(Convert.FromBase64String(input));
            // Text that is not gzip gives null, as ByteDecompression does.
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        public static long FileCompression(string inputFile, string outputFile)
        {
            long iFilelength = 0;
            FileInfo fileToCompress = new FileInfo(inputFile);
            using (FileStream inputStream = fileToCompress.OpenRead())
            {
                // File.Create overwrites an output file that already exists.
                using (FileStream outputStream = File.Create(outputFile))
                {
                    using (GZipStream Compress = new GZipStream(outputStream, CompressionMode.Compress))
                    {
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = inputStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            Compress.Write(buffer, 0, read);
                            // Counts the bytes read from the input, so the result is the original
                            // size, not the compressed size.
                            iFilelength += read;
                        }
                    }
                }
            }
            return iFilelength;
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        public static long FileDecompression(string inputFile, string outputFile)
        {
            long iFilelength = 0;
            FileInfo CompressFileToDecompression = new FileInfo(inputFile);
            using (FileStream inputStream = CompressFileToDecompression.OpenRead())
            {
                using (FileStream outputStream = File.Create(outputFile))
                {
                    using (GZipStream Decompress = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = Decompress.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            outputStream.Write(buffer, 0, read);
                            // Counts the decompressed bytes, so the result equals the size of the
                            // file written.
                            iFilelength += read;
                        }
                    }
                }
            }
            return iFilelength;
        }

        #endregion
    }
}
