using System;
using EVDANO.Common.LocalConfig;

namespace EVDANO.Common.Crypto
{
    /// <summary>
    /// Reversible string encryption through DESHelper in CBC mode; the byte array overloads throw
    /// NotSupportedException.
    /// </summary>
    public sealed class DefaultCryptoStratage : CryptoStratage
    {
        // The local setting CryptoKey; while it is unset, the key used so far, so stored
        // passwords still decrypt.
        private string key = LocalSettings.Current.GetValue("CryptoKey", "YOUR_CRYPTO_KEY");

        public override bool CanRevert
        {
            // True, so PasswordStratage.Equal checks a password by decrypting the stored value.
            get { return true; }
        }

        public override string Encrypt(string plain)
        {
            return DESHelper.Encrypt(plain, key);
        }

        public override string Decrypt(string crypted)
        {
            return DESHelper.Decrypt(crypted, key);
        }

        public override byte[] Decrypt(byte[] src)
        {
            throw new NotSupportedException();
        }

        public override byte[] Encrypt(byte[] src)
        {
            throw new NotSupportedException();
        }
    }
}
