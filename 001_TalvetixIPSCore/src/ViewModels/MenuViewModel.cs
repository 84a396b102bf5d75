/*
 * Builds a fixed side menu of four entries: Home, Settings, Tutorial and About. Each entry pairs a
 * title and image name with a command that navigates to one screen. The list is built once in the
 * constructor and published through MenuItems, whose setter raises a change notification so a
 * bound view picks up the new collection.
 */
using System.Collections.ObjectModel;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        ObservableCollection<MenuModel> _menuItemsList = new ObservableCollection<MenuModel>();

        public ObservableCollection<MenuModel> MenuItems
        {
            get { return _menuItemsList; }
            set
            {
                _menuItemsList = value;
                // This notification fires only when the whole collection is replaced. Adding to or
                // removing from the current collection relies on the collection's own change
                // events instead.
                RaisePropertyChanged(() => MenuItems);
            }
        }

        public MenuViewModel()
        {
            var itemsList = new List<MenuModel>();
            // Each Navigate value comes from a command property whose getter builds a new
            // MvxCommand on every read. The menu items therefore hold the instances created at
            // this point.
            itemsList.Add(new MenuModel { Title = "Home", ImageName = "Home", Navigate = NavigateDashboardList });
            itemsList.Add(new MenuModel { Title = "Settings", ImageName = "Settings", Navigate = NavigateSettings });
            itemsList.Add(new MenuModel { Title = "Tutorial", ImageName = "Tutorial", Navigate = NavigateTutorial });
            itemsList.Add(new MenuModel { Title = "About", ImageName = "About", Navigate = NavigateAbout });

            MenuItems = new ObservableCollection<MenuModel>(itemsList);
        }

        public MvxCommand NavigateDashboardList
        {
            get
            {
                return new MvxCommand(
                    () =>
                    {
                        // The Home entry leads to DeviceListViewModel rather than to a view model
                        // of its own.
                        ShowViewModel<DeviceListViewModel>();
                    });
            }
        }

        public MvxCommand NavigateSettings
        {
            get
            {
                return new MvxCommand(
                    () =>
                    {
                        ShowViewModel<SettingsViewModel>();
                    });
            }
        }

        public MvxCommand NavigateTutorial
        {
            get
            {
                return new MvxCommand(
                    () =>
                    {
                        ShowViewModel<TutorialViewModel>();
                    });
            }
        }

        public MvxCommand NavigateAbout
        {
            get
            {
                return new MvxCommand(
                    () =>
                    {
                        ShowViewModel<AboutViewModel>();
                    });
            }
        }
    }
}
