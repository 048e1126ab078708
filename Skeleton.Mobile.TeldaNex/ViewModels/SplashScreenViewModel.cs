using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    /// <summary>
    /// ViewModel pro SplashScreenPage.
    /// </summary>
    internal class SplashScreenViewModel : BackgroundViewModel
    {
        private NavigationBundle navigationBundle;
        private INavigation navigation;

        public SplashScreenViewModel(NavigationBundle navigationBundle, INavigation navigation)
        {
            this.navigationBundle = navigationBundle;
            this.navigation = navigation;
        }

        /// <summary>
        /// Funkce nastartuje kontrolu stavu aplikace.
        /// </summary>
        /// <returns></returns>
        public async Task CheckData()
        {
            var manager = new CheckStateManager();
            using (new ManagerAssistant(this, manager, "Application_Loading".LocalizeResx(),
                startPageBackgroundWorking: true))
            {
                // Nejprve zkopíruje případné nebo nové soubory do interního úložiště v aplikaci.
                await DataManager.CopyFilesToInternalStorage();

                // Pokusí se offline přihlásit pro odchytávání errorů.
                await LoginAssistant.PermanentOfflineLogin(showErrors: true, this,
                    backgroundWorking: false);

                // Spustí InitApp a pokud existuje ErrorReport, tak zobrazí ErrorReportPage.
                var errorReportSuccess = await InitApp.CheckErrorReport(navigation, CancelHandler);
                if (errorReportSuccess)
                {
                    // Nejprve je potřeba zkusit načíst stav aplikace ze SettingsManageru a pokud tam není,
                    // tak je potřeba zkusit se znovu připojit a stáhnout stav.
                    var appState = manager.CheckStateFromSettings();
                    if (appState == null || appState.ShowPage || appState.IsOld())
                    {
                        var appStateServer = await manager.CheckState();
                        if (appStateServer != null)
                        {
                            appState = appStateServer;
                        }
                    }

                    // Pokud je nutné zobrazit blokovací stránku, tak je na ni navigováno. 
                    if (appState != null && appState.ShowPage)
                    {
                        if (navigationBundle != null && appState.IsContinue)
                        {
                            await (App.Current as App).StartNavigation(navigationBundle);
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(()
                                => App.Current.MainPage = new BlockingPage(navigationBundle, appState.IsContinue, 
                                appState.IsUpdate, appState.Message));
                        }
                    }
                    // Pokud není nutné zobrazit blokovací stránku, tak rovnou ukáže obsahové stránky.
                    else
                    {
                        await (App.Current as App).StartNavigation(navigationBundle);
                    }
                }
            }
            // Po uzavření diaogu nastartuje i kontrola updatu aplikace.
            await InitApp.CheckForUpdate();
        }

        private async void CancelHandler(object sender, EventArgs e)
        {
            await CheckData();
        }
    }
}
