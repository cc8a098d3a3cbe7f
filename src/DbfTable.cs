/*
 * Holds a dBASE-style table in memory as a list of column names plus a list of ArrayList rows,
 * with NumColumns and NumRecord kept as separate counters. Every mutator that adds or removes a
 * column or row updates the matching counter itself, and loops such as ToString, Equals and
 * getColumn rely on those counters rather than on the list sizes. Several constructors build
 * tables that are empty, filled with blank strings, or copied from existing lists, and Clone
 * reuses the copying constructor. Column 0 is treated as the key by Key and Attribute.
 * mainAttribute and mainAttrbuteColumnIndex search the names for a "name" column and fall back to
 * index 1 or 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace EVDANO.Common
{
    /// <summary>
    /// Dbf文件的简单表示
    /// </summary>
    public class DbfTable
    {
        /// <summary>
        /// 字段数量
        /// </summary>
        public int NumColumns;
        /// <summary>
        /// 记录数量
        /// </summary>
        public int NumRecord;
        /// <summary>
        /// 字段列表
        /// </summary>
        public List<string> columns;
        /// <summary>
        /// 记录列表，记录是字符串数组
        /// </summary>
        public List<ArrayList> records;

        /// <summary>
        /// 建立空表
        /// </summary>
        public DbfTable()
        {
            // A table with no columns and no rows; both counters start at zero so every loop over
            // the table runs zero times.
            NumColumns = 0;
            NumRecord = 0;
            this.columns = new List<string>();
            this.records = new List<ArrayList>();
        }

        /// <summary>
        /// 建立以MyDbfModel的字段为列的表，每条记录为序号和空字符串
        /// </summary>
        /// <param name="numRecord">记录数量</param>
        public DbfTable(int numRecord)
        {
            // The column count comes from MyDbfModel.column. Each record built below still holds
            // only two cells, whatever that count is.
            NumColumns = MyDbfModel.column.Length;
            NumRecord = numRecord;
            this.columns = new List<string>();
            foreach (string col in MyDbfModel.column)
            {
                this.columns.Add(col);
            }
            this.records = new List<ArrayList>();
            for (int i = 0; i < numRecord; i++)
            {
                ArrayList record = new ArrayList();
                // Cell 0 is the row number stored as a boxed int, not a string, so Equals against
                // a table holding "0" fails where EqualsAsString succeeds.
                record.Add(i);
                record.Add("");
                this.records.Add(record);
            }
        }

        /// <summary>
        /// 建立一个空表，指定行数，列数
        /// </summary>
        public DbfTable(int numRecord, int numColumns)
        {
            // Every column name and every cell is an empty string, so a 2×3 table holds two rows
            // of three "" each.
            NumColumns = numColumns;
            NumRecord = numRecord;
            this.columns = new List<string>();
            this.records = new List<ArrayList>();
            for (int i = 0; i < numColumns; i++)
            {
                columns.Add("");
            }
            for (int i = 0; i < numRecord; i++)
            {
                ArrayList ls = new ArrayList();
                for (int j = 0; j < numColumns; j++)
                {
                    ls.Add("");
                }
                this.records.Add(ls);
            }
        }
        /// <summary>
        /// 建立一个空表，指定行数，字段名，列数为字段名长度
        /// </summary>
        public DbfTable(int numRecord, string[] columnNames)
        {
            // The names are copied into a new list, so later changes to this table's columns do
            // not touch the caller's array.
            int numColumn = columnNames.Length;
            this.columns = new List<string>();
            foreach (string col in columnNames)
            {
                this.columns.Add(col);
            }
            this.records = new List<ArrayList>();
            for (int i = 0; i < numRecord; i++)
            {
                ArrayList record = new ArrayList();
                for (int j = 0; j < numColumn; j++)
                {
                    record.Add("");
                }
                this.records.Add(record);
            }
            // The counters are set last and match the lists just built: numRecord rows of
            // numColumn blank cells.
            NumColumns = numColumn;
            NumRecord = numRecord;

        }

        /// <summary>
        /// 建立一个空表，指定行数，字段名，列数为字段名长度
        /// </summary>
        public DbfTable(int numRecord, List<string> columnNames)
        {
            int numColumn = columnNames.Count;
            // The caller's list is stored as-is, not copied, so addColumn or removeColumnAt on
            // this table also changes that list, and the reverse is also true.
            this.columns = columnNames;
            this.records = new List<ArrayList>();
            for (int i = 0; i < numRecord; i++)
            {
                ArrayList record = new ArrayList();
                for (int j = 0; j < numColumn; j++)
                {
                    record.Add("");
                }
                this.records.Add(record);
            }
            NumColumns = numColumn;
            NumRecord = numRecord;

        }

        /// <summary>
        /// 落实字段和数据的初始化过程
        /// </summary>
        /// <param name="columnNames">字段名</param>
        /// <param name="records">数据</param>
        public DbfTable(List<string> columnNames, List<ArrayList> records)
        {
            // The column list and the row ArrayLists are new, but each cell object is shared with
            // the source rows. Each source row must have at least NumColumns cells, and extra
            // cells are dropped: a 5-cell row under 3 columns keeps its first 3.
            NumColumns = columnNames.Count;
            NumRecord = records.Count;
            this.columns = new List<string>();
            // The capacity is preset to the row count, so adding the rows does not grow the list.
            this.records = new List<ArrayList>(NumRecord);
            for (int i = 0; i < NumColumns; i++)
            {
                this.columns.Add(columnNames[i].Clone().ToString());
            }
            for (int i = 0; i < NumRecord; i++)
            {
                ArrayList record = new ArrayList();
                for (int j = 0; j < NumColumns; j++)
                {
                    record.Add(records[i][j]);
                }
                this.records.Add(record);
            }
        }

        /// <summary>
        /// 向DbfTable中添加一列
        /// </summary>
        /// <param name="newColumn">新增列的字段</param>
        public void addColumn(String newColumn)
        {
            // Each existing row gains a blank cell so that row width stays equal to the number of
            // column names.
            this.columns.Add(newColumn);
            foreach (ArrayList ls in this.records)
            {
                ls.Add("");
            }
            NumColumns++;
        }

        /// <summary>
        ///  向DbfTable中添加多列
        /// </summary>
        /// <param name="drhs">添加独写id={AF}</param>
        public void addColumns(List<DbfRecordHeader> drhs)
        {
            // Names come from DbfFile.GetColumnNameFromHeader, one per header. Each row then gets
            // one "" per header so the widths still line up.
            foreach (DbfRecordHeader drh in drhs)
            {
                this.columns.Add(DbfFile.GetColumnNameFromHeader(drh));
            }
            foreach (ArrayList ls in this.records)
            {
                for (int i = 0; i < drhs.Count; i++)
                    ls.Add("");
            }
            this.NumColumns += drhs.Count;
        }
        /// <summary>
        /// 向DbfTable中添加多列
        /// </summary>
        /// <param name="newColumns">添加独写id={AF}</param>
        public void addColumns(List<string> newColumns)
        {
            // The names are appended in order, and each row is padded with the same number of
            // blanks.
            this.columns.AddRange(newColumns);
            foreach (ArrayList ls in this.records)
            {
                for (int i = 0; i < newColumns.Count; i++)
                    ls.Add("");
            }
            this.NumColumns += newColumns.Count;
        }

        /// <summary>
        /// 向DbfTable中添加一行记录
        /// </summary>
        /// <param name="newInfo">新增的记录</param>
        public void addRecord(ArrayList newInfo)
        {
            // The ArrayList is stored by reference with no width check, so later edits by the
            // caller show up in the table.
            this.records.Add(newInfo);
            NumRecord++;
        }
        /// <summary>
        /// 向DbfTable中添加一行记录，记录存储在对象数组中，建议只添加字符串组
        /// </summary>
        /// <param name="newRecord">添加的记录信息</param>
        public void addRecord(object[] newRecord)
        {
            // Unlike the ArrayList overload, the array's elements are copied into a new row, so
            // the caller's array is not tied to the table.
            ArrayList ls = new ArrayList();
            foreach (object obj in newRecord)
            {
                ls.Add(obj);
            }
            records.Add(ls);
            NumRecord++;
        }
        /// <summary>
        /// 克隆当前表
        /// </summary>
        public DbfTable Clone()
        {
            // A copy whose lists are independent of this table while the cell objects themselves
            // are shared.
            return new DbfTable(columns, records);
        }

        /// <summary>
        /// 比较两个表的字段名，大小，记录数是否
        /// </summary>
        /// <param name="tb">要比较的数据表</param>
        /// <returns>如果比较的两个表相同返回true，否则返回false</returns>
        public bool Equals(DbfTable tb)
        {
            // This is an overload, not an override of object.Equals. The counts are checked first
            // so the loops below index both tables within range.
            if (!(this.NumColumns == tb.NumColumns && this.NumRecord == tb.NumRecord))
            {
                return false;
            }
            for (int i = 0; i < NumColumns; i++)
            {
                if (!this.columns[i].Equals(tb.columns[i]))
                {
                    return false;
                }
            }
            for (int i = 0; i < NumRecord; i++)
            {
                for (int j = 0; j < NumColumns; j++)
                {
                    // Cells are compared with object.Equals, so the boxed int 0 and the string "0"
                    // differ. A null cell throws NullReferenceException.
                    if (!records[i][j].Equals(tb.records[i][j]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 比较两个表的字段名，大小，记录数是否
        /// </summary>
        /// <param name="tb">要比较的数据表</param>
        /// <returns>如果比较的两个表相同返回true，否则返回false</returns>
        public bool EqualsAsString(DbfTable tb)
        {
            if (!(this.NumColumns == tb.NumColumns && this.NumRecord == tb.NumRecord))
            {
                return false;
            }
            for (int i = 0; i < NumColumns; i++)
            {
                if (!this.columns[i].Equals(tb.columns[i]))
                {
                    return false;
                }
            }
            for (int i = 0; i < NumRecord; i++)
            {
                for (int j = 0; j < NumColumns; j++)
                {
                    // Comparing cell text makes the int 0 and "0" equal. A null cell still throws.
                    if (!records[i][j].ToString().Equals(tb.records[i][j].ToString()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <param name="columnIndex">列索引</param>
        /// <returns>当前列的值</returns>
        public object[] getColumn(int columnIndex)
        {
            // Reads one cell per row. A columnIndex outside a row's width throws
            // ArgumentOutOfRangeException from ArrayList.
            object[] col = new object[NumRecord];
            for (int i = 0; i < NumRecord; i++)
            {
                col[i] = records[i][columnIndex];
            }
            return col;
        }

        /// <param name="columnIndex">列序号</param>
        /// <returns >字符串数组</returns>
        public string[] getColumnString(int columnIndex)
        {
            string[] strs = new string[NumRecord];
            for (int i = 0; i < NumRecord; i++)
            {
                // Each cell is turned into text with ToString, so a null cell throws here.
                strs[i] = records[i][columnIndex].ToString();
            }
            return strs;
        }

        /// <summary>
        /// 去掉某列
        /// </summary>
        public void removeColumnAt(int columnIndex)
        {
            // The column is removed from the names and from every row, keeping each row's width
            // equal to the column count.
            this.columns.RemoveAt(columnIndex);
            foreach (ArrayList record in this.records)
            {
                record.RemoveAt(columnIndex);
            }
            NumColumns--;
        }

        /// <summary>
        /// 去掉某行
        /// </summary>
        public void removeRecordAt(int recordIndex)
        {
            // Removing a row shifts every later row down by one index.
            this.records.RemoveAt(recordIndex);
            NumRecord--;
        }
        /// <summary>
        /// 移除最后一项
        /// </summary>
        public void removeSurfaceRecord()
        {
            // Removes the row at NumRecord - 1. On an empty table that index is -1 and RemoveAt
            // throws.
            removeRecordAt(NumRecord - 1);
        }

        /// <summary>
        /// 转化为字符串方便输出和查看
        /// </summary>
        public override string ToString()
        {
            // Produces a header line and then one line per row. Every value is followed by a tab,
            // including the last one on a line.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < NumColumns; i++)
            {
                sb.Append(columns[i]).Append("\t");
            }
            sb.Append("\n");
            for (int i = 0; i < NumRecord; i++)
            {
                for (int j = 0; j < NumColumns; j++)
                {
                    sb.Append(records[i][j]).Append("\t");
                }
                sb.Append("\n");
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取某行字段记录，不包含主键字段
        /// </summary>
        /// <param name="index">索引记录</param>
        public string Attribute(int index)
        {
            StringBuilder sb = new StringBuilder();
            // Starts at 1 to skip the key column, and every cell is followed by a space: row
            // ["7","A","B"] gives "A B ".
            for (int i = 1; i < NumColumns; i++)
                sb.Append(this.records[index][i] + " ");
            return sb.ToString();
        }
        public string Attribute(int h, int v)
        {
            // h selects the row and v the column.
            return records[h][v].ToString();
        }
        /// <summary>
        /// 获取当前表的字段记录
        /// </summary>
        public string[] Attributes()
        {
            // One Attribute string per row, in row order.
            string[] ls = new string[this.NumRecord];
            for (int i = 0; i < NumRecord; i++)
            {
                ls[i] = this.Attribute(i);
            }
            return ls;
        }
        /// <summary>
        /// 获取某条数据的主键值，基于记录的第一列是主键的假设
        /// </summary>
        /// <param name="index">数据的索引</param>
        public string Key(int index)
        {
            // Returns the text of cell 0 of the given row.
            return this.records[index][0].ToString();
        }
        /// <summary>
        /// 返回主字段名对应的记录
        /// </summary>
        public string[] mainAttribute()
        {
            // The lookup has three stages: an exact "NAME", then any name containing NAME, name or
            // Name, then index 1 if there are at least two columns, else 0. For
            // ["ID","StationName","X"] the second stage picks 1; for ["ID","X"] the fallback picks
            // 1.
            string[] ls = new string[NumRecord];
            int i = 0;
            for (i = 0; i < NumColumns; i++)//标记主字段名
            {
                if (columns[i].Equals("NAME"))
                {
                    break;
                }
            }
            // i equals NumColumns only when the exact search ran to the end without a break.
            if (i == NumColumns)
            {
                for (i = 0; i < NumColumns; i++)
                {
                    if (columns[i].IndexOf("NAME") > -1 || columns[i].IndexOf("name") > -1 || columns[i].IndexOf("Name") > -1)
                    {
                        break;
                    }
                }
            }
            if (i == NumColumns)
            {
                i = 0;
                if (NumColumns > 1)
                    i = 1;
            }
            for (int j = 0; j < NumRecord; j++)
            {
                // With zero columns i is 0, so each row's cell 0 is read, and a row with no cells
                // throws.
                ls[j] = records[j][i].ToString();
            }
            return ls;
        }

        /// <summary>
        /// 返回name列的索引，如果没有找到，返回0，如果数组元素不大于1，返回0，如果数组元素大于1，返回1
        /// </summary>
        public static int mainAttrbuteColumnIndex(string[] columnNames)
        {
            // Unlike mainAttribute, the exact match also accepts "Name" and "name", and each stage
            // returns as soon as it finds a match.
            int i = 0;
            int n = columnNames.Length;
            for (i = 0; i < n; i++)//标记主字段名
            {
                if (columnNames[i].Equals("NAME") || columnNames[i].Equals("Name") || columnNames[i].Equals("name"))
                {
                    return i;
                }
            }
            // The first loop returns on a match, so i always equals n when control gets here.
            if (i == n)
            {
                for (i = 0; i < n; i++)
                {
                    if (columnNames[i].IndexOf("NAME") > -1 || columnNames[i].IndexOf("Name") > -1 || columnNames[i].IndexOf("name") > -1)
                    {
                        return i;
                    }
                }
            }
            // For example, ["ID","CODE"] has no match and two entries, so the method returns 1;
            // ["ID"] returns 0.
            if (i == n && n>1)
                return 1;
            return 0;
        }

        /// <summary>
        /// 返回name列的索引，如果没有找到，返回0，如果数组元素不大于1，返回0，如果数组元素大于1，返回1
        /// </summary>
        public static int mainAttrbuteColumnIndex(List<string> columnNames)
        {
            int i = 0;
            int n = columnNames.Count;
            for (i = 0; i < n; i++)//标记主字段名
            {
                if (columnNames[i].Equals("NAME") || columnNames[i].Equals("Name") || columnNames[i].Equals("name"))
                {
                    return i;
                }
            }
            if (i == n)
            {
                for (i = 0; i < n; i++)
                {
                    if (columnNames[i].IndexOf("NAME") > -1 || columnNames[i].IndexOf("Name") > -1 || columnNames[i].IndexOf("name") > -1)
                    {
                        return i;
                    }
                }
            }
            if (i == n && n > 1)
                return 1;
            return 0;
        }
        /// <summary>
        /// 获取指定记录的属性
        /// </summary>
        /// <param name="recordIndex">数据的索引</param>
        /// <returns>数据的克隆</returns>
        public object[] recordCopy(int recordIndex)
        {
            // The array is new, but it holds the same cell objects as the row, so changes to a
            // mutable cell show in both.
            object[] os = new object[NumColumns];
            for (int i = 0; i < NumColumns; i++)
            {
                os[i] = records[recordIndex][i];
            }
            return os;
        }
        /// <summary>
        /// 交换两条记录
        /// </summary>
        public void swapRecord(int indexi, int indexj)
        {
            // Only the two row references trade places; the counters do not change.
            ArrayList temp = this.records[indexi];
            this.records[indexi] = this.records[indexj];
            this.records[indexj] = temp;
        }
        /// <summary>
        /// 将某条数据移到底面
        /// </summary>
        /// <param name="recordIndex">数据的索引</param>
        public void moveToSurface(int recordIndex)
        {
            // The row is swapped with the last one rather than shifted: with rows A B C D,
            // moveToSurface(1) gives A D C B.
            swapRecord(recordIndex, NumRecord - 1);
        }
        /// <summary>
        /// 数组元素不同于字符串有可能会导致数组越界
        /// </summary>
        /// <param name="recordIndex">索引</param>
        /// <param name="record">新数据</param>
        public void setRecord(int recordIndex, ArrayList record)
        {
            // A row of the right width replaces the stored one by reference. Otherwise the first
            // NumColumns values are copied into the existing row, and a shorter record throws
            // ArgumentOutOfRangeException.
            if (record.Count == this.NumColumns)
            {
                this.records[recordIndex] = record;
            }
            else
            {
                for (int i = 0; i < this.NumColumns; i++)
                {
                    this.records[recordIndex][i] = record[i];
                }
            }
        }
        /// <summary>
        /// 在底面填充数据
        /// </summary>
        public void setSurface(ArrayList surfaceRecord)
        {
            // Writes into the last row, so the table must not be empty.
            setRecord(NumRecord - 1, surfaceRecord);
        }
    }//类DbfTable的定义结束
}//名字空间NE.Common定义结束
