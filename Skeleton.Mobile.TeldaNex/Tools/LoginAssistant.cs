using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Views;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    internal class LoginAssistant
    {
        /// <summary>
        /// Pokusí se přihlásit s danými trvalými přihlašovacími údaji na server
        /// a vrátí výsledek.
        /// </summary>
        /// <param name="showErrors">Určuje zda se mají zobrazit errory</param>
        /// <param name="viewModel">ViewModel odkud se funkce zavolala</param>
        /// <param name="backgroundWorking">Určuje jestli viewModel je backgroundWorking</param>
        /// <returns></returns>
        public static async Task<LoginResult> PermanentLoginForResult(bool showErrors, BackgroundViewModel viewModel, bool backgroundWorking)
        {
            using (new ManagerAssistant(viewModel, UserManager.Instance, "Login_Loading".LocalizeResx(),
                startPageBackgroundWorking: backgroundWorking, showDialogAfterError: showErrors))
            {
                return await UserManager.Instance.TryPermanentLogin();
            }
        }

        /// <summary>
        /// Pokusí se offline přihlásit s danými trvalými přihlašovacími údaji na server.
        /// </summary>
        /// <param name="showErrors">Určuje zda se mají zobrazit errory</param>
        /// <param name="viewModel">ViewModel odkud se funkce zavolala</param>
        /// <param name="backgroundWorking">Určuje jestli viewModel je backgroundWorking</param>
        /// <returns></returns>
        public static async Task PermanentOfflineLogin(bool showErrors, BackgroundViewModel viewModel, bool backgroundWorking)
        {
            using (new ManagerAssistant(viewModel, UserManager.Instance, "Login_Loading".LocalizeResx(),
                startPageBackgroundWorking: backgroundWorking, showDialogAfterError: showErrors))
            { 
                await UserManager.Instance.TryOfflinePermanentLogin();
            }
        }

        /// <summary>
        /// Pokusí se přihlásit s danými trvalými přihlašovacími údaji na server
        /// a přesměruje uživatele do new RootPage, pokud je indikováno v parametru.
        /// </summary>
        /// <param name="showErrors">Určuje zda se mají zobrazit errory</param>
        /// <param name="viewModel">ViewModel odkud se funkce zavolala</param>
        /// <param name="backgroundWorking">Určuje jestli viewModel je backgroundWorking</param>
        /// <param name="redirection">Indikuje jestli se má uživatel přesměrovat.</param>
        /// <returns></returns>
        public static async Task PermanentLogin(bool showErrors, BackgroundViewModel viewModel, bool backgroundWorking, bool redirection = false)
        {
            var loginResult = await PermanentLoginForResult(showErrors, viewModel, backgroundWorking);
            if (loginResult.LoginSuccess)
            {
                if (redirection)
                {
                    Redirect();
                }

                if (loginResult.LoadedOldData)
                {
                    Framework.Device.Device.Instance.Dialogs.ShowDialog("Login_LanguageDialogTitle".LocalizeResx(),
                        "Login_LanguageDialogOfflineLastSaved".LocalizeResx());
                }
            }
        }

        /// <summary>
        /// Přesměruje uživatele do new RootPage.
        /// </summary>
        private static async void Redirect()
        {
            await (Application.Current.MainPage as RootPage).RedirectToHomePage();
        }

        /// <summary>
        /// Pokusí se přihlásit na server s daným jménem a heslem.
        /// </summary>
        /// <param name="username">Přihlašovací jméno uživatele</param>
        /// <param name="password">Heslo uživatele</param>
        /// <param name="viewModel">ViewModel přihlašovací stránky</param>
        /// <param name="redirection">Indikuje jestli se uživatel má přesměrovat, pokud ano, tak je přesměrováno</param>
        /// <returns></returns>
        public static async Task Login(string username, string password,
            BackgroundViewModel viewModel, bool redirection = false)
        {
            LoginResult result;
            using (var assistant = new ManagerAssistant(viewModel,
                    UserManager.Instance, "Login_Loading".LocalizeResx(), startPageBackgroundWorking: true))
            {
                assistant.AuthenticationErrorMessage = "Login_Error".LocalizeResx();
                assistant.AuthenticationErrorTitle = "Login_ErrorTitle".LocalizeResx();
                assistant.ServerUnavailableTitle = "Login_ErrorTitle".LocalizeResx();
                result = await UserManager.Instance.Login(username, password, true);
            }

            if (result.LoginSuccess)
            {
                if (redirection)
                {
                    Redirect();
                }
            }
        }
    }
}
