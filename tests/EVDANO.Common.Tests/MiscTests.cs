/*
 * Exercises the miscellaneous helpers against real output. It checks a line chart by the colors of
 * single pixels, reads .xls exports back with NPOI, and unpacks the time bytes of a comb GUID. It
 * runs the downloader against a local HTTP listener and compares machine facts with DNS and Linux
 * /sys data. It also sets the clock and checks the text of an operation result.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EVDANO.Common;
using EVDANO.Common.Misc;
using NPOI.HSSF.UserModel;
using Xunit;

public class MiscTests
{
    [Fact]
    public void LineChartSharesArgumentsAndPadsTheScale()
    {
        var chart = new LineChart();
        var first = new LineChartSerie();
        first.Points.Add(new LineChartPoint("A", 0));
        first.Points.Add(new LineChartPoint("B", 50));
        var second = new LineChartSerie();
        second.Points.Add(new LineChartPoint("B", 10));
        second.Points.Add(new LineChartPoint("C", 20));
        chart.Series.Add(first);
        chart.Series.Add(second);

        var image = (Bitmap)chart.GenerateImage();

        // Arguments A, B, C over the 580-pixel plot sit at X 175, 320 and 465. The scale runs
        // from -1 to 50 + 50 / 5 = 60 over the 420-pixel plot, below a 30-pixel margin.
        Func<int, int> y = value => (int)Math.Round((60 - value) * 420f / 61 + 30);
        // The first series is drawn in pink and the second in brown. For example, y(50) = round(10
        // × 420 / 61 + 30) = round(98.85) = 99 and y(0) = round(443.1) = 443.
        Assert.Equal(new Size(640, 480), image.Size);
        Assert.Equal(Color.Pink.ToArgb(), image.GetPixel(175, y(0)).ToArgb());
        Assert.Equal(Color.Pink.ToArgb(), image.GetPixel(320, y(50)).ToArgb());
        Assert.Equal(Color.Brown.ToArgb(), image.GetPixel(320, y(10)).ToArgb());
        Assert.Equal(Color.Brown.ToArgb(), image.GetPixel(465, y(20)).ToArgb());
        // Only the second series has a point at C, at 20, so the pixel where 50 would sit at C
        // stays white.
        Assert.Equal(Color.White.ToArgb(), image.GetPixel(465, y(50)).ToArgb());
        // The asserts expect colors by position in Series: the second series gets blue, and a
        // series added later as the third gets red.
        Assert.Equal(Color.Blue, second.LineColor);
        var third = new LineChartSerie();
        chart.Series.Add(third);
        Assert.Equal(Color.Red, third.LineColor);
    }

    /// <summary>
    /// Row k holds id k and name "n" + k, so a cell's expected value follows from its row index.
    /// </summary>
    private static DataTable Table(int rows)
    {
        var table = new DataTable();
        table.Columns.Add("id", typeof(int));
        table.Columns.Add("name");
        for (int i = 0; i < rows; i++)
        {
            table.Rows.Add(i, "n" + i);
        }
        return table;
    }

    [Fact]
    public void ExcelExport()
    {
        string file = Path.Combine(Helpers.NewFolder(), "table.xls");
        // Export writes a sheet named Sheet1 with the header in row 0, so row 3 is the third data
        // row, whose id is 2. That id is read back as a string cell.
        DataTableToExcel.Export(Table(3), file);

        using (var stream = File.OpenRead(file))
        {
            var sheet = new HSSFWorkbook(stream).GetSheet("Sheet1");
            Assert.Equal("name", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("2", sheet.GetRow(3).GetCell(0).StringCellValue);
        }

        // Writing to the same path again replaces the file: the test expects a single sheet, named
        // rows, whose row 2 holds n1.
        new DataTableToExcel().DataTable2Excel(Table(2), "rows", file);
        using (var stream = File.OpenRead(file))
        {
            var book = new HSSFWorkbook(stream);
            Assert.Equal(1, book.NumberOfSheets);
            Assert.Equal("n1", book.GetSheet("rows").GetRow(2).GetCell(1).StringCellValue);
        }
    }

    [Fact]
    public void ExcelSheetsHold65535RowsEachWithTheHeader()
    {
        // Each sheet holds a header and at most 65535 data rows. For 65536 rows, part0 takes rows
        // n0 to n65534 (last row index 65535), and part1 takes a repeated header plus the one
        // leftover row, n65535.
        var book = new HSSFWorkbook(new MemoryStream(new DataTableToExcel().DataTable2Excel(Table(65536), "part")));

        Assert.Equal(2, book.NumberOfSheets);
        Assert.Equal(65535, book.GetSheet("part0").LastRowNum);
        Assert.Equal("n65534", book.GetSheet("part0").GetRow(65535).GetCell(1).StringCellValue);
        Assert.Equal("id", book.GetSheet("part1").GetRow(0).GetCell(0).StringCellValue);
        Assert.Equal("n65535", book.GetSheet("part1").GetRow(1).GetCell(1).StringCellValue);
        Assert.Equal(1, book.GetSheet("part1").LastRowNum);
    }

    [Fact]
    public void CombGuidEndsWithTheDayAndTime()
    {
        // The GUID's bytes 10–11 must hold the days since 1900-01-01, big-endian. Bytes 12–15 must
        // hold the time of day in steps of about 3.333 ms, so noon comes to about 43,200,000 /
        // 3.333333 ≈ 12,960,001 steps.
        DateTime before = DateTime.Now;
        byte[] bytes = CombGUID.NewGUID().ToByteArray();
        DateTime after = DateTime.Now;

        Assert.Equal((ushort)(before - new DateTime(1900, 1, 1)).Days, bytes[10] << 8 | bytes[11]);
        long steps = (long)bytes[12] << 24 | (long)bytes[13] << 16 | (long)bytes[14] << 8 | bytes[15];
        Assert.InRange(steps, (long)(before.TimeOfDay.TotalMilliseconds / 3.333333), (long)(after.TimeOfDay.TotalMilliseconds / 3.333333));
        // Two GUIDs made one right after the other must still differ.
        Assert.NotEqual(CombGUID.NewGUID(), CombGUID.NewGUID());
    }

    [Fact]
    public void DownloadBringsTheWholeFile()
    {
        // Multiplying by 7 and wrapping into a byte gives a repeating but uneven pattern, so a
        // block written out of place fails the comparison.
        byte[] content = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
        // Binding to port 0 lets the system pick a free loopback port, which HttpListener then
        // takes once the TcpListener has stopped.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/file.bin";
        port.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url.Replace("file.bin", ""));
        server.Start();
        // Answers exactly four requests, in the order the test makes them: the file and memory
        // downloads with a length, then the same two without one.
        Task serving = Task.Run(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                HttpListenerContext context = server.GetContext();
                // The last two answers are chunked and carry no length.
                context.Response.SendChunked = i >= 2;
                if (i < 2)
                {
                    context.Response.ContentLength64 = content.Length;
                }
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
        });
        try
        {
            var downloader = new HttpDownloader();
            int begun = 0, progress = 0, ended = 0;
            downloader.BeginDownload += (s, e) => begun = e.FileSize;
            downloader.DownloadProcess += (s, e) => progress = e.DownloadedSize;
            downloader.EndDownload += (s, e) => ended++;
            string local = Path.Combine(Helpers.NewFolder(), "file.bin");

            downloader.Download(url, local);

            Assert.Equal(content, File.ReadAllBytes(local));
            // Sizes in the events are whole kilobytes: 300000 / 1024 = 292 for the total, and 292
            // for the last progress report.
            Assert.Equal(content.Length / 1024, begun);
            Assert.Equal(content.Length / 1024, progress);
            Assert.Equal(1, ended);
            Assert.Equal(content, downloader.Download(url));

            // These two answers are chunked and carry no Content-Length, so the full content must
            // still arrive by reading to the end of the stream.
            downloader.Download(url, local);
            Assert.Equal(content, File.ReadAllBytes(local));
            Assert.Equal(content, downloader.Download(url));
            // Finishing the serving task confirms that all four requests reached the listener.
            Assert.True(serving.Wait(10000));
        }
        finally
        {
            server.Close();
        }
    }

    [Fact]
    public void MachineFacts()
    {
        // Reads the MAC address of each non-loopback interface from /sys/class/net, upper-cased as
        // AA:BB:…; every address GetLocalMac returns must be one of these.
        string[] addresses = Directory.GetDirectories("/sys/class/net").Where(d => !d.EndsWith("/lo"))
            .Select(d => File.ReadAllText(Path.Combine(d, "address")).Trim().ToUpper()).ToArray();

        Assert.Equal(Dns.GetHostName(), SystemInfo.GetLocalHostName());
        Assert.All(SystemInfo.GetLocalIPv4(), a => Assert.Equal(AddressFamily.InterNetwork, a.AddressFamily));
        Assert.NotEmpty(SystemInfo.GetLocalMac());
        Assert.Subset(addresses.ToHashSet(), SystemInfo.GetLocalMac().ToHashSet());
        // Each CPU ID must be exactly 16 upper-case hex digits.
        Assert.All(SystemInfo.GetCupID(), id => Assert.Matches("^[0-9A-F]{16}$", id));
        Assert.NotEmpty(SystemInfo.GetCupID());
        Assert.NotEmpty(SystemInfo.GetHDID());
    }

    [Fact]
    public void SettingTheClock()
    {
        // SetDate must return true for a leap-day time that carries milliseconds.
        Assert.True(SyncServerTime.SetDate(new DateTime(2024, 2, 29, 23, 59, 58, 999)));
    }

    [Fact]
    public void OperationResultShowsItsMessage()
    {
        // With a Message set, ToString returns it; with none set, it returns the type's full name.
        Assert.Equal("saved", new CommonOperationResult { Result = 1, Message = "saved" }.ToString());
        Assert.Equal(typeof(CommonOperationResult).FullName, new CommonOperationResult { Result = 0 }.ToString());
    }
}
