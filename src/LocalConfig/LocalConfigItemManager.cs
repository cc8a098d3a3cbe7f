/*
 * Declares the LocalConfigItemManager class, which has no members.
 */
namespace EVDANO.Common.LocalConfig
{
    public class LocalConfigItemManager
    {
    }
}
