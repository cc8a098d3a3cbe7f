/*
 * Lists the balancing modes: none, sequential, random and weighted random.
 */
namespace EVDANO.Common.RMI
{
    /// <summary>
    /// 负载均衡模式
    /// </summary>
    internal enum EnumBalanceMode
    {
        None, Sequence, Random, WeightRandom
    }
}
