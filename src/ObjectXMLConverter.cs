/*
 * Converts objects to and from XML with XmlSerializer. Output is indented, has no XML declaration,
 * and omits the xsi and xsd namespace attributes the serializer would otherwise add. Serialization
 * uses the object's runtime type, while deserialization uses the requested type parameter.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace EVDANO.Common
{
    /// <summary>
    /// XML序列化与反序列化
    /// </summary>
    public class ObjectXMLConverter
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToXmlString(object obj)
        {
            if (obj == null)
            {
                // A null object is rejected up front because its runtime type is needed to build
                // the serializer.
                throw new NullReferenceException();
            }
            var serializer = new XmlSerializer(obj.GetType());
            var namespaces = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace stops the serializer from emitting its
            // default xmlns:xsi and xmlns:xsd declarations.
            namespaces.Add("", "");
            var xmlWriterSettings = new XmlWriterSettings{Indent = true,OmitXmlDeclaration = true};
            var sb = new StringBuilder();
            // The writer must be disposed before the builder is read, since disposing flushes any
            // buffered output.
            using (var xw = XmlWriter.Create(sb, xmlWriterSettings))
            {
                serializer.Serialize(xw, obj, namespaces);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 序列化到文件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void ObjectToXmlFile(object obj, string fileName)
        {
            if (obj == null)
            {
                throw new NullReferenceException();
            }
            var serializer = new XmlSerializer(obj.GetType());
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            var xmlWriterSettings = new XmlWriterSettings{ Indent = true, OmitXmlDeclaration = true };
            // XmlWriter.Create with a path creates the file, or overwrites it if it already
            // exists.
            using (var xw = XmlWriter.Create(fileName, xmlWriterSettings))
            {
                serializer.Serialize(xw, obj, namespaces);
            }
        }

        /// <summary>
        /// 反序列化XML到对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T XmlStringToObject<T>(string xml) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            var stringReader = new StringReader(xml);
            var xmlReader = new XmlTextReader(stringReader);
            // Clearing XmlResolver stops the reader from fetching external DTDs or entities
            // referenced by the input.
            xmlReader.XmlResolver = null;
            // Malformed XML, or content that does not match T, makes Deserialize throw
            // InvalidOperationException.
            var obj = serializer.Deserialize(xmlReader);
            xmlReader.Close();
            stringReader.Close();
            return obj as T;
        }
    }
}
