/*
 * Groups several catalogs into one list that CompositionContainer walks when it loads types; only
 * the DirectoryCatalog entries in it lead to any loading.
 */
using System.Collections.Generic;

namespace EVDANO.Common.MEF
{
    public class AggregateCatalog : ComposablePartCatalog
    {
        public AggregateCatalog()
        {
            this.Catalogs = new List<ComposablePartCatalog>();
        }

        /// <summary>
        /// Chaining to this() creates the Catalogs list before the loop adds to it. Entries are
        /// kept in the order given.
        /// </summary>
        public AggregateCatalog(params ComposablePartCatalog[] catalogs)
            : this()
        {
            foreach (var catalog in catalogs)
            {
                this.Catalogs.Add(catalog);
            }
        }

        public AggregateCatalog(IEnumerable<ComposablePartCatalog> catalogs)
            : this()
        {
            foreach (var catalog in catalogs)
            {
                this.Catalogs.Add(catalog);
            }
        }

        public ICollection<ComposablePartCatalog> Catalogs { get; private set; }
    }
}
