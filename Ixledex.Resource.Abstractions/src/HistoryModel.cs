/*
 * Holds a history entry's document as serialized JSON text and keeps DocHash tied to that text.
 * Each assignment to DocSource recomputes the hash through Sha256, and this includes the object
 * constructor and JSON deserialization. GetDoc reads the text back as any requested type.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Ixledex.ElasticSearch.Interfaces;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Abstractions
{
    public class HistoryModel
    {
        private string docSource;

        public HistoryModel()
        {
        }

        public HistoryModel(object doc) =>
            DocSource = JsonSerializer.Serialize(doc);

        [JsonPropertyName("docType")]
        public string DocType { get; set; }

        [JsonPropertyName("docId")]
        public string DocId { get; set; }

        [JsonPropertyName("docState")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public EntryState DocState { get; set; }
        
        [JsonPropertyName("docVersion")]
        public long DocVersion { get; set; }
        
        [JsonPropertyName("docCreated")]
        public Created DocCreated { get; set; }

        [JsonPropertyName("docSource")]
        public string DocSource
        {
            get => docSource;
            set
            {
                docSource = value;
                // A null source sets DocHash to null. During deserialization a "docHash" value
                // read after "docSource" replaces the computed hash.
                DocHash = docSource?.Sha256();
            }
        }

        /// <summary>
        /// This can also be set directly, but the next DocSource assignment overwrites it.
        /// </summary>
        [JsonPropertyName("docHash")]
        public string DocHash { get; set; }

        public T GetDoc<T>() =>
            JsonSerializer.Deserialize<T>(DocSource);
    }
}
