/*
 * Records when an entry was created and by whom.
 */
using System;

namespace Ixledex.ElasticSearch.Interfaces;

public interface IHistoryEntry
{
    DateTimeOffset Created { get; set; }
        
    string CreatorId { get; set; }
    string Creator { get; set; }
}
