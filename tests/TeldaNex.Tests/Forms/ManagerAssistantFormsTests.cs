/*
 * Drives a manager assistant on Xamarin.Forms pages against the HTTP server started by
 * ServerFixture, which the "server" collection shares. The constructor points the static
 * configuration at that server's address, and ReportViewModel returns it, so every report page
 * built in a test sends there. Because the field is static, the test instance constructed last
 * decides its value. Reports reads what the server stored in its state folder, and DialogTitled
 * waits for the last shown Android dialog. Together they let a test follow a failure through the
 * dialogs to a stored report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Controls.Forms.ProgressIndication;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Localization;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Error.Forms.ErrorReport;
using Skeleton.Mobile.Framework.Error.Forms.Tools;
using Skeleton.Mobile.Framework.Error.Log;
using TeldaNex.Tests.Data;
using TeldaNex.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace TeldaNex.Tests.Forms
{
    /// <summary>
    /// F11 on Xamarin.Forms: a manager's error becomes a dialog, the page's loader follows the work, and the
    /// send-report answer opens the error-report page, which sends to the error-report service (A12).
    /// </summary>
    [Collection("server")]
    public class ManagerAssistantFormsTests
    {
        /// <summary>
        /// ReportPage builds ReportViewModel with no arguments, so the configuration reaches it
        /// only through this static field.
        /// </summary>
        private static AbsConfigurationFactory configuration;

        /// <summary>
        /// Exposes the protected HandleException, so a test can push an error through the manager's
        /// error events.
        /// </summary>
        private class Manager : AbsManager
        {
            public Task Fail(Exception ex) => HandleException(ex);
        }

        // As the app: a report view model with its configuration, on a page of its own.
        public class ReportViewModel : ErrorReportViewModel
        {
            public override AbsConfigurationFactory ConfigurationFactory => configuration;
        }

        public class ReportPage : BackgroundWorkingPage
        {
            public ReportPage()
            {
                BindingContext = new ReportViewModel();
            }
        }

        private class Assistant : AbsReportManagerAssistant<ReportPage>, IManagerAssistantFactory
        {
            private readonly INavigation navigation;

            /// <summary>
            /// The fifth base argument is passed as false, and the other options are passed
            /// through.
            /// </summary>
            public Assistant(IBackgroundPage page, IManager manager, string loadingText, INavigation navigation, bool startPageBackgroundWorking = true, bool showDialogAfterError = true)
                : base(page, manager, loadingText, startPageBackgroundWorking, false, showDialogAfterError)
            {
                this.navigation = navigation;
            }

            protected override INavigation Navigation => navigation;
            /// <summary>
            /// Returning itself makes this assistant the factory for any assistant the framework
            /// creates from it.
            /// </summary>
            public override IManagerAssistantFactory CreateFactoryInstance() => this;
            protected override void HandleLoggedOut(UserLoggedOutException e) { }
            public string ApplicationID => "TeldaNex";
            public string DatabaseName => null;
            public void CommitConnectionCache() { }

            /// <summary>
            /// Ignores finishAfterError and showDialogAfterNetworkError. The new assistant shares
            /// this one's navigation.
            /// </summary>
            public AbsManagerAssistant CreateManagerAssistant(IBackgroundPage page, AbsManager manager, string loadingText, bool startPageBackgroundWorking = true,
                bool finishAfterError = false, bool showDialogAfterError = true, bool showDialogAfterNetworkError = true)
            {
                return new Assistant(page, manager, loadingText, navigation, startPageBackgroundWorking, showDialogAfterError);
            }
        }

        private readonly ServerFixture server;

        public ManagerAssistantFormsTests(ServerFixture server)
        {
            this.server = server;
            configuration = TestConfigurationFactory.On(server.Address);
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);
        }

        /// <summary>
        /// The server stores each report as one file in the reports subfolder. Before the first
        /// report that folder does not exist, and the method returns an empty array.
        /// </summary>
        private string[] Reports()
        {
            string folder = Path.Combine(server.StateFolder, "reports");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>
        /// Checks every 50 ms for up to 200 rounds, about ten seconds, until the last shown dialog
        /// has the given title. It then asserts the title and returns that dialog so the caller can
        /// press a button.
        /// </summary>
        private static async Task<AlertDialog> DialogTitled(string title)
        {
            for (int i = 0; i < 200 && AlertDialog.LastShown?.Title != title; i++)
            {
                await Task.Delay(50);
            }
            Assert.Equal(title, AlertDialog.LastShown?.Title);
            return AlertDialog.LastShown;
        }

        /// <summary>
        /// Walks an element and all its logical children depth first. The tests use it to find the
        /// controls that BackgroundWorkingPage adds around the page content.
        /// </summary>
        private static IEnumerable<Element> Tree(Element element)
        {
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));
        }

        [Fact]
        public async Task ErrorGivesDialogLoaderFollowsAndReportIsSent()
        {
            var work = new BackgroundViewModel();
            var page = new BackgroundWorkingPage { BindingContext = work, Content = new Label { Text = "content" } };
            var navigation = new NavigationPage(page);
            page.SendAppearing();
            // The loader's text label is the only label without text until an assistant sets one,
            // because the page's own label holds "content".
            var loaderText = Tree(page).OfType<Label>().Single(l => l.Text == null);
            var manager = new Manager();

            bool closed = false;
            // Creating the assistant starts the page's background work. That shows the loader,
            // found two levels above its label, with the loading text.
            using (var assistant = new Assistant(work, manager, "Loading F11", navigation.Navigation))
            {
                assistant.ErrorMessageClosed += (s, e) => closed = true;
                Assert.Equal("Loading F11", loaderText.Text);
                Assert.True(((View)loaderText.Parent.Parent).IsVisible);
                // The failure stops the work, which hides the loader, and shows the send-error
                // dialog. Pressing Send closes the dialog, raises ErrorMessageClosed and pushes a
                // ReportPage.
                await manager.Fail(new InvalidOperationException("F11 boom"));
                Assert.False(((View)loaderText.Parent.Parent).IsVisible);
                (await DialogTitled("SendErrorDialog_Title".LocalizeDataResx())).PressButton("SendErrorDialog_Send".LocalizeDataResx());
            }
            Assert.True(closed);

            // The report page is now on top of the navigation stack. Sending its form stores a
            // report holding both the description and the exception text, and after the OK dialog
            // the navigation is back on the original page.
            var report = Assert.IsType<ReportPage>(navigation.CurrentPage);
            var form = (ReportViewModel)report.BindingContext;
            form.Description = "F11 description";
            form.SendCommand.Execute(null);
            (await DialogTitled("ErrorReport_Title".LocalizeDataResx())).PressButton("OK");

            // The predicate lets reports from other tests stay in the shared server state, while
            // exactly one report must come from this test.
            var sent = Assert.Single(Reports(), r => r.Contains("F11 description"));
            Assert.Contains("F11 boom", sent);
            Assert.Same(page, navigation.CurrentPage);
        }

        [Fact]
        public void LoaderStaysHiddenOnPagesWithoutBackgroundWork()
        {
            // The loader's container stays hidden and its progress bar stops, both with no binding
            // context and with a plain ViewModel.
            var page = new BackgroundWorkingPage { Content = new Label() };
            var loader = Tree(page).OfType<IndeterminateProgressBar>().Single();
            Assert.False(((View)loader.Parent.Parent).IsVisible);

            page.BindingContext = new ViewModel();
            Assert.False(((View)loader.Parent.Parent).IsVisible);
            Assert.False(loader.IsRunning);
        }

        [Fact]
        public async Task SavedCrashIsOfferedOnceAndCancelGoesToTheHandler()
        {
            var navigation = new NavigationPage(new ContentPage());
            // The inner Assistant has no page or manager and starts no background work. It only
            // supplies the navigation and the report page type.
            AbsErrorReportAssistant assistant = new ErrorReportAssistant<ReportPage>(navigation.Navigation, new Assistant(null, null, "", navigation.Navigation, false));
            // While no crash is saved, CheckErrorReport returns true.
            FatalErrorLog.Instance.LoadException();
            Assert.True(assistant.CheckErrorReport("", null));

            // Once a crash is saved, CheckErrorReport returns false and opens the report page.
            // Cancelling that page calls the handler passed in, and the next check returns true
            // again, so the crash is offered only once.
            await FatalErrorLog.Instance.HandleException(new InvalidOperationException("F11 crash"));
            bool canceled = false;
            Assert.False(assistant.CheckErrorReport("", (s, e) => canceled = true));
            ((ReportViewModel)navigation.CurrentPage.BindingContext).CancelCommand.Execute(null);

            Assert.True(canceled);
            Assert.True(assistant.CheckErrorReport("", null));
        }
    }
}
