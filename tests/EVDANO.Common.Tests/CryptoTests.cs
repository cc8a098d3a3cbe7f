/*
 * Round-trips data through the GZip, AES, DES and Base64 helpers, checks the MD5 text forms, and
 * exercises the password and crypto strategies and the licence serial. Several cases pin down key
 * handling: short keys are padded and long ones cut, so keys that differ only past the cut, or
 * only in the padding, encrypt alike. The password strategy takes its key from
 * LocalSettings.Current, so the test puts that setting back when it is done.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EVDANO.Common;
using EVDANO.Common.Compression;
using EVDANO.Common.Crypto;
using EVDANO.Common.LocalConfig;
using Xunit;

public class CryptoTests
{
    [Fact]
    public void GZipBytesStringsAndFilesBothWays()
    {
        byte[] data = Encoding.UTF8.GetBytes(new string('数', 500) + "data");
        byte[] packed = GZipHelper.ByteCompression(data);
        // 500 copies of one character compress well, so the packed form must be shorter.
        Assert.True(packed.Length < data.Length);
        Assert.Equal(data, GZipHelper.ByteDecompression(packed));

        Assert.Equal("压缩 text", GZipHelper.StringDecompression(GZipHelper.StringCompression("压缩 text")));

        string folder = Helpers.NewFolder();
        string source = Path.Combine(folder, "a.txt"), packedFile = Path.Combine(folder, "a.gz"), back = Path.Combine(folder, "b.txt");
        File.WriteAllBytes(source, data);
        GZipHelper.FileCompression(source, packedFile);
        GZipHelper.FileDecompression(packedFile, back);
        Assert.Equal(data, File.ReadAllBytes(back));
    }

    [Fact]
    public void BytesThatAreNotGZipDecompressToNull()
    {
        // Input without a GZip header gives null rather than an exception.
        Assert.Null(GZipHelper.ByteDecompression(Encoding.ASCII.GetBytes("plain text, not gzip")));
    }

    [Fact]
    public void AesRoundTripsAndKeysArePaddedOrCut()
    {
        string key32 = "0123456789abcdef0123456789ABCDEF";
        Assert.Equal("机密 text", AESHelper.Decrypt(AESHelper.Encrypt("机密 text", "short"), "short"));
        // AES keys are cut at 32 characters, so the text after the first 32 makes no difference.
        Assert.Equal(AESHelper.Encrypt("text", key32), AESHelper.Encrypt("text", key32 + "ignored"));
        // Short AES keys are padded with spaces up to 32 characters.
        Assert.Equal(AESHelper.Encrypt("text", "k"), AESHelper.Encrypt("text", "k".PadRight(32)));
        Assert.Equal("机密", AESHelper.Decrypt2(AESHelper.Encrypt2("机密", "0123456789abcdef"), "0123456789abcdef"));
        // A wrong key shows up as a CryptographicException on decrypt.
        Assert.ThrowsAny<CryptographicException>(() => AESHelper.Decrypt(AESHelper.Encrypt("text", "right"), "wrong"));
    }

    [Fact]
    public void DesRoundTripsInBothModes()
    {
        string cbc = DESHelper.Encrypt("secret text", "key12345");
        Assert.Equal("secret text", DESHelper.Decrypt(cbc, "key12345"));
        // CBC is the default mode, so naming it gives the same ciphertext.
        Assert.Equal(cbc, DESHelper.Encrypt("secret text", "key12345", CipherMode.CBC));
        string ecb = DESHelper.Encrypt("secret text", "key12345", CipherMode.ECB);
        Assert.NotEqual(cbc, ecb);
        Assert.Equal("secret text", DESHelper.Decrypt(ecb, "key12345", CipherMode.ECB));
        // Null ciphertext decrypts to null.
        Assert.Null(DESHelper.Decrypt(null, "key12345"));

        string conn = DESHelper.EncryptConnectionion("Server=db;Password=p");
        Assert.Equal("Server=db;Password=p", DESHelper.DecryptConnectionion(conn));
        // A second decrypt gives the same text, so the first call leaves nothing behind that the
        // second depends on.
        Assert.Equal("Server=db;Password=p", DESHelper.DecryptConnectionion(conn));
    }

    [Fact]
    public void DesShortKeysAndNonAsciiTextComeBack()
    {
        Assert.Equal("abc", DESHelper.Decrypt(DESHelper.Encrypt("abc", "k1"), "k1"));
        // DES keys shorter than 8 characters are padded with NUL characters, and longer ones are
        // cut at 8.
        Assert.Equal(DESHelper.Encrypt("abc", "k1"), DESHelper.Encrypt("abc", "k1\0\0\0\0\0\0"));
        Assert.Equal(DESHelper.Encrypt("abc", "key12345"), DESHelper.Encrypt("abc", "key12345 and more"));
        Assert.Equal("密码 ünï", DESHelper.Decrypt(DESHelper.Encrypt("密码 ünï", "key"), "key"));
        Assert.ThrowsAny<CryptographicException>(() => DESHelper.Decrypt(DESHelper.Encrypt("abc", "key12345"), "other999"));
    }

    [Fact]
    public void Base64AndMd5()
    {
        Assert.Equal("5rWL6K+V", BASE64Helper.Base64Encode("测试"));
        Assert.Equal("测试", BASE64Helper.Base64Decode("5rWL6K+V"));
        // With gb2312 the same two characters give other bytes, and so other Base64.
        Assert.Equal("suLK1A==", BASE64Helper.Base64Encode("测试", "gb2312"));
        Assert.Equal("测试", BASE64Helper.Base64Decode("suLK1A==", "gb2312"));

        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.Md5("abc"));
        // The 16-character form is the middle of the 32-character one, characters 8 to 23.
        Assert.Equal("3cd24fb0d6963f7d", MD5Helper.Md5_16("abc"));
        // The count repeats the hash: with 2, the uppercased first hash is hashed again, and the
        // flag uppercases the result.
        Assert.Equal(MD5Helper.Md5(MD5Helper.Md5("abc").ToUpper()).ToUpper(), MD5Helper.Md5("abc", 2, true));
        Assert.Equal(MD5Helper.Md5_16(MD5Helper.Md5_16("abc")), MD5Helper.Md5_16("abc", 2, false));
        // A count of 0 still hashes once.
        Assert.Equal(MD5Helper.Md5("abc"), MD5Helper.Md5("abc", 0, false));

        string file = Path.Combine(Helpers.NewFolder(), "abc.txt");
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.Md5File(file));
    }

    [Fact]
    public void Passwords()
    {
        var stratage = new DefaultPasswordStratage();
        string crypted = stratage.Encrypt("密码");

        Assert.True(stratage.Equal("密码", crypted));
        Assert.False(stratage.Equal("other", crypted));
        // ResetPassword returns the stored form of the password "1".
        Assert.True(stratage.Equal("1", stratage.ResetPassword()));
        // CheckPassword gives 1 for null or empty text and 0 otherwise.
        Assert.Equal(1, stratage.CheckPassword(""));
        Assert.Equal(1, stratage.CheckPassword(null));
        Assert.Equal(0, stratage.CheckPassword("x"));

        // The key is a local setting, whose default is the key that stored passwords have so far.
        Assert.Equal(DESHelper.Encrypt("密码", "YOUR_CRYPTO_KEY"), crypted);
        // Once the setting is filled, the strategy encrypts with it instead of the default key.
        LocalSettings.Current.SetValue("CryptoKey", "site key");
        try
        {
            Assert.Equal(DESHelper.Encrypt("密码", "site key"), stratage.Encrypt("密码"));
        }
        finally
        {
            // Emptying the setting brings the default key back for later tests that share
            // LocalSettings.Current, and finally runs this even when the assert fails.
            LocalSettings.Current.SetValue("CryptoKey", "");
        }
    }

    [Fact]
    public void ConvertNeedsAReversibleStratage()
    {
        var des = new DefaultCryptoStratage();
        // Convert decrypts with one strategy and encrypts with the other, so two default
        // strategies give back the same ciphertext.
        Assert.Equal(des.Encrypt("plain"), des.Convert(des.Encrypt("plain"), new DefaultCryptoStratage()));
        Assert.Equal("PLAIN", new UpperCaseHash().Encrypt("plain"));
        // Convert needs the source strategy to decrypt, so a one-way source fails.
        Assert.Throws<NotSupportedException>(() => new UpperCaseHash().Convert("PLAIN", des));
    }

    /// <summary>
    /// A one-way strategy.
    /// </summary>
    private class UpperCaseHash : CryptoStratage
    {
        /// <summary>
        /// CanRevert false is what marks this strategy as one-way to Convert.
        /// </summary>
        public override bool CanRevert { get { return false; } }
        public override string Encrypt(string plain) { return plain.ToUpper(); }
        public override byte[] Encrypt(byte[] src) { throw new NotSupportedException(); }
        public override string Decrypt(string crypted) { throw new NotSupportedException(); }
        public override byte[] Decrypt(byte[] src) { throw new NotSupportedException(); }
    }

    [Fact]
    public void LicenceSerialCarriesTheExpiryDate()
    {
        var manager = new LicenseManager();
        string serial = manager.GetSerialNo("user", new DateTime(2027, 5, 31));

        // The serial is the expiry date as yyyy-MM-dd, DES-encrypted with this key.
        Assert.Equal("2027-05-31", DESHelper.Decrypt(serial, "DES_KEY_PLACEHOLDER"));
        Assert.NotNull(manager.GetLicense(serial));
        // A serial cut short does not decrypt, and GetLicense gives null instead of throwing.
        Assert.Null(manager.GetLicense(serial.Substring(0, 31)));
    }
}
