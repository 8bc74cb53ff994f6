/*
 * Firmware catalogue operations: paged search with version and validity filters, fetch by id,
 * create and delete, with records wrapped in ElasticDto.
 */
using Ixledex.ElasticSearch.Implementations;
using Ixledex.WebApi.Abstractions.Collections;
using System.Threading.Tasks;

namespace BMS.Abstractions.Interfaces
{
    public interface IFirmwareService
    {
        Task<IPagedList<ElasticDto<FirmwareDto>>> SearchAsync(FirmwareSearchParams searchParams);
        Task<ElasticDto<FirmwareDto>> GetAsync(string id);
        Task<ElasticDto<FirmwareDto>> CreateAsync(FirmwareCreateDto dto);
        Task<bool> DeleteAsync(string id);
    }
}
