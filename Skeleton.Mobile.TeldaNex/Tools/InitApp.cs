/*
 * Provides the startup checks run after launch, plus a factory that lets the framework create this
 * app's ManagerAssistant. CheckErrorReport builds an ErrorReportAssistant from that factory,
 * writes a debug log record and returns the assistant's answer. CheckForUpdate uses one
 * UpdateManager inside one ManagerAssistant and checks public data, custom pages, private data,
 * news and news custom pages in that order, all against the same timestamp. Private data is
 * refreshed through a permanent login, not the UpdateManager, and only when an account is saved
 * and its timeout has passed.
 */
using Skeleton.Mobile.Framework.Data.SF.ErrorReport;
using Skeleton.Mobile.Framework.Error.Forms.ErrorReport;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    /// <summary>
    /// Supplies the framework with this app's application ID, its database cache commit and
    /// ManagerAssistant as the concrete assistant type.
    /// </summary>
    internal class AssistantFactory : Skeleton.Mobile.Framework.Controls.Assistant.IManagerAssistantFactory
    {
        public string ApplicationID => "TeldaNex";

        public string DatabaseName => null;

        public void CommitConnectionCache()
        {
            // Commits the shared SQLite repository cache through a static call, so no per-instance
            // state is involved.
            Skeleton.Mobile.Framework.Data.SQLitePCL.DatabaseRepositories.DatabaseRepository.CommitDatabaseCache();
        }

        public Framework.Controls.Assistant.AbsManagerAssistant CreateManagerAssistant(Framework.Controls.Assistant.IBackgroundPage page, Framework.Data.Manager.AbsManager manager, string loadingText, bool startPageBackgroundWorking = true, bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true)
        {
            // Every flag is forwarded unchanged, so the defaults declared on this method are the
            // ones the assistant receives.
            return new ManagerAssistant(page, manager, loadingText, startPageBackgroundWorking, finishAfterError, showDialogAfterError, showDialogAfterNetworkError);
        }
    }

    /// <summary>
    /// Třída obsahuje sadu metod, které jsou volány po spuštění aplikace.
    /// </summary>
    public static class InitApp
    {
        /// <summary>
        /// Metoda zkontroluje zda není na serveru žádný nový error report,
        /// a pokud ano, tak nastartuje volání ErrorReportPage.
        /// </summary>
        /// <param name="navigation"></param>
        /// <returns></returns>
        public async static Task<bool> CheckErrorReport(INavigation navigation, EventHandler cancelHandler)
        {
            var factory = new AssistantFactory();
            var manager = new ErrorReportAssistant<ErrorReportPage>(navigation, factory);
            // The record is awaited, so the error report check starts only after the logging task
            // completes.
            await ErrorLog.Instance.AddRecord(
                Skeleton.Mobile.Framework.Error.Log.ErrorTypes.Debug,
                $"manager - {manager != null}",
                $"new ErrorReportAssistant<ErrorReportPage>();", false);
            // The bool is returned as is; SplashScreenViewModel continues startup only when it is
            // true.
            return manager.CheckErrorReport("", cancelHandler);
        }

        /// <summary>
        /// Zkontroluje jestli je v dostupné nová verze aplikace.
        /// </summary>
        /// <returns></returns>
        public async static Task CheckForUpdate()
        {
            // One timestamp is shared by all five checks, so a slow earlier check does not shift
            // the reference time used by later ones.
            var now = DateTime.Now;

            var manager = new UpdateManager();
            // There is no page and no loading overlay, and error dialogs are off, so failures in
            // this background pass stay silent; the assistant is disposed only after all five
            // checks finish.
            using (new ManagerAssistant(null, manager, string.Empty, startPageBackgroundWorking: false, showDialogAfterError: false))
            {
                await manager.CheckForUpdatePublicData(now);
                await manager.CheckForUpdateCustomPages(now);
                // Runs between custom pages and news, so the news checks see any private data the
                // login has just refreshed.
                await CheckForUpdatePrivateData(now);
                await manager.CheckForUpdateNews(now);
                await manager.CheckForUpdateNewsCustomPages(now);
            }
        }

        /// <summary>
        /// Zkontroluje jestli není možné aktualizovat aktualitu.
        /// </summary>
        /// <returns></returns>
        public async static Task CheckForUpdateNews(DateTime now, bool forceUpdate = false, bool showErrorDialog = false)
        {
            var manager = new UpdateManager();
            // Unlike CheckForUpdate, the caller decides whether errors show a dialog, and
            // forceUpdate is passed through to the manager.
            using (new ManagerAssistant(null, manager, string.Empty, startPageBackgroundWorking: false, showDialogAfterError: showErrorDialog))
            {
                await manager.CheckForUpdateNews(now, forceUpdate);
            }
        }

        /// <summary>
        /// Zkontroluje jestli není možné aktualizovat aktualitu.
        /// </summary>
        /// <returns></returns>
        public async static Task CheckForUpdateNewsCustomPages(DateTime now, bool forceUpdate = false, bool showErrorDialog = false)
        {
            var manager = new UpdateManager();
            using (new ManagerAssistant(null, manager, string.Empty, startPageBackgroundWorking: false, showDialogAfterError: showErrorDialog))
            {
                await manager.CheckForUpdateNewsCustomPages(now, forceUpdate);
            }
        }

        /// <summary>
        /// Zkontroluje jestli není nutné aktualizovat private data.
        /// </summary>
        /// <returns></returns>
        private async static Task CheckForUpdatePrivateData(DateTime now)
        {
            var checkedPrivate = Backend.Managers.SettingsManager.Instance.LoadLastCheckedPrivateData();
            var privateTimeOut = (await DataManager.GetConfiguration()).PrivateUpdateTimeout;
            // Both conditions are needed: with the last check at 10:00, a timeout of one hour and
            // now 11:30, the 1.5 hour gap is at least the timeout, so a saved account logs in;
            // with no saved account nothing happens.
            if (UserManager.Instance.IsAccountSaved() && ((now - checkedPrivate) >= privateTimeOut))
            {
                // Has no view model and no overlay, but asks for error dialogs, even though the
                // outer assistant in CheckForUpdate has them turned off.
                await LoginAssistant.PermanentLoginForResult(showErrors: true, null, backgroundWorking: false);
            }
        }
    }
}
