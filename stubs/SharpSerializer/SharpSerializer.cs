// Replacement for the SharpSerializer library (Polenter.Serialization), which no registry serves:
// the members DataSource calls. Newtonsoft.Json does the work, writing each object's type with
// its data, so that Deserialize gives back the type that was saved.
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Polenter.Serialization
{
    public class SharpSerializer
    {
        readonly JsonSerializer serializer = new JsonSerializer { TypeNameHandling = TypeNameHandling.All };

        /// <summary>
        /// The data is written as JSON whatever binarySerialization says: DataSource keeps it in
        /// scores.json.
        /// </summary>
        public SharpSerializer(bool binarySerialization)
        {
        }

        public void Serialize(object data, Stream stream)
        {
            using (var writer = new StreamWriter(stream, leaveOpen: true))
                serializer.Serialize(writer, data);
        }

        /// <summary>
        /// Throws on a stream that holds no data or data it cannot read.
        /// </summary>
        public object Deserialize(Stream stream)
        {
            using (var reader = new JsonTextReader(new StreamReader(stream, leaveOpen: true)))
                return serializer.Deserialize(reader) ?? throw new SerializationException("The stream holds no data.");
        }
    }
}
