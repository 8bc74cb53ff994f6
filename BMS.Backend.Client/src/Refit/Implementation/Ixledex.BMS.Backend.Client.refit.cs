/*
 * Connects the IBMSBackendApi and IApiKeyBMSBackendApi interfaces to HTTP through Refit. Each
 * method puts its parameters into an object array and asks the injected IRequestBuilder for a
 * request function, looked up by the interface method's name and parameter types. It then invokes
 * that function with the shared HttpClient and casts the untyped result back to the method's
 * declared Task type. Both private classes keep one HttpClient and one request builder, set in
 * their constructors, and build every request the same way. Routes, verbs, headers and
 * serialization come from the interface attributes that Refit reads, not from these method bodies.
 */
using System; using System.Net; using System.Net.Http; using System.Threading; using System.Threading.Tasks; using Refit;
// ReSharper disable once CheckNamespace
namespace Refit.Implementation {
/// <summary>
/// The outer static class holds only the two private implementation classes. Its attributes keep it
/// out of coverage reports, make the debugger step over it, and hide it from editor completion
/// lists.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::BMS.Backend.ClientRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
internal static class GeneratedBMS_Backend_Client
{
/// <summary>
/// Implements IBMSBackendApi in two forms: each operation appears as a public method and again as
/// an explicit interface implementation with the same body. Calls made through an IBMSBackendApi
/// reference go to the explicit versions, so a change to how one request is built must be repeated
/// in both copies or the two paths will differ.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::BMS.Backend.ClientRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
private class BMSBackendClientIBMSBackendApi : global::BMS.Backend.Client.IBMSBackendApi
{
    
    /// <inheritdoc />
    public HttpClient Client { get; }
    /// <summary>
    /// Supplies the request function for each method. Every method here only forwards its arguments
    /// to what this builder returns, so the builder alone decides what goes over the wire.
    /// </summary>
    readonly IRequestBuilder requestBuilder;
    
    /// <inheritdoc />
    public BMSBackendClientIBMSBackendApi(HttpClient client, IRequestBuilder requestBuilder)
    {
        // Exposed through the Client property, so callers can reach the same HttpClient, with its
        // base address and default headers, that every request from this instance is sent through.
        Client = client;
        // Both values are stored without null checks and never reassigned, so every call on this
        // instance shares one client and one builder for its whole lifetime.
        this.requestBuilder = requestBuilder;
    }

