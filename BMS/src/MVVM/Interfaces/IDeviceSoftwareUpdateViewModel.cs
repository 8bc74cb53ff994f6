/*
 * Software update view model exposing a sequence of column definitions.
 */
using BMS.MVVM.Models;
using BMS.ViewModels;
using System.Collections.Generic;

namespace BMS.MVVM.Interfaces
{
    public interface IDeviceSoftwareUpdateViewModel : IViewModel
    {
        IEnumerable<IColumn> Columns { get; }
    }
}
