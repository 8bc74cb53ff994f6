/*
 * Three parameter classes that add an ID list, a deleted-records flag and owner fields to the sort
 * and paging settings inherited from SortPagedSearchParams; the company and customer classes have
 * identical members.
 */
using System.Collections.Generic;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Search;

namespace Ixledex.Company.Service.Interfaces
{
    public class CompanySearchParams : SortPagedSearchParams
    {
        public ICollection<string> Ids { get; set; }

        public bool DeletedToo { get; set; }

        public string OwnerId { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from every OwnerType value.
        /// </summary>
        public OwnerType? OwnerType { get; set; }
    }
    
    public class CustomerSearchParams : SortPagedSearchParams
    {
        public ICollection<string> Ids { get; set; }

        public bool DeletedToo { get; set; }

        public string OwnerId { get; set; }

        public OwnerType? OwnerType { get; set; }
    }
    
    public class PremiseSearchParams : SortPagedSearchParams
    {
        public ICollection<string> Ids { get; set; }

        public bool DeletedToo { get; set; }

        /// <summary>
        /// Unlike the other two classes, this one has no OwnerType member.
        /// </summary>
        public string OwnerId { get; set; }
    }
}
