/*
 * Keeps a live table of battery pack readings: a fixed list of columns pairs each reading field
 * with a localized header, Add appends readings on the UI thread, one command clears the table and
 * another writes the current rows to an xlsx file in the background. NotifyPropertyChangeHelper
 * works out property names from lambda expressions and does the compare-then-assign step for
 * setters. NotifyPropertyChangedBase builds on that helper: it assigns, runs an optional callback,
 * then raises PropertyChanged. When UiHelper has a synchronization context, the event is posted to
 * it; otherwise it is raised at once.
 */
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;

using Microsoft.Extensions.Logging;

using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using BMS.MVVM.Interfaces;

using Ixledex.FileWriter;


namespace BMS.ViewModels
{
    using BMS.MVVM;

    using Ixledex.XlsX;


    /// <summary>
    /// Table model for the multi-pack monitor; the same Columns list feeds both the bound view and
    /// the xlsx export, so the two share one column order.
    /// </summary>
    internal class MultiMonitoringViewModel : LocalizedViewModel, IMultiMonitoringViewModel
    {
        #region Fields

        private PackInformationModel selectedItem;
        private bool toBottom;
        private readonly ILogger logger;
        /// <summary>
        /// Used for the save dialog and for the toasts that report export results.
        /// </summary>
        private readonly IToasterHandler toasterHandler;

        #endregion

