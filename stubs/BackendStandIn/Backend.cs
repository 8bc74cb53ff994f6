// Stand-in for the company backend and its sign-in server (servers we can't have). A plain
// ASP.NET Core minimal app bound to 127.0.0.1 that keeps what it is given in memory and serves the
// routes the program calls: the token endpoint, change password, customers, device registration and
// search, firmware, and the remote battery routes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using Ixledex.Device.Service.Interfaces;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Collections;
using Ixledex.WebApi.Abstractions.Search;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace BMS.Stubs.Backend
{
    public class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string[] Roles { get; set; }
    }

    public class Backend
    {
        public const string TokenPath = "/connect/token";
        public const string UserPath = "/api/User";

        private readonly SymmetricSecurityKey signingKey = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
        private readonly RSA authority = RSA.Create(2048);
        private readonly ConcurrentDictionary<string, string> refreshTokens = new();
        private readonly object gate = new();

        public Backend(IConfiguration configuration)
        {
            ApiKey = configuration["apiKey"];
            Users = configuration.GetSection("users").Get<List<User>>() ?? new List<User>();
        }

        public string ApiKey { get; }

        public List<User> Users { get; }

        public Dictionary<string, ElasticDto<CustomerDto>> Customers { get; } = new();

        public List<DeviceDto> Devices { get; } = new();

        public List<ElasticDto<FirmwareDto>> Firmwares { get; } = new();

        /// <summary>
        /// Lifetime of the access tokens it issues.
        /// </summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>
        /// The remote batteries by device id; Connect attaches a simulated one.
        /// </summary>
        public ConcurrentDictionary<string, Battery.Battery> Batteries { get; } = new();

        public ConcurrentDictionary<string, bool> Connected { get; } = new();

        private readonly ConcurrentDictionary<string, SessionInfo> sessions = new();

        public static WebApplication Create(string url, params string[] args)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), true);
            builder.WebHost.UseUrls(url);
            var backend = new Backend(builder.Configuration);
            builder.Services.AddSingleton(backend);
            var app = builder.Build();
            backend.Map(app);
            return app;
        }

        private string IssueToken(User user)
        {
            var claims = new List<Claim> { new("sub", user.UserName), new("given_name", user.GivenName ?? ""), new("family_name", user.FamilyName ?? "") };
            claims.AddRange(user.Roles.Select(r => new Claim("bms.role", r)));
            var token = new JwtSecurityToken("backend-stand-in", "bms", claims, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.Add(TokenLifetime),
                new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        private ClaimsPrincipal Validate(HttpRequest request)
        {
            var authorization = request.Headers.Authorization.ToString();
            if (!authorization.StartsWith("Bearer "))
            {
                return null;
            }
            try
            {
                return new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(authorization.Substring(7), new TokenValidationParameters
                {
                    ValidIssuer = "backend-stand-in",
                    ValidAudience = "bms",
                    IssuerSigningKey = signingKey,
                    ClockSkew = TimeSpan.Zero,
                }, out _);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A non-empty refresh_token field takes precedence and is accepted whatever grant_type
        /// holds, even none, whereas OAuth 2.0 has the refresh flow sent with
        /// grant_type=refresh_token.
        /// </summary>
        private IResult Token(IFormCollection form)
        {
            User user;
            if (!string.IsNullOrEmpty(form["refresh_token"]))
            {
                user = refreshTokens.TryRemove(form["refresh_token"], out var userName) ? Users.FirstOrDefault(u => u.UserName == userName) : null;
            }
            else if (form["grant_type"] == "password")
            {
                user = Users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
            }
            else
            {
                return Results.BadRequest(new { error = "unsupported_grant_type" });
            }
            if (user == null)
            {
                return Results.BadRequest(new { error = "invalid_grant", error_description = "Invalid user name, password or refresh token" });
            }
            var refreshToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            refreshTokens[refreshToken] = user.UserName;
            return Results.Json(new Dictionary<string, object>
            {
                ["access_token"] = IssueToken(user),
                ["token_type"] = "Bearer",
                ["expires_in"] = (int)TokenLifetime.TotalSeconds,
                ["refresh_token"] = refreshToken,
            });
        }

        private static PagedList<T> Page<T>(IEnumerable<T> items, SortPagedSearchParams search)
        {
            var all = items.ToList();
            var size = search.PageSize > 0 ? search.PageSize : 20;
            return new PagedList<T>
            {
                Items = all.Skip(search.PageIndex * size).Take(size).ToList(),
                IndexFrom = search.PageIndex * size,
                PageIndex = search.PageIndex,
                PageSize = size,
                TotalCount = all.Count,
                TotalPages = (all.Count + size - 1) / size,
            };
        }

        private static bool Matches(string text, string searchText)
            => string.IsNullOrEmpty(searchText) || (text ?? "").Contains(searchText, StringComparison.OrdinalIgnoreCase);

        private string IssueDeviceCertificate(string deviceId, string publicKey)
        {
            using var key = RSA.Create();
            key.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
            var request = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=" + deviceId, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var issuer = X509SignatureGenerator.CreateForRSA(authority, RSASignaturePadding.Pkcs1);
            var certificate = request.Create(new X500DistinguishedName("CN=BMS backend stand-in"), issuer, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5), RandomNumberGenerator.GetBytes(8));
            return Convert.ToBase64String(certificate.RawData);
        }

        private void Map(WebApplication app)
        {
            app.Use(async (context, next) =>
            {
                var principal = Validate(context.Request);
                var keyed = ApiKey != null && context.Request.Headers["X-API-KEY"] == ApiKey;
                if (context.Request.Path.StartsWithSegments("/api") && principal == null && !keyed)
                {
                    // The 401 carries no WWW-Authenticate header, although the OAuth 2.0
                    // bearer-token rules have a protected resource send one with such a reply.
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                context.User = principal ?? new ClaimsPrincipal();
                await next();
            });

            app.MapPost(TokenPath, async (HttpRequest request) => Token(await request.ReadFormAsync()));

            app.MapPost(UserPath + "/changepassword", (HttpContext context, ChangePassword body) =>
            {
                var user = Users.First(u => u.UserName == context.User.FindFirst("sub")?.Value);
                var errors = new List<object>();
                if (body.OldPassword != user.Password) errors.Add(new { code = "PasswordMismatch", description = "Incorrect password." });
                if (string.IsNullOrEmpty(body.Password) || body.Password.Length < 6) errors.Add(new { code = "PasswordTooShort", description = "Passwords must be at least 6 characters." });
                if (body.Password != body.ConfirmPassword) errors.Add(new { code = "PasswordConfirmation", description = "The passwords do not match." });
                if (errors.Count == 0) user.Password = body.Password;
                return Results.Json(new { succeeded = errors.Count == 0, errors });
            });

            app.MapPut("/api/Customer/CreateOrUpdate", (CustomerUpdateDto body) =>
            {
                if (string.IsNullOrWhiteSpace(body.Name))
                {
                    return Results.BadRequest("The customer name is required");
                }
                lock (gate)
                {
                    var existing = Customers.Values.FirstOrDefault(c => c.Source.Name == body.Name);
                    var dto = new ElasticDto<CustomerDto>(new CustomerDto { Name = body.Name, Address = body.Address, Contact = body.Contact, Created = existing?.Source.Created ?? DateTimeOffset.UtcNow },
                        existing?.Id ?? Guid.NewGuid().ToString());
                    Customers[dto.Id] = dto;
                    return Results.Json(dto);
                }
            });

            app.MapPut("/api/Device/Registration", (HttpContext context, string id, RegistrationRequestDto body) =>
            {
                if (context.User.FindAll("bms.role").All(c => c.Value != "bms.role.admin"))
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }
                if (!Customers.TryGetValue(body.CustomerId ?? "", out var customer))
                {
                    return Results.NotFound("Unknown customer: " + body.CustomerId);
                }
                lock (gate)
                {
                    Devices.RemoveAll(d => d.DeviceId == id);
                    Devices.Add(new DeviceDto
                    {
                        DeviceId = id,
                        Created = new Created { Date = DateTimeOffset.UtcNow },
                        Features = new List<DeviceFeature> { DeviceFeature.BMS },
                        EnabledFeatures = new List<DeviceFeature> { DeviceFeature.BMS },
                        OwnerInfo = new DeviceOwnerInfo { Id = customer.Id, Name = customer.Source.Name },
                    });
                }
                return Results.Json(new RegistrationResponseDto
                {
                    SerialNumber = id,
                    SetupDate = DateTimeOffset.UtcNow,
                    DeviceCert = IssueDeviceCertificate(id, body.PublicKey),
                    Customer = customer.Source,
                });
            });

            app.MapPost("/api/Device/Search", (BmsSearchParams search) =>
            {
                lock (gate)
                {
                    return Results.Json(Page(Devices.Where(d => Matches(d.DeviceId + " " + d.OwnerInfo?.Name, search.SearchText)
                        && (search.EnabledFeatures == null || search.EnabledFeatures.All(f => d.EnabledFeatures?.Contains(f) == true))), search));
                }
            });

            app.MapPost("/api/Firmware/Search", (FirmwareSearchParams search) =>
            {
                var now = DateTimeOffset.UtcNow;
                lock (gate)
                {
                    return Results.Json(Page(Firmwares
                        .Where(f => Matches(f.Source.FileName, search.SearchText) && (search.NewerThan == null || f.Source.Version > search.NewerThan)
                            && (search.InvalidToo || (f.Source.ValidFrom <= now && (f.Source.ValidTo ?? DateTimeOffset.MaxValue) >= now)))
                        .Select(f => new ElasticDto<FirmwareDto>(new FirmwareDto { Version = f.Source.Version, FileName = f.Source.FileName, ValidFrom = f.Source.ValidFrom, ValidTo = f.Source.ValidTo }, f.Id)), search));
                }
            });

            app.MapGet("/api/Firmware/Get", (string id) =>
            {
                lock (gate)
                {
                    var firmware = Firmwares.FirstOrDefault(f => f.Id == id);
                    return firmware == null ? Results.NotFound("Unknown firmware: " + id) : Results.Json(firmware);
                }
            });

            app.MapPost("/api/Firmware/Create", async (HttpRequest request, decimal version, DateTimeOffset validFrom, DateTimeOffset validTo) =>
            {
                var file = (await request.ReadFormAsync()).Files.FirstOrDefault();
                if (file == null)
                {
                    return Results.BadRequest("The firmware file is missing");
                }
                using var raw = new MemoryStream();
                await file.CopyToAsync(raw);
                var dto = new ElasticDto<FirmwareDto>(new FirmwareDto { Version = (double)version, FileName = file.FileName, ValidFrom = validFrom, ValidTo = validTo, Raw = raw.ToArray() }, Guid.NewGuid().ToString());
                lock (gate)
                {
                    Firmwares.Add(dto);
                }
                return Results.Json(dto);
            }).DisableAntiforgery();

            app.MapPost("/api/Remote/Connect", (string deviceId) =>
            {
                Batteries.GetOrAdd(deviceId, _ => new Battery.Battery());
                Connected[deviceId] = true;
            });

            app.MapGet("/api/Remote/IsConnected", (string deviceId) => Connected.TryGetValue(deviceId, out var connected) && connected);

            app.MapPost("/api/Remote/Disconnect", (string deviceId) => Connected[deviceId] = false);

            app.MapPost("/api/Remote/Send", async (HttpRequest request, string deviceId) =>
            {
                var frame = await request.ReadFromJsonAsync<byte[]>();
                var session = new SessionInfo { Created = DateTimeOffset.UtcNow, SessionId = Guid.NewGuid().ToString() };
                if (Connected.TryGetValue(deviceId, out var connected) && connected)
                {
                    session.State = SessionState.Finished;
                    session.SuccessResponse = Convert.ToBase64String(Batteries[deviceId].Answer(frame));
                }
                else
                {
                    session.State = SessionState.Fail;
                    session.Error = "The device is not connected: " + deviceId;
                }
                sessions[session.SessionId] = session;
                return Results.Json(session);
            });

            app.MapGet("/api/Remote/Get", (string deviceId, string sessionId)
                => sessions.TryGetValue(sessionId, out var session) ? Results.Json(session) : Results.Json(new SessionInfo { SessionId = sessionId, State = SessionState.Deleted }));
        }

        public class ChangePassword
        {
            public string OldPassword { get; set; }
            public string Password { get; set; }
            public string ConfirmPassword { get; set; }
        }
    }
}
