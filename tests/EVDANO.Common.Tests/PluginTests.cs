/*
 * Covers the plug-in container, the DLL proxy factory, RMIManager's two proxy modes, the DLL
 * loader that runs code in a domain of its own, and the path helper. Each plug-in test compiles
 * greeters into DLLs in a new folder, next to a file that is not an assembly. Tests that change
 * static state reset it in finally, so later tests see the defaults. That state is the load and
 * except lists, the proxy mode, the proxy event and the ignore list.
 */
using System;
using System.IO;
using System.Linq;
using EVDANO.Common;
using EVDANO.Common.MEF;
using EVDANO.Common.ProxyFactory;
using EVDANO.Common.RMI;
using Microsoft.AspNetCore.Builder.Internal;
using Microsoft.AspNetCore.Http;
using Xunit;

public interface IGreeter
{
    string Greet(string name);
}

public interface IOrderService : IDisposable
{
    int Count(int a, int b);
}

/// <summary>
/// Nothing exports this contract, so lookups for it must return null or throw.
/// </summary>
public interface IUnexported : IDisposable
{
}

/// <summary>
/// Exported from the program's own folder for the DLL-mode proxies.
/// </summary>
[Export(typeof(IOrderService))]
public class OrderService : IOrderService
{
    /// <summary>
    /// Static, so each application domain keeps its own count. This shows which domain a call ran
    /// in.
    /// </summary>
    private static int calls;

    public int Count(int a, int b)
    {
        return a + b;
    }

    public static int Next()
    {
        return ++calls;
    }

    public void Dispose()
    {
    }
}

public class PluginTests
{
    /// <summary>
    /// Of these four greeters, only Hello and Polite are exported for IGreeter, Polite under the
    /// name "polite". OtherContract is exported for another contract, and Unmarked has no export.
    /// </summary>
    private const string PluginSource = @"
using EVDANO.Common.MEF;
namespace Plug
{
    [Export(typeof(IGreeter))] public class Hello : IGreeter { public string Greet(string n) { return ""Hello "" + n; } }
    [Export(""polite"", typeof(IGreeter))] public class Polite : IGreeter { public string Greet(string n) { return ""Dear "" + n; } }
    [Export(typeof(System.IComparable))] public class OtherContract : IGreeter { public string Greet(string n) { return n; } }
    public class Unmarked : IGreeter { public string Greet(string n) { return ""Hi "" + n; } }
}";

    private static string PluginFolder()
    {
        string folder = Helpers.NewFolder();
        Helpers.CompileDll(folder, "Plugin.Greeters", PluginSource);
        // Extra adds a third IGreeter export. Broken.dll holds plain text, so loading it must
        // fail.
        Helpers.CompileDll(folder, "Extra.Greeters", "namespace Extra { [EVDANO.Common.MEF.Export(typeof(IGreeter))] public class Hey : IGreeter { public string Greet(string n) { return \"Hey \" + n; } } }");
        File.WriteAllText(Path.Combine(folder, "Broken.dll"), "not an assembly");
        return folder;
    }

    private static CompositionContainer Container(string folder)
    {
        return new CompositionContainer(new AggregateCatalog(new DirectoryCatalog(folder, "*.dll")));
    }

    [Fact]
    public void PluginsMarkedForTheContractAreFound()
    {
        CompositionContainer container = Container(PluginFolder());

        // The unnamed lookup also returns the named "polite" export, which makes three values.
        // OtherContract is left out even though it implements IGreeter.
        Assert.Equal(new[] { "Dear x", "Hello x", "Hey x" }, container.GetExportedValues<IGreeter>().Select(g => g.Greet("x")).OrderBy(s => s));
        // The single-value lookup may return any of the three greeters.
        Assert.Contains(container.GetExportedValue<IGreeter>().Greet("x"), new[] { "Dear x", "Hello x", "Hey x" });
        Assert.Equal("Dear x", container.GetExportedValue<IGreeter>("polite").Greet("x"));
        Assert.Equal("Dear x", container.GetExportedValues<IGreeter>("polite").Single().Greet("x"));
        // An unknown name or an unexported contract gives null rather than an exception.
        Assert.Null(container.GetExportedValue<IGreeter>("rude"));
        Assert.Null(container.GetExportedValue<IUnexported>());
        Assert.Equal(3, container.GetExportedAttribute<IGreeter>().Count);
        // Lookup by full type name finds even an unmarked type; an unknown name gives null.
        Assert.Equal("Hi x", ((IGreeter)container.GetInstarce("Plug.Unmarked")).Greet("x"));
        Assert.Null(container.GetInstarce("Plug.Missing"));
        Assert.NotNull(container.GetInterfaceInstarce<IGreeter>());

        // An interface and an abstract class that come before the implementer are passed over.
        string folder = Helpers.NewFolder();
        Helpers.CompileDll(folder, "Abstract.Greeters", "public interface IPoliteGreeter : IGreeter { } public abstract class GreeterBase : IGreeter { public abstract string Greet(string n); } public class Hi : GreeterBase { public override string Greet(string n) { return \"Hi \" + n; } }");
        Assert.Equal("Hi x", Container(folder).GetInterfaceInstarce<IGreeter>().Greet("x"));
    }

