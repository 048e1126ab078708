/*
 * A manager assistant whose "send error report" answer opens the report page TPage on Navigation,
 * with the error (type, message, stack trace, inner errors) to be sent after the user's description.
 */
using System;
using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Error.Forms.ErrorReport;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Error.Forms.Tools
{
    public abstract class AbsReportManagerAssistant<TPage> : AbsManagerAssistant where TPage : Page, new()
    {
        protected AbsReportManagerAssistant(IBackgroundPage page, IManager manager, string loadingText, bool startPageBackgroundWorking = true,
            bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true)
            : base(page, manager, loadingText, startPageBackgroundWorking, finishAfterError, showDialogAfterError, showDialogAfterNetworkError)
        {
        }

        protected abstract INavigation Navigation { get; }

        protected override async void SendReport(Exception ex)
        {
            await ErrorReportViewModel.ShowPage<TPage>(CreateFactoryInstance(), Navigation, ex.ToString(), null);
        }
    }
}
