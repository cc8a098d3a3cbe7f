/*
 * Holds a fixed two-column layout, a numeric id of width 8 and a text NAME of width 55, and writes
 * a .dbf file from a list of strings. The constructor fills the header and both descriptors, which
 * DbfFile.ImportModel also takes over. Save writes the header, the descriptors and 0x0D, then one
 * record per header.NumRecord with the row number as id and attributes[i] as NAME, and finally
 * 0x1A.
 */
using System.IO;

namespace EVDANO.Common
{
    class MyDbfModel
    {
        /// <summary>
        /// Column names in file order, matching idHeader and nameHeader; DbfFile builds its table
        /// from them.
        /// </summary>
        public static string[] column = { "id","NAME"};
        public DbfHeader header;
        public DbfRecordHeader idHeader;
        public DbfRecordHeader nameHeader;
        public MyDbfModel(int numRecord)
        {
            header.version = 3;//dbf
            // 97 is the 32-byte header plus two 32-byte descriptors plus the terminator, and 64 is
            // the flag byte plus 8 plus 55.
            header.HeaderLength = 97; //标题字节数
            header.RecordLength = 64;// 记录文件头的长度
            header.LanguageDriverID = 0x4D; //中文简体的代码页
            header.NumRecord = numRecord; //要素个数--- 条目个数


            
            //ID
            idHeader.Column_1 = 105; //i
            idHeader.Column_2 = 100; //d
            idHeader.datatype = 78;  // N
            idHeader.RecordLength = 8;//字节个数
            idHeader.RecordPrecision = 0; //小数位数



            //NAME
            nameHeader.Column_1 = 78; //N
            nameHeader.Column_2 = 65; //A
            nameHeader.Column_3 = 77;//M
            nameHeader.Column_4 = 69; //E
            nameHeader.RecordLength = 55;
            nameHeader.datatype = 67;  //C
            nameHeader.RecordPrecision = 0;
        }

        /// <summary>
        /// attributes must hold at least header.NumRecord entries. The file written is path plus
        /// ".dbf".
        /// </summary>
        public void Save(string path, string[] attributes)
        {
            FileStream dbfStream=null;
            BinaryWriter bw=null;
            object obj = null;

            try
            {
                dbfStream = new FileStream(path+".dbf", FileMode.Create);
                bw = new BinaryWriter(dbfStream);
            }
            catch (IOException)
            {
                throw;
            }

            //---------写文件头----------------
                obj = this.header;
                IO.Write(bw, typeof(DbfHeader), ref obj);

             //--------写字段----------
                obj = this.idHeader;
                IO.Write(bw, typeof(DbfHeader), ref obj);

                obj = this.nameHeader;
                IO.Write(bw, typeof(DbfHeader), ref obj);

             //------写结束标志-----------------
                bw.Write((byte)0x0D);
                                             
            //---------写数据------------------
                for (int i = 0; i < header.NumRecord; i++)
                {
                    bw.Write((byte)0x20);
                    // Ids are row numbers counted from 0, right-aligned in 8 characters.
                    writeId(bw, i);
                    writeAttribute(bw, attributes[i]);
                }
            //-----------写结束---------------
                bw.Write((byte)0x1A);
                dbfStream.Close();
        }

        public void writeId(BinaryWriter bw, int id)
        {
            string str = id.ToString();
            int length = str.Length;
            char[] charArray = str.ToCharArray();
            int i;
            for (i = length; i < idHeader.RecordLength; i++)
            {
                bw.Write((byte)0x20);  //从右向左补空格
            }
            for (i = 0; i <length; i++)
            {
                bw.Write((byte)charArray[i]);
            }
        }
        /// <summary>
        /// NAME is left-aligned with trailing spaces or cut to 55 characters. Each char is cast to
        /// a single byte, so the width counts chars, not encoded bytes.
        /// </summary>
        public void writeAttribute(BinaryWriter bw, string attribute)
        {
            int length = attribute.Length;

            int padding = nameHeader.RecordLength - length;
            char[] charArray = attribute.ToCharArray();
            if (padding < 0)
            {
                for (int i = 0; i < nameHeader.RecordLength; i++)
                {
                    bw.Write((byte)charArray[i]);
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    bw.Write((byte)charArray[i]);
                }
                for (int i = 0; i < padding; i++)
                {
                    bw.Write((byte)0x20);  //从右向左补空格
                }
            }
        }
    }
}
