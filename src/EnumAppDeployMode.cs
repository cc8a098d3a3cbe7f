/*
 * Marks server and client deployment as bit flags, which combine to 3.
 */
using System;

namespace EVDANO.Common
{
    [Flags]
    public enum EnumAppDeployMode
    {
        Server = 1,
        Client = 1 << 1
    }
}
