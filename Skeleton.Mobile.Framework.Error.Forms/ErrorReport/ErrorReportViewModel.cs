/*
 * The error-report form: Description, Email and Log (attach the error log, LogSize big). SendCommand
 * checks that a description or the log is given, sends them through ErrorReportManager on
 * ConfigurationFactory's error-report service (with the loader of the factory's manager assistant)
 * and shows the result; after a sent report the page closes. CancelCommand goes to the cancel
 * handler the page was opened with, else closes the page. A report opened for an error (an unhandled
 * exception or a manager error) sends that error's text after the description. Subclasses give the
 * configuration and may give their own texts.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Controls.Forms.Tools;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Localization;
using Skeleton.Mobile.Framework.Data.SF.ErrorReport;
using Skeleton.Mobile.Framework.Error.Log;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Error.Forms.ErrorReport
{
    public abstract class ErrorReportViewModel : BackgroundViewModel
    {
        private IManagerAssistantFactory assistantFactory;
        private EventHandler cancelHandler;
        private string errorText;
        private string description;
        private string email;
        private bool log;

        protected ErrorReportViewModel()
        {
            CancelCommand = new Command(Cancel);
            SendCommand = new SafetyCommand(Send);
        }

        public static Task ShowPage<TPage>(IManagerAssistantFactory factory, INavigation navigation) where TPage : Page, new()
        {
            return ShowPage<TPage>(factory, navigation, null, null);
        }

        internal static Task ShowPage<TPage>(IManagerAssistantFactory factory, INavigation navigation, string errorText, EventHandler cancelHandler) where TPage : Page, new()
        {
            var page = new TPage();
            if (page.BindingContext is ErrorReportViewModel viewModel)
            {
                viewModel.assistantFactory = factory;
                viewModel.errorText = errorText;
                viewModel.cancelHandler = cancelHandler;
                viewModel.Log |= errorText != null;
            }
            return navigation.PushAsync(page);
        }

        public abstract AbsConfigurationFactory ConfigurationFactory { get; }

        protected virtual string ReportSuccessfullySendedTitle => "ErrorReport_Title".LocalizeDataResx();
        protected virtual string ReportSuccessfullySendedMessage => "ErrorReport_Succeeded".LocalizeDataResx();
        protected virtual string SendingReportString => "ErrorReport_Sending".LocalizeDataResx();
        protected virtual string ReportUnsuccessfullySendedTitle => "ErrorReport_Title".LocalizeDataResx();
        protected virtual string ReportUnsuccessfullySendedMessage => "ErrorReport_Unsucceeded".LocalizeDataResx();
        protected virtual string InputNotValidTitle => "Assistant_ValidationErrorTitle".LocalizeDataResx();
        protected virtual string InputNotValidMessage => "ErrorReport_LogOrDecriptionRequired".LocalizeDataResx();

        public ICommand CancelCommand { get; }
        public ICommand SendCommand { get; }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public bool Log
        {
            get => log;
            set
            {
                log = value;
                OnPropertyChanged(nameof(Log));
            }
        }

        /// <summary>
        /// The size of the error log as text to put after the attach-log label, e.g. " (12 kB)".
        /// </summary>
        public string LogSize => $" ({Math.Ceiling(ErrorLog.Instance.Length / 1024.0)} kB)";

        private void Cancel()
        {
            if (cancelHandler != null)
            {
                cancelHandler(this, EventArgs.Empty);
            }
            else
            {
                ClosePage();
            }
        }

        private async Task Send(object parameter)
        {
            var dialogs = Device.Device.Instance.Dialogs;
            if (string.IsNullOrWhiteSpace(Description) && !Log)
            {
                dialogs.ShowErrorDialog(null, InputNotValidTitle, InputNotValidMessage, true);
                return;
            }

            var manager = new ErrorReportManager(ConfigurationFactory);
            string text = errorText == null ? Description : Description + Environment.NewLine + errorText;
            bool sent;
            using (assistantFactory?.CreateManagerAssistant(this, manager, SendingReportString, showDialogAfterError: false))
            {
                sent = await manager.SendReport(text, Email, Log);
            }

            if (sent)
            {
                dialogs.ShowDialog(ReportSuccessfullySendedTitle, ReportSuccessfullySendedMessage, (s, e) => ClosePage(), true);
            }
            else
            {
                dialogs.ShowErrorDialog(null, ReportUnsuccessfullySendedTitle, ReportUnsuccessfullySendedMessage, true);
            }
        }
    }
}
