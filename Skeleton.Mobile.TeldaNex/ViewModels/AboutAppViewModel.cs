/*
 * Backs an about screen: the app version, whether a user is signed in, four stored timestamps for
 * public and private data checks and downloads, and a contact email and project web address read
 * from the configuration. The constructor wires six commands and starts LoadData. Everything
 * before the single await in LoadData runs during construction, so the version, the flag and the
 * dates are set when construction ends. Email and ProjectWeb may arrive after construction and
 * announce themselves through property-change notifications. The commands open mail or web links,
 * show the framework error report page, or open the maintenance page.
 */
using System;
using System.Windows.Input;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Error.Forms.ErrorReport;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class AboutAppViewModel : ViewModel
    {
        /// <summary>
        /// Timestamps read once in LoadData; DateTime.MinValue in any of them makes the matching
        /// formatted property show the not-downloaded text.
        /// </summary>
        DateTime publicDataChecked;
        DateTime publicDataDownloaded;
        DateTime privateDataChecked;
        DateTime privateDataDownloaded;

        string email;
        string projectWeb;

        public AboutAppViewModel()
        {
            EmailCommand = new Command(EmailCommand_Execute);
            ProjectWebCommand = new Command(ProjectWebCommand_Execute);
            SkeletonWebCommand = new Command(SkeletonWebCommand_Execute);
            TeldaNexWebCommand = new Command(TeldaNexWebCommand_Execute);
            ErrorButtonCommand = new Command(ErrorButtonCommand_Execute);
            VersionTapCommand = new Command(VersionTapCommand_Execute);

            LoadData();
        }

        /// <summary>
        /// Runs from the constructor without being awaited. The lines before the configuration
        /// await execute during construction. Email and ProjectWeb are assigned afterwards, and
        /// their setters raise the notifications that bound views need.
        /// </summary>
        async void LoadData()
        {
            AppVersion = Framework.Device.Device.Instance.CurrentAppManager.Version;

            ShowPrivateDate = UserManager.Instance.CurrentUser != null;

            publicDataChecked = SettingsManager.Instance.LoadLastCheckedPublicData();
            publicDataDownloaded = SettingsManager.Instance.LoadLastLoadedPublicData();
            privateDataChecked = SettingsManager.Instance.LoadLastCheckedPrivateData();
            privateDataDownloaded = SettingsManager.Instance.LoadLastLoadedPrivateData();

            var config = await DataManager.GetConfiguration();

            Email = config.Email;
            ProjectWeb = config.Web;
        }

        public ICommand EmailCommand { get; private set; }
        public ICommand ProjectWebCommand { get; private set; }
        public ICommand SkeletonWebCommand { get; private set; }
        public ICommand TeldaNexWebCommand { get; private set; }
        public ICommand ErrorButtonCommand { get; private set; }
        public ICommand VersionTapCommand { get; private set; }

        void EmailCommand_Execute(object obj)
        {
            // The address is prefixed with the mailto scheme so the platform hands it to a mail
            // client.
            Device.OpenUri(new Uri($"mailto:{Email}"));
        }

        void ProjectWebCommand_Execute(object obj)
        {
            Device.OpenUri(new Uri(ProjectWeb));
        }

        void SkeletonWebCommand_Execute(object obj)
        {
            Device.OpenUri(new Uri("AboutApp_SkeletonWebLink".LocalizeResx()));
        }

        void TeldaNexWebCommand_Execute(object obj)
        {
            Device.OpenUri(new Uri("AboutApp_TeldaNexWebLink".LocalizeResx()));
        }

        void ErrorButtonCommand_Execute(object obj)
        {
            // Uses the root navigation page when one exists, and otherwise the navigation of the
            // application's main page.
            var navigation = RootPage.RootNavigationPage != null ? RootPage.RootNavigationPage.Navigation : Application.Current.MainPage.Navigation;

            Framework.Error.Forms.ErrorReport.ErrorReportViewModel.ShowPage<ErrorReportPage>(new AssistantFactory(), navigation);
        }

        async void VersionTapCommand_Execute(object obj)
        {
            // SafeGoToPage skips the push when a MaintenancePage is already on top, so repeated
            // taps do not stack copies.
            await MaintenancePageViewModel.GoToMaintenancePage(() => TeldaNexPage.SafeGoToPage(new MaintenancePage(new TeldaNexConfigurationFactory())));
        }

        public string Email
        {
            get => email;
            set
            {
                // Besides Email itself, the visibility flag and the formatted span text derive
                // from this value, so all three are announced.
                email = value; 
                OnPropertyChanged(nameof(Email));
                OnPropertyChanged(nameof(IsEmailVisible));
                OnPropertyChanged(nameof(EmailFormatted));
            }
        }

        /// <summary>
        /// A null, empty or whitespace-only email hides the email row.
        /// </summary>
        public bool IsEmailVisible => !String.IsNullOrWhiteSpace(Email);

        /// <summary>
        /// Builds a new two-span text on each read: the localized label in the primary text colour,
        /// followed by the address in the accent colour. Both colours come from application
        /// resources.
        /// </summary>
        public FormattedString EmailFormatted => new FormattedString { Spans = {
            new Span { Text = "AboutApp_Email".LocalizeResx(), TextColor = (Color)Application.Current.Resources["PrimaryBackgroundTextColor"] },
            new Span { Text = Email, TextColor = (Color)Application.Current.Resources["AccentColor"] },
        } };

        public string ProjectWeb
        {
            get => projectWeb;
            set
            {
                projectWeb = value;
                OnPropertyChanged(nameof(ProjectWeb));
                OnPropertyChanged(nameof(IsProjectWebVisible));
                OnPropertyChanged(nameof(ProjectWebFormatted));
            }
        }

        /// <summary>
        /// Same rule as IsEmailVisible, applied to the project web address.
        /// </summary>
        public bool IsProjectWebVisible => !String.IsNullOrWhiteSpace(ProjectWeb);

        public FormattedString ProjectWebFormatted => new FormattedString
        {
            Spans = {
          new Span { Text = "AboutApp_Web".LocalizeResx(), TextColor= (Color)Application.Current.Resources["PrimaryBackgroundTextColor"] },
          new Span { Text = ProjectWeb, TextColor =(Color)Application.Current.Resources["AccentColor"] },
         }
        };

        public string AppVersion { get; set; }

        public bool ShowPrivateDate { get; private set; }

        /// <summary>
        /// A stored value above DateTime.MinValue is formatted with the localized date-time
        /// pattern, and the minimum value shows the localized not-downloaded text. The next three
        /// properties apply the same rule to their own timestamps.
        /// </summary>
        public string PublicDataCheckFormatted => publicDataChecked > DateTime.MinValue ? publicDataChecked.ToString("Common_DateTimeFormat".LocalizeResx()) : "AboutApp_NotDownloaded".LocalizeResx();

        public string PublicDataFormatted => publicDataDownloaded > DateTime.MinValue ? publicDataDownloaded.ToString("Common_DateTimeFormat".LocalizeResx()) : "AboutApp_NotDownloaded".LocalizeResx();

        public string PrivateDataCheckFormatted => privateDataChecked > DateTime.MinValue ? privateDataChecked.ToString("Common_DateTimeFormat".LocalizeResx()) : "AboutApp_NotDownloaded".LocalizeResx();

        public string PrivateDataFormatted => privateDataDownloaded > DateTime.MinValue ? privateDataDownloaded.ToString("Common_DateTimeFormat".LocalizeResx()) : "AboutApp_NotDownloaded".LocalizeResx();
    }
}
