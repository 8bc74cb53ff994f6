namespace Ixledex.Device.Service.Interfaces
{
    using System.Threading.Tasks;
    using Ixledex.ElasticSearch.Implementations;
    using Ixledex.Resource.Abstractions;
    using Ixledex.Resource.Abstractions.Interfaces;
    using Ixledex.Resource.Model;
    using Ixledex.WebApi.Abstractions.Collections;

    /// <summary>
    /// Ресурс pos терминала.
    /// </summary>
    public interface IPosTerminalResourceService : IResourceService<PosTerminal>
    {
        /// <summary>
        /// Поиск pos терминалов по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные pos терминалы.</returns>
        Task<IPagedList<ElasticDto<PosTerminal>>> SearchAsync(PosTerminalSearchParams searchParams);

        /// <summary>
        /// Восстановить в системе удаленый pos терминал.
        /// </summary>
        /// <param name="id">Идентификатор pos терминала.</param>
        /// <returns>Восстановленный pos терминал.</returns>
        public Task<ElasticDto<PosTerminal>> UndeleteAsync(string id);

        /// <summary>
        /// Поиск в истории.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденые записи истории.</returns>
        Task<IPagedList<HistoryDto<PosTerminal>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
