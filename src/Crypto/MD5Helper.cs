/*
 * Computes MD5 digests of UTF-8 text and of files and formats them as lowercase hex. Md5 returns
 * all 32 digits, and Md5_16 returns the 16 digits of digest bytes 4 through 11. The overloads that
 * take pass hash repeatedly, feeding each hex result, set to the requested case, into the next
 * round. The number of rounds is held between 1 and 100. Md5File streams the file through the hash
 * rather than reading it into memory first.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EVDANO.Common.Crypto
{
    /// <summary>
    /// The MD5 message-digest algorithm takes as input a message of arbitrary length and produces
    /// as output a 128-bit "fingerprint" or "message digest" of the input.
    /// </summary>
    public class MD5Helper
    {
        private MD5Helper()
        {
        }

        private static byte[] Md5Byte(string str)
        {
            MD5 md5 = MD5.Create();
            return md5.ComputeHash(Encoding.GetEncoding("UTF-8").GetBytes(str));
        }

        /// <summary>
        /// 加密/验证Md5，16位
        /// </summary>
        /// <param name="str"></param>
        public static string Md5_16(string str)
        {
            return GetMd5String(Md5Byte(str), 16);
        }

        public static string Md5_16(string str, int pass, bool upperCase)
        {
            // Example: a pass of 0 or -5 runs one round and 500 runs 100 rounds; a pass of 2
            // returns Md5_16 of the first 16-digit result.
            if (pass < 1)
                pass = 1;
            else if (pass > 100)
                pass = 100;

            string result = str;
            for (int i = 1; i <= pass; i++)
            {
                result = Md5_16(result);
                // Case matters for later rounds, because uppercase and lowercase hex are different
                // input strings and hash to different digests.
                if (upperCase)
                    result = result.ToUpper();
                else
                    result = result.ToLower();
            }
            return result;
        }

        public static string Md5(string str)
        {
            return GetMd5String(Md5Byte(str), 32);
        }

        public static string Md5(string str, int pass, bool upperCase)
        {
            if (pass < 1)
                pass = 1;
            else if (pass > 100)
                pass = 100;

            string result = str;
            for (int i = 1; i <= pass; i++)
            {
                result = Md5(result);
                if (upperCase)
                    result = result.ToUpper();
                else
                    result = result.ToLower();
            }
            return result;
        }

        /// <summary>
        /// 文件返回的32位文件摘要
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static string Md5File(string filepath)
        {
            try
            {
                // FileShare.Read lets other readers keep the file open. If another process holds
                // the file open for writing, the open throws and the exception reaches the caller.
                using (FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    byte[] hash_byte = md5.ComputeHash(fileStream);
                    return GetMd5String(hash_byte, 32);
                }
            }
            catch
            {
                throw;
            }//file is open;e.g:word file is opened
        }

        private static string GetMd5String(byte[] hash_byte, int bit)
        {
            StringBuilder stringBuilder = new StringBuilder();

            switch (bit)
            {
                // Bytes 4 to 11 are the middle 8 of the 16-byte digest, which gives hex digits 8
                // to 23 of the full 32-digit form.
                case 16:
                    //中间16位
                    for (int i = 4; i < 12; i++)
                    {
                        stringBuilder.Append(hash_byte[i].ToString("x2"));
                    }
                    break;
                case 32:
                    //32位
                    for (int i = 0; i < 16; i++)
                    {
                        stringBuilder.Append(hash_byte[i].ToString("x2"));
                    }
                    break;
                // Any other bit value prints every byte of the array, which for an MD5 digest is
                // the same as the 32 case.
                default:
                    for (int i = 0; i < hash_byte.Length; i++)
                    {
                        stringBuilder.Append(hash_byte[i].ToString("x2"));
                    }
                    break;
            }
            // ToString("x2") already produces lowercase, so ToLower leaves the text unchanged.
            return stringBuilder.ToString().ToLower();
        }
    }
}
