/*
 * Checks that the logger writes each entry to a dated file in the program's log folder, named
 * after the calling class or after a name the caller gives. Writing finishes on another thread, so
 * each test logs a fresh GUID marker and polls the file until that marker shows before asserting
 * on its text.
 */
using System;
using System.IO;
using EVDANO.Common;
using Xunit;

public class LoggerTests
{
    /// <summary>
    /// The expected file name is today's date as yyyy_MM_dd, an underscore and the name, so the
    /// name LoggerTests gives a file ending in _LoggerTests.log.
    /// </summary>
    private static string LogFile(string name)
    {
        return Path.Combine(FilePathHelper.GetBasePath(), "log", DateTime.Now.ToString("yyyy_MM_dd") + "_" + name + ".log");
    }

    /// <summary>
    /// Reads the file again after the wait, so the returned text holds at least the entry with the
    /// marker.
    /// </summary>
    private static string WaitForText(string file, string text)
    {
        Helpers.WaitFor(() => Helpers.ReadShared(file).Contains(text));
        return Helpers.ReadShared(file);
    }

    [Fact]
    public void InfoGoesToTheCallingClassFile()
    {
        string marker = Guid.NewGuid().ToString();
        Logger.LogInfo("title " + marker, "text");

        string log = WaitForText(LogFile("LoggerTests"), marker);

        Assert.Contains("方法：InfoGoesToTheCallingClassFile", log);
        Assert.Contains("模块：LoggerTests", log);
    }

    [Fact]
    public void ExceptionsAndNamedFiles()
    {
        string marker = Guid.NewGuid().ToString();
        Logger.LogException("title", new InvalidOperationException(marker, new ArgumentException("inner " + marker)));
        Logger.LogException("Named", "named title", new Exception(marker));
        Logger.LogInfo("NamedInfo", "info title", marker);
        // LogCustom takes a file name with no date, and the test expects only the text plus one
        // newline, with no header.
        Logger.LogCustom("custom_" + marker, "plain " + marker);

        string log = WaitForText(LogFile("LoggerTests_Exception"), "inner " + marker);
        Assert.Contains("InvalidOperationException: " + marker, log);
        Assert.Contains("方法：ExceptionsAndNamedFiles", WaitForText(LogFile("Named_Exception"), marker));
        Assert.Contains("info title", WaitForText(LogFile("NamedInfo"), marker));
        string custom = Path.Combine(FilePathHelper.GetBasePath(), "log", "custom_" + marker + ".log");
        Assert.Equal("plain " + marker + Environment.NewLine, WaitForText(custom, marker));
    }
}
