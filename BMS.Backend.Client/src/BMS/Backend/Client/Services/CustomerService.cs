/*
 * Forwards customer operations from ICustomerService to the backend Refit client and returns its
 * results unchanged. Search and history search return paged lists of Elastic-wrapped or history
 * records. Methods are implemented explicitly, so they are reachable only through the interface.
 * ApiKeyCustomerService adds no code. It passes the key-authenticated client to the base
 * constructor, which accepts it as IBMSBackendApi. The same methods therefore run against
 * whichever client was injected.
 */
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.WebApi.Abstractions.Collections;

namespace BMS.Backend.Client.Services
{
    /// <summary> Обертка над api для работы с потребителями </summary>
    internal class CustomerService : Abstractions.Interfaces.ICustomerService
    {
        /// <summary>
        /// Client set once in the constructor. Its type decides whether calls go out with a token
        /// or with the API key.
        /// </summary>
        private readonly IBMSBackendApi api;

        /// <summary> Ctr </summary>
        public CustomerService(IBMSBackendApi api)
        {
            this.api = api;
        }

        /// <inheritdoc />
        async Task<IPagedList<ElasticDto<CustomerDto>>> Abstractions.Interfaces.ICustomerService.SearchAsync(Ixledex.Company.Service.Interfaces.CustomerSearchParams searchParams)
        {
            return await api.CustomerSearchAsync(searchParams);
        }

        /// <inheritdoc />
        Task<ElasticDto<CustomerDto>> Abstractions.Interfaces.ICustomerService.GetAsync(string id)
        {
            return api.CustomerGetAsync(id);
        }

        /// <inheritdoc />
        Task<ElasticDto<CustomerDto>> Abstractions.Interfaces.ICustomerService.CreateAsync(CustomerCreateDto dto)
        {
            return api.CustomerCreateAsync(dto);
        }

        /// <inheritdoc />
        Task<ElasticDto<CustomerDto>> Abstractions.Interfaces.ICustomerService.CreateOrUpdateAsync(CustomerUpdateDto dto)
        {
            return api.CustomerCreateOrUpdateAsync(dto);
        }

        /// <inheritdoc />
        Task<ElasticDto<CustomerDto>> Abstractions.Interfaces.ICustomerService.UpdateAsync(string id, CustomerUpdateDto dto)
        {
            return api.CustomerUpdateAsync(id, dto);
        }

        /// <inheritdoc />
        Task<bool> Abstractions.Interfaces.ICustomerService.DeleteAsync(string id)
        {
            // The boolean comes from the backend response and is passed through as is.
            return api.CustomerDeleteAsync(id);
        }

        /// <inheritdoc />
        Task<ElasticDto<CustomerDto>> Abstractions.Interfaces.ICustomerService.EnableAsync(string id)
        {
            // Enabling a customer is the backend's undelete operation, so it reverses DeleteAsync
            // for the same id.
            return api.CustomerUndeleteAsync(id);
        }

        /// <inheritdoc />
        async Task<IPagedList<Ixledex.Resource.Abstractions.HistoryDto<CustomerDto>>> Abstractions.Interfaces.ICustomerService.SearchHistoryAsync(Ixledex.Resource.Abstractions.HistorySearchParams searchParams)
        {
            // History results are wrapped in HistoryDto<CustomerDto>, not ElasticDto.
            return await api.CustomerSearchHistoryAsync(searchParams);
        }
    }

    /// <summary> Обертка над api для работы с потребителями c публичным токеном </summary>
    internal class ApiKeyCustomerService : CustomerService, IApiKeyCustomerService
    {
        /// <inheritdoc />
        public ApiKeyCustomerService(IApiKeyBMSBackendApi api) : base(api) 
        {
        }
    }
}
