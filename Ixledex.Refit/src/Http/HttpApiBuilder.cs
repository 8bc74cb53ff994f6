/*
 * Helpers for configuring named clients of the dependency-injection HTTP client factory. Each
 * extension wraps a Send delegate in a DelegatingHandler added to the client's pipeline. Handlers
 * therefore run in the order they were added, and each one gets the request and a next function
 * that calls the rest of the chain. The primary handler logs transport failures and can be set to
 * accept any server certificate.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Ixledex.Http
{
    /// <summary>
    /// The client builder of one web API, configured further with the extensions below.
    /// </summary>
    public interface IHttpApiBuilder : IHttpClientBuilder
    {
    }

    /// <summary>
    /// Copies the name and services of an existing builder, so calls on it configure that same
    /// named client.
    /// </summary>
    public class HttpApiBuilder<T> : IHttpApiBuilder
    {
        public HttpApiBuilder(IHttpClientBuilder builder)
        {
            Name = builder.Name;
            Services = builder.Services;
        }

        public string Name { get; }

        public IServiceCollection Services { get; }
    }

    public class IxledexApiOptions
    {
        public bool AcceptAnyServerCertificate { get; set; }
    }

    /// <summary>
    /// The primary handler of the API clients; logs requests that fail to reach the server.
    /// </summary>
    public class LannetecHttpClientHandler : HttpClientHandler
    {
        private readonly ILogger logger;

        public LannetecHttpClientHandler(ILogger logger, IxledexApiOptions options)
        {
            this.logger = logger;
            if (options.AcceptAnyServerCertificate)
            {
                // With the option set, any server certificate passes validation; otherwise the
                // default validation applies.
                ServerCertificateCustomValidationCallback = DangerousAcceptAnyServerCertificateValidator;
            }
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            catch (HttpRequestException e)
            {
                // Only HttpRequestException is logged, and it is rethrown unchanged; responses
                // with error status codes pass through without logging here.
                logger.LogError($"{request.Method} {request.RequestUri} failed: {e.Message}");
                throw;
            }
        }
    }

    /// <summary>
    /// Returns the whole Authorization value, e.g. "Bearer xyz", or null when there is none.
    /// </summary>
    public interface IAccessTokenResolver
    {
        Task<string> GetAccessTokenAsync();
    }

    public interface IRefreshTokenResolver
    {
        Task<string> GetRefreshTokenAsync();
    }

    /// <summary>
    /// RefreshTokenAsync gets new tokens and returns the new Authorization value.
    /// </summary>
    public interface ITokenResolver : IAccessTokenResolver, IRefreshTokenResolver
    {
        Task<string> RefreshTokenAsync();
    }

    /// <summary>
    /// Supplies the value of a request header, or null to leave it out.
    /// </summary>
    public interface IHeaderValuesGetter
    {
        string GetHeaderValue(string headerName);
    }

    public class ApiKeyOptions
    {
        public string ApiKeyName { get; set; }

        public string ApiKeyValue { get; set; }
    }

    public static class HttpClientBuilderExtensions
    {
        /// <summary>
        /// next sends the request through the rest of the pipeline; a Send may change the request
        /// before calling it and the response after.
        /// </summary>
        private delegate Task<HttpResponseMessage> Send(HttpRequestMessage request, Func<Task<HttpResponseMessage>> next);

        private class Handler : DelegatingHandler
        {
            private readonly Send send;

            public Handler(Send send)
            {
                this.send = send;
            }

            /// <summary>
            /// The cancellation token is captured in next, so Send delegates never see it.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => send(request, () => base.SendAsync(request, cancellationToken));
        }

        /// <summary>
        /// The send factory runs whenever the client factory builds a new handler, so options and
        /// resolvers are fetched then, not when the client is registered.
        /// </summary>
        private static IHttpClientBuilder Add(this IHttpClientBuilder builder, Func<IServiceProvider, Send> send)
            => builder.AddHttpMessageHandler(sp => new Handler(send(sp)));

        public static IHttpClientBuilder AddLogging(this IHttpClientBuilder builder)
            => builder.Add(sp =>
            {
                // The logger category ends with the client's name, so each named client logs under
                // its own category.
                var logger = sp.GetRequiredService<ILoggerFactory>().CreateLogger($"Ixledex.Http.{builder.Name}");
                return async (request, next) =>
                {
                    logger.LogDebug($"{request.Method} {request.RequestUri}");
                    var response = await next();
                    // Logs the numeric status, e.g. 401; an exception from next skips this line
                    // and propagates.
                    logger.LogDebug($"{request.Method} {request.RequestUri}: {(int)response.StatusCode}");
                    return response;
                };
            });

        public static IHttpClientBuilder AddApiKeyAuthenticationHandler(this IHttpClientBuilder builder, Func<IServiceProvider, ApiKeyOptions> optionsFunc)
            => builder.Add(sp =>
            {
                var options = optionsFunc(sp);
                return (request, next) =>
                {
                    // Removing first makes the key replace any value already on the request
                    // instead of adding a second one, and a null value is sent as an empty string.
                    request.Headers.Remove(options.ApiKeyName);
                    request.Headers.Add(options.ApiKeyName, options.ApiKeyValue ?? string.Empty);
                    return next();
                };
            });

        /// <summary>
        /// A null func adds nothing.
        /// </summary>
        public static IHttpClientBuilder AddHeaderValueGetter(this IHttpClientBuilder builder, Func<IServiceProvider, IHeaderValuesGetter> getterFunc, string[] headerNames)
            => getterFunc == null ? builder : builder.Add(sp =>
            {
                var getter = getterFunc(sp);
                return (request, next) =>
                {
                    // Each header is set only when its getter returns a non-empty value; otherwise
                    // any value already on the request is kept.
                    foreach (var name in headerNames)
                    {
                        var value = getter.GetHeaderValue(name);
                        if (!string.IsNullOrEmpty(value))
                        {
                            request.Headers.Remove(name);
                            request.Headers.Add(name, value);
                        }
                    }
                    return next();
                };
            });

        public static IHttpClientBuilder AddAccessTokenResolver(this IHttpClientBuilder builder, Func<IServiceProvider, ITokenResolver> resolverFunc)
            => builder.Add(sp =>
            {
                var resolver = resolverFunc(sp);
                return async (request, next) =>
                {
                    // The resolver returns the whole header value, which Parse splits into scheme
                    // and parameter; a null or empty value leaves the request's Authorization as
                    // it was.
                    var authorization = await resolver.GetAccessTokenAsync();
                    if (!string.IsNullOrEmpty(authorization))
                    {
                        request.Headers.Authorization = AuthenticationHeaderValue.Parse(authorization);
                    }
                    return await next();
                };
            });

        /// <summary>
        /// On 401, with a refresh token at hand, gets new tokens and sends the request once more.
        /// </summary>
        public static IHttpClientBuilder AddReloginByRefreshTokenHandler(this IHttpClientBuilder builder, Func<IServiceProvider, ITokenResolver> resolverFunc)
            => builder.Add(sp =>
            {
                var resolver = resolverFunc(sp);
                return async (request, next) =>
                {
                    var response = await next();
                    // Any other status, or a 401 without a refresh token, returns the first
                    // response unchanged.
                    if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized || string.IsNullOrEmpty(await resolver.GetRefreshTokenAsync()))
                    {
                        return response;
                    }
                    // The refreshed value replaces Authorization on the same request object. The
                    // first response is disposed before the second send, whose result is returned
                    // as it is, even if it is another 401.
                    request.Headers.Authorization = AuthenticationHeaderValue.Parse(await resolver.RefreshTokenAsync());
                    response.Dispose();
                    return await next();
                };
            });
    }
}
