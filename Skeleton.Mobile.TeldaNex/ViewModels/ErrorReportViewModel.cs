/*
 * Specialises the framework error report view model for this app. It supplies the app's
 * configuration factory and localized texts for the sending, success, failure and invalid-input
 * messages.
 */
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Error.Forms.ErrorReport;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Tools;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class ErrorReportViewModel : Framework.Error.Forms.ErrorReport.ErrorReportViewModel
    {
        /// <summary>
        /// Each read creates a new factory instance.
        /// </summary>
        public override AbsConfigurationFactory ConfigurationFactory => new TeldaNexConfigurationFactory();
        protected override string ReportSuccessfullySendedMessage => "ErrorReport_SuccessMessage".LocalizeResx();

        protected override string ReportSuccessfullySendedTitle => "ErrorReport_SuccessTitle".LocalizeResx();

        protected override string SendingReportString => "ErrorReport_Loading".LocalizeResx();

        protected override string ReportUnsuccessfullySendedTitle => "ErrorReport_UnsuccessTitle".LocalizeResx();

        protected override string ReportUnsuccessfullySendedMessage => "ErrorReport_UnsuccessMessage".LocalizeResx();

        protected override string InputNotValidTitle => "ErrorReport_InputNotValidTitle".LocalizeResx();

        protected override string InputNotValidMessage => "ErrorReport_InputNotValidMessage".LocalizeResx();

        /// <summary>
        /// Appends LogSize from the base class directly after the localized attach-log label, so
        /// any separator must be part of the localized text.
        /// </summary>
        public string LogCheckBoxText => "ErrorReport_AttachLog".LocalizeResx() + LogSize;
    }
}
