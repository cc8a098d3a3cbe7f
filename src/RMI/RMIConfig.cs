/*
 * Static fields hold a wrap mode name and web-service wrap settings shared across the process.
 */
namespace EVDANO.Common.RMI
{
    internal class RMIConfig
    {
        public static string WrapMode;

        public static RMIWsWrapMode WSWrapMode;
    }
}
