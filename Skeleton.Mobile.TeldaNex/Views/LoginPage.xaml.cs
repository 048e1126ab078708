/*
 * Runs a login screen: it sets the view model, caps the logo height once layout reports it, and
 * chains Enter from email to password to the login command. Configuration is fetched on each
 * appearance and reused by the forgotten-password tap, which fetches it itself if still missing.
 */
using System;
using System.ComponentModel;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Extensions;
using Skeleton.Mobile.TeldaNex.Resources;
using Skeleton.Mobile.TeldaNex.ViewModels;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : TeldaNexPage
	{
        private Configuration configuration;

        public LoginPage() : base(true)
		{
			InitializeComponent();

            this.BindingContext = new LoginViewModel();

            // No flags, so the password field gets no capitalization, spellcheck or suggestions.
            PasswordEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);

            LogoImage.PropertyChanged += LogoImage_PropertyChanged;
        }

        /// <summary>
        /// Unsubscribes at the first Height change, so the cap applies once: a laid-out height of
        /// 320 gets a request of 200, while 150 is left alone.
        /// </summary>
        private void LogoImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Height")
            {
                LogoImage.PropertyChanged -= LogoImage_PropertyChanged;

                if (LogoImage.Height > 200)
                {
                    LogoImage.HeightRequest = 200;
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            configuration = await DataManager.GetConfiguration();
        }

        private void Email_Completed(object sender, EventArgs e)
        {
            PasswordEntry.Focus();
        }
        
        private void Password_Completed(object sender, EventArgs e)
        {
            (BindingContext as LoginViewModel).LoginCommand.Execute(null);
        }

        private async void ForgottenPassword_OnTapped(object sender,EventArgs e)
        {
            // Covers a tap made before the fetch in OnAppearing has completed.
            configuration = configuration ?? await DataManager.GetConfiguration();
            Device.OpenUri(new Uri(configuration.ForgottenPasswordLink));
        }
    }
}
