/*
 * Reads and writes one object as XML at a fixed path with XmlSerializer; Load fails on a missing
 * file, while Save creates the file or overwrites it.
 */
using System.IO;
using System.Xml.Serialization;

namespace Autodrive
{
    internal class XmlIo
    {
        private readonly string _path;

        internal XmlIo(string path)
        {
            _path = path;
        }

        /// <summary>
        /// A missing file, or a missing folder above it, throws FileNotFoundException.
        /// </summary>
        internal T Load<T>()
        {
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException("Settings file not found.", _path);
            }

            using (FileStream stream = File.OpenRead(_path))
            {
                return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        internal void Save(object value)
        {
            using (FileStream stream = File.Create(_path))
            {
                // The serializer is built from the value's runtime type, so a subclass is written
                // with its own members too.
                new XmlSerializer(value.GetType()).Serialize(stream, value);
            }
        }
    }
}
