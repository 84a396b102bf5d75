// Part of DroidHost, the stand-in for the Android platform: does what 002's Setup does on a phone
// (platform and environment configuration, the IoC registrations of Setup.InitializeIoC, the
// database preparation, DroidApp and its app start), with 002's own platform-neutral classes.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using BeaconRadio;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Plugin.BLE.Abstractions.Contracts;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Services;
using Talvetix.IPS.Droid;
using Talvetix.IPS.Droid.Factories;
using Talvetix.IPS.Droid.Services;

namespace Talvetix.IPS.DroidHost
{
    /// <summary>
    /// Starts the app the way MvxAndroidSetup and 002's Setup do.
    /// </summary>
    public class Setup
    {
        private readonly AssetManager _assets;
        private readonly SimulatedRadio _radio;

        public Setup(AssetManager assets, SimulatedRadio radio)
        {
            _assets = assets;
            _radio = radio;

            // On a phone the Personal folder always exists; here it is made on first start.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));

            AppConfiguration.Platform = new PlatformConfiguration();
            AppConfiguration.Environment = new EnvironmentConfiguration(assets);
        }

        /// <summary>
        /// Registers the platform's services, creates and initializes the app, then runs its app
        /// start.
        /// </summary>
        public void Start(ConsolePresenter presenter)
        {
            Mvx.ClearAll();
            InitializeIoC(presenter);

            var app = CreateApp();
            app.Initialize();

            Mvx.Resolve<IMvxAppStart>().Start();
        }

        /// <summary>
        /// Writes a new asset database: the schema and rows that
        /// MockDataRepository.InitializeMockData(0, 0, 0) makes.
        /// </summary>
        public async Task MakeDatabase(ConsolePresenter presenter, string file)
        {
            Mvx.ClearAll();
            InitializeIoC(presenter);
            new DroidApp().Initialize();

            await Mvx.Resolve<IMockDataRepository>().InitializeMockData(0, 0, 0);
            Mvx.Resolve<IDatabaseConnectionFactory>().CloseConnection();
            File.Copy(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AppConfiguration.DatabaseFileName), file, true);
        }

        private void InitializeIoC(ConsolePresenter presenter)
        {
            // What MvvmCross itself and its Messenger plugin register.
            Mvx.RegisterSingleton<IMvxViewDispatcher>(presenter);
            var messenger = new MvxMessengerHub();
            Mvx.RegisterSingleton<IMvxMessenger>(messenger);
            presenter.ShowHudMessagesOf(messenger);

            // What the BLE plugin (002's BlePluginBootstrap) registers: here the simulated radio.
            Mvx.RegisterSingleton<IBluetoothLE>(_radio.Bluetooth);
            Mvx.RegisterSingleton<IAdapter>(_radio.Adapter);

            // What 002's Setup.InitializeIoC registers; the Android-only services get console ones.
            Mvx.RegisterType<IAppVersionService, ConsoleAppVersionService>();
            Mvx.RegisterSingleton<IDatabaseConnectionFactory>(() => new DatabaseConnectionFactory());
            Mvx.RegisterSingleton<IDialogService>(() => new ConsoleDialogService(presenter, () => _radio.Bluetooth.SetOn(true)));
            Mvx.RegisterSingleton<ISharingService>(() => new ConsoleSharingService(presenter));
            Mvx.RegisterSingleton<ICompressionService>(() => new CompressionService());
            Mvx.RegisterType<IFileService, FileService>();
        }

        private IMvxApplication CreateApp()
        {
            // Make sure database is properly setup before the app registers its services.
            PrepareDatabase();
            return new DroidApp();
        }

        private void PrepareDatabase()
        {
            var factory = Mvx.Resolve<IDatabaseConnectionFactory>() as global::Talvetix.IPS.Droid.Contracts.Factories.IAndroidDatabaseFactory;
            if (factory != null)
            {
                factory.PrepareDatabase(_assets);
            }
        }
    }
}
