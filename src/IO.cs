/*
 * Low-level helpers for dBASE-style binary files. They read fixed-width GB2312 text fields,
 * trimmed at the first zero byte and of trailing spaces, and convert them to strings or doubles.
 * Structs are read and written through pinned byte arrays and Marshal. Reverse-order writers flip
 * the bytes from ToByteArray, so on a little-endian machine they emit big-endian values.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EVDANO.Common
{
    /// <summary>
    /// 参考《Data Storage in the dBASE Format》
    /// </summary>
    internal class IO
    {
        /// <summary>
        /// 将byte[]转成string
        /// </summary>
        public static string ByteArray2String(byte[] bytes)
        {
            // Counts bytes up to the first zero, then steps back over trailing spaces and zeros.
            // "AB \0" gives 3, then 2, then 1, so "AB" is kept. An all-zero or empty array ends at
            // -1 and yields an empty string.
            int stringLength = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                {
                    break;
                }
                stringLength++;
            }
            if (stringLength == bytes.Length)
            {
                stringLength--;
            }
            while (stringLength > -1 && (bytes[stringLength] == 32 || bytes[stringLength] == 0))
            {
                stringLength--;
            }
            byte[] stringB = new byte[stringLength + 1];
            Array.Copy(bytes, 0, stringB, 0, stringLength + 1);
            return Encoding.GetEncoding("GB2312").GetString(stringB);
        }
        /// <summary>
        /// 读取结构体
        /// </summary>
        public static void Read(BinaryReader br, Type dataType, ref object data)
        {
            // Reads exactly as many bytes as the struct's marshalled size and pins them so
            // PtrToStructure can read their address. The handle is freed right after.
            GCHandle gch = GCHandle.Alloc(br.ReadBytes(Marshal.SizeOf(dataType)), GCHandleType.Pinned);
            data = Marshal.PtrToStructure(gch.AddrOfPinnedObject(), dataType);
            gch.Free();
        }
        /// <summary>
        /// 按照dbf文件读取浮点型数据,需要将GB2312字符串转为数值
        /// </summary>
        public static double ReadDouble(FileStream fs, int length, int precision)
        {
            byte[] bd = new byte[length];
            fs.Read(bd, 0, length);
            return Convert.ToDouble(ByteArray2String(bd));
        }
        /// <summary>
        /// 按照dbf文件读取字符串数据，需要将GB2312字符串转为字符串
        /// </summary>
        /// <param name="fs">文件流</param>
        /// <param name="length">字符串长度</param>
        /// <returns>字符串</returns>
        public static string ReadString(FileStream fs, int length)
        {
            byte[] bd = new byte[length];
            fs.Read(bd, 0, length);
            return ByteArray2String(bd);
        }
        /// <summary>
        /// 从结构体获取字节数组
        /// </summary>
        public static byte[] ToByteArray(object obj, Type typeStruct)
        {
            int rawsize = Marshal.SizeOf(typeStruct);
            byte[] rawdatas = new byte[rawsize];
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            Marshal.StructureToPtr(obj, buffer, false);
            handle.Free();
            return rawdatas;
        }
        /// <summary>
        /// 写入结构体
        /// </summary>
        public static void Write(BinaryWriter bw, Type dataType, ref object data)
        {
            // The bytes are marshalled back into data before being written, so data comes back as
            // a fresh boxed copy of what was written.
            byte[] buffer = ToByteArray(data, dataType);
            GCHandle gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            data = Marshal.PtrToStructure(gch.AddrOfPinnedObject(), dataType);
            gch.Free();
            bw.Write(buffer);
        }
        public static void WriteInverseFloat(BinaryWriter bw, float f)
        {
            byte[] fb = ToByteArray(f, typeof(float));
            byte b20 = fb[2];
            byte b30 = fb[3];
            fb[3] = fb[0];
            fb[2] = fb[1];
            fb[1] = b20;
            fb[0] = b30;
            bw.Write(fb);
        }
        public static void WriteInverseInt(BinaryWriter bw, int value)
        {
            // Reverses the four bytes: 1 becomes 01 00 00 00 from ToByteArray on a little-endian
            // host, and is written as 00 00 00 01.
            byte[] bs = ToByteArray(value, typeof(int));
            byte b2 = bs[2]; byte b3 = bs[3];
            bs[3] = bs[0]; bs[2] = bs[1]; bs[1] = b2; bs[0] = b3;
            bw.Write(bs);
        }
        public static void WriteInverseLong(BinaryWriter bw, long l)
        {
            byte[] lb = ToByteArray(l, typeof(long));
            byte buffer = lb[0];
            byte buffer2 = lb[1];
            byte buffer3 = lb[2];
            byte buffer4 = lb[3];
            lb[0] = lb[7];
            lb[1] = lb[6];
            lb[2] = lb[5];
            lb[3] = lb[4];
            lb[4] = buffer4;
            lb[5] = buffer3;
            lb[6] = buffer2;
            lb[7] = buffer;
            bw.Write(lb);
        }
        public static void WriteInverseShort(BinaryWriter bw, short s)
        {
            byte[] sBytes = ToByteArray(s, typeof(short));
            byte buffer = sBytes[0];
            sBytes[0] = sBytes[1];
            sBytes[1] = buffer;
            bw.Write(sBytes);
        }
        /// <summary>
        /// 倒序写短整型
        /// </summary>
        public static void WriteInverseUshort(BinaryWriter bw, ushort us)
        {
            byte[] sBytes = ToByteArray(us, typeof(short));
            byte buffer = sBytes[0];
            sBytes[0] = sBytes[1];
            sBytes[1] = buffer;
            bw.Write(sBytes);
        }
        public static void WriteStringWrap(BinaryWriter bw, string s)
        {
            byte[] sBytes = Encoding.GetEncoding("gb2312").GetBytes(s);
            // BinaryWriter writes the byte count, not the character count, as a 4-byte
            // little-endian int before the GB2312 bytes.
            bw.Write(sBytes.Length);
            bw.Write(sBytes);
        }
    }
}
