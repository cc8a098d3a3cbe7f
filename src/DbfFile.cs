/*
 * Reads and writes dBASE-style table files. Each file has a fixed header, one 32-byte descriptor
 * per column ended by 0x0D, then fixed-width text records that each start with a flag byte, and a
 * final 0x1A. The reading constructor and GetDbFileMainAttributes parse this layout. AddColumn,
 * AddRecord and the Remove methods edit columnHeaders, table and header together, and Save calls
 * Refresh to recompute counts and lengths before writing. Numbers are stored as right-aligned text
 * or e-notation built by ToDbfStandard, and names and text fields use GB2312 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Text;
using System.Data;

namespace EVDANO.Common
{
    public class DbfFile
    {
        /// <summary>
        /// Shared starting values: ConstructRecordHeader, DefaultHeader and DefaultRecordHeader
        /// start from these and then set their own fields.
        /// </summary>
        protected static DbfRecordHeader defaultDbfRecordHeader=new DbfRecordHeader();
        protected static DbfHeader defaultDbfHeader = new DbfHeader();
        /// <summary>
        /// Column descriptors in file order. Index j here must match column j of table, because
        /// Save and the reading constructor pair them by position.
        /// </summary>
        public List<DbfRecordHeader> columnHeaders = new List<DbfRecordHeader>();
        /// <summary>
        /// Holds counts and byte lengths. The edit methods adjust them one step at a time, and
        /// Refresh recomputes them before every Save.
        /// </summary>
        public DbfHeader header;
        public DbfTable table;

        public DbfFile()
        {
            // An empty file: DefaultHeader gives a header sized for no columns and no records.
            header = DefaultHeader;
            table = new DbfTable();
        }

        public DbfFile(int numRecords)
        {
            // ImportModel already sets table to zero records, and it is replaced here with one
            // sized for numRecords. header.NumRecord keeps the model's 0 until Refresh recounts
            // the records.
            ImportModel();
            table = new DbfTable(numRecords, MyDbfModel.column);
            
        }
        public DbfFile(string dbfFileName, bool readTable)
        {
            // FileMode.Open requires the file to exist.
            FileStream fileStream = new FileStream(dbfFileName, FileMode.Open);
            BinaryReader binaryReader = new BinaryReader(fileStream);

            object obj = null;
            // dbf Header
            IO.Read(binaryReader, typeof(DbfHeader), ref obj);
            header = (DbfHeader)obj;
            // Column Headers
            #region

            int i, j;
            // The record count comes from the header, not from the file size, and the record loop
            // below trusts it.
            int numRecord = ((DbfHeader)obj).NumRecord;
            List<string> columns = new List<string>();
            i = 0;
            // A 0x0D byte where a descriptor would start ends the column list. Any other byte is
            // given back with Seek(-1), so IO.Read gets the descriptor from its first byte.
            // Records are taken to follow the terminator directly.
            while (binaryReader.ReadByte() != 0x0D)
            {
                fileStream.Seek(-1L, SeekOrigin.Current);
                IO.Read(binaryReader, typeof(DbfRecordHeader), ref obj);
                DbfRecordHeader temp = (DbfRecordHeader)obj;
                this.columnHeaders.Add(temp);
                string column = GetColumnNameFromHeader(temp);
                columns.Add(column);
                
                
                i++;
            }


            if (readTable)
            {
                // i now counts the descriptors read. With readTable false, table is never assigned
                // here, so the table-based methods need readTable true.
                int numColumns = i;
                this.table = new DbfTable(numRecord, columns);
                i = 0;
                for (; i < numRecord; i++)
                {
                    // Skips the one-byte deletion flag that leads each record.
                    fileStream.Seek(1L, SeekOrigin.Current);
                    for (j = 0; j < numColumns; j++)
                    {
                        // 'N' and 'F' fields are parsed with their declared width and decimals.
                        // Any exception from the parse, not only one from a blank field, stores 0
                        // and lets the read go on.
                        if (columnHeaders[j].datatype == 'N' || columnHeaders[j].datatype=='F')
                        {
                            try
                            {
                                double d = IO.ReadDouble(fileStream, columnHeaders[j].RecordLength, columnHeaders[j].RecordPrecision);
                                this.table.records[i][j] = d;
                                
                            }
                            catch
                            {
                                // 若为空串，则返回0
                                this.table.records[i][j] = 0;

                            }

                        }
                        else
                        {
                            // Every other type, including 'C', is kept as a string read over the
                            // full field width.
                            this.table.records[i][j] = IO.ReadString(fileStream, this.columnHeaders[j].RecordLength);
                        }
                    }
                }
            }

            #endregion
            binaryReader.Close();
        }

        /// <summary>
        /// Keeps the header in step: the record grows by the field width, and the header grows by
        /// one 32-byte descriptor. Example: DefaultHeader's 33 and 1 become 65 and 51 after a
        /// 50-wide text column is added.
        /// </summary>
        public void AddColumn(DbfRecordHeader newRecordHeader)
        {
            this.columnHeaders.Add(newRecordHeader);
            this.table.addColumn(GetColumnNameFromHeader(newRecordHeader));
            header.RecordLength += newRecordHeader.RecordLength;
            header.HeaderLength += 32;
        }

        public void AddColumn(string name, Type type)
        {
            DbfRecordHeader temp = ConstructRecordHeader(name, type);
            this.AddColumn(temp);

        }

        public void AddColumn(string name, Type type, int recordLength)
        {
            DbfRecordHeader temp = ConstructRecordHeader(name, type, recordLength);
            this.AddColumn(temp);
        }

        public void AddColumn(string name, Type type, int recordLength, int recordPresision)
        {
            DbfRecordHeader temp = ConstructRecordHeader(name, type, recordLength, recordPresision);
            this.AddColumn(temp);
        }

        /// <summary>
        /// The same bookkeeping as AddColumn, done once for each descriptor in the list.
        /// </summary>
        public void AddColumns(List<DbfRecordHeader> newRecordHeaders)
        {
            columnHeaders.AddRange(newRecordHeaders);
            table.addColumns(newRecordHeaders);
            foreach (DbfRecordHeader tempHeader in newRecordHeaders)
            {
                header.RecordLength += tempHeader.RecordLength;
                header.HeaderLength += 32;
            }
        }


        /// <summary>
        /// Only the record count is kept here; the row's shape is left to table.addRecord. Refresh
        /// recounts records anyway before Save.
        /// </summary>
        public void AddRecord(ArrayList newLine)
        {
            table.addRecord(newLine);
            header.NumRecord++;
        }

        public void AddRecord(object[] newLine)
        {
            table.addRecord(newLine);
            header.NumRecord++;
        }

        /// <summary>
        /// The clone gets its own columnHeaders list, so later column edits to one list do not show
        /// in the other. The header is assigned directly, and the table comes from table.Clone.
        /// </summary>
        public DbfFile Clone()
        {
            DbfFile newDbf = new DbfFile();
            newDbf.header = this.header;
            foreach (DbfRecordHeader tempHeader in this.columnHeaders)
            {
                newDbf.columnHeaders.Add(tempHeader);
            }
            newDbf.table = this.table.Clone();
            return newDbf;
        }

        /// <summary>
        /// Picks width and decimals from the .NET type: int gives 12/0 'N', long gives 20/0 'N',
        /// double gives 30/15 'F' and float gives 18/8 'N'. Any other type gives a 50-wide 'C'
        /// field.
        /// </summary>
        public static DbfRecordHeader ConstructRecordHeader(string name, Type type)
        {
            // Starts from the shared default, so fields not set below keep its values.
            DbfRecordHeader tempRecordHeader = defaultDbfRecordHeader;
            SetColumnHeaderName(ref tempRecordHeader, name);

            if (type == typeof(int))
            {
                tempRecordHeader.RecordPrecision = 0;
                tempRecordHeader.RecordLength = 12;
                tempRecordHeader.datatype = 78; // N

            }
            else if (type == typeof(Int64))
            {
                tempRecordHeader.RecordPrecision = 0;
                tempRecordHeader.RecordLength = 20;
                tempRecordHeader.datatype = 78; // N
            }
            else if (type == typeof(double))
            {
                tempRecordHeader.RecordPrecision = 15;
                tempRecordHeader.RecordLength = 30;
                tempRecordHeader.datatype = 70; // F
            }
            else if (type == typeof(float))
            {
                tempRecordHeader.RecordPrecision = 8;
                tempRecordHeader.RecordLength = 18;
                tempRecordHeader.datatype = 78; // N
            }
            else
            {
                tempRecordHeader.datatype = 67; // C
                tempRecordHeader.RecordPrecision = 0;
                tempRecordHeader.RecordLength = 50;
            }

            return tempRecordHeader;
        }


        /// <summary>
        /// The width comes from the caller, and decimals are derived for double and float. Example:
        /// a double of width 16 gets 8 decimals, and one of width 24 gets 11. A float of width 10
        /// gets 5, and one of width 14 gets 6.
        /// </summary>
        public static DbfRecordHeader ConstructRecordHeader(string name, Type type,int recordLength)
        {
            DbfRecordHeader tempRecordHeader = defaultDbfRecordHeader;

            SetColumnHeaderName(ref tempRecordHeader, name);
            // In an unchecked context the byte cast keeps only the low 8 bits, so a width of 300
            // becomes 44. Widths have to stay at or below 255.
            tempRecordHeader.RecordLength = (byte)recordLength;

            if (type == typeof(int))
            {
                tempRecordHeader.RecordPrecision = 0;
                tempRecordHeader.datatype = 78; // N

            }
            else if (type == typeof(Int64))
            {
                tempRecordHeader.RecordPrecision = 0;
                
                tempRecordHeader.datatype = 78; // N
            }
            else if (type == typeof(double))
            {
                tempRecordHeader.RecordPrecision = recordLength>20?(byte)11:(byte)(recordLength/2);
                tempRecordHeader.datatype = 70; // F
            }
            else if (type == typeof(float))
            {
                tempRecordHeader.RecordPrecision = recordLength> 12 ? (byte)6 : (byte)(recordLength / 2);
                tempRecordHeader.datatype = 78; // N
            }
            else
            {
                tempRecordHeader.datatype = 67; // C
                tempRecordHeader.RecordPrecision = 0; 
            }

            return tempRecordHeader;
        }

        /// <summary>
        /// Width and decimals are taken as given. A type outside the four numeric ones becomes a
        /// character field, and its decimals are cleared.
        /// </summary>
        public static DbfRecordHeader ConstructRecordHeader(string name, Type type, int recordLength,int recordPresision)
        {
            DbfRecordHeader tempRecordHeader = defaultDbfRecordHeader;

            SetColumnHeaderName(ref tempRecordHeader, name);
            tempRecordHeader.RecordLength = (byte)recordLength;
            tempRecordHeader.RecordPrecision = (byte)recordPresision;

            if (type == typeof(int))
            {
                tempRecordHeader.datatype = 78; // N

            }
            else if (type == typeof(Int64))
            {
                tempRecordHeader.datatype = 78; // N
            }
            else if (type == typeof(double))
            {
                tempRecordHeader.datatype = 70; // F
            }
            else if (type == typeof(float))
            {
                tempRecordHeader.datatype = 78; // N
            }
            else
            {
                tempRecordHeader.datatype = 67; // C
                tempRecordHeader.RecordPrecision = 0; 
            }

            return tempRecordHeader;
        }

        public static DbfHeader DefaultHeader 
        {
            get
            {
                // HeaderLength 33 is the 32-byte header plus the 0x0D terminator with no
                // descriptors. RecordLength 1 is only the flag byte. The edit methods and Refresh
                // add to both.
                DbfHeader tempHeader = defaultDbfHeader;
                tempHeader.version = 3;
                tempHeader.HeaderLength = 33;
                tempHeader.RecordLength = 1;
                tempHeader.LanguageDriverID = 0x4D;
                tempHeader.NumRecord = 0;
                return tempHeader;
            }
        }

        public static DbfRecordHeader DefaultRecordHeader
        {
            get
            {
                // Clears all 11 name bytes; type, width and decimals keep whatever the shared
                // default holds.
                DbfRecordHeader tempRecordHeader = defaultDbfRecordHeader;
                tempRecordHeader.Column_1 = 0;
                tempRecordHeader.Column_2 = 0;
                tempRecordHeader.Column_3 = 0;
                tempRecordHeader.Column_4 = 0;
                tempRecordHeader.Column_5 = 0;
                tempRecordHeader.Column_6 = 0;
                tempRecordHeader.Column_7 = 0;
                tempRecordHeader.Column_8 = 0;
                tempRecordHeader.Column_9 = 0;
                tempRecordHeader.Column_10 = 0;
                tempRecordHeader.Column_11 = 0;

                return tempRecordHeader;
            }
        }


        public object[] GetColumn(int columnIndex)
        {
            return this.table.getColumn(columnIndex);
        }

        public string[] GetColumnString(int columnIndex)
        {
            return this.table.getColumnString(columnIndex);
        }

        /// <summary>
        /// Gathers the 11 name bytes in order for IO.ByteArray2String. SetColumnHeaderName fills
        /// the same fields, so the two form a pair.
        /// </summary>
        public static string GetColumnNameFromHeader(DbfRecordHeader recordHeader)
        {
            return IO.ByteArray2String(new byte[] {recordHeader.Column_1,recordHeader.Column_2,recordHeader.Column_3,recordHeader.Column_4,recordHeader.Column_5,recordHeader.Column_6,
                    recordHeader.Column_7,recordHeader.Column_8,recordHeader.Column_9,recordHeader.Column_10,recordHeader.Column_11});
        }

        /// <summary>
        /// Returns one string per record from the column chosen by
        /// DbfTable.mainAttrbuteColumnIndex, or null when the file cannot be opened. Every field is
        /// still read as text so the stream moves past it. If the index matches no column, every
        /// entry stays null.
        /// </summary>
        public static string[] GetDbFileMainAttributes(string dbfFileName)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(dbfFileName, FileMode.Open);
            }
            catch
            {
                return null;
            }
            
            BinaryReader binaryReader = new BinaryReader(fileStream);

            object obj = null;
            // dbf Header
            IO.Read(binaryReader, typeof(DbfHeader), ref obj);
            
            DbfHeader header = (DbfHeader)obj;
            // Column Headers
            List<DbfRecordHeader> columnHeaders = new List<DbfRecordHeader>(); 
            int i, j;
            
            int numRecord = ((DbfHeader)obj).NumRecord;
            List<string> columns = new List<string>();
            i = 0;
            while (binaryReader.ReadByte() != 0x0D)
            {
                fileStream.Seek(-1L, SeekOrigin.Current);
                IO.Read(binaryReader, typeof(DbfRecordHeader), ref obj);
                DbfRecordHeader temp = (DbfRecordHeader)obj;
                columnHeaders.Add(temp);
                string column = GetColumnNameFromHeader(temp);
                columns.Add(column);
                
                
                i++;
            }
            
            
            // Sized from the header's record count, so a file with no records gives an empty
            // array.
            string[] attributes = new string[numRecord];
            int numColumns = i;
            int attriColumnIndex = DbfTable.mainAttrbuteColumnIndex(columns);
            i = 0;
            for (; i < numRecord; i++)
            {
                
                // Skips each record's flag byte, as the reading constructor does.
                fileStream.Seek(1L, SeekOrigin.Current);
                for (j = 0; j < numColumns; j++)
                {
                    
                    
                    string value=IO.ReadString(fileStream, columnHeaders[j].RecordLength);
                    if (j == attriColumnIndex)
                    {
                        attributes[i] = value;
                    }
                    
                }
            }


            fileStream.Close();
            return attributes;
        }
        
        /// <summary>
        /// Replaces header and table with MyDbfModel's fixed two-column layout and appends its id
        /// and NAME descriptors. Any descriptors already in columnHeaders stay in front of them.
        /// </summary>
        public void ImportModel()
        {
            MyDbfModel model = new MyDbfModel(0);
            this.header = model.header;
            this.columnHeaders.Add(model.idHeader);
            this.columnHeaders.Add(model.nameHeader);
            this.table = new DbfTable(0, MyDbfModel.column);

        }
        
        /// <summary>
        /// Recomputes everything Save depends on from columnHeaders and table.records: the record
        /// and column counts, the date and both lengths. Example: two columns of widths 8 and 55
        /// give HeaderLength 32*3+1 = 97 and RecordLength 1+8+55 = 64.
        /// </summary>
        public void Refresh()
        {
            header.NumRecord = table.NumRecord = table.records.Count;
            
            // Save loops over table.NumColumns and table.NumRecord, so these must be set from the
            // real lists first.
            table.NumColumns = columnHeaders.Count;
            // The date of the last update, with the year counted from 1900.
            DateTime dt=DateTime.Now;
            header.year = (byte)(dt.Year - 1900);
            header.month = (byte)dt.Month;
            header.day = (byte)dt.Day;
            header.HeaderLength = (short)(32*(1+columnHeaders.Count)+1);
            header.RecordLength = 1;
            foreach (DbfRecordHeader temp in columnHeaders)
            {
                header.RecordLength += temp.RecordLength;
            }
        }

        /// <summary>
        /// Reverses AddColumn's bookkeeping. The width is read before RemoveAt drops the
        /// descriptor, because it cannot be read afterwards.
        /// </summary>
        public void RemoveColumnAt(int columnIndex)
        {
            this.header.RecordLength -= this.columnHeaders[columnIndex].RecordLength;
            this.header.HeaderLength -=32;
            this.columnHeaders.RemoveAt(columnIndex);
            this.table.removeColumnAt(columnIndex);
            
        }

        /// <summary>
        /// Keeps header.NumRecord in step with the table; Refresh recounts it again on Save.
        /// </summary>
        public void RemoveRecordAt(int recordIndex)
        {
            this.table.removeRecordAt(recordIndex);
            this.header.NumRecord --;
        }

        public void RemoveLastRecord()
        {
            this.table.removeSurfaceRecord();
            this.header.NumRecord--;
        }

        /// <summary>
        /// Always writes to path with the extension .dbf4 and does not add it twice: "data/roads"
        /// and "data/roads.dbf4" both write "data/roads.dbf4". path needs at least five characters,
        /// or Substring throws.
        /// </summary>
        public void Save(string path)//path应该为包含路径和文件名的一个字符串。
        {
            // Refresh must run first, because the header written below and the loop bounds both
            // use the counts and lengths it sets.
            Refresh();
            string flag = path.Substring(path.Length - 5, 5);
            string temp = path;
            if (flag.Equals(".dbf4"))
            {
                temp = path.Substring(0, path.Length - 5);
            }
            


            BinaryWriter bw = null;
            object obj = null;
            try
            {
                // FileMode.Create replaces an existing file, and the catch only rethrows.
                bw = new BinaryWriter(new FileStream(temp + ".dbf4", FileMode.Create));
            }
            catch
            {
                
                throw;
            }
            obj = this.header;
            
            IO.Write(bw, typeof(DbfHeader), ref obj);

            int i;
            // Descriptors are written in columnHeaders order, followed by the 0x0D that ends the
            // list.
            for (i = 0; i < this.table.NumColumns; i++)
            {
                obj = this.columnHeaders[i];
                IO.Write(bw, typeof(DbfRecordHeader), ref obj);
            }

            bw.Write((byte)0x0D);

            for (i = 0; i < this.table.NumRecord; i++)
            {
                // 0x20 marks the record as not deleted. It is the one byte that RecordLength
                // counts beyond the field widths.
                bw.Write((byte)0x20);

                for (int j = 0; j < this.table.NumColumns; j++)
                {
                    

                    if (this.columnHeaders[j].datatype == 'N' || this.columnHeaders[j].datatype=='F')
                    {
                        // Decimals 0 take the int path. Convert.ToInt32 rounds a double to the
                        // nearest integer, with halves going to even, so 2.5 becomes 2. Values
                        // outside int range, and text that is not a number, throw and are written
                        // as 0.
                        if (this.columnHeaders[j].RecordPrecision == 0)
                        {

                            try
                            {
                                // Null and the empty string both become 0 without a conversion
                                // being tried.
                                if ((table.records[i][j] == null) || ("".Equals(table.records[i][j])))
                                {
                                    WriteInteger(bw, 0, this.columnHeaders[j].RecordLength, 0);
                                }
                                else
                                {
                                    int intValue = Convert.ToInt32(table.records[i][j]);
                                    WriteInteger(bw, intValue, this.columnHeaders[j].RecordLength, 0);
                                }
                                
                            }
                            catch
                            {
                                // 若为空串或乱串，填入0
                                WriteInteger(bw, 0, this.columnHeaders[j].RecordLength, 0);
                            }
                        }
                        else
                        {
                            // Nonzero decimals go through ToDbfStandard(double), which writes such
                            // fields in e-notation every time.
                            try
                            {
                                if ((table.records[i][j] == null) || ("".Equals(table.records[i][j])))
                                {
                                    WriteDecimal(bw, 0, this.columnHeaders[j].RecordLength, this.columnHeaders[j].RecordPrecision);
                                }
                                else
                                {
                                    double doubleValue = Convert.ToDouble(table.records[i][j]);
                                    WriteDecimal(bw, doubleValue, this.columnHeaders[j].RecordLength, this.columnHeaders[j].RecordPrecision);
                                }
                                
                            }
                            catch
                            {
                                // 若为空串或乱串，填入0
                                WriteDecimal(bw, 0, this.columnHeaders[j].RecordLength, this.columnHeaders[j].RecordPrecision);
                            }
                        }
                    }
                    else
                    {
                        // A null text field is written as empty text.
                        WriteString(bw, Convert.ToString(this.table.records[i][j]), this.columnHeaders[j].RecordLength);
                    }
                }

            }

            // 0x1A ends the file after the last record.
            bw.Write((byte)0x1A);
            bw.Close();

        }

        /// <summary>
        /// header is passed by ref, so the name bytes land in the caller's variable.
        /// </summary>
        protected static void SetColumnHeaderName(ref DbfRecordHeader header,string name)
        {
            // GB2312, as for field text and as GetColumnNameFromHeader reads the name back.
            byte[] tempBytes=System.Text.Encoding.GetEncoding("GB2312").GetBytes(name);
            // 最多取11个字节，其余补0；空名字写入一个空格
            byte[] nameBytes = new byte[11];
            int count = tempBytes.Length > 11 ? 11 : tempBytes.Length;
            for (int k = 0; k < count; k++)
            {
                nameBytes[k] = tempBytes[k];
            }
            if (name.Length == 0)
            {
                nameBytes[0] = 32;
            }

            header.Column_1 = nameBytes[0];
            header.Column_2 = nameBytes[1];
            header.Column_3 = nameBytes[2];
            header.Column_4 = nameBytes[3];
            header.Column_5 = nameBytes[4];
            header.Column_6 = nameBytes[5];
            header.Column_7 = nameBytes[6];
            header.Column_8 = nameBytes[7];
            header.Column_9 = nameBytes[8];
            header.Column_10 = nameBytes[9];
            header.Column_11 = nameBytes[10];
        }


        /// <summary>
        /// When decimals are 0 and the number fits, it is right-aligned with spaces: 42 in width 6
        /// gives "    42", and 123456 fills it. Otherwise the number is written in e-notation with
        /// recordPrecision mantissa digits.
        /// </summary>
        public static char[] ToDbfStandard(int intValue, int recordLength, int recordPrecision)
        {
            // Maximum Decimal Value==1.000000000000000E+099
            char[] charArray = new char[recordLength];
            string valueText = null;
            if (recordPrecision == 0)
            {
                valueText = intValue.ToString();
                // Padding 0 means the digits fill the field exactly. Negative padding means they
                // do not fit, and control falls through to e-notation.
                int padding = recordLength - valueText.Length;
                if (padding >= 0)
                {
                    int pos = 0;
                    while (pos < padding)
                    {
                        charArray[pos] = ' ';
                        pos++;
                    }
                    while (pos < recordLength)
                    {
                        charArray[pos] = valueText[pos - padding];
                        pos++;
                    }
                    return charArray;
                }
            }
            // The "e" format gives one digit, a point, six digits and an exponent of a sign and
            // three digits, so 42 becomes "4.200000e+001". mantissa takes the six digits between
            // the point and the 'e'.
            valueText = intValue.ToString("e");
            string mantissa = valueText.Substring(2, valueText.Length - 7);
            int index = 0;
            // The leading spaces leave room for 2 + recordPrecision + 5 characters, so the text
            // ends exactly at recordLength.
            while (index < recordLength - 7 - recordPrecision)
            {
                charArray[index] = ' ';
                index++;
            }
            // The first digit and the point go at index and index+1. After the increment, index+1
            // is the next free slot for the rest of the method.
            charArray[index] = valueText[0];
            charArray[index + 1] = valueText[1];
            index++;
            // Precisions above the six available digits are filled with '0'. Smaller ones cut the
            // digits off without rounding.
            if (mantissa.Length < recordPrecision)
            {
                for (int i = 0; i < recordPrecision; i++)
                {
                    charArray[index + 1] = ((i < mantissa.Length) ? mantissa[i] : '0');
                    index++;
                }
            }
            else
            {
                for (int i = 0; i < recordPrecision; i++)
                {
                    charArray[index + 1] = mantissa[i];
                    index++;
                }
            }
            // The last five characters are the exponent, such as "e+001".
            for (int i = valueText.Length - 5; i < valueText.Length; i++)
            {
                charArray[index + 1] = valueText[i];
                index++;
            }
            return charArray;
        }

        /// <summary>
        /// Same layout as the int overload, but with decimals 0 the value is rounded first.
        /// Example: 1234.5 in width 10 with 2 decimals gives " 1.23e+003". With the 30/15 double
        /// defaults it gives 8 spaces, "1.", 15 digits (six real ones and nine '0') and "e+003".
        /// </summary>
        public static char[] ToDbfStandard(double doubleValue, int recordLength, int recordPrecision)
        {
            // Maximum Decimal Value==1.000000000000000E+099
            char[] charArray = new char[recordLength];
            string valueText = null;
            if (recordPrecision == 0)
            {
                // Math.Round sends halves to even: in width 4, 2.5 gives "   2" and 3.5 gives "
                // 4".
                double roundedValue = System.Math.Round(doubleValue);
                valueText = roundedValue.ToString();
                int padding = recordLength - valueText.Length;
                if (padding >= 0)
                {
                    int pos = 0;
                    while (pos < padding)
                    {
                        charArray[pos] = ' ';
                        pos++;
                    }
                    while (pos < recordLength)
                    {
                        charArray[pos] = valueText[pos - padding];
                        pos++;
                    }
                    return charArray;
                }
            }
            valueText = doubleValue.ToString("e");
            string mantissa = valueText.Substring(2, valueText.Length - 7);
            int index = 0;
            while (index < recordLength - 7 - recordPrecision)
            {
                charArray[index] = ' ';
                index++;
            }
            charArray[index] = valueText[0];
            charArray[index + 1] = valueText[1];
            index++;
            if (mantissa.Length < recordPrecision)
            {
                for (int i = 0; i < recordPrecision; i++)
                {
                    charArray[index + 1] = ((i < mantissa.Length) ? mantissa[i] : '0');
                    index++;
                }
            }
            else
            {
                for (int i = 0; i < recordPrecision; i++)
                {
                    charArray[index + 1] = mantissa[i];
                    index++;
                }
            }
            for (int i = valueText.Length - 5; i < valueText.Length; i++)
            {
                charArray[index + 1] = valueText[i];
                index++;
            }
            return charArray;
        }
        /// <summary>
        /// Writes s as GB2312 bytes, padded with spaces or cut to exactly recordLength bytes.
        /// Widths count bytes, so a two-byte character uses two positions. An empty string gives a
        /// field of spaces; s must not be null.
        /// </summary>
        public void WriteString(BinaryWriter bw, string s, int recordLength)
        {
            if (s.Length == 0)
            {
                for (int i = 0; i < recordLength; i++)
                {
                    bw.Write((byte)0x20);
                }
                return;
            }
            byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(s);
            int lastEntryLocation = bytes.Length;
            int j;

            if (lastEntryLocation > recordLength)
            {
                for (j = 0; j < recordLength; j++)
                {
                    bw.Write(bytes[j]);
                }
            }
            else
            {
                for (j = 0; j < lastEntryLocation; j++)
                {
                    bw.Write(bytes[j]);
                }
                for (; j < recordLength; j++)
                {
                    bw.Write((byte)0x20);
                }
            }
        }

        /// <summary>
        /// Renders the value through ToDbfStandard and writes one byte per char, so the field takes
        /// exactly recordLength bytes.
        /// </summary>
        public void WriteInteger(BinaryWriter bw, int value, int recordLength, int recordPrecision)
        {           
            char[] charArray = ToDbfStandard(value, recordLength, recordPrecision);

            for (int i = 0; i < charArray.Length; i++)
            {                
                bw.Write((byte)charArray[i]);
            }
        }


        /// <summary>
        /// The double counterpart of WriteInteger: one byte per char of ToDbfStandard's output.
        /// </summary>
        public void WriteDecimal(BinaryWriter bw, double value, int recordLength, int recordPrecision)
        {
            char[] charArray = ToDbfStandard(value, recordLength, recordPrecision);

            for (int i = 0; i < charArray.Length; i++)
            {               
                bw.Write((byte)charArray[i]);
            }
        } 


    }
}
