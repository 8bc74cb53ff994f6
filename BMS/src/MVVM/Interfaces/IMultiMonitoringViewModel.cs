/*
 * Multi-monitoring view model exposing column definitions and accepting pack information models
 * one at a time.
 */
using BMS.MVVM.Models;
using BMS.ViewModels;
using System.Collections.Generic;

namespace BMS.MVVM.Interfaces
{
    public interface IMultiMonitoringViewModel : IViewModel
    {
        IEnumerable<IColumn> Columns { get; }
        void Add(PackInformationModel model);
    }
}
