/*
 * Lets the user pick a customer, plant, unit and equipment for one beacon, then exports the
 * beacon's readings to a CSV file and uploads it tagged with those ids. Init stores the beacon id
 * and device type and hands this view model to the validation service. InitializeAsync loads the
 * beacon and its snapshot by type, then the customer list. Setting Customer, Plant or Unit resets
 * every level below it to its "select" placeholder, fetches the next level for a real choice, and
 * then re-notifies all properties. OnAction runs the export and upload, and on success reports
 * done and closes.
 */
using System.Threading.Tasks;
using System;
using MvvmCross.Core.ViewModels;
using System.Collections.ObjectModel;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.IPS;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ViewModels
{
    public class UploadViewModel : BeaconActionViewModel<BaseDevice, BaseBeaconSnapshot>
    {
        readonly IBeaconDataService _dataService;
        readonly IUploadViewModelValidationService _validationService;
        readonly IIPSClientService _clientService;
        readonly IExportService _exportService;
        DeviceTypeEnum _deviceTypeId;

        public UploadViewModel(
            IBeaconDataService dataService, 
            IDialogService dialogService, 
            IIPSClientService clientService,
            IUploadViewModelValidationService validationService,
            IExportService exportService) : base(dialogService)
        {
            _dataService = dataService;
            _validationService = validationService;
            _clientService = clientService;
            _exportService = exportService;

            _actionTitle = "UploadViewModel.UploadActionTitle";
        }

        public bool CanUpload
        {
            get
            {
                // Upload availability is recomputed on every read, so the blanket notifications
                // after each selection cause the view to re-ask the validator.
                return _validationService.Validate().IsValid;
            }
        }

        public bool ShowPlants
        {
            get
            {
                // A picker appears only once its list is loaded and non-empty. The Set methods
                // null the lower lists, which hides those pickers again.
                return Plants != null && Plants.Count > 0;
            }
        }

        public bool ShowUnits
        {
            get
            {
                return Units != null && Units.Count > 0;
            }
        }

        public bool ShowEquipment
        {
            get
            {
                return Equipments != null && Equipments.Count > 0;
            }
        }

        ObservableCollection<Customer> _customers;
        public ObservableCollection<Customer> Customers
        {
            get { return _customers; }
            set { SetProperty(ref _customers, value); }
        }

        Customer _customer;
        public Customer Customer
        {
            get
            {
                return _customer;
            }
            set
            {
                // The setter returns immediately and the backing field changes later on a
                // background task. A read right after assignment can therefore still return the
                // previous customer.
                Task.Run(async () => {
                    await ExecuteSetCustomer(value);

                    RaiseAllPropertiesChanged();
                });
            }
        }

        ObservableCollection<Plant> _plants;
        public ObservableCollection<Plant> Plants
        {
            get { return _plants; }
            set { SetProperty(ref _plants, value); }
        }

        Plant _plant;
        public Plant Plant
        {
            get
            {
                return _plant;
            }
            set
            {
                Task.Run(async () => {
                    await ExecuteSetPlant(value);

                    RaiseAllPropertiesChanged();
                });
            }
        }

        ObservableCollection<Unit> _units;
        public ObservableCollection<Unit> Units
        {
            get { return _units; }
            set { SetProperty(ref _units, value); }
        }

        Unit _unit;
        public Unit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                Task.Run(async () => {
                    await ExecuteSetUnit(value);

                    RaiseAllPropertiesChanged();
                });
            }
        }

        ObservableCollection<Equipment> _equipments;
        public ObservableCollection<Equipment> Equipments
        {
            get { return _equipments; }
            set { SetProperty(ref _equipments, value); }
        }

        Equipment _equipment;
        public Equipment Equipment
        {
            get
            {
                return _equipment;
            }
            set
            {
                // Equipment is the last level, so it is stored directly with nothing to load. The
                // blanket notification still refreshes CanUpload.
                SetProperty(ref _equipment, value);
                RaiseAllPropertiesChanged();
            }
        }

        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            _beaconId = beaconId;
            _deviceTypeId = deviceTypeId;
            _validationService.SetModel(this);
        }

        public override async void Start()
        {
            base.Start();

            await ReloadDataAsync();
        }

        protected override async Task InitializeAsync()
        {
            // Only BeaconII and Seal are handled. For any other type, _beacon and _beaconSnapshot
            // keep their existing values.
            switch (_deviceTypeId)
            {
                case DeviceTypeEnum.BeaconII:
                    _beacon = await _dataService.GetBeaconIIById(_beaconId);
                    _beaconSnapshot = ((BeaconII)_beacon).BeaconSnapshot;
                    break;
                case DeviceTypeEnum.Seal:
                    _beacon = await _dataService.GetSealBeaconById(_beaconId);
                    _beaconSnapshot = ((SealBeacon)_beacon).BeaconSnapshot;
                    break;
            }

            await ExecuteOperation(Task.Run(async () => {

                // The field is assigned directly, not through SetProperty, so no notification
                // fires until RaiseAllPropertiesChanged below.
                _customers = new ObservableCollection<Customer>((await _clientService.GetCustomers()).Customers);

                // The "select customer" placeholder goes first only when the list holds two or
                // more customers. A list of exactly one customer is left as returned, with no
                // prompt entry.
                if (_customers.Count > 1)
                    _customers.Insert(0, Customer.GetSelectCustomer());

                return ResultEnum.Success;

            }), message: "BusyHint.GettingCustomers");

            RaiseAllPropertiesChanged();

        }

        protected override async Task OnAction()
        {
            var filename = string.Empty;

            if ((await ExecuteOperation(Task.Run(async () => {

                // The same token is passed to both the export and the upload.
                var token = LongRunningTask.StartActivity();

                // generate csv file and store it in local file system
                filename = await _exportService.ExportBeaconReadings("exportedBeaconReadings.csv", _beacon, token, false);

                var request = new IPSRequest
                {
                    CustomerId = Customer.Id,
                    PlantId = Plant.Id,
                    UnitId = Unit.Id,
                    EquipmentId = Equipment.Id,
                    FileName = filename
                };

                // ToResult turns the upload response into the ResultEnum that ExecuteOperation
                // returns. IsSuccess on that value decides whether the success branch runs.
                return (await _clientService.UploadFile(request, token)).ToResult();


            }), "BusyHint.Uploading")).IsSuccess())
            {
                // On failure nothing is set here, and OnDone is not called.
                _postActionMessage = "UploadViewModel.UploadActionSuccessMessage";
                await OnDone(ResultEnum.Success);
            }
        }

        protected override async Task OnComplete()
        {
            await base.OnComplete();
            // After the base completion step runs, the screen closes itself.
            CloseCommand.Execute();
        }

        async Task<ResultEnum> SetCustomer(Customer customer)
        {
            // save selection to parent
            _customer = customer;
            // Picking a customer clears every lower level: lists go to null and selections go to
            // placeholders. This keeps plant, unit or equipment picks from the previous customer
            // from remaining.
            _plants = null;
            _plant = Plant.GetSelectPlant();
            _units = null;
            _unit = Unit.GetSelectUnit();
            _equipments = null;
            _equipment = Equipment.GetSelectEquipment();

            // A null or default customer stops here, so no plants are requested and the plant
            // picker stays hidden.
            if (_customer != null
                // don't allow default customer to select upload info
                && !_customer.Id.IsDefaultCustomerId())
            {
                await LoadPlants();
            }

            return ResultEnum.Success;
        }

        async Task LoadPlants()
        {
            // get plants associated with selected customer
            var request = new IPSRequest { CustomerId = _customer.Id };
            var plants = new ObservableCollection<Plant>((await _clientService.GetPlants(request)).Plants);

            // Unlike customers, plants always get the placeholder at index 0, even when one or no
            // plant is returned.
            plants.Insert(0, Plant.GetSelectPlant());
            Plants = plants;
        }

        async Task<ResultEnum> SetPlant(Plant plant)
        {
            // save selection to parent 
            _plant = plant;
            // Only the unit and equipment levels are reset. The customer and plant list stay as
            // they are.
            _units = null;
            _unit = Unit.GetSelectUnit();
            _equipments = null;
            _equipment = Equipment.GetSelectEquipment();

            if (_plant != null
                // don't allow default plant to select upload info
                && !_plant.Id.IsDefaultPlantId())
            {
                await LoadUnits();
            }

            return ResultEnum.Success;
        }

        async Task LoadUnits()
        {
            // get units associated with selected plant
            var request = new IPSRequest { CustomerId = _customer.Id, PlantId = _plant.Id };
            // The request also carries the customer id, so it depends on _customer still holding
            // the earlier selection.
            var units = new ObservableCollection<Unit>((await _clientService.GetUnits(request)).Units);
            units.Insert(0, Unit.GetSelectUnit());
            Units = units;
        }

        async Task<ResultEnum> SetUnit(Unit unit)
        {
            // save selection to parent
            _unit = unit;
            // Only the equipment level below a unit is cleared.
            _equipments = null;
            _equipment = Equipment.GetSelectEquipment();

            if (_unit != null
                // don't allow default unit to select upload info
                && !_unit.Id.IsDefaultUnitId())
            {
                await LoadEquipment();
            }

            return ResultEnum.Success;
        }

        async Task LoadEquipment()
        {
            // get equipment associated with selected unit
            var request = new IPSRequest { CustomerId = _customer.Id, PlantId = _plant.Id, UnitId = _unit.Id };
            // The equipment lookup sends all three ids chosen so far.
            var equipment = new ObservableCollection<Equipment>((await _clientService.GetEquipment(request)).Equipment);
            equipment.Insert(0, Equipment.GetSelectEquipment());
            Equipments = equipment;
        }

        /// <summary>
        /// A real customer loads plants inside ExecuteOperation with a busy hint. Null or the
        /// default id calls SetCustomer directly, because that path only clears state and makes no
        /// service call.
        /// </summary>
        async Task ExecuteSetCustomer(Customer value)
        {
            // do not allow the default customer to select upload info
            if (value != null && !value.Id.IsDefaultCustomerId())
                await ExecuteOperation(Task.Run(async () => { return await SetCustomer(value); }), message: "BusyHint.GettingPlants");
            else
                await SetCustomer(value);
        }

        /// <summary>
        /// This follows the same pattern as ExecuteSetCustomer, with the busy hint shown only while
        /// units are fetched.
        /// </summary>
        async Task ExecuteSetPlant(Plant value)
        {
            // Don't allow the default plant to load units
            if (value != null && !value.Id.IsDefaultPlantId())
                await ExecuteOperation(Task.Run(async () => { return await SetPlant(value); }), message: "BusyHint.GettingUnits");
            else
                await SetPlant(value);
        }

        /// <summary>
        /// This follows the same pattern again: equipment is fetched under a busy hint, and a null
        /// or default unit only clears the equipment level.
        /// </summary>
        async Task ExecuteSetUnit(Unit value)
        {
            // Don't allow the default unit to load equipment
            if (value != null && !value.Id.IsDefaultUnitId())
                await ExecuteOperation(Task.Run(async () => { return await SetUnit(value); }), message: "BusyHint.GettingEquipment");
            else
                await SetUnit(value);
        }
    }
}
