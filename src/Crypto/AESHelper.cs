/*
 * Encrypts and decrypts UTF-8 text with RijndaelManaged in ECB mode with PKCS7 padding, taking and
 * returning the ciphertext as Base64. Encrypt and Decrypt first force the key to exactly 32 ASCII
 * characters, so they accept a key string of any length. Encrypt2 and Decrypt2 use the UTF-8 bytes
 * of the key as given. Text from Encrypt decrypts with Decrypt, and text from Encrypt2 decrypts
 * with Decrypt2, given the same key string. The two pairs agree only when the key is exactly 32
 * ASCII characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EVDANO.Common.Crypto
{
    public class AESHelper
    {
        public static string Encrypt(string toEncrypt, string sKey)
        {
            //扩充有效密码串确保过MSDN密码串检测
            byte[] bKey;
            // Example: a 40-character key keeps its first 32 characters, and a 10-character key
            // gets 22 trailing spaces. Either way the result is 32 bytes, a 256-bit key, with any
            // non-ASCII character encoded as '?'.
            if (sKey.Length >= 32)
                bKey = Encoding.ASCII.GetBytes(sKey.Substring(0, 32));
            else
                bKey = Encoding.ASCII.GetBytes(sKey.PadRight(32)); //PadRight为空时填充32位

            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = bKey,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            //返回加密值
            ICryptoTransform cTransform = rm.CreateEncryptor();
            // ECB does not use the IV, so the IV that RijndaelManaged generates does not affect
            // the output, and decryption needs only the key.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt, string sKey)
        {
            byte[] bKey;
            if (sKey.Length >= 32)
                bKey = Encoding.ASCII.GetBytes(sKey.Substring(0, 32));
            else
                bKey = Encoding.ASCII.GetBytes(sKey.PadRight(32)); //PadRight为空时填充32位

            // Text that is not Base64 throws FormatException. A wrong key or altered data
            // typically fails the PKCS7 padding check in TransformFinalBlock and throws
            // CryptographicException.
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = bKey,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            //返回解密值
            ICryptoTransform cTransform = rm.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        //加密方法
        public static string Encrypt2(string encryptStr, string key)
        {
            //密钥
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes(key);

            //待加密明文数组
            byte[] originalArray = System.Text.Encoding.UTF8.GetBytes(encryptStr);

            //选择加密算法
            RijndaelManaged rijndael = new RijndaelManaged();

            // The UTF-8 key must be 16, 24 or 32 bytes long; any other length throws when the key
            // is set.
            rijndael.Key = bKey;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(originalArray, 0, originalArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        //解密方法
        public static string Decrypt2(string decryptStr, string key)
        {
            //密钥
            byte[] bKey = Encoding.UTF8.GetBytes(key);

            //待解密密文数组
            byte[] originalArray = Convert.FromBase64String(decryptStr);

            //选择加密算法
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Key = bKey;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(originalArray, 0, originalArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }
    }
}
