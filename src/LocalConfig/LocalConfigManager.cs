/*
 * Returns the node that an XPath selects in an XML file, wrapped in an XmlConfigNode; with no
 * XPath given, it selects the root element. A document held in LocalConfigDocumentCache for the
 * path is reused, and one is loaded and stored there when none is held.
 */
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    public class LocalConfigManager
    {
        public static LocalConfigNode Load(string filePath)
        {
            return Load(filePath, "/*");
        }

        public static LocalConfigNode Load(string filePath, string xpath)
        {
            var document = LocalConfigDocumentCache.Current.Get(filePath);
            if (document == null)
            {
                document = new XmlDocument();
                document.Load(filePath);
                LocalConfigDocumentCache.Current.Put(filePath, document);
            }

            return new XmlConfigNode(document.SelectSingleNode(xpath), document, null);
        }
    }
}
