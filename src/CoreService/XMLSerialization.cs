/*
 * Converts objects to and from XML with XmlSerializer, using an in-memory stream as the go-between
 * in both directions.
 */
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Xml.Serialization;

namespace CoreService
{
    class XMLSerialization
    {

        public static T FillObjectFromXMLDoc<T>(XmlDocument xmlDoc) 
        {
            using (MemoryStream dataStream = new MemoryStream())
            {
                StreamWriter writer = new StreamWriter(dataStream);
                writer.Write(xmlDoc.OuterXml);
                writer.Flush();
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Rewinds after writing; otherwise the serializer would start at the end of the
                // stream and find no XML.
                dataStream.Position = 0;
                T details = (T)serializer.Deserialize(dataStream);
                return details;
            }
        }

        public static XmlDocument FillXmlDocFromObject<T>(T obj) 
        {
            using (MemoryStream dataStream = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(dataStream))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(dataStream, obj);
                    // Serialize leaves the position at the end, so without this rewind ReadToEnd
                    // returns an empty string and LoadXml throws.
                    dataStream.Position = 0;
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(reader.ReadToEnd());
                    return xmlDoc;
                }
            }
        }        
    }
}
