/*
 * Writes a DataTable as an .xls workbook through NPOI's HSSF classes, with a header row of column
 * names and every cell written as the value's ToString() text. Export writes one sheet straight to
 * a file. DataTable2Excel splits large tables over several sheets through DataWrite2Sheet and
 * returns the bytes, and its file overload saves those bytes.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace EVDANO.Common.Misc
{
    public class DataTableToExcel
    {
        public static void Export(DataTable table, string fileName)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow headerRow = sheet.CreateRow(0);

            for (int col = 0; col < table.Columns.Count; col++)
            {
                headerRow.CreateCell(col).SetCellValue(table.Columns[col].ColumnName);
            }

            for (int row = 0; row < table.Rows.Count; row++)
            {
                IRow dataRow = sheet.CreateRow(row + 1);
                for (int col = 0; col < table.Columns.Count; col++)
                {
                    ICell cell = dataRow.CreateCell(col);

                    // A DBNull value becomes an empty string through ToString().
                    cell.SetCellValue(table.Rows[row][col].ToString());
                }
            }

            using (FileStream stream = File.Create(fileName))
            {
                workbook.Write(stream);
                stream.Close();
            }
        }

        private readonly int EXCEL03_MaxRow = 65535;

        public byte[] DataTable2Excel(DataTable dt, string sheetName)
        {
            IWorkbook book = new HSSFWorkbook();

            #region 一个sheet对应一个sheet
            // Tables under 65,535 rows go on one sheet named sheetName, and an empty table gives
            // endRow -1 and a header-only sheet. Larger tables are split into full sheets named
            // sheetName0, sheetName1 and so on, plus one sheet for the remainder. For example,
            // 140,000 rows give count 2, with sheets for rows 0-65534 and 65535-131069, and then
            // mod 8,930 rows (131070-139999) go on sheetName2.
            if (dt.Rows.Count < EXCEL03_MaxRow)
                DataWrite2Sheet(dt, 0, dt.Rows.Count - 1, book, sheetName);
            else
            {
                var count = dt.Rows.Count / EXCEL03_MaxRow;
                for (int i = 0; i < count; i++)
                {
                    int min = (i * EXCEL03_MaxRow);
                    int max = (i * EXCEL03_MaxRow + EXCEL03_MaxRow - 1);
                    DataWrite2Sheet(dt, min, max, book, sheetName + i.ToString());
                }
                var mod = dt.Rows.Count % EXCEL03_MaxRow;
                DataWrite2Sheet(dt, dt.Rows.Count - mod, dt.Rows.Count - 1, book, sheetName + count.ToString());
            }
            #endregion

            using (MemoryStream memoryStream = new MemoryStream())
            {
                book.Write(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public void DataTable2Excel(DataTable dt, string sheetName, string fileFullPath)
        {
            var buffers = DataTable2Excel(dt, sheetName);
            // FileMode.Create replaces any existing file at that path.
            using (var fileStream = new FileStream(fileFullPath, FileMode.Create))
            {
                fileStream.Write(buffers, 0, buffers.Length);
                fileStream.Close();
            }
        }
        private void DataWrite2Sheet(DataTable dt, int startRow, int endRow, IWorkbook book, string sheetName)
        {
            ISheet sheet = book.CreateSheet(sheetName);
            IRow head = sheet.CreateRow(0);
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                #region 列头及样式
                var headCell = head.CreateCell(j);

                // DataColumn.Caption returns ColumnName when no caption was set, so the header
                // shows the caption whenever one exists.
                string columnName = dt.Columns[j].Caption ?? dt.Columns[j].ColumnName;
                headCell.SetCellValue(columnName);

                #endregion
            }
            // Row 0 holds the header, so data rows start at sheet row 1 whatever startRow is.
            int rIndex = 1;
            for (int i = startRow; i <= endRow; i++)
            {
                DataRow row = dt.Rows[i];
                IRow dataRow = sheet.CreateRow(rIndex++);
                for (int j = 0; j < row.ItemArray.Length; j++)
                {
                    var cell1 = dataRow.CreateCell(j);
                    cell1.SetCellValue(row[j].ToString());
                }
            }
            // Columns are auto-sized after all cells are written, so the widths fit the content.
            for (int i = 0; i < dt.Columns.Count; i++)
                sheet.AutoSizeColumn(i);
        }
    }
}
