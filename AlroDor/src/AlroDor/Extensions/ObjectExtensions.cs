/*
 * Copies an object by serializing it to XML in memory and reading the XML back. The copy holds
 * only what XmlSerializer writes, which is public read/write members.
 */
using System.IO;
using System.Xml.Serialization;

namespace AlroDor.Extensions
{
    public static class ObjectExtensions
    {
        public static void DeepCopy<T>(ref T object2Copy, ref T objectCopy)
        {
            using (var memoryStream = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(memoryStream, object2Copy);
                // Rewinds the stream so deserialization reads from the start of what was just
                // written.
                memoryStream.Position = 0;
                objectCopy = (T)serializer.Deserialize(memoryStream);
            }
        }
    }
}
