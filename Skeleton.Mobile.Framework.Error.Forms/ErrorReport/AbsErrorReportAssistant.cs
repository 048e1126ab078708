/*
 * Offers the error report for an unhandled exception of an earlier run, kept by FatalErrorLog.
 * CheckErrorReport is true when none waits. Otherwise it takes the saved error (so it is offered
 * once), opens the report page for it and is false; the page's cancel goes to the given handler.
 */
using System;
using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Error.Log;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Error.Forms.ErrorReport
{
    public abstract class AbsErrorReportAssistant
    {
        protected AbsErrorReportAssistant(INavigation navigation, IManagerAssistantFactory factory)
        {
            Navigation = navigation;
            Factory = factory;
        }

        protected INavigation Navigation { get; }
        protected IManagerAssistantFactory Factory { get; }

        /// <param name="description">Text the report starts with, before the saved error.</param>
        /// <param name="cancelHandler">Runs when the user cancels the report.</param>
        public bool CheckErrorReport(string description, EventHandler cancelHandler)
        {
            if (!FatalErrorLog.Instance.ExistException())
            {
                return true;
            }
            string error = FatalErrorLog.Instance.LoadError();
            BaseException exception = FatalErrorLog.Instance.LoadException();
            string errorText = string.IsNullOrEmpty(error) ? exception?.ToString() : error;
            ShowReportPage(string.IsNullOrEmpty(description) ? errorText : description + Environment.NewLine + errorText, cancelHandler);
            return false;
        }

        protected abstract void ShowReportPage(string errorText, EventHandler cancelHandler);
    }

    public class ErrorReportAssistant<TPage> : AbsErrorReportAssistant where TPage : Page, new()
    {
        public ErrorReportAssistant(INavigation navigation, IManagerAssistantFactory factory) : base(navigation, factory)
        {
        }

        protected override async void ShowReportPage(string errorText, EventHandler cancelHandler)
        {
            await ErrorReportViewModel.ShowPage<TPage>(Factory, Navigation, errorText, cancelHandler);
        }
    }
}
