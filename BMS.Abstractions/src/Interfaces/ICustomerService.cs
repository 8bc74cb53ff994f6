/*
 * Customer operations over search-indexed records: results come wrapped in ElasticDto, searches
 * return paged lists, and change history is queried through its own search parameters. Deletion
 * reports success as a bool, while create, update and enable return the stored record.
 */
using Ixledex.Company.Service.Interfaces;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.Resource.Abstractions;
using Ixledex.WebApi.Abstractions.Collections;
using System.Threading.Tasks;

namespace BMS.Abstractions.Interfaces
{
    public interface ICustomerService
    {
        Task<IPagedList<ElasticDto<CustomerDto>>> SearchAsync(CustomerSearchParams searchParams); 
        Task<ElasticDto<CustomerDto>> GetAsync(string id);
        Task<ElasticDto<CustomerDto>> CreateAsync(CustomerCreateDto dto);
        Task<ElasticDto<CustomerDto>> CreateOrUpdateAsync(CustomerUpdateDto dto);
        Task<ElasticDto<CustomerDto>> UpdateAsync(string id, CustomerUpdateDto dto);
        Task<bool> DeleteAsync(string id);
        Task<ElasticDto<CustomerDto>> EnableAsync(string id);

        Task<IPagedList<HistoryDto<CustomerDto>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
