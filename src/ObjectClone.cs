/*
 * Deep-copies an object graph by serializing it with BinaryFormatter into a memory stream,
 * rewinding, and deserializing. Every type in the graph must be serializable, or Serialize throws
 * SerializationException.
 */
using System.Reflection.Emit;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EVDANO.Common
{
    /// <summary>
    /// 克隆方法：
    /// 通过序列化实现深度克隆(可以调用ISerializable)
    /// </summary>
    public class ObjectClone
    {
        /// <summary>
        ///  系列化
        /// </summary>
        public static object SerializeClone(object source)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                //把对象系列化后输出在指定的内存流MemoryStream内
                bf.Serialize(ms, source);
                //将内存movetobegin，这个是从头开始读取的意思
                ms.Seek(0, SeekOrigin.Begin);
                //通过BinaryFormatter.Deserialize方法从内存流MemoryStream反系列化对象
                return bf.Deserialize(ms);
            }
        }
    }
}
