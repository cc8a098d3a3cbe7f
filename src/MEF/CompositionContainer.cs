/*
 * Loads assemblies from the directories named in an AggregateCatalog and creates instances of the
 * types found in them. The constructor runs Init once. Init filters files by name, loads each one
 * that passes, and records every type in allType and each type carrying ExportAttribute in
 * allExportType. The lookup methods scan these lists in load order and call
 * Activator.CreateInstance on every call, so no instance is shared.
 */
using EVDANO.Common.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;


namespace EVDANO.Common.MEF
{
    public class CompositionContainer
    {
        /// <summary>
        /// These name-prefix filters are applied by Init. Because they are static and read during
        /// the constructor, they must be filled before a container is created, and they affect
        /// every container.
        /// </summary>
        public static List<string> ExceptDllList = new List<string>();
        public static List<string> LoadDllList = new List<string>();
        private AggregateCatalog catalog;
        /// <summary>
        /// allExportType is the subset of allType whose types carry ExportAttribute directly. Both
        /// lists keep load order, which decides which match each lookup returns first.
        /// </summary>
        private List<Type> allExportType = new List<Type>();
        private List<Type> allType = new List<Type>();

        public CompositionContainer(AggregateCatalog catalog)
        {
            this.catalog = catalog;
            Init();
        }

        private void Init()
        {
            foreach (ComposablePartCatalog cpc in catalog.Catalogs)
            {
                if (cpc is DirectoryCatalog)
                {
                    DirectoryCatalog dircatalog = cpc as DirectoryCatalog;
                    // A DirectoryCatalog built with only a path has a null SearchPattern, which
                    // Directory.GetFiles rejects with ArgumentNullException. This call is outside
                    // the try, so that exception leaves the constructor.
                    string[] files = Directory.GetFiles(dircatalog.Path, dircatalog.SearchPattern);
                    foreach (string file in files)
                    {
                        string name = Path.GetFileNameWithoutExtension(file);
                        if (name.Contains("vshost"))
                        {
                            continue;
                        }

                        // An empty LoadDllList allows every name; otherwise a name must start with
                        // one of its prefixes. After that, any name starting with an ExceptDllList
                        // prefix is dropped. With LoadDllList {"EVDANO."} and ExceptDllList
                        // {"EVDANO.Test"}, EVDANO.Core loads, while EVDANO.TestKit and Other.Lib
                        // do not. Matching is case-sensitive.
                        if (LoadDllList.Count > 0)
                        {
                            if (LoadDllList.Exists(i => { return name.StartsWith(i); }) == false)
                            {

                                continue;
                            }
                        }

                        if (ExceptDllList.Exists(i => { return name.StartsWith(i); }) == true)
                        {

                            continue;
                        }
                        try
                        {
                            // GetTypes throws before the loop when any type in the assembly fails
                            // to load, so a file adds either all of its types or none.
                            Type[] types = Assembly.LoadFile(file).GetTypes();
                            foreach (Type item in types)
                            {
                                // Passing false reads only attributes declared on the type itself,
                                // so a subclass of an exported class is not exported unless it
                                // carries its own attribute.
                                if (item.GetCustomAttributes(typeof(ExportAttribute), false).Length > 0)
                                {
                                    allExportType.Add(item);
                                }
                                allType.Add(item);
                            }
                        }
                        catch (ReflectionTypeLoadException rex)
                        {
                            // The loader messages are joined into one exception, so the log shows
                            // why each type failed. The file is then skipped, and loading goes on
                            // with the next file.
                            if (rex.LoaderExceptions != null)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (Exception ex in rex.LoaderExceptions)
                                {
                                    sb.AppendLine(ex.Message);
                                }
                                Exception exHandle = new Exception(sb.ToString());
                                Logger.LogException("dll初始化", string.Format("MEF.Init:加载{0}里面的类失败！" + rex.Message, file), exHandle);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException("dll初始化", string.Format("MEF.Init:加载{0}失败！", file), ex);

                        }
                    }
                }
            }
        }
        void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Returns a new instance of the first exported type whose attribute lists T among its
        /// contract types, ignoring the contract name. With no match it returns default(T). The
        /// type needs a public parameterless constructor.
        /// </summary>
        public T GetExportedValue<T>()
        {
            foreach (Type item in allExportType)
            {
                object[] atts = item.GetCustomAttributes(typeof(ExportAttribute), false);
                if (atts.Length > 0 && (atts[0] as ExportAttribute).ExistType(typeof(T)))
                    return (T)Activator.CreateInstance(item);
            }
            return default(T);
        }

