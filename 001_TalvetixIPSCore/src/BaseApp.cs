/*
 * Sets up the MvvmCross container at startup. Every creatable type whose name ends in Repository
 * or Service is registered as a lazy singleton under its interfaces. It then installs a
 * resource-backed text provider, registers message services, validators, BLE factories and the
 * session type, and finally runs the model mapping setup. DroidApp and iOSApp derive from this
 * class and call base.Initialize before registering their start object.
 */
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.Domain.Validation;
using Talvetix.IPS.Core.Models.Mapping;
using Talvetix.IPS.Core.Network.Session;
using Talvetix.IPS.Core.Services;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Localization;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace Talvetix.IPS.Core
{
	/// <summary>
	/// Base application.
	/// </summary>
	public class BaseApp : MvxApplication
	{
		#region implemented abstract members of MvxApplication
		public override void Initialize() {
            base.Initialize();

            // Hook up default repositories and services based on interface and EndWith on concrete type name.
            CreatableTypes().EndingWith("Repository").AsInterfaces().RegisterAsLazySingleton();
            // A lazy singleton is created on its first resolve and then shared by all later
            // resolves of that interface.
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();

            // Register our own translation provider
            Mvx.RegisterSingleton<IMvxTextProvider>(new
                ResxTextProvider(Strings.ResourceManager));

			// Register Messages
			Mvx.RegisterType<IMessageService<PairDeviceResponseMessage>, MessageService<PairDeviceResponseMessage>>();
			// These message services use RegisterType rather than a singleton, so each resolve
			// gets a fresh MessageService instance.
			Mvx.RegisterType<IMessageService<SaveConfigurationResponseMessage>, MessageService<SaveConfigurationResponseMessage>>();
			Mvx.RegisterType<IMessageService<HUDMessage>, MessageService<HUDMessage>>();
			Mvx.RegisterType<IMessageService<RefreshDeviceRequestMessage>, MessageService<RefreshDeviceRequestMessage>>();

            // Validators
            Mvx.RegisterType<IValidator<PairBeacon>, PairBeaconValidator>();
            // Validators are per-resolve types, so each IValidator<T> resolve builds a new
            // validator.
            Mvx.RegisterType<IValidator<SealBeacon>, SealBeaconValidator>();
            Mvx.RegisterType<IValidator<BeaconII>, BeaconIIValidator>();
            Mvx.RegisterType<IValidator<Tam>, TamValidator>();
            Mvx.RegisterType<IValidator<UploadViewModel>, UploadViewModelValidator>();
            Mvx.RegisterType<IValidator<LoginIPS>, LoginIPSValidator>();

			// Factories
			Mvx.RegisterType<IBLEDeviceFactory, BLEDeviceFactory>();
			Mvx.RegisterType<IBLESessionFactory, BLESessionFactory> ();
			// IBLESession is also per-resolve, so each resolve yields a separate session object.
			Mvx.RegisterType<IBLESession, BLESession>();
			Mvx.RegisterType<IConversionManager, ConversionManager>();
			
			// Register our model mappings
			MappingConfig.Register();
        }
		#endregion

		public BaseApp(){
			
		}
	}
}
