/*
 * Wraps Refit's System.Text.Json serializer and delegates every member to it, with one exception.
 * When reading a ByteArrayPart, the raw body bytes are returned together with a file name taken
 * from the Content-Disposition header.
 */
using Refit;

using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Ixledex.Refit
{
    public class IxledexSystemTextJsonContentSerializer : IHttpContentSerializer
    {
        private readonly SystemTextJsonContentSerializer systemTextJsonContentSerializer;

        /// <summary>
        /// Uses Refit's default System.Text.Json options when no options are supplied.
        /// </summary>
        public IxledexSystemTextJsonContentSerializer() : this(SystemTextJsonContentSerializer.GetDefaultJsonSerializerOptions())
        {
        }

        public IxledexSystemTextJsonContentSerializer(JsonSerializerOptions jsonSerializerOptions)
        {
            systemTextJsonContentSerializer = new SystemTextJsonContentSerializer(jsonSerializerOptions);
        }

        public HttpContent ToHttpContent<T>(T item) =>
            systemTextJsonContentSerializer.ToHttpContent(item);

        public async Task<T> FromHttpContentAsync<T>(HttpContent content, CancellationToken cancellationToken = default)
        {
            if (typeof(T) == typeof(ByteArrayPart))
            {
                // The name stays empty when the header is absent. If the header exists but has no
                // filename segment, part is null, so fileName becomes null.
                string fileName = string.Empty;
                if (content.Headers.TryGetValues("content-disposition", out var values) && values?.Any() is true)
                {
                    // For "attachment; filename=report.pdf", splitting on ';' and trimming gives
                    // "attachment" and "filename=report.pdf". The second segment is picked, and
                    // removing the prefix leaves "report.pdf".
                    string part = values.First().Split(';', StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim()).FirstOrDefault(i => i.Contains("filename="));
                    fileName = part?.Replace("filename=", string.Empty);
                }

                // The cast goes through object because T is only known at runtime to be
                // ByteArrayPart.
                return (T)(object)new ByteArrayPart(await content.ReadAsByteArrayAsync(), fileName, null, null);
            }

            return await systemTextJsonContentSerializer.FromHttpContentAsync<T>(content, cancellationToken);
        }

        public string GetFieldNameForProperty(PropertyInfo propertyInfo) =>
            systemTextJsonContentSerializer.GetFieldNameForProperty(propertyInfo);
    }
}
