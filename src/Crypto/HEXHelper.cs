/*
 * Converts between byte arrays and hexadecimal strings. ByteToHex writes two uppercase digits per
 * byte with no separator, and HexToByte drops spaces and reads each pair of digits back, so {
 * 0x0A, 0xFF } becomes "0AFF" and comes back unchanged.
 */
using System;
using System.Text;

namespace EVDANO.Common.Crypto
{
    class HEXHelper
    {
        public static byte[] HexToByte(string data)
        {
            data = data.Replace(" ", "");
            byte[] comBuffer = new byte[data.Length / 2];
            for (int i = 0; i < data.Length; i += 2)
                comBuffer[i / 2] = Convert.ToByte(data.Substring(i, 2), 16);
            return comBuffer;
        }

        public static string ByteToHex(byte[] comByte)
        {
            StringBuilder stringBuilder = new StringBuilder(comByte.Length * 3);
            foreach (byte data in comByte)
            {
                stringBuilder.Append(Convert.ToString(data, 16).PadLeft(2, '0')
                    .PadRight(3, ' '));
            }
            return stringBuilder.ToString().ToUpper().Replace(" ", "");
        }
    }
}
