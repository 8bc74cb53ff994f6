/*
 * Defines a service that stores and fetches objects of type T wrapped in ElasticDto, looked up
 * either by id or by a named field value. It also reads and replaces the ResourceInfo lists
 * attached to an object, and it exposes the resource names a caller is authorized for.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.Resource.Model;

namespace Ixledex.Resource.Abstractions.Interfaces
{
    public interface IResourceService<T> where T: IResourceObject<T>
    {
        public IReadOnlyList<ResourceInfo> ResourceInfos { get; }
        public ISet<string> AuthorizedResources { get; }
        
        Task<ElasticDto<T>> GetAsync(string id);
        Task<ElasticDto<T>> GetByFieldAsync(string fieldName, string fieldValue);
        /// <summary>
        /// Creation takes a bare T plus an explicit id. UpdateAsync instead takes the full
        /// ElasticDto&lt;T&gt; wrapper, such as one returned by GetAsync.
        /// </summary>
        Task<ElasticDto<T>> CreateAsync(T dto, string id);
        Task<ElasticDto<T>> UpdateAsync(ElasticDto<T> dto);
        Task<ElasticDto<T>> CreateOrUpdateAsync(T dto, string id);
        Task<bool> DeleteAsync(string id);
        
        Task<IReadOnlyList<ResourceInfo>> GetResourcesAsync(string id, IEnumerable<string> resources);
        Task<IReadOnlyList<ResourceInfo>> GetResourcesByFieldAsync(string fieldName, string fieldValue, IEnumerable<string> resources);
        Task<ElasticDto<T>> UpdateResourcesAsync(string id, IEnumerable<ResourceInfo> resources);
    }
}
