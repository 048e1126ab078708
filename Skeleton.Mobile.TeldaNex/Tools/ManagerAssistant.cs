using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Error.Forms.Tools;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using Skeleton.Mobile.TeldaNex.Resources;
using Skeleton.Mobile.TeldaNex.Views;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    /// <summary>
    /// Assistent pro implementaci navigace a zobrazení dialogů odchytávaných výjimek pro ManagerAccess.
    /// </summary>
    internal class ManagerAssistant : AbsReportManagerAssistant<ErrorReportPage>
    {
        /// <summary>
        /// Vrací aktuální navigaci.
        /// </summary>
        protected override INavigation Navigation => RootPage.RootNavigationPage != null
            ? RootPage.RootNavigationPage.Navigation : Application.Current.MainPage.Navigation;

        /// <summary>
        /// Vrací instanci factory pro tvorbu ManagerAssistant.
        /// </summary>
        /// <returns></returns>
        public override IManagerAssistantFactory CreateFactoryInstance()
        {
            return new AssistantFactory();
        }

        /// <summary>
        /// Konstruktor inicializuje ApiAssistent.
        /// </summary>
        /// <param name="page">Instance stránky, ke které je tento assistent attachnut.</param>
        /// <param name="startPageBackgroundWorking">Příznak zdali má instance stránky nastartovat 
        /// zobrazení 'BackgroundWorking' dialogu.</param>
        public ManagerAssistant(IBackgroundPage page, IManager manager, string loadingText, bool startPageBackgroundWorking = true,
            bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true)

            : base(page, manager, loadingText, startPageBackgroundWorking, finishAfterError, showDialogAfterError, showDialogAfterNetworkError)
        {
        }

        protected override void HandleLoggedOut(UserLoggedOutException e)
        {
        }
    }
}
