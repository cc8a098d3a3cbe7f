/*
 * Resolves the path against the current directory and parses that file as XML. A missing or
 * malformed file throws.
 */
using System.Xml;
using System.IO;


namespace EVDANO.Common.RMI
{
    class RMIConfigReader
    {
        public static void ReadConfig(string filePath)
        {
            string fullPath = new FileInfo(filePath).FullName;

            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(fullPath);
        }
    }
}
