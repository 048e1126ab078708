/*
 * The hidden service page: pick the app, notification and error-report web services of an
 * AbsConfigurationFactory, save the picks (SaveCommand) and read the newest error-log records
 * (LogEntries, newest first). GoToMaintenancePage opens it on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Skeleton.Mobile.Framework.Controls.Forms.Tools;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels.Abstracts;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels
{
    public class MaintenancePageViewModel : ViewModel
    {
        /// <summary>
        /// Count passed to ErrorLog.Instance.LoadLastRecords on each LoadData.
        /// </summary>
        private const int LogLines = 1000;

        private readonly AbsConfigurationFactory factory;
        /// <summary>
        /// The three choices stay null until LoadData runs; until then the visibility properties
        /// read false and the lists and selections read null.
        /// </summary>
        private WebServiceChoice app;
        private WebServiceChoice notification;
        private WebServiceChoice errorReport;

        public MaintenancePageViewModel(AbsConfigurationFactory factory)
        {
            this.factory = factory;
            SaveCommand = new SafetyCommand(Save);
        }

        /// <summary>
        /// The action runs on the UI thread; the returned Task completes once it has run.
        /// </summary>
        public static Task GoToMaintenancePage(Action open)
        {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync(open);
        }

        public ICommand SaveCommand { get; }

        public bool IsAppWebServiceVisible => app?.IsVisible ?? false;
        public List<WebServiceModel> AppWebServiceList => app?.List;
        /// <summary>
        /// The setter needs LoadData to have run first; only the getters handle the missing choice.
        /// The two pairs below follow the same rule.
        /// </summary>
        public WebServiceModel AppWebService { get => app?.Selected; set => app.Selected = value; }

        public bool IsNotificationWebServiceVisible => notification?.IsVisible ?? false;
        public List<WebServiceModel> NotificationWebServiceList => notification?.List;
        public WebServiceModel NotificationWebService { get => notification?.Selected; set => notification.Selected = value; }

        public bool IsErrorReportWebServiceVisible => errorReport?.IsVisible ?? false;
        public List<WebServiceModel> ErrorReportWebServiceList => errorReport?.List;
        public WebServiceModel ErrorReportWebService { get => errorReport?.Selected; set => errorReport.Selected = value; }

        public List<string> LogEntries { get; private set; }

        public async Task LoadData()
        {
            app = new WebServiceChoice(factory.AppWebServiceConfiguration);
            notification = new WebServiceChoice(factory.NotificationServiceConfiguration);
            // Each LoadData builds fresh choices, so unsaved picks are dropped and the stored
            // selections are read again.
            errorReport = new WebServiceChoice(factory.ErrorReportWebServiceConfiguration);
            LogEntries = SplitRecords(await ErrorLog.Instance.LoadLastRecords(LogLines));
            // After the choices and the log have all been replaced, one notification with an empty
            // name refreshes every binding of the page at once.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Each choice writes its pick back to its configuration; a choice with nothing picked
        /// keeps its stored ID.
        /// </summary>
        private Task Save(object parameter)
        {
            app?.Save();
            notification?.Save();
            errorReport?.Save();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records are separated by blank lines; the newest comes first.
        /// </summary>
        private static List<string> SplitRecords(string log)
        {
            var records = new List<string>();
            var record = new List<string>();
            // Lines are split on '\n' and stripped of '\r', so CRLF logs split the same; a blank
            // line is appended so the last record is flushed even when the log does not end with
            // one.
            foreach (string line in (log ?? string.Empty).Split('\n').Select(l => l.TrimEnd('\r')).Concat(new[] { string.Empty }))
            {
                // Whitespace-only lines also count as separators, and a run of several blank lines
                // yields no empty record because only a non-empty record is flushed.
                if (line.Trim().Length > 0)
                {
                    record.Add(line);
                }
                else if (record.Count > 0)
                {
                    // Inserting at the front reverses the file order. Example: "A\nB\n\nC" gives
                    // the lines A, B, "", C, "" and so the records ["C", "A" + NewLine + "B"].
                    records.Insert(0, string.Join(Environment.NewLine, record));
                    record.Clear();
                }
            }
            return records;
        }
    }
}
