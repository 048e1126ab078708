/*
 * Page showing the indicator control. LoadData binds the given view model, awaits its LoadData and
 * then raises DataLoaded. With a null view model it enables the indicator and raises nothing.
 * StopAnimation disables the indicator.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages.TabPageLoading
{
    public partial class LoadingPage : SkeletonPage
    {
        public event EventHandler DataLoaded;

        private void OnDataLoaded()
        {
            if (DataLoaded != null)
            {
                DataLoaded.Invoke(this, EventArgs.Empty);
            }
        }

        public LoadingPage()
        {
            InitializeComponent();
        }
       
        public async Task LoadData(CancellationViewModel viewModel)
        {
            // Yields first, so callers get control back before binding and loading start.
            await Task.Yield();

            if (viewModel != null)
            {
                BindingContext = viewModel;

                await viewModel.LoadData();
                OnDataLoaded();
            }
            else
            {
                indicator.IsEnabled = true;
            }
        }

        public void StopAnimation()
        {
            indicator.IsEnabled = false;
        }
    }
}
