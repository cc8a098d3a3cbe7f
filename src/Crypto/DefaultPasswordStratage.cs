/*
 * Sets the default password rules: no length limits, since both bounds are 0, and empty passwords
 * are rejected. Resetting uses a fixed default. Storage goes through a reversible
 * DefaultCryptoStratage, created anew on each Cryptor access.
 */
namespace EVDANO.Common.Crypto
{
    public class DefaultPasswordStratage : PasswordStratage
    {
        protected override int MinLength
        {
            get { return 0; }
        }

        protected override int MaxLength
        {
            get { return 0; }
        }

        protected override bool AllowEmptyPassword
        {
            get { return false; }
        }

        protected override string DefaultPassword
        {
            get { return "1"; }
        }

        protected override CryptoStratage Cryptor
        {
            get { return new DefaultCryptoStratage(); }
        }
    }
}
