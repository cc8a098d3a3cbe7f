/*
 * Wraps Json.NET for turning objects into JSON and back. Both directions use the same settings: a
 * fixed date format and a DataTable converter. FormatJsonString parses text without a target type
 * and writes it out again indented by four spaces.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace EVDANO.Common
{
    /// <summary>
    /// 此类将对象与Json序列化之间自由转换
    /// </summary>
    public class ObjectJsonConverter
    {
        /// <summary>
        /// 对象转换成json字符串
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>JSON字符串</returns>
        public static string ObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, GetSettings());
        }

        /// <summary>
        /// 格式化JSON字符串
        /// </summary>
        /// <param name="str">JSON字符串</param>
        /// <returns>格式化后的字符串</returns>
        public static string FormatJsonString(string str)
        {
            // Null and empty input both return an empty string rather than reaching the parser.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            JsonSerializer serializer = new JsonSerializer();
            TextReader tr = new StringReader(str);
            JsonTextReader jtr = new JsonTextReader(tr);
            // With no target type, the result is a generic JSON token tree. It is null for input
            // such as the literal null, and that input is returned unchanged.
            object obj = serializer.Deserialize(jtr);
            if (obj != null)
            {
                StringWriter textWriter = new StringWriter();
                JsonTextWriter jsonWriter = new JsonTextWriter(textWriter)
                {
                    Formatting = Newtonsoft.Json.Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' '
                };
                serializer.Serialize(jsonWriter, obj);
                return textWriter.ToString();
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        ///  json转对象
        /// </summary>
        /// <param name="json">json字符串</param>
        public static object JsonToObject(string json)
        {
            return JsonConvert.DeserializeObject(json, GetSettings());
        }

        /// <summary>
        ///  json转对象
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <returns>对象</returns>
        public static T JsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, GetSettings());
        }

        /// <summary>
        /// json反系列化设置
        /// </summary>
        static JsonSerializerSettings GetSettings()
        {
            // A new settings object is built on each call, so no caller can change the shared
            // defaults. DateFormatString governs how dates are written and how date strings are
            // read.
            return new JsonSerializerSettings
            {
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
                Converters = { new DataTableConverter() }
            };
        }
    }
}