    [Fact]
    public void AFileThatFailsToLoadIsLoggedAndSkipped()
    {
        // The expected log is today's exception log for DLL initialisation in the program's log
        // folder.
        string log = Path.Combine(FilePathHelper.GetBasePath(), "log", DateTime.Now.ToString("yyyy_MM_dd") + "_dll初始化_Exception.log");
        string folder = PluginFolder();

        // The broken file is skipped, all three exports are still found, and the log must name the
        // bad file by its full path.
        Assert.Equal(3, Container(folder).GetExportedValues<IGreeter>().Count);
        Helpers.WaitFor(() => Helpers.ReadShared(log).Contains(Path.Combine(folder, "Broken.dll")));
    }

    [Fact]
    public void LoadAndExceptListsChooseTheFiles()
    {
        string folder = PluginFolder();
        try
        {
            // The load-list entry "Plugin" keeps only Plugin.Greeters, giving Hello and Polite.
            // The same entry on the except list leaves only Extra's Hey.
            CompositionContainer.LoadDllList.Add("Plugin");
            Assert.Equal(2, Container(folder).GetExportedValues<IGreeter>().Count);
            CompositionContainer.LoadDllList.Clear();
            CompositionContainer.ExceptDllList.Add("Plugin");
            Assert.Equal("Hey x", Container(folder).GetExportedValues<IGreeter>().Single().Greet("x"));
        }
        finally
        {
            CompositionContainer.LoadDllList.Clear();
            CompositionContainer.ExceptDllList.Clear();
        }
    }

    [Fact]
    public void ProxyFactoryFindsExportsInTheProgramFolder()
    {
        // The factory looks in the program's own folder, where OrderService is exported. A
        // contract with no export throws exactly Exception, and DLLLoaderCache.Current returns the
        // same instance each time.
        var factory = new NetDLLProxyFactory();

        Assert.Equal(5, factory.CreateProxy<IOrderService>().Count(2, 3));
        Assert.IsType<OrderService>(factory.GetInstarce<OrderService>());
        Assert.IsType<OrderService>(factory.GetInstarce(typeof(OrderService).FullName));
        Assert.IsType<OrderService>(factory.GetInterfaceInstarce<IOrderService>());
        Assert.Throws<Exception>(() => factory.CreateProxy<IUnexported>());
        Assert.Same(DLLLoaderCache.Current, DLLLoaderCache.Current);
    }

    [Fact]
    public void RmiProxiesInBothModes()
    {
        // The handler answers only the IOrderService contract by full name and returns null for
        // any other.
        RMIManager.CreateWSProxyEventHandler handler = contract => contract == typeof(IOrderService).FullName ? new OrderService() : null;
        try
        {
            // In the default mode, with no handler, CreateProxy returns null.
            Assert.Null(RMIManager.CreateProxy<IOrderService>());
            RMIManager.CreateWSProxyEvent += handler;
            Assert.Equal(5, RMIManager.CreateProxy<IOrderService>().Count(2, 3));
            Assert.Null(RMIManager.CreateProxy<IUnexported>());

            // "DllMode" switches to exports found through the factory. The mode name is matched by
            // case, so "dllmode" throws.
            RMIManager.ProxyMode = "DllMode";
            Assert.IsType<OrderService>(RMIManager.CreateProxy<IOrderService>());

            RMIManager.ProxyMode = "dllmode";
            Assert.Throws<Exception>(() => RMIManager.CreateProxy<IOrderService>());
        }
        finally
        {
            RMIManager.CreateWSProxyEvent -= handler;
            RMIManager.ProxyMode = "WSMode";
        }
    }