        /// <summary>
        /// Headers are looked up through GetResourceSafe once, here, so each column keeps the text
        /// found at construction.
        /// </summary>
        public MultiMonitoringViewModel(ILogger<MultiMonitoringViewModel> logger,
                                        IResourceManager resourceManager,
                                        IToasterHandler toasterHandler) : base(resourceManager)
        {
            // The order of this list is the column order handed to XlsxPackInfoWriter on export;
            // the last two temperature fields appear under the MOS_T and ENV_T headers.
            Columns = new List<IColumn<PackInformationModel>>
                      {
                          new Column<PackInformationModel, DateTime?>(GetResourceSafe("DateTime"), m => m.DateTime),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Pack Current(A)"), m => m.PackCurrent),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Pack Voltage(V)"), m => m.PackVoltage),
                          new Column<PackInformationModel, int>(GetResourceSafe("Remain Capacity(mAH)"), m => m.RemainCapacity),
                          new Column<PackInformationModel, int>(GetResourceSafe("Full Capacity(mAH)"), m => m.FullCapacity),
                          new Column<PackInformationModel, int>(GetResourceSafe("Max Volt(mv)"), m => m.MaxVoltage),
                          new Column<PackInformationModel, int>(GetResourceSafe("Min Volt(mv)"), m => m.MinVoltage),
                          new Column<PackInformationModel, int>(GetResourceSafe("△V(mV)"), m => m.VoltageDiff),
                          new Column<PackInformationModel, string>(GetResourceSafe("Alarm Type"), m => m.AlarmStr),
                          new Column<PackInformationModel, string>(GetResourceSafe("Protect Type"), m => m.ProtectStr),
                          new Column<PackInformationModel, string>(GetResourceSafe("Fault Type"), m => m.FaultStr),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 1(mV)"), m => m.CellVoltage1),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 2(mV)"), m => m.CellVoltage2),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 3(mV)"), m => m.CellVoltage3),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 4(mV)"), m => m.CellVoltage4),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 5(mV)"), m => m.CellVoltage5),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 6(mV)"), m => m.CellVoltage6),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 7(mV)"), m => m.CellVoltage7),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 8(mV)"), m => m.CellVoltage8),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 9(mV)"), m => m.CellVoltage9),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 10(mV)"), m => m.CellVoltage10),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 11(mV)"), m => m.CellVoltage11),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 12(mV)"), m => m.CellVoltage12),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 13(mV)"), m => m.CellVoltage13),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 14(mV)"), m => m.CellVoltage14),
                          new Column<PackInformationModel, int>(GetResourceSafe("Vcell 15(mV)"), m => m.CellVoltage15),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 1(°C)"), m => m.Temperature1),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 2(°C)"), m => m.Temperature2),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 3(°C)"), m => m.Temperature3),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 4(°C)"), m => m.Temperature4),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("MOS_T(°C)"), m => m.Temperature5),
                          new Column<PackInformationModel, decimal>(GetResourceSafe("ENV_T(°C)"), m => m.Temperature6),
                      };
            // Exposed only as IList, but every change in this class goes through UiHelper.Post.
            Items = new ObservableCollection<PackInformationModel>();
            // The clear is posted rather than run directly, the same way Add changes Items.
            ClsCommand = new DelegateCommand(() =>
                                             {
                                                 UiHelper.Post(() => Items.Clear());
                                             });
            this.logger = logger;
            this.toasterHandler = toasterHandler;
            ExportCommand = new DelegateCommand(ExportExecute);
        }

        public IList<IColumn<PackInformationModel>> Columns { get; }
        /// <summary>
        /// Hands out the same list through the non-generic interface, so callers of
        /// IMultiMonitoringViewModel see the same columns.
        /// </summary>
        IEnumerable<IColumn> IMultiMonitoringViewModel.Columns => Columns;
        public DelegateCommand ClsCommand { get; }

        /// <summary>
        /// The check runs on the posted thread, so the table never grows past 501 rows: at 500 rows
        /// the reading is added to make 501; at 501 the table is emptied and holds just the new
        /// reading.
        /// </summary>
        public void Add(PackInformationModel model)
        {
            UiHelper.Post(() =>
                          {
                              if (Items.Count > 500)
                              {
                                  Items.Clear();
                              }
                              Items.Add(model);
                          });
        }

        public IList<PackInformationModel> Items { get; }
        public DelegateCommand ExportCommand { get; }

        public PackInformationModel SelectedItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value);
        }

        public bool ToBottom
        {
            get => toBottom;
            set => SetProperty(ref toBottom, value);
        }

        /// <summary>
        /// Does nothing unless the attached View implements IMultiMonitoringView.
        /// </summary>
        public void RefreshColumns()
        {
            (View as IMultiMonitoringView)?.RefreshColumns();
        }

        /// <summary>
        /// The default name carries the current time, e.g. a save at 14:05:09 ends in
        /// "_140509.xlsx".
        /// </summary>
        private void ExportExecute()
        {
            var filename = $"bms_multimonitoring_{DateTime.Now:yyyy-MM-dd_HHmmss}.xlsx";
            // filename is passed by ref, so the path written below is whatever the dialog leaves
            // in it; when the dialog returns false, nothing is written.
            if (!toasterHandler.SaveFileDialog("Excel file (*.xlsx)|*.xlsx", ref filename))
            {
                return;
            }
            // Writing runs in the background and any failure, including a locked or unwritable
            // path, ends in the catch, so the command handler never throws; success and failure
            // are reported only through a toast.
            // Copies the rows on the calling thread, so readings added or a clear posted while
            // the sheet is written do not change what is saved.
            var items = new List<PackInformationModel>(Items);
            Task.Run(async () =>
                     {
                         try
                             {
                                 // The writer gets the same Columns list, so the sheet layout
                                 // follows the on-screen columns.
                                 var writer = new XlsxPackInfoWriter(Columns);
                                 var response = await writer.WriteAsync(items);
                                 // File.WriteAllBytesAsync creates the file or overwrites an
                                 // existing one.
                                 await File.WriteAllBytesAsync(filename, response.Content);
                                 // The success toast is shown only after the bytes are on disk.
                                 toasterHandler.Show(GetResourceSafe("Multi monitoring save"),
                                                     GetResourceSafe("Operation success"),
                                                     ToastTypes.Success);
                             }
                         catch (Exception exc)
                             {
                                 // The full exception text, with stack trace, goes to the log; the
                                 // toast shows only the message.
                                 logger.LogError(exc.ToString());
                                 toasterHandler.Show(GetResourceSafe("Multi monitoring save") + " " +
                                                     GetResourceSafe("error"),
                                                     exc.Message,
                                                     ToastTypes.Error);
                             }
                     });
        }
    }

    /// <summary>
    /// Shared helpers for setters: name lookup from lambda expressions and the equality-gated
    /// assignment used by NotifyPropertyChangedBase.
    /// </summary>
    public static class NotifyPropertyChangeHelper
    {
        /// <summary>
        /// Accepts only a bare member access; a body wrapped in a conversion, such as a value-type
        /// property read as object, throws here before reaching GetPropertyNameCore.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            if (!(expression.Body is MemberExpression))
            {
                throw new ArgumentException("expression");
            }
            return GetPropertyNameCore(expression);
        }

        /// <summary>
        /// Also accepts a Convert node around a member access, e.g. x =&gt; (object)x.Count, by
        /// unwrapping to the inner member.
        /// </summary>
        internal static string GetPropertyNameCore(LambdaExpression expression)
        {
            var mbody = expression.Body as MemberExpression;
            if (mbody == null)
            {
                var ubody = expression.Body as UnaryExpression;
                if (ubody != null && ubody.NodeType == ExpressionType.Convert)
                {
                    mbody = ubody.Operand as MemberExpression;
                }
                if (mbody == null)
                {
                    throw new ArgumentException("expression");
                }
            }

            // The member expression prints as "receiver.Name"; everything after the first dot is
            // kept, so a lambda parameter path like a => a.B.C gives "B.C". Any other receiver,
            // such as this or a captured variable, prints with its type name, so only the
            // member name is taken: () => this.Count gives "Count".
            var receiver = mbody.Expression;
            while (receiver is MemberExpression inner) receiver = inner.Expression;
            // The loop has walked down to the root receiver: for a.B.C that is the parameter a,
            // while for this.Count it is a constant.
            if (!(receiver is ParameterExpression)) return mbody.Member.Name;
            var propertyName = mbody.ToString();
            // The first dot follows the parameter name: in "a.B.C" it sits at index 1, so
            // Substring(2) keeps "B.C".
            return propertyName.Substring(propertyName.IndexOf('.') + 1);
        }

        /// <summary>
        /// Casts the member straight to PropertyInfo, so a lambda over a field throws
        /// InvalidCastException.
        /// </summary>
        internal static PropertyInfo GetProperty<T>(Expression<Func<T>> expression)
        {
            if (!(expression.Body is MemberExpression body))
            {
                throw new ArgumentException("expression");
            }
            return (PropertyInfo)body.Member;
        }

        /// <summary>
        /// object.Equals is null-safe and boxes value types; it returns true when both are null, so
        /// assigning null over null reports no change. The callback runs after storage already
        /// holds the new value.
        /// </summary>
        public static bool SetProperty<T>(ref T storage, T value, Action? changedCallback)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            changedCallback?.Invoke();
            return true;
        }

        /// <summary>
        /// The old value is captured before the assignment so the callback can compare against it.
        /// </summary>
        public static bool SetProperty<T>(ref T storage, T value, Action<T>? changedCallback)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            var oldValue = storage;
            storage = value;
            changedCallback?.Invoke(oldValue);
            return true;
        }
    }

    /// <summary>
    /// Base for change notification; its handlers may run on a posted context rather than on the
    /// setter's thread.
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler? propertyChanged;

        /// <summary>
        /// Add and remove use the same lock-free retry loop, so concurrent subscribers cannot
        /// overwrite each other's changes to the delegate field.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? handler2;
                var handler = propertyChanged;
                do
                    {
                        handler2 = handler;
                        // The swap succeeds only if the field still holds handler2; if another
                        // thread changed it, CompareExchange returns the newer delegate and the
                        // loop retries with it.
                        handler = Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler?)Delegate.Combine(handler2, value), handler2);
                    } while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler? handler2;
                var handler = propertyChanged;
                do
                    {
                        handler2 = handler;
                        handler = Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler?)Delegate.Remove(handler2, value), handler2);
                    } while (handler != handler2);
            }
        }

        /// <summary>
        /// Order on change: storage is assigned, the callback runs, then PropertyChanged is raised;
        /// nothing runs when the value is equal.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, string propertyName, Action? changedCallback)
        {
            if (NotifyPropertyChangeHelper.SetProperty(ref storage, value, changedCallback))
            {
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        protected bool SetProperty<T>(ref T storage, T value, string propertyName, Action<T>? changedCallback)
        {
            if (NotifyPropertyChangeHelper.SetProperty(ref storage, value, changedCallback))
            {
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The explicit (Action?) cast picks the Action overload; a bare null would be ambiguous
        /// between Action? and Action&lt;T&gt;?.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref storage, value, propertyName, (Action?)null);
        }

        /// <summary>
        /// raisePropertiesChanged runs when the value changed, before PropertyChanged is raised.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Action? raisePropertiesChanged, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref storage, value, propertyName, raisePropertiesChanged);
        }

        /// <summary>
        /// With no UiHelper context, handlers run synchronously on the caller's thread. Otherwise
        /// they run later on that context, after SetProperty has returned, and the delegate field
        /// is read only when the post runs.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var capture = UiHelper.SynchronizationContext;
            if (capture == null)
            {
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                return;
            }
            capture.Post(c => { propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }, null);
        }

        /// <summary>
        /// Throws ArgumentException unless the expression body is a plain member access.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(NotifyPropertyChangeHelper.GetPropertyName(expression));
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression, Action? changedCallback)
        {
            var propertyName = NotifyPropertyChangeHelper.GetPropertyName(expression);
            return SetProperty(ref storage, value, propertyName, changedCallback);
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression)
        {
            return SetProperty(ref storage, value, expression, null);
        }
    }
}
