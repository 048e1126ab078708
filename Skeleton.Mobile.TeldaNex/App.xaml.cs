#region Using

using System.Globalization;
using System.Threading.Tasks;

using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views;

using Xamarin.Forms;

#endregion


namespace Skeleton.Mobile.TeldaNex
{
   /// <summary>
   /// Hlavni trida aplikace
   /// </summary>
   public partial class App : Application
   {
      /// <summary>
      /// Centrum notifikaci
      /// </summary>
      public static NotificationCenter NotificationCenter = new NotificationCenter();

      #region Constructor

      /// <summary>
      /// Konstruktor 
      /// </summary>
      public App()
      {
         // Nacteni komponent
         InitializeComponent();

         // Zjisteni toho jazyka
         CheckLanguage();

         // Vymazani, pokud neni nastaveno nenahrane pokud se neco zmeni
         SettingsManager.Instance.ClearPublicDataChecked();
         SettingsManager.Instance.ClearCustomPagesChecked();
         SettingsManager.Instance.ClearPrivateDataChecked();
         SettingsManager.Instance.ClearNewsChecked();

         // Nastaveni prvni stranky
         MainPage = new NavigationPage(new SplashScreenPage(null));
      }
      
      public App(TeldaNexNotificationData notification)
      {
         // Nacteni komponent
         InitializeComponent();

         // Zjisteni toho jazyka
         CheckLanguage();

         // Vymazani, pokud neni nastaveno nenahrane pokud se neco zmeni
         SettingsManager.Instance.ClearPublicDataChecked();
         SettingsManager.Instance.ClearCustomPagesChecked();
         SettingsManager.Instance.ClearPrivateDataChecked();
         SettingsManager.Instance.ClearNewsChecked();
         
         // Vytvoreni navigacniho balicku
         NavigationBundle bundle = NavigationBundleFactory.BundleFromNotification(notification);

         //nastaveni prvni stranky
         MainPage = new NavigationPage(new SplashScreenPage(bundle));
      }
      #endregion

      #region Navigation
      
      /// <summary>
      /// Spusti navigaci aplikace
      /// </summary>
      public async Task StartNavigation(NavigationBundle bundle = null)
      {
         Application.Current.MainPage = await RootPage.GetRootPage(bundle);
      }

      /// <summary>
      /// Spusti navigaci podle dat z notifikace
      /// </summary>
      /// <param name="fenrilorNotificationData"></param>
      /// <returns></returns>
      public async Task StartNavigation(TeldaNexNotificationData fenrilorNotificationData)
      {
         await StartNavigation(NavigationBundleFactory.BundleFromNotification(fenrilorNotificationData));
      }

      #endregion

      #region Life cycle

      /// <summary>
      /// Nastavi jazyk aplikace + zacatek aplikace
      /// </summary>
      private void CheckLanguage()
      {
         Language language = SettingsManager.Instance.LoadLanguage();

         Skeleton.Mobile.Framework.Device.Device.Instance.LanguageManager.SetApplicationLanguage(new CultureInfo(language.Code));
      }

      /// <summary>
      /// Aplikace spustena
      /// </summary>
      protected override async void OnStart()
      {
         await ErrorLog.Instance.AppStarted();
      }

      /// <summary>
      /// Aplikace usla do pozadi
      /// </summary>
      protected override async void OnSleep()
      {
         await ErrorLog.Instance.AppGoToBackground();
      }

      /// <summary>
      /// Aplikace vstoupila do popredi
      /// </summary>
      protected override async void OnResume()
      {
         await ErrorLog.Instance.AppGoToForegroud();
      }

      #endregion
   }
}
