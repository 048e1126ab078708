/*
 * Holds the state of a blocking screen: a message, whether Continue and Update are offered, and
 * the navigation bundle to resume with. Continue hands the bundle back to the application's
 * StartNavigation, and Update opens the app store entry through the IStoreLinker dependency
 * service.
 */
using System;
using System.Windows.Input;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using Skeleton.Mobile.TeldaNex.Tools;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    public class BlockingViewModel : ViewModel
    {
        readonly NavigationBundle bundle;

        public BlockingViewModel(NavigationBundle bundle, bool showContinue, bool showUpdate, string message)
        {
            this.bundle = bundle;

            ContinueCommand = new Command(ContinueCommand_Execute);
            UpdateCommand = new Command(UpdateCommand_Execute);

            ShowContinue = showContinue;
            ShowUpdate = showUpdate;

            Message = message;
        }

        public ICommand ContinueCommand { get; private set; }
        public ICommand UpdateCommand { get; private set; }


        async void ContinueCommand_Execute(object obj)
        {
            await((App)Application.Current).StartNavigation(bundle);
        }

        void UpdateCommand_Execute(object obj)
        {
            DependencyService.Get<IStoreLinker>().OpenStoreOnThis();
        }

        /// <summary>
        /// The message and both flags are set only in the constructor, so they need no change
        /// notifications.
        /// </summary>
        public string Message { get; private set; }

        public bool ShowContinue { get; private set; }
        public bool ShowUpdate  { get; private set; }
    }
}
