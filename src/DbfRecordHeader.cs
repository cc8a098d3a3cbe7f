/*
 * Mirrors one 32-byte field descriptor from a DBF header, with Pack = 1 so that the marshalled
 * layout matches the file byte for byte. The eleven Column bytes at offsets 0 to 10 hold the field
 * name. The type letter sits at offset 11, the field length at 16, the decimal count at 17 and MDX
 * at 31.
 */
using System.Runtime.InteropServices;

namespace EVDANO.Common
{

    /// <summary>
    /// DBF文件中的字段信息，每个字段32个字节
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DbfRecordHeader
    {
        public byte Column_1;
        public byte Column_2;
        public byte Column_3;
        public byte Column_4;
        public byte Column_5;
        public byte Column_6;
        public byte Column_7;
        public byte Column_8;
        public byte Column_9;
        public byte Column_10;
        public byte Column_11;      //字段名，包括"\0"的字符数上限不大于10;
        public byte datatype;       //字段数据类型，用ASCII码表示
        public int updateInfo_int;  //保留用于更新
        /// <summary>
        /// A single byte, so the field length can be at most 255.
        /// </summary>
        public byte RecordLength;   //字段长度
        public byte RecordPrecision;//字段精度，在数据类型为N时有效。要求R<=W-2。对F类型的字段，用来指定有效数据的左部字符个数，而不包含左部的空格
        public short updateInfo_short;//保留
        public byte studioID;       //工作区Id
        public byte updateInfo_1;   //保留
        public byte updateInfo_2;   //保留
        public byte updateInfo_3;   //保留
        public byte updateInfo_4;   //保留
        public byte updateInfo_5;   //保留
        public byte updateInfo_6;   //保留
        public byte updateInfo_7;   //保留
        public byte updateInfo_8;   //保留
        public byte updateInfo_9;   //保留
        public byte updateInfo_10;  //保留
        public byte MDX;            //标识此列是否有MDX _Dbf_16字节
    }

}
