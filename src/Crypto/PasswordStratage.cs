/*
 * Turns a password policy into checks. Subclasses supply the length bounds, whether an empty
 * password is allowed, a default plain password and the CryptoStratage that stores passwords.
 * Equal compares a plain password with stored ciphertext. It decrypts the ciphertext when the
 * cryptor is reversible, and otherwise encrypts the plain text and compares the two ciphertexts.
 * CheckPassword returns a numeric code, and ResetPassword returns the encrypted default.
 */
namespace EVDANO.Common.Crypto
{
    public abstract class PasswordStratage
    {
        protected abstract int MinLength { get; }

        protected abstract int MaxLength { get; }

        protected abstract bool AllowEmptyPassword { get; }

        /// <summary>
        /// 默认密码，明文
        /// </summary>
        protected abstract string DefaultPassword { get; }

        protected abstract CryptoStratage Cryptor { get; }

        /// <summary>
        /// 将明文进行加密处理
        /// </summary>
        public string Encrypt(string plainPass)
        {
            return Cryptor.Encrypt(plainPass);
        }

        /// <summary>
        /// 检查明文和密文是否匹配
        /// </summary>
        /// <param name="plainPass"></param>
        /// <param name="cryptedPass"></param>
        /// <returns></returns>
        public virtual bool Equal(string plainPass, string cryptedPass)
        {
            if (Cryptor.CanRevert)
            {
                string value = Cryptor.Decrypt(cryptedPass);
                if (value != null && value.Equals(plainPass))
                    return true;
                return false;
            }
            else
            {
                string value = Cryptor.Encrypt(plainPass);
                if (value != null && value.Equals(cryptedPass))
                    return true;
                return false;
            }
        }

        public virtual string ResetPassword()
        {
            return Cryptor.Encrypt(DefaultPassword);
        }

        /// <summary>
        /// 检查指定的密码是否符合规范，返回0表示符合，返回其他值表示不符合.
        /// </summary>
        /// <param name="plainPass"></param>
        /// <returns></returns>
        public virtual int CheckPassword(string plainPass)
        {
            // Returns 1 for an empty or null password when empty ones are not allowed, 2 when
            // shorter than MinLength and 3 when longer than MaxLength, tested in that order. A
            // bound of 0 or less turns its test off. Example: with MinLength 6, "abc" returns 2.
            if (!AllowEmptyPassword && string.IsNullOrEmpty(plainPass))
                return 1;
            if (MinLength > 0 && plainPass.Length < MinLength)
                return 2;
            if (MaxLength > 0 && plainPass.Length > MaxLength)
                return 3;
            return 0;
        }
    }
}
