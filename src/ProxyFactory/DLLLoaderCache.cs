/*
 * Builds one composition container over every .dll and .exe file in the application's binary
 * folder. That container is shared through a lazily created instance.
 */
using EVDANO.Common.MEF;

namespace EVDANO.Common.ProxyFactory
{
    public class DLLLoaderCache
    {
        private static DLLLoaderCache _instance = null;
        public static DLLLoaderCache Current
        {
            get
            {
                // The instance is created on the first access to Current and reused afterwards.
                // The public constructor still lets callers build separate containers, each
                // rescanning the folder.
                if (_instance == null)
                {
                    _instance = new DLLLoaderCache();
                }
                return _instance;
            }
        }

        public CompositionContainer CompositionContainer { get; private set; }

        public DLLLoaderCache()
        {
            string dllPath = "";
            // Web applications keep their assemblies in the bin subfolder of the base path, while
            // other hosts use the base path itself.
            if (FilePathHelper.IsWebApp)
            {
                dllPath = System.IO.Path.Combine(FilePathHelper.GetBasePath(), "bin");
            }
            else
            {
                dllPath = FilePathHelper.GetBasePath();
            }
            var dllCatalog = new DirectoryCatalog(dllPath, "*.dll");
            var exeCatalog = new DirectoryCatalog(dllPath, "*.exe");
            AggregateCatalog aggregateCatalog = new AggregateCatalog(new ComposablePartCatalog[] { dllCatalog, exeCatalog });
            CompositionContainer = new CompositionContainer(aggregateCatalog);
        }
    }
}
