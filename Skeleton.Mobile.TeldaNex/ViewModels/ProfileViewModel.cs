/*
 * Exposes the current user's login, first name, last name and photo to a profile page, all read
 * from UserManager.CurrentUser once when the view model is built. The logout command logs the user
 * out and then makes the root page redirect to its home page.
 */
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Controls.Forms.Tools;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Views;
using Skeleton.Mobile.TeldaNex.Tools;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class ProfileViewModel : ViewModel
    {

        /// <summary>
        /// Taken once in the constructor; the name and login properties read from this instance, so
        /// later user changes do not show.
        /// </summary>
        private User model;
        private byte[] personPhoto;

        public ProfileViewModel()
        {
			model = Skeleton.Mobile.TeldaNex.Backend.Managers.UserManager.Instance.CurrentUser;
			LogoutCommand = new SafetyCommand(LogoutCommand_Execute);

            LoadPhoto();
        }

        #region Commands
        public ICommand LogoutCommand { get; private set; }

        private async Task LogoutCommand_Execute(object obj)
        {
            await UserManager.Instance.Logout();
            // The redirect runs only after Logout has finished.
            await ((Application.Current.MainPage as RootPage).RedirectToHomePage());
        }
        #endregion

        private void LoadPhoto()
        {
            // Goes through the setter so the view is notified of the photo.
            PersonPhoto = model.Photo;
        }

        public byte[] PersonPhoto
        {
            get => personPhoto;
            set
            {
                personPhoto = value;
                OnPropertyChanged(nameof(PersonPhoto));
            }
        }

        public string LoginEmail => model.Login;

        public string Name => model.FirstName;

        public string Surname => model.Lastname;
    }
}
