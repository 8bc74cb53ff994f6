/*
 * Holds the client's login session against a token endpoint and a user endpoint taken from
 * AuthOptions. Login and token refresh both request tokens and pass the response to
 * ProcessResponse. ProcessResponse stores the token type, access token and refresh token, decodes
 * the access token's claims into a display name and a role list, and marks the session logged on.
 * ChangePasswordAsync posts to the user endpoint using the stored access token. One semaphore lets
 * only one of these network operations run at a time.
 */
using BMS.Logic;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using IdentityModel.Client;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Ixledex.Http;

namespace BMS.ViewModels
{
    internal class OauthViewModel : NotifyPropertyChangedBase, IOauthViewModel, IBmsTokenResolver, ITokenResolver, IAccessTokenResolver, IRefreshTokenResolver
    {
        private readonly IOptions<AuthOptions> authOptions;
        private readonly IOptions<Localization> localization;
        /// <summary>
        /// A count of 1 makes this a mutex for the three network calls. SemaphoreSlim is not
        /// reentrant, so none of those calls may wait on it again while already holding it.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        private bool isBusy;
        private bool isLoggedOn;
        private string loggedOn;
        private string tokenType;
        private string accessToken;
        private string refreshToken;

        public OauthViewModel(IOptions<AuthOptions> authOptions, IOptions<Localization> localization)
        {
            this.authOptions = authOptions;
            this.localization = localization;
        }

        public event EventHandler<EventArgs> IsLoggedOnChanged;

        private void OnIsLoggedOnChanged(object sender, EventArgs args) => IsLoggedOnChanged?.Invoke(this, args);

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// The setter fires IsLoggedOnChanged through the SetProperty callback. Login and refresh
        /// set this to false before their request and to true only at the end of ProcessResponse.
        /// </summary>
        public bool IsLoggedOn
        {
            get { return isLoggedOn; }
            private set { SetProperty(ref isLoggedOn, value, () => { OnIsLoggedOnChanged(this, EventArgs.Empty); }); }
        }

        public string LoggedOn
        {
            get { return loggedOn; }
            private set { SetProperty(ref loggedOn, value); }
        }

        public List<string> Roles { get; private set; }

        /// <summary>
        /// Returns false while logged off, even if Roles still held values, and also returns false
        /// when Roles is null.
        /// </summary>
        public bool IsInRole(string role)
        {
            if (!IsLoggedOn)
            {
                return false;
            }

            return Roles?.Contains(role) ?? false;
        }

