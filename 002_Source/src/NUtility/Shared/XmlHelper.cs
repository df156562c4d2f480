using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NUtility.Shared.Logging;

namespace NUtility.Shared
{
    /// <summary>
    /// XmlSerializer based load and save. Bad XML throws InvalidOperationException.
    /// </summary>
    public static class XmlHelper
    {
        public static T LoadFromXml<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Returns default(T) if the file does not exist.
        /// </summary>
        public static T LoadFromFile<T>(string filePath, IBraratorLogger logger)
        {
            var xml = NFileHelper.TryReadAllText(logger, filePath);
            if (xml == null)
                return default(T);
            return LoadFromXml<T>(xml);
        }

        private static string SaveToXml(object obj, bool indent)
        {
            var serializer = new XmlSerializer(obj.GetType());
            var settings = new XmlWriterSettings { Indent = indent, Encoding = new UTF8Encoding(false) };
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static void SaveToFile(IBraratorLogger logger, object obj, bool indent, string filePath, bool async = false)
        {
            NFileHelper.TrySaveFile(logger, filePath, SaveToXml(obj, indent), async);
        }
    }
}
