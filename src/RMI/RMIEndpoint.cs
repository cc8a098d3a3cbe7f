/*
 * Describes one remote service endpoint. ToString joins contract and name with a colon, e.g.
 * Contract "IOrder" and Name "Main" give "IOrder:Main".
 */
using EVDANO.Common.ProxyFactory;

namespace EVDANO.Common.RMI
{
    public class RMIEndpoint
    {
        public override string ToString()
        {
            return Contract + ":" + Name;
        }

        public string Contract { get; set; }

        public string Name { get; set; }

        public EnumProxyType ServiceType { get; set; }

        public string Address { get; set; }

        public string ServiceOption { get; set; }
    }
}
