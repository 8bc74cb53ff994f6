/*
 * Turns Refit HTTP responses into exceptions. A successful response yields null. A failed one is
 * first wrapped in Refit's ApiException, which reads the response body. That exception is then
 * mapped by status code to an ArgumentException, a SecurityException or an IxledexException.
 */
using Refit;

using System;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Threading.Tasks;

using Ixledex.WebApi.Abstractions.Exceptions;

namespace Ixledex.Refit
{
    public class IxledexRefitApiExceptionFactory
    {
        private readonly RefitSettings refitSettings;

        public IxledexRefitApiExceptionFactory(RefitSettings refitSettings)
        {
            this.refitSettings = refitSettings;
        }

        /// <summary>
        /// The response's success status is the only check that decides whether an exception is
        /// produced.
        /// </summary>
        public async Task<Exception> CreateAsync(HttpResponseMessage responseMessage)
        {
            if (!responseMessage.IsSuccessStatusCode)
            {
                ApiException apiException = await CreateExceptionAsync(responseMessage, refitSettings);

                // For example, a 404 with an empty body falls to the default arm and becomes
                // IxledexException(404, apiException.Message). A 404 with a body uses that body
                // text as the message instead.
                Exception refitException = apiException.StatusCode switch
                {
                    HttpStatusCode.BadRequest => new ArgumentException(apiException.Content),
                    HttpStatusCode.Forbidden => new SecurityException(),
                    _ => new IxledexException((int)apiException.StatusCode, string.IsNullOrEmpty(apiException.Content) ? apiException.Message : apiException.Content)
                };

                return refitException;
            }

            // Returning null from a Refit exception factory tells Refit not to throw for this
            // response.
            return null;
        }

        /// <summary>
        /// The request and method come from the response's RequestMessage, because
        /// ApiException.Create needs them alongside the response and settings.
        /// </summary>
        private static async Task<ApiException> CreateExceptionAsync(HttpResponseMessage responseMessage, RefitSettings refitSettings)
        {
            HttpRequestMessage request = responseMessage.RequestMessage;
            HttpMethod method = request.Method;

            return await ApiException.Create(request, method, responseMessage, refitSettings)
                    .ConfigureAwait(false);
        }
    }
}
