/*
 * Declares the internal RSAHelper class, which has no members.
 */
using System.Security.Cryptography;

namespace EVDANO.Common.Crypto
{
    internal class RSAHelper
    {
    }
}
