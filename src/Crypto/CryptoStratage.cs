/*
 * Defines the contract for interchangeable string and byte encryption schemes, with CanRevert
 * telling whether ciphertext can be turned back into plain text. Convert re-encrypts under another
 * scheme by decrypting with this one and encrypting the result with the new one. It refuses up
 * front when this scheme cannot be reversed.
 */
using System;

namespace EVDANO.Common.Crypto
{
    public abstract class CryptoStratage
    {
        public abstract bool CanRevert { get; }

        /// <summary>
        /// 加密数据
        /// </summary>
        public abstract string Encrypt(string plain);

        public abstract byte[] Encrypt(byte[] src);

        /// <summary>
        /// 解密，如果密码学算法不可逆，则会抛出异常
        /// </summary>
        /// <param name="crypted"></param>
        /// <returns></returns>
        public abstract string Decrypt(string crypted);

        public abstract byte[] Decrypt(byte[] src);


        /// <summary>
        /// 将指定的密文通过解密，转换为使用另外的加密算法加密
        /// </summary>
        public virtual string Convert(string crypted, CryptoStratage newStratage)
        {
            if (!CanRevert)
                throw new NotSupportedException("密文不支持逆向转换");

            string plain;
            plain = Decrypt(crypted);
            return newStratage.Encrypt(plain);
        }
    }
}
