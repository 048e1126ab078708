/*
 * Ties one manager's error events to a background page. Building an assistant can start one step
 * of the page's loader, and Dispose unsubscribes and ends that step. Every error handler first
 * clears all of the page's progress reports, then shows a localized dialog when dialogs are
 * allowed and the page is absent or active; unknown, network, database and server errors offer to
 * send a report. Closing a dialog may close the page and notifies an IErrorDialogListener page and
 * ErrorMessageClosed subscribers. Subclasses supply report sending, logout handling and the
 * factory, and may override texts, localization and parsing.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Data.Localization;
using Skeleton.Mobile.Framework.Controls.Dialogs;
using Skeleton.Mobile.Framework.Tools.Nullable;
using Skeleton.Mobile.Framework.Tools.Text;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;

namespace Skeleton.Mobile.Framework.Controls.Assistant
{
    public interface IManagerAssistantFactory
    {
        /// <summary>
        /// Takes the same options, with the same defaults, as the AbsManagerAssistant constructor;
        /// a subclass hands out its factory through CreateFactoryInstance.
        /// </summary>
        AbsManagerAssistant CreateManagerAssistant(IBackgroundPage page, AbsManager manager, string loadingText, bool startPageBackgroundWorking = true, bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true);

        string ApplicationID { get; }
        string DatabaseName { get; }

        void CommitConnectionCache();
    }

    public interface IErrorDialogListener
    {
        /// <summary>
        /// Called on a page that implements this interface after each dialog of the assistant has
        /// closed, before ErrorMessageClosed is raised.
        /// </summary>
        void OnErrorDialogClosed();
    }

    public abstract class AbsManagerAssistant : IDisposable
    {
		/// <summary>
		/// Raised once per closed dialog, after the page listener and after the page may already
		/// have been closed when finishAfterError is set.
		/// </summary>
		public event EventHandler ErrorMessageClosed;

		/// <summary>
		/// Static readonly, so the text is localized once when the type is first used and keeps
		/// that value afterwards.
		/// </summary>
		public static readonly string LoginFailedMessage = "Assistant_BadLoginErrorMessage".LocalizeDataResx();
		public static readonly string LoginFailedTitle = "Assistant_BadLoginInfoTitle".LocalizeDataResx();

		public abstract IManagerAssistantFactory CreateFactoryInstance();

		public AbsManagerAssistant(IBackgroundPage page, IManager manager, string loadingText, bool startPageBackgroundWorking = true,
			bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true)
		{
			this.manager = manager;
			this.finishAfterError = finishAfterError;
			this.showDialogAfterError = showDialogAfterError;
			this.showDialogAfterNetworkError = showDialogAfterNetworkError;
			this.page = page;

			// SetDefaultTexts is virtual and runs inside this constructor, so an override runs
			// before the subclass's constructor body; texts assigned to the properties after
			// construction replace these defaults.
			SetDefaultTexts();
			RegisterEvents();

			// Remembered so that Dispose ends only the step this instance started, as the page
			// counts nested starts.
			this.backgroundWorkingStarted = startPageBackgroundWorking;
			if (startPageBackgroundWorking)
				this.page?.SetBackgroundWorking(true, loadingText);
		}

        public string NetworkErrorTitle
        {
            get { return networkErrorTitle; }
            set { networkErrorTitle = value; }
        }


        public string UnknownErrorMessage
		{
			get { return unknownErrorMessage; }
			set { unknownErrorMessage = value; }
		}

		public string NetworkErrorMessage
		{
			get { return networkErrorMessage; }
			set { networkErrorMessage = value; }
		}

		public string DatabaseErrorMessage
		{
			get { return databaseErrorMessage; }
			set { databaseErrorMessage = value; }
		}

		public string NetworkNotAvailableTitle
		{
			get { return networkNotAvailableTitle; }
			set { networkNotAvailableTitle = value; }
		}

		public string NetworkNotAvailableMessage
		{
			get { return networkNotAvailableMessage; }
			set { networkNotAvailableMessage = value; }
		}

		public string AuthenticationErrorTitle
		{
			get { return authenticationErrorTitle; }
			set { authenticationErrorTitle = value; }
		}

		public string AuthenticationErrorMessage
		{
			get { return authenticationErrorMessage; }
			set { authenticationErrorMessage = value; }
		}

		public string ValidationErrorTitle
		{
			get { return validationErrorTitle; }
			set { validationErrorTitle = value; }
        }

		public string BluetoothErrorTitle { get; set; }
		public string BluetoothErrorMessage { get; set; }

        public string ServerErrorMessage { get; set; }

        public string ServerUnavailableTitle { get; set; }

        public string InternalServerErrorTitle { get; set; }
        public string InternalServerErrorMessage { get; set; }

		/// <summary>
		/// Slouží k přenastavení asistenta b novou instancí manageru.
		/// 
		/// Umožňuje opakovaně používat instanci asistenta b více instancemi manageru.
		/// </summary>
		/// <param name="manager">Nová instance manager.</param>
		public void SetManager(IManager manager)
		{
			// The old manager's handlers go first; otherwise errors of both managers would reach
			// this page and the old manager would keep this assistant referenced. Background
			// working is left alone, so one loader step spans every manager used.
			UnregisterEvents();
			this.manager = manager;
			RegisterEvents();
        }

        /// <summary>
        /// Called only when the user chooses to send from a send-error dialog, after NotSendError
        /// has already run.
        /// </summary>
        protected abstract void SendReport(Exception ex);

        /// <summary>
        /// Receives the logout with no progress reset and no dialog checks.
        /// </summary>
        protected abstract void HandleLoggedOut(UserLoggedOutException e);

		/// <summary>
		/// Close handler of every dialog shown here, also run first on the send path: the page is
		/// closed before the listeners are told.
		/// </summary>
		private void NotSendError(object sender, EventArgs e)
		{
			if (finishAfterError)
				ClosePageAfterErrorDialog();
			OnErrorMessageClosed();
        }

		protected virtual void ClosePageAfterErrorDialog()
		{
			// On a BackgroundViewModel this raises CloseRequested, which BackgroundWorkingPage
			// answers by popping itself.
			if (this.page != null)
				this.page.ClosePage();
        }

		private string GetErrorMessage(Exception ex, string startMessage)
		{
            if (string.IsNullOrEmpty(ex.Message)) { return startMessage; }
			// Example: start "Database error" and message "disk full" give "Database error (disk
			// full)"; an empty message leaves the start alone.
			return startMessage + " (" +  ex.Message + ")";
        }

		private void ResetAllProgressReports()
		{
			// Clears the whole counter, including work that other assistants started on the same
			// page, so the loader is gone before the dialog appears; a later Dispose then finds
			// nothing left to end.
			if (page != null)
				page.ResetAllProgressReport();
        }

		private void OnErrorMessageClosed()
		{
			// The cast yields null both when there is no page and when the page does not listen.
			var listener = this.page as IErrorDialogListener;
			if (listener != null)
				listener.OnErrorDialogClosed();

			if (ErrorMessageClosed != null)
				ErrorMessageClosed(this, EventArgs.Empty);
		}

		private void Manager_ValidationFailed(object sender, Exception e)
		{
			ResetAllProgressReports();
			// Every handler below uses this gate: dialogs must be enabled and the page absent or
			// active. A dialog skipped here never runs NotSendError, so neither ClosePage nor
			// ErrorMessageClosed happen for that error.
			if (showDialogAfterError)
				if (this.page == null || this.page.IsActive)
					Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), ValidationErrorTitle, CreateValidationMessage(e), true);
		}

		private void Manager_AuthenticationError(Exception ex)
		{
			ResetAllProgressReports();
			if (showDialogAfterError)
				if (this.page == null || this.page.IsActive)
					Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), AuthenticationErrorTitle, AuthenticationErrorMessage, true);
        }

		private void Manager_NetworkNotAvailable(object sender, EventArgs e)
		{
			ResetAllProgressReports();
			// Network errors also need showDialogAfterNetworkError, so they can be silenced on
			// their own while other errors still show.
			if (showDialogAfterError && showDialogAfterNetworkError)
				if (this.page == null || this.page.IsActive)
					Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), NetworkNotAvailableTitle, NetworkNotAvailableMessage, true);
        }

		/// <summary>
		/// Protected and virtual, so a subclass can replace Bluetooth handling; an override that
		/// does not call the base also skips the progress reset.
		/// </summary>
		protected virtual void Manager_BluetoothCommunicationFailed(object sender, BluetoothException e)
		{
            ResetAllProgressReports();
			if (showDialogAfterError)
				if (this.page == null || this.page.IsActive)
                    Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), BluetoothErrorTitle, BluetoothErrorMessage, true);
        }

        private void Manager_UnknowError(Exception ex)
		{
			ResetAllProgressReports();
			if (showDialogAfterError)
				if (this.page == null || this.page.IsActive)
					StandardDialogs.ShowSendErrorDialog(new EventHandler((sender, e) => { NotSendError(sender, e); SendReport(ex); }), new EventHandler(NotSendError), GetErrorMessage(ex, UnknownErrorMessage), true);
		}

		private void Manager_NetworkError(Exception ex)
		{
			ResetAllProgressReports();
			if (showDialogAfterError && showDialogAfterNetworkError)
				if (this.page == null || this.page.IsActive)
					StandardDialogs.ShowSendErrorDialog(new EventHandler((sender, e) => { NotSendError(sender, e); SendReport(ex); }), new EventHandler(NotSendError), GetErrorMessage(ex, NetworkErrorMessage), true);
		}

		private void Manager_DatabaseError(Exception ex)
		{
			ResetAllProgressReports();
			if (showDialogAfterError)
				if (this.page == null || this.page.IsActive)
					StandardDialogs.ShowSendErrorDialog(new EventHandler((sender, e) => { NotSendError(sender, e); SendReport(ex); }), new EventHandler(NotSendError), GetErrorMessage(ex, DatabaseErrorMessage), true);
		}

        private void Manager_ServerError(object sender, BadContentFormatException ex)
        {
            ResetAllProgressReports();
            if (showDialogAfterError)
                if (this.page == null || this.page.IsActive)
                    StandardDialogs.ShowSendErrorDialog(new EventHandler((s, e) => { NotSendError(s, e); SendReport(ex); }), new EventHandler(NotSendError), ServerErrorMessage + " : " + ex.Content, true);
        }

        private void Manager_ServerUnavailableError(object sender, ServiceUnavailableException e)
        {
            ResetAllProgressReports();
            if (showDialogAfterError)
                if (page == null || page.IsActive)
                {
                    // The default parser always returns a title, so the fallback below matters for
                    // overrides that may return an empty one.
                    ParseServiceUnavailable(e.Message, out string title, out string message);
                    Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), string.IsNullOrEmpty(title) ? ServerUnavailableTitle : title, message, true);
                }
        }

        private void Manager_InternalServerError(object sender, InternalServerErrorException e)
        {
            ResetAllProgressReports();
            if (showDialogAfterError)
                if (page == null || page.IsActive)
                    Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), InternalServerErrorTitle, InternalServerErrorMessage, true);
        }

        private void Manager_ValidationError(object sender, ValidationException e)
        {
            ResetAllProgressReports();
            List<string> validation = new List<string>();
            // A localized resource key wins over the display name. Example: one error with
            // ResourceName "K" and one with only DisplayName "Name" give the message "K\nName"
            // with the default LocalizeValidation.
            foreach (var validationError in e.Validations)
            {
                if (!string.IsNullOrEmpty(validationError.ResourceName))
                {
                    validation.Add(LocalizeValidation(validationError.ResourceName));
                    continue;
                }
                validation.Add(validationError.DisplayName);
            }

            if (showDialogAfterError)
                if (page == null || page.IsActive)
                    Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), ValidationErrorTitle,
                        string.Join("\n", validation), true);
        }

        private void Manager_WarningError(object sender, WarningException e)
        {
            ResetAllProgressReports();
            string message = null;
            // As with validations, a resource key takes precedence over the plain text, for the
            // message here and for the title below.
            if (!string.IsNullOrEmpty(e.Warning.DisplayNameResource))
            {
                message = LocalizeWarningMessage(e.Warning.DisplayNameResource);
            }
            else
            {
                message = e.Warning.DisplayName;
            }
            string titleMessage = null;
            if (!string.IsNullOrEmpty(e.Warning.TitleResource))
            {
                titleMessage = LocalizeWarningTitle(e.Warning.TitleResource);
            }
            else
            {
                titleMessage = e.Warning.Title;
            }


            if (showDialogAfterError)
                if (page == null || page.IsActive)
                    Device.Device.Instance.Dialogs.ShowErrorDialog(new EventHandler(NotSendError), titleMessage, message, true);
        }

        protected virtual string CreateValidationMessage(Exception e)
        {
            // The exception's Message is shown as it is; overrides can build a friendlier text.
            return e.Message;
        }

        protected virtual void ParseServiceUnavailable(string response, out string title, out string message)
        {
            // Singleline lets .* span line breaks and IgnoreCase accepts <BODY>; the greedy .*
            // runs from the first <body> to the last </body>. Without a match the whole response
            // is used.
            RegexOptions options = RegexOptions.Singleline | RegexOptions.IgnoreCase;
            Regex regexBody = new Regex("<body>(?<theBody>.*)</body>", options);

            Match bodyMatch = regexBody.Match(response);
            if (bodyMatch.Success)
            {
                response = bodyMatch.Groups["theBody"].Value;
            }

            response = response.StripHtml();


            // Lines are trimmed and blank ones dropped, so the first remaining line is the first
            // real text.
            string[] parts = response.Split('\n');

            List<string> validatedParts = new List<string>(parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (!string.IsNullOrWhiteSpace(part))
                {
                    validatedParts.Add(part);
                }
            }

            int posun = 0;

            // Example: lines "Service down" and "Try later" give title "Service down" and message
            // "Try later"; a single line becomes the message under ServerUnavailableTitle.
            if (validatedParts.Count > 1)
            {
                title = validatedParts[posun++];
            }
            else
            {
                title = ServerUnavailableTitle;
            }
            // Joins from posun to the end; with no lines left the message is an empty string.
            message = string.Join("\r\n", validatedParts.ToArray(), posun, validatedParts.Count - posun);
        }

        private void Manager_UserLoggedOutError(object sender, UserLoggedOutException e)
        {
            HandleLoggedOut(e);
        }

        protected virtual string LocalizeValidation(string resourceKey)
        {
            // The default localizers return the key unchanged; overrides map keys to display text.
            return resourceKey;
        }
        protected virtual string LocalizeWarningTitle(string resourceKey)
        {
            return resourceKey;
        }
        protected virtual string LocalizeWarningMessage(string resourceKey)
        {
            return resourceKey;
        }

        protected virtual void SetDefaultTexts()
        {
            AuthenticationErrorMessage = "Assistant_AuthenticationErrorMessage".LocalizeDataResx();
            AuthenticationErrorTitle = "Assistant_AuthenticationErrorTitle".LocalizeDataResx();

            BluetoothErrorMessage = "Assistant_BluetoothErrorMessage".LocalizeDataResx();
            BluetoothErrorTitle = "Assistant_BluetoothErrorTitle".LocalizeDataResx();

            DatabaseErrorMessage = "Assistant_DatabaseErrorMessage".LocalizeDataResx();
            NetworkErrorTitle = "Assistant_NetworkNotAvailableTitle".LocalizeDataResx();
            NetworkErrorMessage = "Assistant_NetworkErrorMessage".LocalizeDataResx();
            NetworkNotAvailableMessage = "Assistant_NetworkNotAvailableMessage".LocalizeDataResx();
            NetworkNotAvailableTitle = "Assistant_NetworkNotAvailableTitle".LocalizeDataResx();

            UnknownErrorMessage = "Assistant_UnknownErrorMessage".LocalizeDataResx();

            ValidationErrorTitle = "Assistant_ValidationErrorTitle".LocalizeDataResx();

            ServerErrorMessage = "Assistant_ServerErrorMessage".LocalizeDataResx();
            ServerUnavailableTitle = "Assistant_ServerUnavailableTitle".LocalizeDataResx();

            InternalServerErrorMessage = "Assistant_InternalServerErrorMessage".LocalizeDataResx();
            InternalServerErrorTitle = "Assistant_InternalServerErrorTitle".LocalizeDataResx();
        }

        public virtual void Dispose()
        {
            // Handlers go first, so no error arriving during teardown can reach this assistant;
            // the loader step is ended only if the constructor started it.
            UnregisterEvents();
            if (backgroundWorkingStarted)
                page?.SetBackgroundWorking(false, "");
        }

        protected IManager Manager
        {
            // Read-only for subclasses; the manager changes only through SetManager, which moves
            // the subscriptions along with it.
            get { return manager; }
        }

        protected virtual void RegisterEvents()
        {
            // A null manager is allowed: nothing is subscribed, and SetManager can attach one
            // later.
            if (manager != null)
            {
                manager.AuthenticationError += Manager_AuthenticationError;
                manager.BluetoothCommunicationFailed += Manager_BluetoothCommunicationFailed;
                manager.DatabaseError += Manager_DatabaseError;
                manager.NetworkError += Manager_NetworkError;
                manager.NetworkNotAvailable += Manager_NetworkNotAvailable;
                manager.UnknowError += Manager_UnknowError;
                manager.ValidationFailed += Manager_ValidationFailed;
                manager.ServerError += Manager_ServerError;
                manager.ServerUnavailableError += Manager_ServerUnavailableError;
                manager.InternalServerError += Manager_InternalServerError;
                manager.ValidationError += Manager_ValidationError;
                manager.WarningError += Manager_WarningError;
                manager.UserLoggedOutError += Manager_UserLoggedOutError;
            }
        }

        /// <summary>
        /// Must remove exactly the handlers RegisterEvents adds; an override of one needs a
        /// matching override of the other.
        /// </summary>
        protected virtual void UnregisterEvents()
        {
            if (manager != null)
            {

                manager.AuthenticationError -= Manager_AuthenticationError;
                manager.BluetoothCommunicationFailed -= Manager_BluetoothCommunicationFailed;
                manager.DatabaseError -= Manager_DatabaseError;
                manager.NetworkError -= Manager_NetworkError;
                manager.NetworkNotAvailable -= Manager_NetworkNotAvailable;
                manager.UnknowError -= Manager_UnknowError;
                manager.ValidationFailed -= Manager_ValidationFailed;
                manager.ServerError -= Manager_ServerError;
                manager.ServerUnavailableError -= Manager_ServerUnavailableError;
                manager.InternalServerError -= Manager_InternalServerError;
                manager.ValidationError -= Manager_ValidationError;
                manager.WarningError -= Manager_WarningError;
                manager.UserLoggedOutError -= Manager_UserLoggedOutError;
            }
        }

        private string networkErrorTitle;

        private string unknownErrorMessage;
        private string networkErrorMessage;
        private string databaseErrorMessage;

        private string networkNotAvailableTitle;
        private string networkNotAvailableMessage;

        private string authenticationErrorTitle;
        private string authenticationErrorMessage;

        private string validationErrorTitle;


        private IManager manager;
		/// <summary>
		/// May be null; every use checks, and with no page the dialogs are always allowed.
		/// </summary>
		private IBackgroundPage page;

        /// <summary>
        /// These flags are fixed at construction and hold for every manager set later.
        /// </summary>
        private bool finishAfterError;
        private bool backgroundWorkingStarted;
        private bool showDialogAfterError;
        private bool showDialogAfterNetworkError;
    }

    public interface IBackgroundPage
    {
        bool IsActive { get; }

        /// <summary>
        /// Calls may nest; BackgroundViewModel counts them and never lets the count fall below
        /// zero.
        /// </summary>
        void SetBackgroundWorking(bool isInBackgroundWorking, string loadingText = "");

        void ResetAllProgressReport();

        void ClosePage();

    }
}
