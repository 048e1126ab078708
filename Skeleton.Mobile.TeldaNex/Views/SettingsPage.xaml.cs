/*
 * Shows a settings screen that creates and binds its own SettingsViewModel, then on load gives it
 * the page id, runs the base page load and finally loads the view model's data.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Skeleton.Mobile.TeldaNex.ViewModels;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : TeldaNexPage
    {
        #region Constructor

        public SettingsPage() : base(true)
        {
            InitializeComponent();

            // Create and bind view model
            ViewModel = new SettingsViewModel();
            // The page keeps this same instance, so the XAML bindings and OnPageLoaded act on one
            // view model.
            BindingContext = ViewModel;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The id is set before either await, so LoadData already sees it; a null PageId becomes 0.
        /// </summary>
        public override async Task OnPageLoaded()
        {
            // Attach id page
            ViewModel.AttachedPageId = PageId ?? 0;

            // Load page
            await base.OnPageLoaded();

            // Load data
            await ViewModel.LoadData();
        }

        #endregion

        #region Private

        /// <summary>
        /// ViewModel of page
        /// </summary>
        private SettingsViewModel ViewModel;

        #endregion
    }
}
