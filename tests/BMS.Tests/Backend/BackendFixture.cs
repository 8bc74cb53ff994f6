using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using BMS.Backend.Client;
using BMS.Stubs.Backend;
using Ixledex.Http;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BMS.Tests.Backend
{
    /// <summary>
    /// The backend stand-in on a free port of 127.0.0.1.
    /// </summary>
    public sealed class BackendFixture : IAsyncDisposable
    {
        private readonly WebApplication app;

        private BackendFixture(WebApplication app)
        {
            this.app = app;
            // The constructor is only called after StartAsync, so the first URL is read from the
            // started app.
            Url = app.Urls.First();
            Backend = app.Services.GetRequiredService<Stubs.Backend.Backend>();
        }

        public string Url { get; }

        public Stubs.Backend.Backend Backend { get; }

        public static async Task<BackendFixture> StartAsync()
        {
            // Port 0 lets the system pick a free port on 127.0.0.1.
            var app = Stubs.Backend.Backend.Create("http://127.0.0.1:0");
            await app.StartAsync();
            return new BackendFixture(app);
        }

        /// <summary>
        /// Every call builds a separate provider from in-memory settings, so clients with different
        /// keys or resolvers can talk to the same backend; the resolver, null included, is handed
        /// to the client services unchanged.
        /// </summary>
        public IServiceProvider Client(ITokenResolver resolver, string apiKey = "stand-in-api-key")
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["bmsBackendApi:uri"] = Url,
                ["bmsBackendApi:apiKeyValue"] = apiKey,
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.ConfigureBMSBackendClient(configuration);
            services.AddBMSBackendClientServices(sp => resolver);
            return services.BuildServiceProvider();
        }

        public async ValueTask DisposeAsync() => await app.DisposeAsync();
    }

    /// <summary>
    /// Gets tokens from the stand-in's token endpoint, as the program's sign-in does.
    /// </summary>
    public class PasswordTokenResolver : BMS.Logic.IBmsTokenResolver
    {
        private readonly string tokenUrl;
        private string refreshToken;

        public PasswordTokenResolver(string url)
        {
            tokenUrl = url + Stubs.Backend.Backend.TokenPath;
        }

        public string Authorization { get; set; }

        private async Task<HttpResponseMessage> RequestAsync(Dictionary<string, string> form)
        {
            using var http = new HttpClient();
            var response = await http.PostAsync(tokenUrl, new FormUrlEncodedContent(form));
            // The body is parsed as JSON before the status is checked, so a failed request whose
            // body is not JSON throws here instead of returning the response.
            var token = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
            if (response.IsSuccessStatusCode)
            {
                // Authorization holds the whole header value including the Bearer prefix; it and
                // the refresh token change only on success, so a failed refresh keeps and returns
                // the previous tokens.
                Authorization = "Bearer " + token.GetProperty("access_token").GetString();
                refreshToken = token.GetProperty("refresh_token").GetString();
            }
            return response;
        }

        /// <summary>
        /// The user name doubles as the password; a refused sign-in throws from
        /// EnsureSuccessStatusCode.
        /// </summary>
        public async Task<PasswordTokenResolver> LoginAsync(string user)
        {
            (await RequestAsync(new() { ["grant_type"] = "password", ["username"] = user, ["password"] = user })).EnsureSuccessStatusCode();
            return this;
        }

        public Task<string> GetAccessTokenAsync() => Task.FromResult(Authorization);

        public Task<string> GetRefreshTokenAsync() => Task.FromResult(refreshToken);

        public async Task<string> RefreshTokenAsync()
        {
            await RequestAsync(new() { ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken });
            return Authorization;
        }
    }
}