    /// <inheritdoc />
     public Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>> CustomerSearchAsync(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams body ,  CancellationToken cancellationToken ) {
        // Index 0 must be the search body and index 1 the token, to line up with the Type array on
        // the next line; the request function reads arguments by position, not by name.
        var arguments = new object[] { body, cancellationToken };
        // The lookup key is the method name plus the exact parameter types. If the interface
        // method is renamed or its parameters change, this string and array must change with it,
        // or the builder will not find a matching method.
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchAsync", new Type[] { typeof(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams), typeof(CancellationToken) } );
        // The request function returns object. Task<T> is not covariant, so this cast succeeds
        // only if the type written here matches the interface's return type; any mismatch throws
        // InvalidCastException at run time.
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> CustomerGetAsync(string id ,  CancellationToken cancellationToken ) {
        // CustomerDeleteAsync, CustomerUndeleteAsync, FirmwareGetAsync and FirmwareDeleteAsync
        // take the same string id and token. Their Type arrays are identical, so only the method
        // name string tells their lookups apart.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> CustomerCreateAsync(global::BMS.Abstractions.CustomerCreateDto body ,  CancellationToken cancellationToken ) {
        // Takes a CustomerCreateDto, while the update methods take CustomerUpdateDto. The Type
        // array on the next line must name the DTO class declared on the interface so that the
        // lookup finds this method.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerCreateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> CustomerUpdateAsync(string id , global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // Three arguments in parameter order: id, then update body, then token. Swapping id and
        // body here would give the request function a DTO in the slot where it expects the string.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUpdateAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> CustomerCreateOrUpdateAsync(global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // Only a body and token are passed, so, unlike CustomerUpdateAsync, the request function
        // gets no separate id value to place in the request.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateOrUpdateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<bool> CustomerDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // The boolean in the result comes from the response as Refit deserializes it. This method
        // does no checking of its own.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> CustomerUndeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Returns the same ElasticDto<CustomerDto> shape as CustomerGetAsync. Because the lookup
        // uses its own name, the builder applies the undelete method's attributes, not those of
        // the get method.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUndeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>> CustomerSearchHistoryAsync(global::Ixledex.Resource.Abstractions.HistorySearchParams body ,  CancellationToken cancellationToken ) {
        // The page items here are HistoryDto<CustomerDto>, not ElasticDto<CustomerDto> as in
        // CustomerSearchAsync. The nested generic type in the cast below must match the interface
        // exactly.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchHistoryAsync", new Type[] { typeof(global::Ixledex.Resource.Abstractions.HistorySearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::BMS.Abstractions.RegistrationResponseDto> DeviceRegistrationAsync(string id , global::BMS.Abstractions.RegistrationRequestDto body ,  CancellationToken cancellationToken ) {
        // Like CustomerUpdateAsync, this method passes an id, a body and the token, so the
        // argument and Type arrays both have three entries in that order. The result is a
        // RegistrationResponseDto with no ElasticDto wrapper.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceRegistrationAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.RegistrationRequestDto), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.RegistrationResponseDto>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>> DeviceSearchAsync(global::Ixledex.Device.Service.Interfaces.BmsSearchParams body ,  CancellationToken cancellationToken ) {
        // BmsSearchParams is the body type. The page items are plain DeviceDto values, unlike the
        // customer and firmware searches, which wrap their items in ElasticDto.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceSearchAsync", new Type[] { typeof(global::Ixledex.Device.Service.Interfaces.BmsSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>> FirmwareSearchAsync(global::BMS.Abstractions.Interfaces.FirmwareSearchParams body ,  CancellationToken cancellationToken ) {
        // Follows the same paged-search shape as CustomerSearchAsync, with FirmwareSearchParams as
        // the body and ElasticDto<FirmwareDto> as the item type.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareSearchAsync", new Type[] { typeof(global::BMS.Abstractions.Interfaces.FirmwareSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> FirmwareGetAsync(string id ,  CancellationToken cancellationToken ) {
        // Same id-and-token shape as CustomerGetAsync, but the FirmwareGetAsync key selects a
        // different interface method and so a different request.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> FirmwareCreateAsync(decimal version , DateTimeOffset validFrom , DateTimeOffset validTo , Refit.StreamPart file ,  CancellationToken cancellationToken ) {
        // The decimal version and the two DateTimeOffset values are value types, so putting them
        // into the object array boxes each one. The StreamPart is Refit's type for a stream sent
        // as one part of a multipart body. The order version, validFrom, validTo, file, token must
        // match the Type array below.
        var arguments = new object[] { version, validFrom, validTo, file, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareCreateAsync", new Type[] { typeof(decimal), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(Refit.StreamPart), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<bool> FirmwareDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // As with CustomerDeleteAsync, the boolean result is whatever Refit deserializes from the
        // response.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task RemoteConnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // The result is cast only to the non-generic Task, so the caller learns whether the
        // request completed or failed but gets no value back.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteConnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<bool> RemoteIsConnectedAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // Uses the same deviceId-and-token shape as RemoteConnectAsync and RemoteDisconnectAsync;
        // this one returns a Task<bool>, and the boolean comes from the response.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteIsConnectedAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task RemoteDisconnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // Mirrors RemoteConnectAsync in shape and return type. The distinct name string is the
        // only thing that makes the builder pick the disconnect method.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteDisconnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::BMS.Abstractions.Interfaces.SessionInfo> RemoteSendAsync(string deviceId , byte[] body ,  CancellationToken cancellationToken ) {
        // The byte array reference is put into the argument array as it is. The builder decides
        // how it is written into the request body, based on the interface method's attributes.
        var arguments = new object[] { deviceId, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteSendAsync", new Type[] { typeof(string), typeof(byte[]), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

    /// <inheritdoc />
     public Task<global::BMS.Abstractions.Interfaces.SessionInfo> RemoteGetAsync(string deviceId , string sessionId ,  CancellationToken cancellationToken ) {
        // deviceId and sessionId are both strings with identical Type entries, so only their order
        // in this array stops them from being swapped without any error.
        var arguments = new object[] { deviceId, sessionId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteGetAsync", new Type[] { typeof(string), typeof(string), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>> global::BMS.Backend.Client.IBMSBackendApi.CustomerSearchAsync(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams body ,  CancellationToken cancellationToken ) {
        // Calls made through an IBMSBackendApi reference run this body, not the public
        // CustomerSearchAsync above, even though the two are identical.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchAsync", new Type[] { typeof(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerGetAsync(string id ,  CancellationToken cancellationToken ) {
        // The builder is asked for the function again on every call. This class holds no function
        // between calls, so any reuse across calls is up to the IRequestBuilder.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerCreateAsync(global::BMS.Abstractions.CustomerCreateDto body ,  CancellationToken cancellationToken ) {
        // Must keep the same CustomerCreateDto entry in the Type array as the public copy, so that
        // both call paths resolve to the same interface method.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerCreateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerUpdateAsync(string id , global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // Same three-entry order as the public CustomerUpdateAsync: id, body, token.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUpdateAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerCreateOrUpdateAsync(global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // Interface-path copy of CustomerCreateOrUpdateAsync, with the same two-entry arrays.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateOrUpdateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.CustomerDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Interface-path copy of the delete. Its name string is the only difference from the
        // undelete and get lookups that share its parameter types.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerUndeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Interface-path copy of CustomerUndeleteAsync, with the same return cast as the get
        // method.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUndeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>> global::BMS.Backend.Client.IBMSBackendApi.CustomerSearchHistoryAsync(global::Ixledex.Resource.Abstractions.HistorySearchParams body ,  CancellationToken cancellationToken ) {
        // The cast below repeats the HistoryDto nested generic type, which must stay in step with
        // the public copy and the interface.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchHistoryAsync", new Type[] { typeof(global::Ixledex.Resource.Abstractions.HistorySearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.RegistrationResponseDto> global::BMS.Backend.Client.IBMSBackendApi.DeviceRegistrationAsync(string id , global::BMS.Abstractions.RegistrationRequestDto body ,  CancellationToken cancellationToken ) {
        // Interface-path copy of DeviceRegistrationAsync; id, body and token stay in declaration
        // order.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceRegistrationAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.RegistrationRequestDto), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.RegistrationResponseDto>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>> global::BMS.Backend.Client.IBMSBackendApi.DeviceSearchAsync(global::Ixledex.Device.Service.Interfaces.BmsSearchParams body ,  CancellationToken cancellationToken ) {
        // Interface-path copy of DeviceSearchAsync, returning DeviceDto pages without a wrapper.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceSearchAsync", new Type[] { typeof(global::Ixledex.Device.Service.Interfaces.BmsSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareSearchAsync(global::BMS.Abstractions.Interfaces.FirmwareSearchParams body ,  CancellationToken cancellationToken ) {
        // Interface-path copy of FirmwareSearchAsync, with the same paged ElasticDto<FirmwareDto>
        // cast.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareSearchAsync", new Type[] { typeof(global::BMS.Abstractions.Interfaces.FirmwareSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareGetAsync(string id ,  CancellationToken cancellationToken ) {
        // Interface-path copy of FirmwareGetAsync.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareCreateAsync(decimal version , DateTimeOffset validFrom , DateTimeOffset validTo , Refit.StreamPart file ,  CancellationToken cancellationToken ) {
        // The five boxed and reference arguments must keep the order used by the public
        // FirmwareCreateAsync, or the multipart request would be built from mismatched values.
        var arguments = new object[] { version, validFrom, validTo, file, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareCreateAsync", new Type[] { typeof(decimal), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(Refit.StreamPart), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.FirmwareDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Interface-path copy of FirmwareDeleteAsync, returning the deserialized boolean.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task global::BMS.Backend.Client.IBMSBackendApi.RemoteConnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // Interface-path copy of RemoteConnectAsync, cast to the non-generic Task.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteConnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.RemoteIsConnectedAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // Interface-path copy of RemoteIsConnectedAsync.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteIsConnectedAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task global::BMS.Backend.Client.IBMSBackendApi.RemoteDisconnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // Interface-path copy of RemoteDisconnectAsync.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteDisconnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.Interfaces.SessionInfo> global::BMS.Backend.Client.IBMSBackendApi.RemoteSendAsync(string deviceId , byte[] body ,  CancellationToken cancellationToken ) {
        // Interface-path copy of RemoteSendAsync, passing the byte array in position 1.
        var arguments = new object[] { deviceId, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteSendAsync", new Type[] { typeof(string), typeof(byte[]), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.Interfaces.SessionInfo> global::BMS.Backend.Client.IBMSBackendApi.RemoteGetAsync(string deviceId , string sessionId ,  CancellationToken cancellationToken ) {
        // Interface-path copy of RemoteGetAsync; deviceId must come before sessionId, as in the
        // public method.
        var arguments = new object[] { deviceId, sessionId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteGetAsync", new Type[] { typeof(string), typeof(string), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

}
/// <summary>
/// Declares both IApiKeyBMSBackendApi and IBMSBackendApi but defines only explicit IBMSBackendApi
/// members, so its operations can be called only through an interface reference. Its method bodies
/// match the first class line for line, so any difference in the requests it sends comes from the
/// IRequestBuilder it is constructed with.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::BMS.Backend.ClientRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
private class BMSBackendClientIApiKeyBMSBackendApi : global::BMS.Backend.Client.IApiKeyBMSBackendApi, global::BMS.Backend.Client.IBMSBackendApi
{
    
    /// <inheritdoc />
    public HttpClient Client { get; }
    /// <summary>
    /// The builder for this class. It is the only input that can make this class's requests differ
    /// from those of the first class.
    /// </summary>
    readonly IRequestBuilder requestBuilder;
    
    /// <inheritdoc />
    public BMSBackendClientIApiKeyBMSBackendApi(HttpClient client, IRequestBuilder requestBuilder)
    {
        // Stored as given, like the first class, and exposed through Client for callers that need
        // the underlying HttpClient.
        Client = client;
        // Not reassigned after construction; every method below reads this one builder.
        this.requestBuilder = requestBuilder;
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>> global::BMS.Backend.Client.IBMSBackendApi.CustomerSearchAsync(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams body ,  CancellationToken cancellationToken ) {
        // Same argument order and lookup key as the first class's CustomerSearchAsync. Keep them
        // in step if the interface changes.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchAsync", new Type[] { typeof(global::Ixledex.Company.Service.Interfaces.CustomerSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerGetAsync(string id ,  CancellationToken cancellationToken ) {
        // A string id and token, looked up under CustomerGetAsync.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerCreateAsync(global::BMS.Abstractions.CustomerCreateDto body ,  CancellationToken cancellationToken ) {
        // The CustomerCreateDto type entry must match the interface declaration for the lookup to
        // succeed.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerCreateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerUpdateAsync(string id , global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // id, body, token, in the order the Type array lists them.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUpdateAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerCreateOrUpdateAsync(global::BMS.Abstractions.CustomerUpdateDto body ,  CancellationToken cancellationToken ) {
        // Body and token only; no separate id reaches the request function.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerCreateOrUpdateAsync", new Type[] { typeof(global::BMS.Abstractions.CustomerUpdateDto), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.CustomerDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // The boolean result is taken from the response by Refit, not computed here.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>> global::BMS.Backend.Client.IBMSBackendApi.CustomerUndeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Shares its parameter types with the delete and get lookups; the name string selects the
        // undelete method.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerUndeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.CustomerDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>> global::BMS.Backend.Client.IBMSBackendApi.CustomerSearchHistoryAsync(global::Ixledex.Resource.Abstractions.HistorySearchParams body ,  CancellationToken cancellationToken ) {
        // The cast must name the HistoryDto<CustomerDto> page type exactly, or it fails at run
        // time.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("CustomerSearchHistoryAsync", new Type[] { typeof(global::Ixledex.Resource.Abstractions.HistorySearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Abstractions.HistoryDto<global::BMS.Abstractions.CustomerDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.RegistrationResponseDto> global::BMS.Backend.Client.IBMSBackendApi.DeviceRegistrationAsync(string id , global::BMS.Abstractions.RegistrationRequestDto body ,  CancellationToken cancellationToken ) {
        // Three-entry arrays for the registration id, request body and token.
        var arguments = new object[] { id, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceRegistrationAsync", new Type[] { typeof(string), typeof(global::BMS.Abstractions.RegistrationRequestDto), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.RegistrationResponseDto>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>> global::BMS.Backend.Client.IBMSBackendApi.DeviceSearchAsync(global::Ixledex.Device.Service.Interfaces.BmsSearchParams body ,  CancellationToken cancellationToken ) {
        // Device pages carry plain DeviceDto items.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeviceSearchAsync", new Type[] { typeof(global::Ixledex.Device.Service.Interfaces.BmsSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.Resource.Model.DeviceDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareSearchAsync(global::BMS.Abstractions.Interfaces.FirmwareSearchParams body ,  CancellationToken cancellationToken ) {
        // Firmware search with paged ElasticDto<FirmwareDto> results.
        var arguments = new object[] { body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareSearchAsync", new Type[] { typeof(global::BMS.Abstractions.Interfaces.FirmwareSearchParams), typeof(CancellationToken) } );
        return (Task<global::Ixledex.WebApi.Abstractions.Collections.PagedList<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareGetAsync(string id ,  CancellationToken cancellationToken ) {
        // Firmware lookup by id, keyed by its own method name.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareGetAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>> global::BMS.Backend.Client.IBMSBackendApi.FirmwareCreateAsync(decimal version , DateTimeOffset validFrom , DateTimeOffset validTo , Refit.StreamPart file ,  CancellationToken cancellationToken ) {
        // Boxes version, validFrom and validTo, then adds the StreamPart file and the token, in
        // the order the Type array expects.
        var arguments = new object[] { version, validFrom, validTo, file, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareCreateAsync", new Type[] { typeof(decimal), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(Refit.StreamPart), typeof(CancellationToken) } );
        return (Task<global::Ixledex.ElasticSearch.Implementations.ElasticDto<global::BMS.Abstractions.FirmwareDto>>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.FirmwareDeleteAsync(string id ,  CancellationToken cancellationToken ) {
        // Firmware delete, returning the deserialized boolean.
        var arguments = new object[] { id, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("FirmwareDeleteAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task global::BMS.Backend.Client.IBMSBackendApi.RemoteConnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // The non-generic Task reports only completion or failure of the connect request.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteConnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<bool> global::BMS.Backend.Client.IBMSBackendApi.RemoteIsConnectedAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // The connected flag is the deserialized boolean from the response.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteIsConnectedAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task<bool>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task global::BMS.Backend.Client.IBMSBackendApi.RemoteDisconnectAsync(string deviceId ,  CancellationToken cancellationToken ) {
        // The disconnect request is selected by name; its shape is the same as connect.
        var arguments = new object[] { deviceId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteDisconnectAsync", new Type[] { typeof(string), typeof(CancellationToken) } );
        return (Task)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.Interfaces.SessionInfo> global::BMS.Backend.Client.IBMSBackendApi.RemoteSendAsync(string deviceId , byte[] body ,  CancellationToken cancellationToken ) {
        // The byte array goes into position 1 between deviceId and the token.
        var arguments = new object[] { deviceId, body, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteSendAsync", new Type[] { typeof(string), typeof(byte[]), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

    /// <inheritdoc />
     Task<global::BMS.Abstractions.Interfaces.SessionInfo> global::BMS.Backend.Client.IBMSBackendApi.RemoteGetAsync(string deviceId , string sessionId ,  CancellationToken cancellationToken ) {
        // deviceId, then sessionId; both are strings, so their order here is the only thing
        // keeping them apart.
        var arguments = new object[] { deviceId, sessionId, cancellationToken };
        var func = requestBuilder.BuildRestResultFuncForMethod("RemoteGetAsync", new Type[] { typeof(string), typeof(string), typeof(CancellationToken) } );
        return (Task<global::BMS.Abstractions.Interfaces.SessionInfo>)func(Client, arguments);
    }

}
}
}
