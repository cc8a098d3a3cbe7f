/*
 * Converts text to and from Base64, using UTF-8 by default or any encoding name that
 * Encoding.GetEncoding accepts. Encoding and decoding must use the same character set for the text
 * to come back unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EVDANO.Common.Crypto
{
    public class BASE64Helper
    {
        public static string Base64Encode(string input)
        {
            return Base64Encode(input, "utf-8");
        }

        public static string Base64Decode(string input)
        {
            return Base64Decode(input, "utf-8");
        }

        public static string Base64Encode(string input, string characterSet)
        {
            byte[] bytes = Encoding.GetEncoding(characterSet).GetBytes(input);
            return Convert.ToBase64String(bytes);
        }

        public static string Base64Decode(string input, string characterSet)
        {
            byte[] bytes = Convert.FromBase64String(input);
            return Encoding.GetEncoding(characterSet).GetString(bytes);
        }

    }
}
