/*
 * Registers a Refit client for interface T and wraps the resulting HTTP client builder in an
 * HttpApiBuilder. Refit calls the settings callback with the service provider, and the callback
 * builds a fresh logger, serializer, formatters, message handler and exception factory for that
 * client.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Refit;


using Ixledex.Http;

namespace Ixledex.Refit
{
    public static class HttpApiBuilderExtensions
    {
        public static IHttpApiBuilder AddRefitApi<T>(this IServiceCollection services)
            where T : class =>
            new HttpApiBuilder<T>(
                services.AddRefitClient<T>(sp =>
                {
                    // The logger category is built from the interface's short name, so an
                    // interface named IOrdersApi logs under "Refit<IOrdersApi>".
                    ILogger logger = sp.GetRequiredService<ILoggerFactory>().CreateLogger($"Refit<{typeof(T).Name}>");

                    RefitSettings refitSettings = new RefitSettings
                    {
                        ContentSerializer = new IxledexSystemTextJsonContentSerializer(),
                        UrlParameterFormatter = new DefaultUrlParameterFormatter(),
                        FormUrlEncodedParameterFormatter = new DefaultFormUrlEncodedParameterFormatter(),
                        HttpMessageHandlerFactory = () => new LannetecHttpClientHandler(logger, new IxledexApiOptions { AcceptAnyServerCertificate = false })
                    };

                    // This is assigned after the initializer because the exception factory needs
                    // the finished settings object, which can't be referenced inside its own
                    // initializer.
                    refitSettings.ExceptionFactory = async response => await new IxledexRefitApiExceptionFactory(refitSettings).CreateAsync(response);

                    return refitSettings;
                }));
    }
}
