/*
 * Shows HTML content from a view model inside the web view page and keeps it current. The page
 * subscribes to the view model's PropertyChanged in OnPageLoaded and OnAppearing, and unsubscribes
 * in OnDisappearing. While subscribed, a change of the CustomPage property passes that content's
 * HTML, base URL and skip-URL pattern to the base page through SetData.
 */
using Skeleton.Mobile.TeldaNex.ViewModels.Abstract;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Skeleton.Mobile.TeldaNex.Views.Abstract;

namespace Skeleton.Mobile.TeldaNex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomPage : WebViewPage
	{
		AbsCustomPageViewModel viewModel;
		public CustomPage(string title, AbsCustomPageViewModel viewModel) : base(false)
		{
			InitializeComponent ();
			this.Title = title;
			this.viewModel = viewModel;
		}
		public override async Task OnPageLoaded()
		{
			await base.OnPageLoaded();
			// Removing the handler before adding it leaves at most one subscription when
			// OnPageLoaded and OnAppearing both run, so each change calls SetData once; removing a
			// handler that is not attached does nothing.
			viewModel.PropertyChanged -= ViewModel_PropertyChanged;
			viewModel.PropertyChanged += ViewModel_PropertyChanged;
			await viewModel.LoadData();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			viewModel.PropertyChanged -= ViewModel_PropertyChanged;
			viewModel.PropertyChanged += ViewModel_PropertyChanged;
		}

		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == nameof(AbsCustomPageViewModel.CustomPage))
				SetData(viewModel.CustomPage);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			viewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		public async void ReloadPage()
		{
			await viewModel?.LoadData();
		}

		private void SetData(CustomPageContent customPage)
		{
			// Null content leaves the page as it was.
			if (customPage != null)
			{
				this.SkipUrlsRegex = customPage.SkipUrlsRegex;
				SetData(customPage.Html, true, customPage.BaseUrl);
			}
		}

		public int DataId => viewModel.Id;
	}
}
