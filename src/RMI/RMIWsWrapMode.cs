/*
 * Holds the address setting used by the web-service wrap mode.
 */
namespace EVDANO.Common.RMI
{
    class RMIWsWrapMode
    {
        public string Address { get; set; }
    }
}
