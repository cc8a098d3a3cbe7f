/*
 * Base for local configuration items, each of which exposes its configuration name.
 */
namespace EVDANO.Common.LocalConfig
{
    public abstract class LocalConfigItem
    {
        public abstract string ConfigName
        {
            get;
        }
    }
}
