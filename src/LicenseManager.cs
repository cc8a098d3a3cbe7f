/*
 * Produces two encrypted strings with DESHelper and the class's fixed key. One is a serial number
 * built from an expiry date; the other is a license built from a serial number padded with a
 * random letter.
 */
using System;
using System.Collections.Generic;
using System.Management;
using EVDANO.Common.Crypto;

namespace EVDANO.Common
{
    public class LicenseManager
    {
        private const string key = "DES_KEY_PLACEHOLDER";

        public string GetSerialNo(string user,DateTime expiredDate)
        {
            List<string> lsCupID = SystemInfo.GetCupID();
            string cupID = string.Empty;
            if (lsCupID.Count > 0)
            {
                cupID = lsCupID[0];
            }
            List<string> lsHardDriID = SystemInfo.GetHDID();
            string harDrivID = string.Empty;
            if (lsHardDriID.Count > 0)
            {
                harDrivID = lsHardDriID[0];
            }
            //序列号由过期日期加密生成
            string sn = expiredDate.ToString("yyyy-MM-dd");
            // The output is the encrypted yyyy-MM-dd text of the expiry date.
            return DESHelper.Encrypt(sn,key);
        }

        public string GetLicense(string serNo)
        {
            // A serial shorter than 32 characters gives null instead of a license.
            if (serNo.Length < 32)
                return null;
            // Next excludes its upper bound, so the letter is one of A to D. It is inserted after
            // the first character and appended: "XYZ" with C becomes "XCYZC".
            char ch = (char)(new Random().Next(65, 69));
            serNo = serNo.Insert(1, ch.ToString());
            serNo += ch.ToString();
            return DESHelper.Encrypt(serNo,key);
        }
    }
}
