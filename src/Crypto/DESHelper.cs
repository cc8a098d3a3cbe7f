/*
 * Encrypts and decrypts UTF-8 text with DES and writes the ciphertext as uppercase hexadecimal
 * with no separators, via HEXHelper. Each call derives an 8-byte key from the key string through
 * GetKey and uses an IV of eight zero bytes, so the same text and key give the same ciphertext.
 * The public overloads default to CBC mode, and another overload takes any CipherMode, which
 * decryption must match. EncryptConnectionion and DecryptConnectionion apply the built-in
 * ConnStrKey. Their decrypted results are memoised per ciphertext in a shared dictionary guarded
 * by lockobj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EVDANO.Common.Crypto
{
    public class DESHelper
    {
        private DESHelper()
        {

        }

        /// <summary>
        /// Maps each connection ciphertext to its decrypted text. Entries are only ever added, and
        /// every read and write goes through lockobj.
        /// </summary>
        static Dictionary<string, string> ConnDecryptStrDict = new Dictionary<string, string>();
        static object lockobj = new object();
        const string ConnStrKey = "YOUR_CONNECTION_KEY";

        /// <summary>
        /// 加密连接
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string EncryptConnectionion(string conn)
        {
            return Encrypt(conn, ConnStrKey);
        }

        /// <summary>
        /// 解密连接
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static string DecryptConnectionion(string conn)
        {
            lock (lockobj)
            {
                if (ConnDecryptStrDict.ContainsKey(conn))
                {
                    return ConnDecryptStrDict[conn];
                }
            }

            // Decryption runs outside the lock so that callers do not wait on each other. Two
            // callers may decrypt the same text at once, and the second ContainsKey check keeps
            // Add from throwing on the duplicate.
            string result = Decrypt(conn, ConnStrKey);

            lock (lockobj)
            {
                if (ConnDecryptStrDict.ContainsKey(conn) == false)
                {
                    ConnDecryptStrDict.Add(conn, result);
                }
            }
            return result;
        }

        public static string Encrypt(string toEncrypt, string sKey, CipherMode mode)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] inputByteArray = Encoding.UTF8.GetBytes(toEncrypt);

                des.Mode = mode;
                des.Key = GetKey(sKey);
                // Decrypt sets the same zero IV, which it needs in CBC mode to recover the first
                // block.
                des.IV = new byte[8];
                MemoryStream ms;
                using (ms = new System.IO.MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(),
                        CryptoStreamMode.Write))
                    {

                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        // FlushFinalBlock writes the padded last block before the stream is read.
                        // Example: 5 UTF-8 bytes give 8 bytes of ciphertext, or 16 hex characters,
                        // while 8 bytes give 16 bytes of ciphertext.
                        cs.FlushFinalBlock();
                        cs.Close();
                    }
                }
                // MemoryStream.ToArray still works after the stream is closed, so it can be read
                // here after the using block has disposed it.
                string str = HEXHelper.ByteToHex(ms.ToArray());

                ms.Close();
                return str;

            }
        }

        public static string Decrypt(string toDecrypt, string sKey, CipherMode mode)
        {
            // A null ciphertext returns null instead of throwing.
            if (toDecrypt == null)
            {
                return null;
            }

            try
            {
                // Odd-length or non-hex text throws here. A wrong key or mode typically throws
                // CryptographicException at the padding check. Both reach the caller.
                byte[] inputByteArray = HEXHelper.HexToByte(toDecrypt);

                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    des.Mode = mode;
                    des.Key = GetKey(sKey);
                    des.IV = new Byte[8];

                    MemoryStream ms = new System.IO.MemoryStream();
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(),
                        CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);

                        cs.FlushFinalBlock();
                        cs.Close();
                    }
                    string str = Encoding.UTF8.GetString(ms.ToArray());
                    ms.Close();
                    return str;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 加密和解密共用的8字节密钥：取前8个字符，不足8字节时以0补足
        /// </summary>
        private static byte[] GetKey(string sKey)
        {
            byte[] keyByteArray = new byte[8];
            // Example: "abcdefghij" gives the UTF-8 bytes of "abcdefgh", and "abc" gives those 3
            // bytes followed by five zero bytes. A null key throws at sKey.Length.
            if (sKey.Length >= 8)
            {
                keyByteArray = UTF8Encoding.UTF8.GetBytes(sKey.Substring(0, 8));
            }
            else
            {
                byte[] temp = UTF8Encoding.UTF8.GetBytes(sKey);
                if (temp.Length <= keyByteArray.Length)
                {
                    for (int i = 0; i < temp.Length; i++)
                    {
                        keyByteArray[i] = temp[i];
                    }
                }
            }
            return keyByteArray;
        }

        public static string Encrypt(string toEncrypt, string sKey)
        {
            return Encrypt(toEncrypt, sKey, CipherMode.CBC);
        }

        public static string Decrypt(string toDecrypt, string sKey)
        {
            return Decrypt(toDecrypt, sKey, CipherMode.CBC);
        }
    }
}
