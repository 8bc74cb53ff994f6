/*
 * Wraps a value so System.Text.Json writes it as an object carrying its runtime type's
 * assembly-qualified name beside the value. On reading, it resolves that name and deserializes the
 * value as that type, using the options of the surrounding call.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ixledex.Json
{
    /// <summary>
    /// A value kept with its type, so that it deserializes as that type again:
    /// {"type": "assembly-qualified name", "value": ...}.
    /// </summary>
    [JsonConverter(typeof(TypedObjectConverter))]
    public class TypedObject
    {
        public static JsonSerializerOptions Options { get; } = new JsonSerializerOptions();

        public TypedObject(object value)
        {
            Value = value;
        }

        public object Value { get; }

        private class TypedObjectConverter : JsonConverter<TypedObject>
        {
            public override TypedObject Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                using var document = JsonDocument.ParseValue(ref reader);
                // GetType with throwOnError true throws when the name cannot be resolved, and
                // GetProperty throws when "type" or "value" is absent.
                var type = Type.GetType(document.RootElement.GetProperty("type").GetString(), true);
                return new TypedObject(document.RootElement.GetProperty("value").Deserialize(type, options));
            }

            public override void Write(Utf8JsonWriter writer, TypedObject value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                // A null Value throws here, since its runtime type is read.
                writer.WriteString("type", value.Value.GetType().AssemblyQualifiedName);
                writer.WritePropertyName("value");
                JsonSerializer.Serialize(writer, value.Value, value.Value.GetType(), options);
                writer.WriteEndObject();
            }
        }
    }
}
