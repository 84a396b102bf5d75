/*
 * Configures the Android side of the MvvmCross app. The constructor runs first and fills the
 * global AppConfiguration with the platform and environment settings. It then starts crash
 * reporting with that environment, sets the chart library licence key and, when the environment
 * asks for it, installs a certificate validation callback. MvvmCross then calls the overrides.
 * InitializeIoC registers the platform services, and CreateApp prepares the database through the
 * registered connection factory before it builds the app. The remaining overrides supply the view
 * presenter, the view assemblies and the custom binding targets.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Android.Content;

using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.Bindings;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Droid.Factories;
using Talvetix.IPS.Droid.Services;
using Talvetix.IPS.Droid.Bindings;
using Talvetix.IPS.Droid.Widgets;
using Talvetix.IPS.Droid.Contracts.Factories;
using Talvetix.IPS.Core.Services;

namespace Talvetix.IPS.Droid
{
	public class Setup : MvxAndroidSetup
	{
		public Setup(Context applicationContext) : base(applicationContext)
		{

            AppConfiguration.Platform = new PlatformConfiguration();
                // Environment is built from the app's assets and must exist before the crash
                // service starts, because Start receives it.
                AppConfiguration.Environment = new EnvironmentConfiguration(ApplicationContext.Assets);
            CrashReportService crashService = new CrashReportService();
            crashService.Start(applicationContext, AppConfiguration.Environment);

			Com.GrapeCity.Xuni.Core.LicenseManager.Key = "YOUR_XUNI_LICENSE_KEY";

			if (AppConfiguration.Environment.SelfSignedCert)
			{
				// Accept self-signed certificates for HTTPS; the host name must still match
				ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None || sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors; };
			}
		}

		protected override IMvxApplication CreateApp()
		{
            // Make sure database is properly setup before we instantiate the Setup and register the IDatabaseConnection to the IoC
            PrepareDatabase();
            return new Core.DroidApp();
		}

		protected override IMvxTrace CreateDebugTrace()
		{
			return new DebugTrace();
		}

        protected override void InitializeIoC()
        {
            // The base registrations run first. RegisterType gives a new AppVersionService or
            // FileService on every resolve. Each RegisterSingleton lambda runs once, on first
            // resolve, and that one instance is shared after that.
            base.InitializeIoC();
            Mvx.RegisterType<IAppVersionService, AppVersionService>();
            Mvx.RegisterSingleton<IDatabaseConnectionFactory>(() => new DatabaseConnectionFactory());
            Mvx.RegisterSingleton<IDialogService>(() => new DialogService());
            Mvx.RegisterSingleton<ISharingService>(() => new SharingService());
            Mvx.RegisterSingleton<ICompressionService>(() => new CompressionService());
            Mvx.RegisterType<IFileService, FileService>();
        }

		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			var presenter = new MvxFragmentsPresenter(AndroidViewAssemblies);
			// The presenter is also registered as a singleton, so code that resolves
			// IMvxAndroidViewPresenter gets the same instance that MvvmCross uses.
			Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
			return presenter;
		}

		protected override IEnumerable<Assembly> AndroidViewAssemblies
		{
			get
			{
				// Copies the base list and adds the support and design library assemblies, so
				// MvvmCross can resolve those widget types when layouts name them.
				var assemblies = new List<Assembly>(base.AndroidViewAssemblies);
				assemblies.Add(typeof(Android.Support.Design.Widget.NavigationView).Assembly);
				assemblies.Add(typeof(Android.Support.Design.Widget.FloatingActionButton).Assembly);
				assemblies.Add(typeof(Android.Support.V7.Widget.Toolbar).Assembly);
				assemblies.Add(typeof(Android.Support.V4.Widget.DrawerLayout).Assembly);
                assemblies.Add(typeof(Android.Support.V4.View.ViewPager).Assembly);
				return assemblies;
			}
		}

		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			// The AppCompat helper registrations are added first and the base ones last. Each
			// custom entry maps a binding name used in layouts to a target binding for one widget
			// type. For example, ImageSource binds only on an ImageView.
			MvxAppCompatSetupHelper.FillTargetFactories(registry);

			registry.RegisterCustomBindingFactory<Android.Views.View>("SetFocus", view => new SetFocusBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.EditText>("EditAction", editText => new EditActionBinding(editText));
			registry.RegisterCustomBindingFactory<Android.Widget.EditText>("HintText", editText => new HintTextBinding(editText));
			registry.RegisterCustomBindingFactory<Android.Widget.EditText>("ShowKeyboard", editText => new ShowKeyboardBinding<Android.Widget.EditText>(editText));
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("ClearText", button => new ClearTextBinding<Android.Widget.Button>(button));
            registry.RegisterCustomBindingFactory<Android.Widget.ImageView>("ImageSource", imageView => new ImageSourceBinding(imageView));
			registry.RegisterCustomBindingFactory<Android.Widget.ToggleButton>("Text", toggleButton => new ToggleButtonBinding(toggleButton));
			registry.RegisterCustomBindingFactory<Android.Widget.RadioButton>("ItemSource", radioButton => new RadioButtonBinding(radioButton));
            registry.RegisterCustomBindingFactory<Android.Views.View>("DatePicker", view => new DatePickerBinding(view));
            registry.RegisterCustomBindingFactory<Android.Views.View>("TimePicker", view => new TimePickerBinding(view));
			registry.RegisterCustomBindingFactory<IPSGraph>("DataSet", graph => new DataSetBinding(graph));

			base.FillTargetFactories(registry);
		}

		private void PrepareDatabase()
		{
            // Resolve needs the singleton registered in InitializeIoC, so this can only run after
            // IoC is set up. Because of the as cast, a factory that is not an
            // IAndroidDatabaseFactory is skipped and no preparation happens.
            var factory = Mvx.Resolve<IDatabaseConnectionFactory>() as IAndroidDatabaseFactory;
            if (factory != null)
            {
                factory.PrepareDatabase(ApplicationContext.Assets);
            }
		}
	}
}
