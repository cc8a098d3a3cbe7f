using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

// Statics are shared (settings, plug-in lists, the proxy mode, the web accessor): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Folders, plug-in DLLs and waits that the tests make for themselves.
/// </summary>
public static class Helpers
{
    public static string NewFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "evdano-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Compiles C# source into a DLL that references the library and this test assembly.
    /// </summary>
    public static string CompileDll(string folder, string name, string source)
    {
        var parameters = new CompilerParameters { OutputAssembly = Path.Combine(folder, name + ".dll") };
        parameters.ReferencedAssemblies.Add(typeof(EVDANO.Common.MEF.ExportAttribute).Assembly.Location);
        parameters.ReferencedAssemblies.Add(typeof(Helpers).Assembly.Location);
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
        Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output.Cast<string>()));
        return parameters.OutputAssembly;
    }

    /// <summary>
    /// The text of a file that another thread may be writing, or empty while there is none. The
    /// file is shared for writing so that the writer is not refused meanwhile.
    /// </summary>
    public static string ReadShared(string file)
    {
        if (!File.Exists(file))
        {
            return "";
        }
        using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            return reader.ReadToEnd();
        }
    }

    /// <summary>
    /// Waits up to ten seconds for a condition that another thread makes true.
    /// </summary>
    public static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++)
        {
            Thread.Sleep(50);
        }
        Assert.True(condition());
    }
}
