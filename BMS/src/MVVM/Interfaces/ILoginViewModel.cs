/*
 * Login view model naming the admin and operator role strings and answering whether a given role
 * has access.
 */
using BMS.ViewModels;

namespace BMS.MVVM.Interfaces
{
    public interface ILoginViewModel : IViewModel
    {
        public const string Admin = "bms.role.admin";
        public const string Operator = "bms.role.operator";

        bool HasAccess(string role);
    }
}
