using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


namespace EVDANO.Common
{
    /// <summary>
    /// 对象序列化与二进制转换的帮助类
    /// </summary>
    public class ObjectBinaryConverter
    {
        /// <summary>
        ///  对象序列化
        /// </summary>
        /// <param name="obj">对象对象</param>
        /// <returns>二进制（字节数组）</returns>
        public static byte[] ObjectToByte(object obj)
        {
            // The type of obj and of everything it references must be [Serializable], or
            // SerializationException is thrown.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, obj);
            return ms.ToArray();
        }

        /// <summary>
        /// 二进制（字节数组）转对象（反序列化）
        /// </summary>
        /// <param name="buff"> 二进制（字节数组）</param>
        /// <returns>反序列化后的对象</returns>
        public static object ByteToObject(byte[] buff)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(buff);
            // This clears only the local parameter. The MemoryStream still wraps the same array.
            buff = null;
            return formatter.Deserialize(ms);
        }
        /// <summary>
        /// 二进制（字节数组）转对象（反序列化）
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="buff"> 二进制（字节数组）</param>
        /// <returns>反序列化后的对象</returns>
        public static T ByteToObject<T>(byte[] buff)
        {
            // Throws InvalidCastException when the stored object is not a T.
            return (T)ByteToObject(buff);
        }
    }
}
