/*
 * Abstract base type for the catalogs that AggregateCatalog collects; it carries no members of its
 * own.
 */
namespace EVDANO.Common.MEF
{
    public abstract class ComposablePartCatalog
    {
        protected ComposablePartCatalog()
        {
        }
    }
}
