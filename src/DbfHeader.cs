/*
 * Mirrors, field by field, the 32-byte header at the start of a DBF file. Sequential layout with
 * Pack = 1 stops the runtime from inserting padding, so the marshalled size is 32 bytes. It also
 * keeps NumRecord at offset 4, HeaderLength at 8, RecordLength at 10, MDX at 28 and
 * LanguageDriverID at 29.
 */
using System.Runtime.InteropServices;

namespace EVDANO.Common
{
    /// <summary>
    /// DBF文件头，32字节
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DbfHeader
    {
        public byte version;            //文件版本
        public byte year;               //最近更新日期年        
        public byte month;              //最近更新日期月        
        public byte day;                //最近更新日期日
        public int NumRecord;           //整个文件中包含的记录数
        public short HeaderLength;      //文件头的字节数量
        public short RecordLength;      //文件中记录的长度
        public short updateInfo1;       //用于更新信息，起保留作用
        public byte unCompleted;        //表示事务开始
        public byte dBASE_IV;           //用于标识 ENCRYPTION 标志
        public byte user_1;
        public byte use_2;
        public byte user_3;
        public byte user_4;
        public byte user_5;
        public byte user_6;
        public byte user_7;
        public byte user_8;
        public byte user_9;
        public byte user_10;
        public byte user_11;
        public byte user_12;
        public byte MDX;                //标识有无生产MDX
        public byte LanguageDriverID;   //语言驱动标识
        public short updateInfo2;       //更新信息，保留
    }
}
