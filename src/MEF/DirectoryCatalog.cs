/*
 * Names a directory and a file search pattern for CompositionContainer to load assemblies from.
 * The one-argument constructor leaves SearchPattern null.
 */
namespace EVDANO.Common.MEF
{
    public class DirectoryCatalog : ComposablePartCatalog
    {
        public DirectoryCatalog(string path)
        {
            this.Path = path;
        }

        public DirectoryCatalog(string path, string searchPattern)
            : this(path)
        {
            this.SearchPattern = searchPattern;
        }

        public string Path { get; set; }
        public string SearchPattern { get; set; }
    }
}
