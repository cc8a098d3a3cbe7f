/*
 * Checks that DbfFile writes dBASE files whose header, field widths and byte layout follow the
 * columns, and that they read back. It also checks DbfTable's record and column edits, its
 * comparisons, and how the main attribute column is picked. NewFile builds the shared four-column
 * fixture, and most cases save it and read it back with a new DbfFile, so the layout expectations
 * come from the bytes actually written. After columns and records are added and removed, the
 * header values are checked against the ones Refresh recomputes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVDANO.Common;
using Xunit;

public class DbfTests
{
    /// <summary>
    /// CODE is 10 wide, NAME gets the default text width of 50, AGE 12 and RATE 30. The second
    /// record comes as an ArrayList with an empty AGE.
    /// </summary>
    private static DbfFile NewFile()
    {
        var file = new DbfFile();
        file.AddColumn("CODE", typeof(string), 10);
        file.AddColumn("NAME", typeof(string));
        file.AddColumn("AGE", typeof(int));
        file.AddColumn("RATE", typeof(double));
        file.AddRecord(new object[] { "a1", "张三", 42, 1.5 });
        file.AddRecord(new ArrayList { "b2", "李四", "", -0.25 });
        return file;
    }

    [Fact]
    public void SavedFileReadsBack()
    {
        string path = Path.Combine(Helpers.NewFolder(), "people");
        // Save adds the .dbf4 extension to a path that lacks one.
        NewFile().Save(path);

        var read = new DbfFile(path + ".dbf4", true);

        Assert.Equal(new[] { "CODE", "NAME", "AGE", "RATE" }, read.table.columns);
        Assert.Equal(2, read.header.NumRecord);
        // A 32-byte file header, 32 bytes for each of the four columns, and one terminator byte
        // make 161.
        Assert.Equal(32 * 5 + 1, read.header.HeaderLength);
        // Each record has one leading flag byte, then the field widths 10 + 50 + 12 + 30.
        Assert.Equal(1 + 10 + 50 + 12 + 30, read.header.RecordLength);
        Assert.Equal(new object[] { "a1", "张三", 42.0, 1.5 }, read.table.recordCopy(0));
        // Numbers come back as double, and the empty AGE comes back as 0.0.
        Assert.Equal(new object[] { "b2", "李四", 0.0, -0.25 }, read.table.recordCopy(1));
        Assert.Equal(new[] { "张三", "李四" }, DbfFile.GetDbFileMainAttributes(path + ".dbf4"));
        // A missing file gives null rather than throwing.
        Assert.Null(DbfFile.GetDbFileMainAttributes(path + ".missing"));
        // With false, the column headers are still read.
        Assert.Equal(4, new DbfFile(path + ".dbf4", false).columnHeaders.Count);
    }

    [Fact]
    public void TextIsGb2312AndNumbersAreRightAlignedOrInENotation()
    {
        string path = Path.Combine(Helpers.NewFolder(), "people.dbf4");
        // A path that already ends in .dbf4 keeps its name, so the file is read from the same
        // path.
        NewFile().Save(path);
        byte[] bytes = File.ReadAllBytes(path);
        byte[] firstRecord = bytes.Skip(32 * 5 + 1).Take(1 + 10 + 50 + 12 + 30).ToArray();

        // Text is stored as GB2312, two bytes per character here, right after the flag byte and
        // the 10-byte CODE field.
        Assert.Equal(Encoding.GetEncoding("GB2312").GetBytes("张三"), firstRecord.Skip(11).Take(4).ToArray());
        // The flag byte is a space, and text is left-aligned and padded with spaces.
        Assert.Equal(" a1        ", Encoding.ASCII.GetString(firstRecord, 0, 11));
        // Integers are right-aligned in their width.
        Assert.Equal("          42", Encoding.ASCII.GetString(firstRecord, 61, 12));
        // The double is written with 15 decimals in e-notation with a three-digit exponent,
        // right-aligned in 30 characters.
        Assert.Equal("        1.500000000000000e+000", Encoding.ASCII.GetString(firstRecord, 73, 30));
        // The file ends with the byte 0x1A.
        Assert.Equal(0x1A, bytes[bytes.Length - 1]);

        // At precision 0 a number is right-aligned as a whole number, and a double with no
        // fraction prints without a point.
        Assert.Equal("    42", new string(DbfFile.ToDbfStandard(42, 6, 0)));
        Assert.Equal("123456", new string(DbfFile.ToDbfStandard(123456, 6, 0)));
        Assert.Equal("123456", new string(DbfFile.ToDbfStandard(123456.0, 6, 0)));
        // Above precision 0 the value is written in e-notation with that many decimals, so 42
        // becomes 4.20e+001.
        Assert.Equal("   4.20e+001", new string(DbfFile.ToDbfStandard(42, 12, 2)));
        // 2.5 at precision 0 prints as 2.
        Assert.Equal("     2", new string(DbfFile.ToDbfStandard(2.5, 6, 0)));
        Assert.Equal("  1.250e-001", new string(DbfFile.ToDbfStandard(0.125, 12, 3)));
    }

    [Fact]
    public void ColumnDescriptorsFollowTheType()
    {
        // Without a length, each type gets its own width and precision.
        DbfRecordHeader header = DbfFile.ConstructRecordHeader("N", typeof(int));
        Assert.Equal(new object[] { 'N', 12, 0 }, new object[] { (char)header.datatype, (int)header.RecordLength, (int)header.RecordPrecision });
        header = DbfFile.ConstructRecordHeader("N", typeof(long));
        Assert.Equal(new object[] { 'N', 20, 0 }, new object[] { (char)header.datatype, (int)header.RecordLength, (int)header.RecordPrecision });
        header = DbfFile.ConstructRecordHeader("N", typeof(float));
        Assert.Equal(new object[] { 'N', 18, 8 }, new object[] { (char)header.datatype, (int)header.RecordLength, (int)header.RecordPrecision });
        header = DbfFile.ConstructRecordHeader("N", typeof(DateTime));
        // DateTime is stored as 50-wide text.
        Assert.Equal(new object[] { 'C', 50, 0 }, new object[] { (char)header.datatype, (int)header.RecordLength, (int)header.RecordPrecision });

        // Given a length, a double's precision follows it: 10 gives 5 and 25 gives 11, while a
        // float of 14 gives 6.
        Assert.Equal(5, DbfFile.ConstructRecordHeader("D", typeof(double), 10).RecordPrecision);
        Assert.Equal(11, DbfFile.ConstructRecordHeader("D", typeof(double), 25).RecordPrecision);
        Assert.Equal(6, DbfFile.ConstructRecordHeader("F", typeof(float), 14).RecordPrecision);
        // An explicit precision is used as given, and the type letter becomes F.
        Assert.Equal('F', (char)DbfFile.ConstructRecordHeader("D", typeof(double), 9, 3).datatype);
        Assert.Equal(3, DbfFile.ConstructRecordHeader("D", typeof(double), 9, 3).RecordPrecision);
        // Text ignores the precision and stays C.
        Assert.Equal(0, DbfFile.ConstructRecordHeader("S", typeof(string), 9, 3).RecordPrecision);
        Assert.Equal('C', (char)DbfFile.ConstructRecordHeader("S", typeof(string), 9, 3).datatype);
        Assert.Equal("名称", DbfFile.GetColumnNameFromHeader(DbfFile.ConstructRecordHeader("名称", typeof(string))));
        // Names are cut to 11 characters.
        Assert.Equal("LONGCOLUMNN", DbfFile.GetColumnNameFromHeader(DbfFile.ConstructRecordHeader("LONGCOLUMNNAME", typeof(int))));
    }

    [Fact]
    public void HeaderLengthsKeptInStep()
    {
        DbfFile file = NewFile();
        // The added columns get empty values in the existing records.
        file.AddColumns(new List<DbfRecordHeader> { DbfFile.ConstructRecordHeader("X", typeof(int), 5, 0), DbfFile.ConstructRecordHeader("Y", typeof(int), 7, 0) });
        file.AddColumn("Z", typeof(float), 10, 2);
        // Index 2 is AGE, so the header lengths must follow this removal as well as the additions.
        file.RemoveColumnAt(2);
        file.RemoveLastRecord();
        DbfHeader kept = file.header;

        // Refresh recomputes the header from the columns and records. The kept values must match,
        // so every edit above has to keep the header current.
        file.Refresh();

        Assert.Equal(file.header.HeaderLength, kept.HeaderLength);
        Assert.Equal(file.header.RecordLength, kept.RecordLength);
        Assert.Equal(1, kept.NumRecord);
        Assert.Equal(new[] { "CODE", "NAME", "RATE", "X", "Y", "Z" }, file.table.columns);
        // The removed record was the last, so b2 is gone. AGE is gone from a1, and the three new
        // columns hold empty strings.
        Assert.Equal(new object[] { "a1", "张三", 1.5, "", "", "" }, file.table.recordCopy(0));
    }

    [Fact]
    public void RemoveRecordAtKeepsTheColumns()
    {
        DbfFile file = NewFile();
        file.AddRecord(new object[] { "c3", "王五", 7, 2.0 });
        // Removing a record leaves all four columns in place.
        file.RemoveRecordAt(0);
        string path = Path.Combine(Helpers.NewFolder(), "people");
        file.Save(path);

        var read = new DbfFile(path + ".dbf4", true);

        Assert.Equal(4, read.table.NumColumns);
        Assert.Equal(new[] { "李四", "王五" }, read.GetColumnString(1));
    }

    [Fact]
    public void NullTextIsSavedEmptyAndAMissingFolderThrows()
    {
        DbfFile file = NewFile();
        // A null CODE is written empty and read back as an empty string.
        file.AddRecord(new object[] { null, "王五", 7, 2.0 });
        string path = Path.Combine(Helpers.NewFolder(), "people");
        file.Save(path);

        Assert.Equal(new[] { "a1", "b2", "" }, new DbfFile(path + ".dbf4", true).GetColumnString(0));
        // Save does not create missing folders.
        Assert.Throws<DirectoryNotFoundException>(() => file.Save(Path.Combine(path, "missing", "people")));
    }

    [Fact]
    public void CloneIsSeparate()
    {
        DbfFile file = NewFile();
        DbfFile clone = file.Clone();
        // The clone has its own column list and record lists, so neither change reaches file.
        clone.RemoveColumnAt(0);
        clone.table.records[0][0] = "changed";

        Assert.Equal(4, file.columnHeaders.Count);
        Assert.Equal("a1", file.table.records[0][0]);
        // Dropping CODE takes its 10 bytes off the clone's record length only.
        Assert.Equal(file.header.RecordLength - 10, clone.header.RecordLength);
    }

    [Fact]
    public void IdNameModel()
    {
        // The count constructor gives an id column and a NAME column with that many records.
        var file = new DbfFile(3);
        file.table.records[1][1] = "中文名";
        string path = Path.Combine(Helpers.NewFolder(), "model");
        file.Save(path);

        var read = new DbfFile(path + ".dbf4", true);

        Assert.Equal(new[] { "id", "NAME" }, read.table.columns);
        // 32 + 2 × 32 + 1 = 97.
        Assert.Equal(97, read.header.HeaderLength);
        Assert.Equal(64, read.header.RecordLength);
        // Records whose NAME was never set read back as empty strings.
        Assert.Equal(new[] { "", "中文名", "" }, DbfFile.GetDbFileMainAttributes(path + ".dbf4"));
    }

    [Fact]
    public void TableCountsFollowTheRecords()
    {
        var table = new DbfTable(2);
        Assert.Equal(2, table.NumRecord);
        // Each row ends in a tab before the newline, and an empty NAME prints as nothing.
        Assert.Equal("id\tNAME\t\n0\t\t\n1\t\t\n", table.ToString());
        // The id column holds the record numbers, starting at 0.
        Assert.Equal(new object[] { 0, 1 }, table.getColumn(0));

        table.addRecord(new object[] { 2, "two" });
        table.addRecord(new ArrayList { 3, "three" });
        table.addColumn("extra");
        // addColumn and addColumns pad every record with empty strings.
        table.addColumns(new List<string> { "e2", "e3" });
        Assert.Equal(4, table.NumRecord);
        Assert.Equal(5, table.NumColumns);
        // The record added before the new columns still has all five values.
        Assert.Equal(new object[] { 3, "three", "", "", "" }, table.recordCopy(3));

        // The records go from 0, 1, 2, 3 to 1, 2, 3; removing the surface record then drops the
        // last one and leaves 1, 2.
        table.removeRecordAt(0);
        table.removeSurfaceRecord();
        // Removing column 4 drops e3.
        table.removeColumnAt(4);
        Assert.Equal(2, table.NumRecord);
        Assert.Equal(new[] { "1", "2" }, table.getColumnString(0));
        Assert.Equal(new[] { "id", "NAME", "extra", "e2" }, table.columns);

        // The second number sets how many values each record starts with.
        var sized = new DbfTable(2, 3);
        Assert.Equal(3, sized.records[1].Count);
        Assert.Equal(2, new DbfTable(2, new[] { "a", "b" }).NumRecord);
        Assert.Equal(2, new DbfTable(2, new List<string> { "a", "b" }).NumRecord);
    }

    [Fact]
    public void MainAttributeFallsBack()
    {
        // A column named NAME, or ending in NAME in any case, is the main attribute; failing that,
        // column 1, and column 0 when there is only one column.
        Assert.Equal(new[] { "n" }, Table(new[] { "id", "x", "NAME" }, "i", "x", "n").mainAttribute());
        Assert.Equal(new[] { "n" }, Table(new[] { "id", "x", "CNAME" }, "i", "x", "n").mainAttribute());
        Assert.Equal(new[] { "x" }, Table(new[] { "id", "x", "y" }, "i", "x", "n").mainAttribute());
        Assert.Equal(new[] { "i" }, Table(new[] { "id" }, "i").mainAttribute());

        Assert.Equal(2, DbfTable.mainAttrbuteColumnIndex(new[] { "id", "x", "Name" }));
        Assert.Equal(2, DbfTable.mainAttrbuteColumnIndex(new[] { "id", "x", "shortname" }));
        Assert.Equal(1, DbfTable.mainAttrbuteColumnIndex(new[] { "id", "x" }));
        Assert.Equal(0, DbfTable.mainAttrbuteColumnIndex(new[] { "id" }));
        Assert.Equal(2, DbfTable.mainAttrbuteColumnIndex(new List<string> { "id", "x", "FULLNAME" }));
        Assert.Equal(1, DbfTable.mainAttrbuteColumnIndex(new List<string> { "id", "x" }));
        // An empty list gives index 0.
        Assert.Equal(0, DbfTable.mainAttrbuteColumnIndex(new List<string>()));
    }

    private static DbfTable Table(string[] columns, params object[] record)
    {
        // Builds a table with the given columns and one record.
        return new DbfTable(columns.ToList(), new List<ArrayList> { new ArrayList(record) });
    }

    [Fact]
    public void RecordsCompareCopyAndMove()
    {
        DbfTable table = Table(new[] { "id", "NAME", "AGE" }, 1, "one", 42);
        table.addRecord(new object[] { 2, "two", 7 });
        DbfTable asText = Table(new[] { "id", "NAME", "AGE" }, "1", "one", "42");
        asText.addRecord(new object[] { "2", "two", "7" });

        // Equals compares values including their types, so ints and the same digits as strings
        // differ.
        Assert.True(table.Equals(table.Clone()));
        Assert.False(table.Equals(asText));
        // EqualsAsString compares text forms, so 1 and "1" match.
        Assert.True(table.EqualsAsString(asText));
        // Tables with different record counts are not equal.
        Assert.False(table.EqualsAsString(Table(new[] { "id", "NAME", "AGE" }, 1, "one", 42)));
        Assert.Equal("1", table.Key(0));
        // Attribute joins the columns after the key, each followed by a space.
        Assert.Equal("one 42 ", table.Attribute(0));
        // With two indexes it gives a single value, here record 1, column 1.
        Assert.Equal("two", table.Attribute(1, 1));
        Assert.Equal(new[] { "one 42 ", "two 7 " }, table.Attributes());

        // moveToSurface puts record 0 last, so record 2 is now first.
        table.moveToSurface(0);
        Assert.Equal("2", table.Key(0));
        table.swapRecord(0, 1);
        Assert.Equal("1", table.Key(0));
        // setSurface replaces the last record.
        table.setSurface(new ArrayList { 9, "nine", 9 });
        Assert.Equal("9", table.Key(1));
        // The fourth value does not appear in recordCopy, which returns three values for three
        // columns.
        table.setRecord(0, new ArrayList { 5, "five", 5, "extra" });
        Assert.Equal(new object[] { 5, "five", 5 }, table.recordCopy(0));
    }
}
