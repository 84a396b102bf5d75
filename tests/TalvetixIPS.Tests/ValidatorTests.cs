/*
 * Tests validation services and a model mapping in-process, without the host run. The services are
 * resolved from the MvvmCross container after the app is initialized. A model is set, and Validate
 * returns errors whose messages are compared with the app's texts. The last test maps a Tam's
 * group listing onto a stored beacon.
 */
using System.Linq;
using System.Threading.Tasks;
using ExpressMapper.Extensions;
using MvvmCross.Platform;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.IPS;
using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.ViewModels;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// The validation rules the pairing, login and upload forms rest on, and the app's matching of
    /// a beacon in its Tam's group listing, with the app's services registered.
    /// </summary>
    public class ValidatorTests
    {
        public ValidatorTests()
        {
            // Registers the app's services before each test; every Mvx.Resolve below depends on
            // this.
            AppFixture.InitializeApp();
        }

        [Fact]
        public void PairingCodeMustNotBeEmpty()
        {
            var service = Mvx.Resolve<IPairBeaconValidationService>();
            var model = new PairBeacon { PairingCode = "" };
            service.SetModel(model);

            var result = service.Validate();
            Assert.False(result.IsValid);
            // There must be exactly one error, and it is for the empty code.
            Assert.Equal(AppFixture.Text("ErrorMessage.PairingCode"), result.Errors.Single().ErrorMessage);

            // The same model instance is changed after SetModel, and validation reads its current
            // value.
            model.PairingCode = "4711";
            Assert.True(service.Validate().IsValid);
        }

        [Theory]
        [InlineData("", "secret", "ErrorMessage.UserName")]
        [InlineData("operator", " ", "ErrorMessage.Password")]
        public void LoginFieldsMustNotBeEmpty(string userName, string password, string messageKey)
        {
            var service = Mvx.Resolve<ILoginIPSValidationService>();
            service.SetModel(new LoginIPS { Credentials = new Credentials { UserName = userName, Password = password } });

            var result = service.Validate();
            Assert.False(result.IsValid);
            Assert.Equal(AppFixture.Text(messageKey), result.Errors.Single().ErrorMessage);
        }

        [Fact]
        public async Task UploadSelectionNotMadeOrLeftOnThePlaceholderIsRefused()
        {
            var service = Mvx.Resolve<IUploadViewModelValidationService>();
            // Only the validation service is supplied; the view model's other dependencies are
            // null in this test.
            var viewModel = new UploadViewModel(null, null, null, service, null);
            viewModel.Init(1, Talvetix.IPS.Core.DeviceTypeEnum.BeaconII);
            Assert.False(viewModel.CanUpload);
            var selectionApplied = new TaskCompletionSource<bool>();
            // The first property change completes the task, and TrySetResult ignores any later
            // ones.
            viewModel.PropertyChanged += (s, e) => selectionApplied.TrySetResult(true);

            viewModel.Customer = Customer.GetSelectCustomer();
            // The test waits up to five seconds for the selection to be applied and fails if it
            // never is.
            Assert.Same(selectionApplied.Task, await Task.WhenAny(selectionApplied.Task, Task.Delay(5000)));

            // Distinct collapses repeated messages. The placeholder customer leaves all four
            // selections unmet, and the messages must come in this order.
            var messages = service.Validate().Errors.Select(e => e.ErrorMessage).Distinct().ToList();
            Assert.Equal(new[] { "ErrorMessage.Customer", "ErrorMessage.Plant", "ErrorMessage.Unit", "ErrorMessage.Equipment" }.Select(AppFixture.Text), messages);
            Assert.False(viewModel.CanUpload);
        }

        [Fact]
        public void GroupListingIsMatchedBySerialNumberWhenTheStoredPositionHoldsAnotherBeacon()
        {
            var listing = new BeaconDataPayload();
            listing.Beacons.Add(new BeaconDataPayload.BeaconData { SerialNumber = 11, FirmwareVersion = 2010 });
            listing.Beacons.Add(new BeaconDataPayload.BeaconData { SerialNumber = 22, FirmwareVersion = 2330, AccelerationVelocityOption = 1 });
            // Stored position 1 holds serial 11, not 22, so the mapping must find the beacon by
            // serial number.
            var beacon = new BeaconII { TamIndex = 1, SerialNumber = "22" };

            listing.Map(beacon);

            // Serial 22 is the second entry, so TamIndex becomes 2. Firmware 2330 is kept as text,
            // and option 1 must give acceleration.
            Assert.Equal(2, beacon.TamIndex);
            Assert.Equal("2330", beacon.Firmware);
            Assert.Equal(VelocityTypeEnum.Acceleration, beacon.VelocityType);
        }
    }
}
