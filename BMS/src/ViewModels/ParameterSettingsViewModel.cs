/*
 * Drives ten settings sub-view-models as one parameter screen. It reads them from the battery and
 * writes them back, using the address taken from the realtime monitoring view model. It also
 * clears them, loads their defaults, restores device defaults, and imports or exports them as an
 * XML file of Param elements. Read, Write, Reset, Import and Export run on a background task
 * through MethodExecute, which shows a success or error toast. IsReaded is set by a successful
 * Read and cleared by Clear and Reset; it gates Write, Reset, Import and Export. Import and export
 * match properties by the ids of their FieldIdAttribute.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.Logic.Services;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace BMS.ViewModels
{
	class ParameterSettingsViewModel : LocalizedViewModel, IParameterSettingsViewModel
	{
		#region Members

		private readonly ILogger logger;
		private readonly IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
		private readonly IBatteryService batteryService;
		private readonly IToasterHandler toasterHandler;
		/// <summary>
		/// Holds the same instances as the typed properties below, in a fixed order. Read, Write,
		/// Clear, Default, Import and Export all walk this list, so a sub-view-model left out of it
		/// is skipped by every bulk operation.
		/// </summary>
		private readonly IList<ISettingsViewModel> settings;

		#endregion

		#region Constructor

		public ParameterSettingsViewModel(ILogger<ParameterSettingsViewModel> logger, IResourceManager resourceManager,
			IOptions<Parameters> parameters, IRealtimeMonitoringViewModel realtimeMonitoringViewModel, IBatteryService batteryService,
			IToasterHandler toasterHandler) : base(resourceManager)
		{
			this.logger = logger;
			this.realtimeMonitoringViewModel = realtimeMonitoringViewModel;
			this.batteryService = batteryService;
			this.toasterHandler = toasterHandler;

			ReadCommand = new DelegateCommand(ReadCommandExecute);
			// Write and Reset are PermissionCommands carrying a role string. Write, Reset, Import
			// and Export can execute only after a successful Read, so values are never pushed or
			// exported before the fields hold device data.
			WriteCommand = new PermissionCommand("bms.role.operator", WriteCommandExecute, () => IsReaded);
			ClearCommand = new DelegateCommand(ClearCommandExecute);
			ResetCommand = new PermissionCommand("bms.role.operator", ResetCommandExecute, () => IsReaded);
			ImportCommand = new DelegateCommand(ImportCommandExecute, () => IsReaded);
			ExportCommand = new DelegateCommand(ExportCommandExecute, () => IsReaded);
			DefaultCommand = new DelegateCommand(DefaultCommandExecute);

			// Each registration attaches a metadata class to a settings type through
			// TypeDescriptor. Attributes declared on the metadata class's properties then appear
			// on the real type's property descriptors for validation and for the FieldId lookups
			// used by Import and Export.
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(CellOVSettingsViewModel), typeof(CellOVSettingsViewModelMetadata)), typeof(CellOVSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(CellUVSettingsViewModel), typeof(CellUVSettingsViewModelMetadata)), typeof(CellUVSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(PackOVSettingsViewModel), typeof(PackOVSettingsViewModelMetadata)), typeof(PackOVSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(PackUVSettingsViewModel), typeof(PackUVSettingsViewModelMetadata)), typeof(PackUVSettingsViewModel));

			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(ChargingOvercurrentSettingsViewModel), typeof(ChargingOvercurrentSettingsViewModelMetadata)), typeof(ChargingOvercurrentSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(DischargingOvercurrentSettingsViewModel), typeof(DischargingOvercurrentSettingsViewModelMetadata)), typeof(DischargingOvercurrentSettingsViewModel));

			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(BatteryHighTemperatureSettingsViewModel), typeof(BatteryHighTemperatureSettingsViewModelMetadata)), typeof(BatteryHighTemperatureSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(BatteryLowTemperatureSettingsViewModel), typeof(BatteryLowTemperatureSettingsViewModelMetadata)), typeof(BatteryLowTemperatureSettingsViewModel));
			TypeDescriptor.AddProviderTransparent(new AssociatedMetadataTypeTypeDescriptionProvider(
				typeof(MOSFETTemperatureSettingsViewModel), typeof(MOSFETTemperatureSettingsViewModelMetadata)), typeof(MOSFETTemperatureSettingsViewModel));

			CellOVSettings = new CellOVSettingsViewModel(logger, parameters, resourceManager);
			CellUVSettings = new CellUVSettingsViewModel(logger, parameters, resourceManager);
			PackOVSettings = new PackOVSettingsViewModel(logger, parameters, resourceManager);
			PackUVSettings = new PackUVSettingsViewModel(logger, parameters, resourceManager);

			BatteryHighTemperatureSettings = new BatteryHighTemperatureSettingsViewModel(logger, parameters, resourceManager);
			BatteryLowTemperatureSettings = new BatteryLowTemperatureSettingsViewModel(logger, parameters, resourceManager);
			EnvironmentTemperatureSettings = new EnvironmentTemperatureSettingsViewModel(logger, parameters, resourceManager);
			MOSFETTemperatureSettings = new MOSFETTemperatureSettingsViewModel(logger, parameters, resourceManager);

			ChargingOvercurrentSettings = new ChargingOvercurrentSettingsViewModel(logger, parameters, resourceManager);
			DischargingOvercurrentSettings = new DischargingOvercurrentSettingsViewModel(logger, parameters, resourceManager);

			settings = new List<ISettingsViewModel>()
			{
				  CellOVSettings, CellUVSettings, PackOVSettings, PackUVSettings
				, BatteryHighTemperatureSettings, BatteryLowTemperatureSettings, EnvironmentTemperatureSettings, MOSFETTemperatureSettings
				, ChargingOvercurrentSettings, DischargingOvercurrentSettings
			};
		}

		#endregion

		#region Properties

		private bool isReaded;
		public bool IsReaded
		{
			get => isReaded;
			// SetProperty runs IsReadedChanged only when the value changes, so commands whose
			// enablement depends on IsReaded re-query CanExecute exactly when the gate flips.
			set => SetProperty(ref isReaded, value, () => IsReadedChanged());
		}

		private void IsReadedChanged()
		{
			ReadCommand.RaiseCanExecuteChanged();
			WriteCommand.RaiseCanExecuteChanged();
			ClearCommand.RaiseCanExecuteChanged();
			ResetCommand.RaiseCanExecuteChanged();
			ImportCommand.RaiseCanExecuteChanged();
			ExportCommand.RaiseCanExecuteChanged();
			DefaultCommand.RaiseCanExecuteChanged();
		}

		public DelegateCommand ReadCommand { get; }
		public PermissionCommand WriteCommand { get; }
		public DelegateCommand ClearCommand { get; }
		public PermissionCommand ResetCommand { get; }
		public DelegateCommand ImportCommand { get; }
		public DelegateCommand ExportCommand { get; }
		public DelegateCommand DefaultCommand { get; }

		public CellOVSettingsViewModel CellOVSettings { get; }
		public CellUVSettingsViewModel CellUVSettings { get; }

		public PackOVSettingsViewModel PackOVSettings { get; }
		public PackUVSettingsViewModel PackUVSettings { get; }

		public BatteryHighTemperatureSettingsViewModel BatteryHighTemperatureSettings { get; }
		public BatteryLowTemperatureSettingsViewModel BatteryLowTemperatureSettings { get; }
		public EnvironmentTemperatureSettingsViewModel EnvironmentTemperatureSettings { get; }

		public MOSFETTemperatureSettingsViewModel MOSFETTemperatureSettings { get; }

		public ChargingOvercurrentSettingsViewModel ChargingOvercurrentSettings { get; }
		public DischargingOvercurrentSettingsViewModel DischargingOvercurrentSettings { get; }

		#endregion

		#region Private methods

		/// <summary>
		/// Fire-and-forget: the command handler returns at once while action runs on a worker task.
		/// Success is signaled only by action returning; any exception is logged in full and shown
		/// as an error toast titled with methodName. So each action must throw to report failure.
		/// </summary>
		private void MethodExecute(string methodName, Action action)
		{
			Task.Run(() =>
			{
				try
				{
					action();

					toasterHandler.Show($"{methodName}", GetResourceSafe("Operation success"), ToastTypes.Success, false);
				}
				catch (Exception e)
				{
					logger.LogError($"{e}");
					toasterHandler.Show($"{methodName} " + GetResourceSafe("error"), e.Message, ToastTypes.Error, false);
				}
			});
		}

		private void ReadCommandExecute()
		{
			MethodExecute($"{GetResourceSafe("Read all")}", () =>
			{
				// Reads happen in list order. If one Read throws, the remaining settings are not
				// read and IsReaded is not set by this run.
				foreach (var setting in settings)
					setting.Read(batteryService, realtimeMonitoringViewModel.Address);

				IsReaded = true;
			});
		}

		private void WriteCommandExecute()
		{
			MethodExecute($"{GetResourceSafe("Write all")}", () =>
			{
				// All settings are validated before any is written, so a single invalid field
				// aborts the whole write and nothing reaches the device.
				foreach (var setting in settings)
					if (!ValidationHelper.IsValid(setting))
					{
						// Thrown so that MethodExecute shows this refusal as the only toast.
						throw new ValidationException(GetResourceSafe("One of the fields is invalid"));
					}

				// Writes are sequential without rollback. A failure partway through leaves the
				// earlier settings already written to the device and reports the error toast.
				foreach (var setting in settings)
					setting.Write(batteryService, realtimeMonitoringViewModel.Address);
			});
		}

		private void ClearCommandExecute()
		{
			// Clear bypasses MethodExecute, so it shows no toast and any exception stays
			// unobserved inside the task. Setting IsReaded to false disables Write, Reset, Import
			// and Export until the next Read.
			Task.Run(() =>
			{
				foreach (var setting in settings)
					setting.Clear();

				IsReaded = false;
			});
		}

		private void ResetCommandExecute()
		{
			MethodExecute($"{GetResourceSafe("Reset")}", () =>
			{
				// The device restore runs first. Only if it succeeds are the local fields cleared
				// and IsReaded reset, which forces a new Read before the device values can be seen
				// or written again.
				batteryService.RestoreDefaultParameters(realtimeMonitoringViewModel.Address);

				foreach (var setting in settings)
					setting.Clear();

				IsReaded = false;
			});
		}

		private void ImportCommandExecute()
		{
			string filter = $"Xml file (*.xml)|*.xml";

			// The dialog runs on the calling thread before the background task starts; cancelling
			// it returns without a toast.
			if (!toasterHandler.OpenFileDialog(filter, out var filename))
				return;

			MethodExecute($"{GetResourceSafe("Import")}", () =>
			{
				// Builds two maps keyed by each view model's key. vm points to the instance, and
				// types maps FieldId ids to property descriptors. A duplicate key or duplicate id
				// makes Dictionary.Add throw, which aborts the import with an error toast.
				var vm = new Dictionary<string, object>();
				var types = new Dictionary<string, Dictionary<string, PropertyDescriptor>>();

				foreach (var setting in settings)
				{
					var key = ParamSetting.GetViewModelKey(setting.GetType());

					var propertyDescriptors = ValidationHelper.GetTypeDescriptor(setting.GetType()).GetProperties();
					var properties = new Dictionary<string, PropertyDescriptor>();

					for (int i = 0; i < propertyDescriptors.Count; i++)
					{
						var descriptor = propertyDescriptors[i];

						var attribute = descriptor.Attributes.Cast<Attribute>().OfType<FieldIdAttribute>().FirstOrDefault();
						if (attribute == null)
							continue;

						// Properties without a FieldIdAttribute are never imported or exported.
						properties.Add(attribute.Id, descriptor);
					}

					vm.Add(key, setting);
					types.Add(key, properties);
				}

				var doc = new XmlDocument();
				// With no resolver, DTDs or external entities referenced by the file are not
				// fetched while loading.
				doc.XmlResolver = null;
				doc.Load(filename);

				// The "//Param" XPath finds Param elements at any depth, not only direct children
				// of the root that Export writes.
				var nodes = doc.DocumentElement.SelectNodes("//Param").OfType<XmlNode>();

				foreach (var node in nodes)
				{
					var type = node.Attributes?["type"]?.Value;
					var name = node.Attributes?["name"]?.Value;

					if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(name))
						continue;

					// Entries with a missing attribute, an unknown type key or an unknown id are
					// skipped silently, so a partial or foreign file imports only the entries that
					// match.
					if (!types.TryGetValue(type, out var properties))
						continue;

					if (!properties.TryGetValue(name, out var propertyDescriptor))
						continue;

					// The text is converted to the property's type and set directly on the
					// sub-view-model, with no validation step here. A conversion failure throws,
					// which stops the import; entries applied before it keep their new values.
					var typeConverter = IParamType.Create(propertyDescriptor.PropertyType);
					var value = typeConverter.FromString(node.InnerText);

					propertyDescriptor.SetValue(vm[type], value);
				}
			});
		}

		private void ExportCommandExecute()
		{
			// The suggested name embeds the local timestamp, for example
			// bms_parameters_2024-01-31_142530.xml; the dialog may change it through ref.
			string filename = $"bms_parameters_{DateTime.Now:yyyy-MM-dd_HHmmss}.xml";
			string filter = $"Xml file (*.xml)|*.xml";

			if (!toasterHandler.SaveFileDialog(filter, ref filename))
				return;

			MethodExecute($"{GetResourceSafe("Export")}", () =>
			{
				var doc = new XmlDocument();

				var docNode = doc.CreateXmlDeclaration("1.0", null, null);
				doc.AppendChild(docNode);

				// The root is named DocumentElement. Import does not check the root name; it only
				// searches for Param elements beneath it.
				var root = doc.CreateElement("", "DocumentElement", "");
				doc.AppendChild(root);

				foreach (var setting in settings)
				{
					var key = ParamSetting.GetViewModelKey(setting.GetType());

					var propertyDescriptors = ValidationHelper.GetTypeDescriptor(setting.GetType()).GetProperties();

					for (int i = 0; i < propertyDescriptors.Count; i++)
					{
						var descriptor = propertyDescriptors[i];

						var attribute = descriptor.Attributes.Cast<Attribute>().OfType<FieldIdAttribute>().FirstOrDefault();
						if (attribute == null)
							continue;

						// Each Param holds the converted value as text, with type set to the view
						// model key and name set to the FieldId id, which is exactly the pair
						// Import looks up.
						var node = doc.CreateNode(XmlNodeType.Element, "Param", "");

						var typeConverter = IParamType.Create(descriptor.PropertyType);
						node.InnerText = typeConverter.ToString(descriptor.GetValue(setting));

						root.AppendChild(node);

						XmlAttribute attr = doc.CreateAttribute("type");
						attr.Value = key;
						node.Attributes.Append(attr);

						attr = doc.CreateAttribute("name");
						attr.Value = attribute.Id;
						node.Attributes.Append(attr);
					}
				}

				doc.Save(filename);
			});
		}

		private void DefaultCommandExecute()
		{
			Task.Run(() =>
			{
				// Default loads defaults into the fields only and leaves IsReaded unchanged, so
				// after Default without a prior Read, Write stays disabled. Like Clear, it shows
				// no toast.
				foreach (ISettingsViewModel setting in settings)
					setting.Default();
			});
		}
		#endregion
	}
}