        public List<T> GetExportedValues<T>()
        {
            var result = new List<T>();
            foreach (Type item in allExportType)
            {
                object[] atts = item.GetCustomAttributes(typeof(ExportAttribute), false);

                if (atts.Length > 0 && (atts[0] as ExportAttribute).ExistType(typeof(T)))
                {
                    var target = (T)Activator.CreateInstance(item);
                    result.Add(target);
                }
            }
            return result;
        }

        /// <summary>
        /// Contract names are compared with ==, which is case-sensitive, and a null contractName
        /// matches exports declared without a name.
        /// </summary>
        public List<T> GetExportedValues<T>(string contractName)
        {
            var result = new List<T>();
            foreach (Type item in allExportType)
            {
                object[] atts = item.GetCustomAttributes(typeof(ExportAttribute), false);
                if (atts.Length > 0)
                {
                    ExportAttribute exAttr = atts[0] as ExportAttribute;
                    if (exAttr.ContractName == contractName && exAttr.ExistType(typeof(T)))
                    {
                        var target = (T)Activator.CreateInstance(item);
                        result.Add(target);
                    }
                }

            }
            return result;
        }

        public T GetExportedValue<T>(string contractName)
        {
            foreach (Type item in allExportType)
            {
                object[] atts = item.GetCustomAttributes(typeof(ExportAttribute), false);
                if (atts.Length > 0)
                {
                    ExportAttribute exAttr = atts[0] as ExportAttribute;
                    if (exAttr.ExistType(typeof(T)) && exAttr.ContractName == contractName)
                        return (T)Activator.CreateInstance(item);
                }

            }
            return default(T);
        }

        public List<ExportAttribute> GetExportedAttribute<T>()
        {
            var result = new List<ExportAttribute>();
            foreach (Type item in allExportType)
            {
                object[] atts = item.GetCustomAttributes(typeof(ExportAttribute), false);
                if (atts.Length > 0)
                {
                    ExportAttribute exAttr = atts[0] as ExportAttribute;
                    if (exAttr.ExistType(typeof(T)))
                    {
                        result.Add(exAttr);
                    }
                }

            }
            return result;
        }

        public T GetInstarce<T>()
        {
            string fullName = typeof(T).FullName;
            object result = GetInstarce(fullName);

            if (result == null)
                return default(T);

            return (T)result;
        }
        /// <summary>
        /// Searches every loaded type, exported or not, and creates the first whose FullName equals
        /// the argument. A null result means no type had that name. Constructor failures reach the
        /// caller unchanged.
        /// </summary>
        public object GetInstarce(string typeFullName)
        {
            foreach (Type item in allType)
            {

                if (item.FullName == typeFullName)
                {
                    object result = null;
                    try
                    {
                        result = Activator.CreateInstance(item);
                    }
                    catch
                    {

                        throw;
                    }
                    return result;
                }
            }
            return null;
        }


        /// <summary>
        /// The interface is found by full name, and the first concrete type in load order that
        /// implements it is used; interfaces and abstract classes are passed over.
        /// </summary>
        public T GetInterfaceInstarce<T>()
        {
            string fullName = typeof(T).FullName;
            foreach (Type item in allType)
            {
                if (!item.IsAbstract && item.GetInterface(fullName, false) != null)
                {
                    return (T)Activator.CreateInstance(item);
                }
            }
            return default(T);
        }


    }
}
