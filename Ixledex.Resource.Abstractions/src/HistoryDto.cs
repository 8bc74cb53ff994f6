/*
 * Gives a typed view of a stored history entry. The constructor copies the metadata from a
 * HistoryModel and deserializes its JSON source into Doc as T. Convert re-types an existing entry
 * by running convertFunc on Doc and copying every other field unchanged. DocHash is therefore
 * copied, not recomputed, so after Convert it still belongs to the source JSON and not to the
 * converted Doc.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.ElasticSearch.Interfaces;
using Ixledex.Resource.Model;

namespace Ixledex.Resource.Abstractions
{
    public class HistoryDto<T>
    {
        /// <summary>
        /// T is unused here, so any closed type can host the call, for example
        /// HistoryDto&lt;object&gt;.Convert(dto, d =&gt; d.Name).
        /// </summary>
        public static HistoryDto<TR> Convert<TR, TS>(HistoryDto<TS> source, Func<TS, TR> convertFunc) =>
            new HistoryDto<TR> 
            {
                DocType = source.DocType,
                DocId = source.DocId,
                DocState = source.DocState,
                DocVersion = source.DocVersion,
                DocCreated = source.DocCreated,
                DocHash = source.DocHash,
            
                Doc = convertFunc(source.Doc)
            };

        public HistoryDto()
        {}

        public HistoryDto(HistoryModel model)
        {
            DocType = model.DocType;
            DocId = model.DocId;
            DocState = model.DocState;
            DocVersion = model.DocVersion;
            DocCreated = model.DocCreated;
            DocHash = model.DocHash;
            // This deserializes DocSource. A null DocSource makes JsonSerializer.Deserialize throw
            // ArgumentNullException.
            Doc = model.GetDoc<T>();
        }

        [JsonPropertyName("docType")]
        public string DocType { get; set; }

        [JsonPropertyName("docId")]
        public string DocId { get; set; }
        
        /// <summary>
        /// The state is written and read as its enum name instead of its number.
        /// </summary>
        [JsonPropertyName("docState")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public EntryState DocState { get; set; }
        
        [JsonPropertyName("docVersion")]
        public long DocVersion { get; set; }

        [JsonPropertyName("docCreated")]
        public Created DocCreated { get; set; }

        [JsonPropertyName("docHash")]
        public string DocHash { get; set; }
        
        [JsonPropertyName("doc")]
        public T Doc { get; set; }
    }
}
