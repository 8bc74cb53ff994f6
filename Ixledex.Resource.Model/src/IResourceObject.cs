using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    public interface IResourceObject
    {
        /// <summary>
        /// Returns the property paths of the resource, in the form built with Systems.NameOf.
        /// </summary>
        ISet<string> VisibleResources();

        IReadOnlyList<ResourceInfo> ResourceInfos(object value, string prefix = null, IDictionary<string, object> updateValues = null);

        /// <summary>
        /// Authorizations alapján szűri a properties-t
        /// </summary>
        /// <param name="authorizedResources">Ressource-ok</param>
        void Filter(ISet<string> authorizedResources);

        /// <summary>
        /// Authorizations által érintett properties frissítése
        /// </summary>
        /// <param name="authorizedResources">Ressource-ok</param>
        void Update(object newValue, ISet<string> authorizedResources);
    }

    /// <summary>
    /// Implemented by resources that belong to an owner, as Product does.
    /// </summary>
    public interface IChildResource
    {
        Owner Owner { get; set; }
    }

    /// <summary>
    /// Implemented by resources that keep their creation data.
    /// </summary>
    public interface IHistoryResource
    {
        Created Created { get; set; }
    }
}
