/*
 * Drives a login form. Username and Password are bound fields, and LoginCommand validates them and
 * passes them to LoginAssistant. The configuration decides whether a forgotten-password link
 * exists, which also selects the info text. The configuration may be read after construction, so
 * IsForgottenPasswordVisible starts false and can change later.
 */
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Controls.Forms.Tools;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Tools;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class LoginViewModel : BackgroundViewModel
    {
        private string username;
        private string password;
        private bool isForgottenPasswordVisible;

        public LoginViewModel()
        {
            LoginCommand = new SafetyCommand(LoginCommand_Execute);

            LoadData();
        }

        /// <summary>
        /// The constructor does not await this, so the visibility flag is set only once the
        /// configuration arrives.
        /// </summary>
        private async void LoadData()
        {
            var config = await DataManager.GetConfiguration();

            IsForgottenPasswordVisible = !string.IsNullOrWhiteSpace(config.ForgottenPasswordLink);
        }

        public string Username
        {
            get => username;
            set
            {
                // Equal values are ignored so bindings get no redundant notifications.
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged(nameof(Username));
                }
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        public bool IsForgottenPasswordVisible
        {
            get => isForgottenPasswordVisible;
            set
            {
                if (isForgottenPasswordVisible != value)
                {
                    isForgottenPasswordVisible = value;
                    OnPropertyChanged(nameof(IsForgottenPasswordVisible));
                    // InfoText depends on this flag, so its change is announced too.
                    OnPropertyChanged(nameof(InfoText));
                }
            }
        }

        public string InfoText
        {
            get
            {
                return isForgottenPasswordVisible ? "Login_Info".LocalizeResx() :  "Login_InfoWithoutForgottenPassword".LocalizeResx();
            }
        }


        public ICommand LoginCommand { get; private set; }

        /// <summary>
        /// Login is attempted only after validation passes; missing fields are reported by the
        /// dialog in IsValid.
        /// </summary>
        async Task LoginCommand_Execute(object obj)
        {
            if (IsValid())
            {
                await LoginAssistant.Login(Username, Password, this, true);
            }
        }

        bool IsValid()
        {
            // Messages for both fields are collected before deciding, so with both empty the
            // dialog lists two lines at once. Whitespace-only input counts as present, because
            // only null or empty is checked.
            StringBuilder message = new StringBuilder();

            if (string.IsNullOrEmpty(Username))
            {
                message.AppendLine("Login_MissingUsername".LocalizeResx());
            }

            if (string.IsNullOrEmpty(Password))
            {
                message.AppendLine("Login_MissingPassword".LocalizeResx());
            }

            // An empty builder means no field was missing.
            if (string.IsNullOrEmpty(message.ToString()))
            {
                return true;
            }
            else
            {
                Device.Instance.Dialogs.ShowDialog("ValidationTitle".LocalizeResx(), message.ToString(), (sender, e)=> { }, false);

                return false;
            }
        }
    }
}
