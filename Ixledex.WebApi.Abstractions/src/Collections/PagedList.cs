using System.Collections.Generic;

namespace Ixledex.WebApi.Abstractions.Collections
{
    /// <summary>
    /// One page of a search result; IndexFrom is the zero-based index of its first item.
    /// </summary>
    public interface IPagedList<T>
    {
        IReadOnlyList<T> Items { get; }

        int IndexFrom { get; }

        int PageIndex { get; }

        int PageSize { get; }

        long TotalCount { get; }

        long TotalPages { get; }
    }

    /// <summary>
    /// The page as it travels in JSON.
    /// </summary>
    public class PagedList<T> : IPagedList<T>
    {
        public IReadOnlyList<T> Items { get; set; } = new List<T>();

        public int IndexFrom { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public long TotalCount { get; set; }

        public long TotalPages { get; set; }
    }
}
