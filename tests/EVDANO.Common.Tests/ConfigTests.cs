/*
 * Checks that LocalConfigManager.Load turns an XML file into a tree of LocalConfigNode with
 * case-insensitive attribute lookup, and that repeated loads of one file reuse the first read. It
 * also checks that LocalSettings values saved to LocalSettings.xml in the program folder are read
 * back by a fresh AppDomain.
 */
using System;
using System.IO;
using EVDANO.Common;
using EVDANO.Common.LocalConfig;
using Xunit;

public class ConfigTests
{
    /// <summary>
    /// Each call writes into a new folder, so a load kept for one test's file cannot turn up in
    /// another test.
    /// </summary>
    private static string WriteConfig(string xml)
    {
        string path = Path.Combine(Helpers.NewFolder(), "app.config.xml");
        File.WriteAllText(path, xml);
        return path;
    }

    [Fact]
    public void LoadGivesTheRootElement()
    {
        string path = WriteConfig("<Settings Mode=\"fast\" Level=\"3\"><Server Address=\"local\">text</Server><Port>80</Port></Settings>");

        LocalConfigNode root = LocalConfigManager.Load(path);

        Assert.Equal("Settings", root.Name);
        // Attribute names match in any case, and attributes can also be taken by position.
        Assert.Equal("fast", root.Attributes["MODE"].Value);
        Assert.Equal("3", root.Attributes[1].Value);
        Assert.Equal(2, root.Attributes.Count);
        Assert.Null(root.Attributes["missing"]);
        Assert.Equal(2, root.ChildNodes.Count);
        LocalConfigNode server = root.ChildNodes[0];
        Assert.Equal("Server", server.Name);
        Assert.Same(root, server.Parent);
        // Element text is a child node of its own, and the element's own Value stays null.
        Assert.Equal("text", server.ChildNodes[0].Value);
        Assert.Null(server.Value);
        Assert.Equal("local", server.Attributes["address"].Value);
        Assert.Same(server, server.Attributes[0].ParentNode);
    }

    [Fact]
    public void LoadWithXPathReadsTheDocumentOncePerPath()
    {
        string path = WriteConfig("<Settings><Port Number=\"80\"/></Settings>");
        Assert.Equal("80", LocalConfigManager.Load(path, "/Settings/Port").Attributes["number"].Value);

        // The file is rewritten, yet a load with another XPath still sees 80, so the document
        // first read for this path is reused.
        File.WriteAllText(path, "<Settings><Port Number=\"8080\"/></Settings>");

        Assert.Equal("80", LocalConfigManager.Load(path, "//Port").Attributes["Number"].Value);
    }

    [Fact]
    public void LocalSettingsAreReadBackOnTheNextStart()
    {
        LocalSettings settings = LocalSettings.Current;
        settings.SetValue("name", "it's");
        settings.SetValue("count", 12);
        settings.SetValue("count", 13);
        settings.Save();

        Assert.True(File.Exists(Path.Combine(FilePathHelper.GetBasePath(), "LocalSettings.xml")));
        Assert.Equal("it's", settings.GetValue("name"));
        Assert.Equal(13, settings.GetValue<int>("count"));
        Assert.Equal(13, settings.GetValue("count", 5));
        // A missing key gives an empty string, default(T), or the default passed in.
        Assert.Equal("", settings.GetValue("missing"));
        Assert.Equal(0, settings.GetValue<int>("missing"));
        Assert.Equal(5, settings.GetValue("missing", 5));
        Assert.Equal("default", settings.GetValue("missing", "default"));

        // A new domain with the same program folder is the program's next start.
        AppDomain next = AppDomain.CreateDomain("next start", null, AppDomain.CurrentDomain.SetupInformation);
        // Statics are per domain, so LocalSettings.Current here is built afresh from the saved
        // file, and the result comes back through SetData.
        next.DoCallBack(() => AppDomain.CurrentDomain.SetData("read", LocalSettings.Current.GetValue("name") + "|" + LocalSettings.Current.GetValue("count")));
        Assert.Equal("it's|13", next.GetData("read"));
        AppDomain.Unload(next);
    }
}