        /// <summary>
        /// The Authorization header is built from whatever token type and access token the last
        /// login or refresh stored. A non-success status throws with its code and reason phrase,
        /// for example "400 Bad Request". A success body is read as an IdentityResult, and anything
        /// other than Succeeded == true throws.
        /// </summary>
        public async Task ChangePasswordAsync(string oldPassword, string newPassword, string confirmPassword)
        {
            await semaphore.WaitAsync();
            IsBusy = true;

            try
            {
                HttpClientHandler handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    string json = JsonSerializer.Serialize(new ChangePasswordModel()
                    {
                        OldPassword = oldPassword,
                        Password = newPassword,
                        ConfirmPassword = confirmPassword
                    });

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                    HttpResponseMessage response = await client.PostAsync($"{authOptions.Value.UserEndpoint}/changepassword", new StringContent(json, Encoding.UTF8, "application/json"));
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception($"{(int)response.StatusCode} {response.ReasonPhrase}");
                    }

                    string content = await response.Content.ReadAsStringAsync();
                    IdentityResult result = JsonSerializer.Deserialize<IdentityResult>(content);
                    if (result.Succeeded != true)
                    {
                        // Each error becomes "Code Description", and the errors are joined with
                        // carriage returns, so two errors give "C1 D1\rC2 D2". A null Errors list
                        // produces an empty message.
                        throw new Exception(string.Join('\r', result.Errors?.Select(e => e.Code + " " + e.Description) ?? Enumerable.Empty<string>()));
                    }
                }
            }
            finally
            {
                semaphore.Release();
                IsBusy = false;
            }
        }

        /// <summary>
        /// The logged-on state is cleared before the request, so a failed refresh leaves the
        /// session logged off with Roles null. The stored tokens are replaced only on success.
        /// </summary>
        async Task<string> ITokenResolver.RefreshTokenAsync()
        {
            await semaphore.WaitAsync();
            IsBusy = true;
            IsLoggedOn = false;
            LoggedOn = null;
            Roles = null;

            try
            {
                HttpClientHandler handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    RefreshTokenRequest request = new RefreshTokenRequest
                    {
                        GrantType = authOptions.Value.GrantType,
                        Address = authOptions.Value.Endpoint,
                        RefreshToken = refreshToken,
                        ClientId = authOptions.Value.ClientId,
                        ClientSecret = authOptions.Value.ClientSecret
                    };

                    TokenResponse response = await client.RequestRefreshTokenAsync(request);
                    if (response.IsError)
                    {
                        throw new SecurityException($"{response.Error} {response.ErrorDescription}");
                    }

                    ProcessResponse(response);
                    // This call happens while the semaphore is still held, which works because
                    // GetAccessTokenAsync does not wait on it. ProcessResponse has just set
                    // IsLoggedOn, so the new token is returned.
                    return await ((IAccessTokenResolver)this).GetAccessTokenAsync();
                }
            }
            finally
            {
                semaphore.Release();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears the session the same way as the refresh. A rejected password grant throws
        /// SecurityException and leaves the session logged off.
        /// </summary>
        public async Task LoginAsync(string username, string password)
        {
            await semaphore.WaitAsync();
            IsBusy = true;
            IsLoggedOn = false;
            LoggedOn = null;
            Roles = null;

            try
            {
                HttpClientHandler handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    PasswordTokenRequest request = new PasswordTokenRequest
                    {
                        GrantType = authOptions.Value.GrantType,
                        Address = authOptions.Value.Endpoint,
                        UserName = username,
                        Password = password,
                        ClientId = authOptions.Value.ClientId,
                        ClientSecret = authOptions.Value.ClientSecret
                    };

                    TokenResponse response = await client.RequestPasswordTokenAsync(request);
                    if (response.IsError)
                    {
                        throw new SecurityException($"{response.Error} {response.ErrorDescription}");
                    }

                    ProcessResponse(response);
                }
            }
            finally
            {
                semaphore.Release();
                IsBusy = false;
            }
        }

        private void ProcessResponse(TokenResponse response)
        {
            tokenType = response.TokenType;
            accessToken = response.AccessToken;
            refreshToken = response.RefreshToken;

            // The claim list is materialized once, because GetName and the role lookup below
            // search it several times.
            IEnumerable<System.Security.Claims.Claim> claims = new JwtSecurityTokenHandler().ReadJwtToken(accessToken).Claims.ToList();
            LoggedOn = GetName(claims);

            // A "common.roleType" claim names which claim type carries the roles, with "bms.role"
            // as the default. For example, common.roleType "role" plus role claims "admin" and
            // "user" gives Roles [admin, user]. SingleOrDefault throws if "common.roleType"
            // appears more than once.
            string roleType = claims.SingleOrDefault(c => c.Type == "common.roleType")?.Value ?? "bms.role";
            Roles = new List<string>(claims
                .Where(c => c.Type == roleType)
                .Select(c => c.Value));

            // Set last so that LoggedOn and Roles are already filled in when IsLoggedOnChanged
            // subscribers run.
            IsLoggedOn = true;
        }

        /// <summary>
        /// Uses the ClaimTypes Surname and GivenName types when a claim of that surname type
        /// exists; otherwise it uses family_name and given_name. For hu-HU the family name comes
        /// first: given "A" and family "B" give "B A", while other cultures give "A B". Trim drops
        /// the space when one part is missing, so a lone family "B" gives "B".
        /// </summary>
        private string GetName(IEnumerable<System.Security.Claims.Claim> claims)
        {
            string lastName;
            string firstName;
            if (claims.Any(c => c.Type == System.Security.Claims.ClaimTypes.Surname))
            {
                lastName = claims.SingleOrDefault(c => c.Type == System.Security.Claims.ClaimTypes.Surname)?.Value;
                firstName = claims.SingleOrDefault(c => c.Type == System.Security.Claims.ClaimTypes.GivenName)?.Value;
            }
            else
            {
                lastName = claims.SingleOrDefault(c => c.Type == "family_name")?.Value;
                firstName = claims.SingleOrDefault(c => c.Type == "given_name")?.Value;
            }

            if (localization.Value.CultureInfo == "hu-HU")
            {
                return $"{lastName} {firstName}".Trim();
            }

            return $"{firstName} {lastName}".Trim();
        }

        Task<string> IAccessTokenResolver.GetAccessTokenAsync()
        {
            // Formats the value as "type token", for example "Bearer xyz". It returns null while
            // logged off, which includes the time while a login or refresh is in progress.
            return Task.FromResult(IsLoggedOn ? $"{tokenType} {accessToken}" : null);
        }

        Task<string> IRefreshTokenResolver.GetRefreshTokenAsync()
        {
            // Returns the stored refresh token even while logged off, because clearing the session
            // does not reset it.
            return Task.FromResult(refreshToken);
        }
    }
}