    [Fact]
    public void LastCreateProxyTimeSkipsIgnoredContracts()
    {
        // The ignore list holds contract full names. A proxy for a listed contract leaves the time
        // unset, while one for an unlisted contract sets it.
        RMIManager.LastCreateProxyTime = null;
        RMIManager.IgnoreUpdateProxyTimeContractList.Add(typeof(IUnexported).FullName);
        try
        {
            RMIManager.CreateProxy<IUnexported>();
            Assert.Null(RMIManager.LastCreateProxyTime);
            RMIManager.CreateProxy<IOrderService>();
            Assert.NotNull(RMIManager.LastCreateProxyTime);
        }
        finally
        {
            RMIManager.IgnoreUpdateProxyTimeContractList.Clear();
        }
    }

    [Fact]
    public void RmiConfigFile()
    {
        string path = Path.Combine(Helpers.NewFolder(), "rmi.xml");
        // The config layout puts ProxyMode, with Mode and InterfaceAddress attributes, and Server,
        // with an Address attribute, under Config/RMI.
        File.WriteAllText(path, "<Config><RMI><ProxyMode Mode=\"DllMode\" InterfaceAddress=\"iface\"/><Server Address=\"http://127.0.0.1:1/\"/></RMI></Config>");
        try
        {
            RMIManager.LoadConfig(path);

            Assert.Equal("DllMode", RMIManager.ProxyMode);
            Assert.Equal("iface", RMIManager.InterfaceAddress);
            Assert.Equal("http://127.0.0.1:1/", RMIManager.ServerAddress);
        }
        finally
        {
            RMIManager.ProxyMode = "WSMode";
        }
    }

    [Fact]
    public void DllLoaderCallsIntoADomainOfItsOwn()
    {
        // Invoke takes a full type name, a method name and arguments. It is used here for both an
        // instance method and a static one, the static one with null arguments.
        var loader = new NetDllLoader(typeof(OrderService).Assembly.Location);

        Assert.Equal(5, loader.Invoke(typeof(OrderService).FullName, "Count", new object[] { 2, 3 }));
        // Next counts 1 and then 2 in the loader's domain.
        Assert.Equal(1, loader.Invoke(typeof(OrderService).FullName, "Next", null));
        Assert.Equal(2, loader.Invoke(typeof(OrderService).FullName, "Next", null));
        // The test expects GetType to return the very Type object of this domain, and GetTypes to
        // list this assembly's types.
        Assert.Same(typeof(OrderService), loader.GetType(typeof(OrderService).FullName));
        Assert.Contains(typeof(PluginTests), loader.GetTypes());

        // The counter in this domain was never touched.
        Assert.Equal(1, OrderService.Next());

        // After Dispose, any call must throw.
        loader.Dispose();
        Assert.ThrowsAny<Exception>(() => loader.Invoke(typeof(OrderService).FullName, "Next", null));
    }

    [Fact]
    public void DllLoaderLoadsAPluginFromAnotherFolder()
    {
        // The DLL sits in a folder of its own, so the loader must resolve it from there. Calc has
        // no namespace, so its full name is just "Calc".
        string dll = Helpers.CompileDll(Helpers.NewFolder(), "Loaded", "public class Calc { public int Mul(int a, int b) { return a * b; } public static string Echo(string s) { return s + s; } }");
        using (var loader = new NetDllLoader(dll))
        {
            Assert.Equal(12, loader.Invoke("Calc", "Mul", new object[] { 3, 4 }));
            Assert.Equal("abab", loader.Invoke("Calc", "Echo", new object[] { "ab" }));
        }
    }

    [Fact]
    public void PathsAndWebApp()
    {
        // The base path is the domain's base directory. IsWebApp stays false until an accessor
        // holding a current HttpContext is registered.
        Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, FilePathHelper.GetBasePath());
        Assert.False(string.IsNullOrEmpty(FilePathHelper.GetApplicationName()));
        Assert.False(FilePathHelper.IsWebApp);

        var accessor = new HttpContextAccessor();
        // UseStaticHttpContext takes the accessor from the services. IsWebApp then follows the
        // accessor's HttpContext, which is cleared in finally.
        new ApplicationBuilder(new Services(accessor)).UseStaticHttpContext();
        try
        {
            Assert.False(FilePathHelper.IsWebApp);
            accessor.HttpContext = new DefaultHttpContext();
            Assert.True(FilePathHelper.IsWebApp);
        }
        finally
        {
            accessor.HttpContext = null;
        }
    }

    /// <summary>
    /// A web app's services, holding its accessor.
    /// </summary>
    private class Services : IServiceProvider
    {
        private readonly IHttpContextAccessor accessor;

        public Services(IHttpContextAccessor accessor)
        {
            this.accessor = accessor;
        }

        /// <summary>
        /// Returns the accessor only when IHttpContextAccessor is asked for, and null for any other
        /// service.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IHttpContextAccessor) ? accessor : null;
        }
    }
}
