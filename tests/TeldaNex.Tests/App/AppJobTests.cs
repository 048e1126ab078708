/*
 * Walks the app's main jobs end to end. Each test starts the app through Phone on a device folder,
 * issues commands and reads the rendered text screen, the phone's files and the server's request
 * log. The shared server fixture serves the plain data, and RichServer, created once for the class
 * and disposed after it, serves the extended data. Devices.Warm gives each test its own copy of an
 * already started device, so tests share no device files. Request checks note the log length
 * before an action and search only what was added after it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.App
{
    /// <summary>
    /// The app jobs A1-A16 as a person does them: the launcher starts the app, the text screen shows it,
    /// commands tap, type, pick and so on (see TextScreen.Help); the server stand-in answers.
    /// </summary>
    [Collection("server")]
    public class AppJobTests : IClassFixture<RichServer>
    {
        private readonly ServerFixture server;
        private readonly OwnServer rich;

        public AppJobTests(ServerFixture server, RichServer rich)
        {
            this.server = server;
            // RichServer is a class fixture, so the single server it wraps serves every test in
            // this class.
            this.rich = rich.Server;
        }

        [Fact]
        public void A1_StartShowsSplashThenRootPageAndUpdatesInTheBackground()
        {
            using var phone = new Phone(server.Address);
            // Output keeps everything shown since the start, so the splash page is still found
            // there while Screen holds only the current page.
            Assert.Contains("== SplashScreenPage ==\n(loading)\n", phone.Output);
            Assert.StartsWith("== Domů ==\n  Vítejte\n  Vítejte v ukázkové aplikaci.", phone.Screen);
            Assert.DoesNotContain("-- dialog:", phone.Screen);
            phone.Do("menu");
            // The bracketed numbers are the on-screen element numbers that commands such as tap
            // and pick refer to.
            Assert.Contains("[2] item (selected): <f015> | Domů\n[3] item: <f0b1> | Služby\n[4] item: <f095> | Kontakt\n[5] item: <f1ea> | Novinky", phone.Screen);
            // The background update brought what only the server holds: custom page 4 and the news pages.
            Assert.True(File.Exists(Path.Combine(phone.Device, "files", "custompages", "cs-CZ", "id4", "index.html")));
            Assert.True(File.Exists(Path.Combine(phone.Device, "files", "newsCustomPages", "cs-CZ", "id101", "index.html")));
        }

        [Fact]
        public void A2_BlockedStateOffersContinueAndUpdate()
        {
            using var blocked = new OwnServer(data => File.WriteAllText(Path.Combine(data, "state.json"),
                "{ \"Message\": \"Aplikace je zastaralá.\", \"ShowPage\": true, \"IsUpdate\": true, \"IsContinue\": true, \"Code\": null }"));
            using var phone = new Phone(blocked.Address);
            Assert.Equal("== BlockingPage ==\n[1] image: logo.png\n[2] label: Aplikace je zastaralá.\n[3] button: Pokračovat\n[4] button: Aktualizovat\n", phone.Screen);
            // Tap returns what the tap printed, so the store page opened by the update button is
            // checked in that return value.
            Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.teldanex", phone.Tap("Aktualizovat"));
            phone.Tap("Pokračovat");
            Assert.StartsWith("== Domů ==", phone.Screen);
        }

        [Fact]
        public void A3_MenuOpensAndMarksPagesAndBackGoesHomeThenLeaves()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            Assert.Contains("[7] item: <f2f6> | Přihlášení\n[8] item: <f013> | Nastavení\n[9] item: <f05a> | O aplikaci", phone.Screen);
            phone.Tap("Služby");
            Assert.StartsWith("== Služby ==", phone.Screen);
            phone.Do("menu");
            Assert.Contains("item (selected): <f0b1> | Služby", phone.Screen);
            // The first back only closes the open menu, the second returns to the home page and
            // the third closes the app.
            phone.Do("back");
            Assert.StartsWith("== Služby ==", phone.Screen);
            phone.Do("back");
            Assert.StartsWith("== Domů ==", phone.Screen);
            phone.Do("back");
            Assert.StartsWith("(home screen: the app is closed)", phone.Screen);
        }

        [Fact]
        public void A4_CustomPageLinksOpenPagesStayInsideOrOpenTheBrowser()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Tap("Naše služby");
            Assert.StartsWith("== Služby ==\n  Služby\n  Nabízíme poradenství", phone.Screen);
            // An outside link leaves the app for the browser, while Mapa opens inside the home
            // page as a web view line.
            Assert.Contains("open: https://www.example.org/cenik", phone.Tap("Ceník na webu"));
            phone.Do("back");
            phone.Tap("Mapa");
            Assert.StartsWith("== Domů ==\nweb: https://mapy.example.cz/praha\n", phone.Screen);
        }

        [Fact]
        public void A5_NewsListShowsPhotosLoadsMoreFiltersAndRefreshes()
        {
            using var phone = new Phone(rich.Address, Devices.Warm(rich.Address));
            phone.Do("menu");
            phone.Tap("Novinky");
            Assert.Contains("item: image: png 8x8 | Nová pobočka v Brně | Od června vás rádi přivítáme i v Brně na Masarykově ulici.", phone.Screen);
            // RichServer appends nine items, numbered 4 to 12, to the data, which brings the list
            // to 12.
            Assert.Equal(12, Items(phone.Screen).Count);
            // Loading more after a search brings the next matches only: all but "Změna otevírací doby".
            phone.Type("search", "ov");
            // Items counts only list rows, so the search field's own line is not among the 11.
            Assert.Equal(11, Items(phone.Screen).Count);
            Assert.DoesNotContain(Items(phone.Screen), item => item.Contains("Změna"));
            phone.Type("search", "Brn");
            Assert.Equal(new[] { "item: image: png 8x8 | Nová pobočka v Brně | Od června vás rádi přivítáme i v Brně na Masarykově ulici." }, Items(phone.Screen));
            // Only requests logged after this point are searched, so the match can only come from
            // the refresh's news query.
            var requests = rich.Log.Length;
            phone.Do("refresh " + phone.Number("list (pull to refresh)"));
            Assert.Contains("GET /api/news?", rich.Log.Substring(requests));
        }

        [Fact]
        public void A6_NewsItemOpensItsPage()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            phone.Tap("Novinky");
            phone.Tap("Změna otevírací doby");
            Assert.StartsWith("== Změna otevírací doby ==\n", phone.Screen);
            Assert.Contains("  Od července do srpna máme otevřeno", phone.Screen);
        }

        [Fact]
        public void A7_SearchFindsPagesByTheirText()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            phone.Tap("Hledat");
            phone.Type("search", "školení");
            Assert.Contains("item: <f0b1> | Služby", phone.Screen);
            phone.Tap("Služby");
            Assert.StartsWith("== Služby ==", phone.Screen);
        }

        [Fact]
        public void A8_LoginBringsPrivateMenuAndIsKeptForTheNextStart()
        {
            // Credentials kept from before the password changed give way to the ones that log in.
            var device = Devices.Warm(server.Address);
            // The stored account holds an old password. After logging in with the new one, the
            // file must carry the new password instead.
            File.WriteAllText(Path.Combine(device, "accounts.json"), "{\"YOUR_PROJECT_KEY\":[{\"Username\":\"jnovak\",\"Properties\":{\"Password\":\"stare\"}}]}");
            using (var phone = LoggedIn(server.Address, device))
            {
                Assert.StartsWith("== Pro členy ==\n  Pro členy\n", phone.Screen);
                Assert.Contains("heslo123", File.ReadAllText(Path.Combine(device, "accounts.json")));
                phone.Do("menu");
                // The user's name heads the menu, the members page is selected and the login item
                // is gone.
                Assert.Contains("label (tap): Jan Novák\n[3] item (selected): <f007> | Pro členy\n[4] item: <f015> | Domů", phone.Screen);
                Assert.DoesNotContain("Přihlášení", phone.Screen);
                // The phone is closed before a second one starts on the same device folder. That
                // second start must open on the members page without logging in again.
                phone.Dispose();
                using var again = new Phone(server.Address, phone.Device);
                Assert.StartsWith("== Pro členy ==", again.Screen);
            }
        }

        [Fact]
        public void A9_ProfileShowsTheUserAndLogoutReturnsToPublicHome()
        {
            using var phone = LoggedIn(server.Address);
            phone.Do("menu");
            phone.Tap("Jan Novák");
            Assert.Equal("== ProfilePage ==\n[1] image: png 16x16\n[2] label: Přihlašovací jméno\n[3] label: jnovak\n[4] label: Jméno\n[5] label: Jan\n"
                + "[6] label: Příjmení\n[7] label: Novák\n[8] button: Odhlásit\n", phone.Screen);
            // Logging out leaves the profile for the public home page and brings the login item
            // back into the menu.
            phone.Tap("Odhlásit");
            Assert.StartsWith("== Domů ==", phone.Screen);
            phone.Do("menu");
            Assert.Contains("Přihlášení", phone.Screen);
        }

        [Fact]
        public void A10_PushNewsSwitchRegistersAndUnregistersTheDevice()
        {
            using var phone = new Phone(rich.Address, Devices.Warm(rich.Address));
            phone.Do("menu");
            phone.Tap("Nastavení");
            Assert.Contains("picker \"Upozornění na novinky\": Ano (0 Ano | 1 Ne)", phone.Screen);
            var requests = rich.Log.Length;
            // Option 1 turns news alerts off and the server logs an unsubscribe; option 0 turns
            // them on again and it logs a subscribe.
            phone.Do("pick " + phone.Number("picker") + " 1");
            Assert.Contains("  UnsubscribeDevice", rich.Log.Substring(requests));
            requests = rich.Log.Length;
            phone.Do("pick " + phone.Number("picker") + " 0");
            Assert.Contains("  SubscribeDevice", rich.Log.Substring(requests));
        }

        [Fact]
        public void A11_AboutShowsTextsDatesAndLinks()
        {
            using var phone = new Phone(rich.Address, Devices.Warm(rich.Address));
            phone.Do("menu");
            phone.Tap("O aplikaci");
            Assert.Contains("label: Veřejná data stažena\n", phone.Screen);
            Assert.Contains("label: Verze aplikace\n", phone.Screen);
            Assert.Contains("open: mailto:info@example.org", phone.Tap("info@example.org"));
            Assert.Contains("open: https://www.example.org/projekt", phone.Tap("Web: "));
            Assert.Contains("open: https://www.example.org/framework", phone.Tap("Více o frameworku"));
            phone.Tap("Nahlásit chybu");
            Assert.StartsWith("== Nahlášení chyby ==", phone.Screen);
        }

        [Fact]
        public void A12_ErrorReportIsValidatedAndSentAndOfferedAfterACrash()
        {
            using (var phone = new Phone(rich.Address, Devices.Warm(rich.Address)))
            {
                phone.Do("menu");
                phone.Tap("O aplikaci");
                phone.Tap("Nahlásit chybu");
                phone.Tap("Odeslat");
                // Sending with no description stops at a validation dialog, and nothing reaches
                // the server.
                Assert.Contains("-- dialog: Neplatné údaje --\nVyplňte prosím popis chyby.", phone.Screen);
                phone.Tap("OK");
                phone.Type("editor", "Menu nereaguje");
                phone.Type("entry", "jan@example.org");
                phone.Tap("Odeslat");
                Assert.Contains("-- dialog: Odesláno --", phone.Screen);
                // The sent report lands as the only file in the server's reports folder, and
                // Single fails the test otherwise.
                Assert.Contains("Menu nereaguje", File.ReadAllText(Directory.GetFiles(Path.Combine(rich.State, "reports")).Single()));
                // A menu item of a type the app cannot open makes it crash.
                phone.Tap("OK");
                phone.Do("menu");
                // Tapping the OverviewPage item that RichServer adds crashes the app, so Tap
                // throws an xUnit assertion exception.
                Assert.Throws<Xunit.Sdk.XunitException>(() => phone.Tap("Upozornění"));
                phone.Dispose();
                using var again = new Phone(rich.Address, phone.Device);
                // Started again on the same device after the crash, the app opens straight on the
                // error report page.
                Assert.StartsWith("== Nahlášení chyby ==", again.Screen);
            }
        }

        [Fact]
        public void A13_MaintenancePageChoosesTheServices()
        {
            using (var phone = new Phone(rich.Address, Devices.Warm(rich.Address)))
            {
                phone.Do("menu");
                phone.Tap("O aplikaci");
                // The element right after the Verze aplikace label is tapped to reach the
                // maintenance page.
                phone.Do("tap " + (phone.Number("Verze aplikace") + 1));
                Assert.StartsWith("== Servis ==\n[1] toolbar: Uložit\n", phone.Screen);
                Assert.Contains("item: ", phone.Screen);
                phone.Do("pick " + phone.Number("NotificationWebservice") + " 0");
                phone.Tap("Uložit");
                phone.Dispose();
                // The log offset is taken after the first phone closes, so only the second start's
                // requests are searched for the chosen service address.
                var requests = rich.Log.Length;
                using var again = new Phone(rich.Address, phone.Device);
                Assert.Contains("POST /NotificationWebservice/ApplicationWebservice.svc", rich.Log.Substring(requests));
            }
        }

        [Fact]
        public void A14_PushIsShownConfirmedAndOpensTheNewsDetail()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            // The Firebase token the phone holds appears in the server's subscriptions, so the
            // start registered the device for push.
            Assert.Contains(File.ReadAllText(Path.Combine(phone.Device, "firebase", "token")), File.ReadAllText(Path.Combine(server.StateFolder, "subscriptions.json")));
            // A message whose ID is no number is dropped, and the app goes on.
            Assert.DoesNotContain("notification", phone.Do("push ID=abc Title=Chyba Message=x MessageType=Event ChannelId=0"));
            var output = phone.Do("push ID=41 Title=Novinka Message=\"Nová pobočka\" MessageType=Event ObjectId=1 ChannelId=0");
            Assert.Contains("notification: Novinka - Nová pobočka", output);
            Assert.Contains("notification 1: Novinka - Nová pobočka", phone.Screen);
            // The server recorded a confirmation for message 41.
            Assert.Contains(" 41", File.ReadAllText(Path.Combine(server.StateFolder, "confirmations.txt")));
            phone.Do("open-notification 1");
            // ObjectId 1 names a news item, so opening the notification shows its detail page
            // rather than the news list.
            Assert.StartsWith("== Nová pobočka v Brně ==\n  Nová pobočka v Brně\n", phone.Screen);
        }

        [Fact]
        public void A15_BackgroundUpdatesSendTheServersDates()
        {
            var device = Devices.Warm(rich.Address);
            var requests = rich.Log.Length;
            using var phone = new Phone(rich.Address, device);
            var log = rich.Log.Substring(requests);
            // The public-data request carries Date and the custom-page request carries DateUpdate;
            // each is matched only as far as a four-digit year.
            Assert.Matches(@"GET /api/ApplicationPublic\?Key=\w+&Lang=cs-CZ&Date=\d{4}-", log);
            Assert.Matches(@"GET /api/custompage\?Key=\w+&Lang=cs-CZ&DateUpdate=\d{4}-", log);
        }

        [Fact]
        public void A16_BadgeToolsSetTheLauncherBadge()
        {
            // No page sets the badge: callers get the app's IBadgeTools from the dependency service.
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);
            // Forms must be initialised before the dependency service can hand out the app's
            // IBadgeTools.
            Xamarin.Forms.DependencyService.Get<Skeleton.Mobile.TeldaNex.DependencyServices.IBadgeTools>().SetBadgeCount(3);
            // The count given to SetBadgeCount is what the ShortcutBadger library holds
            // afterwards.
            Assert.Equal(3, ME.Leolin.Shortcutbadger.ShortcutBadger.Count);
        }

        /// <summary>
        /// Starts the phone, opens the login page and types the credentials; by the time it
        /// returns, the app shows the members page, as A8 checks. Without a device folder, a fresh
        /// warm copy for the server is used.
        /// </summary>
        internal static Phone LoggedIn(string server, string device = null)
        {
            var phone = new Phone(server, device ?? Devices.Warm(server));
            phone.Do("menu");
            phone.Tap("Přihlášení");
            phone.Type("E-mail", "jnovak");
            phone.Type("Heslo", "heslo123");
            return phone;
        }

        /// <summary>
        /// Keeps a screen's list rows and drops their bracketed number: "[3] item: &lt;f0b1&gt; |
        /// Služby" becomes "item: &lt;f0b1&gt; | Služby". Selected rows match as well.
        /// </summary>
        internal static List<string> Items(string screen) =>
            screen.Split('\n').Where(l => l.Contains("] item")).Select(l => l.Substring(l.IndexOf(' ') + 1)).ToList();
    }

    /// <summary>
    /// A server of the tests' own whose data has more: 12 news items and a menu item of a type the app's
    /// menu cannot open (OverviewPage).
    /// </summary>
    public sealed class RichServer : System.IDisposable
    {
        /// <summary>
        /// Before the server starts, its data is changed twice. A menu item of type OverviewPage
        /// goes just before the closing MenuItems tag, and the text searched for must include its
        /// two-space indent. Nine news items are appended as well.
        /// </summary>
        public OwnServer Server { get; } = new OwnServer(data =>
        {
            var xml = Path.Combine(data, "public", "cs-CZ.xml");
            File.WriteAllText(xml, File.ReadAllText(xml)
                .Replace("  </MenuItems>", "    <MenuItemData><Title>Upozornění</Title><Icon>&#xf0f3;</Icon><ItemType>OverviewPage</ItemType>"
                    + "<FontFamily>FontAwesomeSolid</FontFamily><Order>9</Order><ItemId>20</ItemId></MenuItemData>\n  </MenuItems>"));
            var news = Path.Combine(data, "news.json");
            // The trailing bracket and whitespace are cut off, each new entry starts with a comma
            // and the array is closed again. {i:00} pads the day, so 4 becomes 04 and 12 stays 12.
            File.WriteAllText(news, File.ReadAllText(news).TrimEnd().TrimEnd(']') + string.Concat(Enumerable.Range(4, 9).Select(i =>
                $",\n  {{ \"ID\": {i}, \"ID_CustomPage\": 102, \"DisplayName\": \"Novinka {i}\", \"Perex\": \"Krátce {i}\", \"DateUpdate\": \"2024-04-{i:00}T10:00:00\" }}")) + "\n]");
        });

        public void Dispose() => Server.Dispose();
    }

    /// <summary>
    /// Device folders on which the app has started once (so the first start's downloads are there), a copy per test.
    /// </summary>
    public static class Devices
    {
        /// <summary>
        /// Template device folder per server address, made the first time that address is asked
        /// for.
        /// </summary>
        private static readonly Dictionary<string, string> warm = new Dictionary<string, string>();

        public static string Warm(string server)
        {
            // The lock covers both the first start and the copying, so callers from other
            // collections asking at the same time wait instead of starting a second template.
            lock (warm)
            {
                if (!warm.TryGetValue(server, out var template))
                {
                    using var phone = new Phone(server);
                    // The empty command runs the phone once, so the first start's state is in its
                    // folder before that folder is kept as the template.
                    phone.Do("");
                    warm[server] = template = phone.Device;
                }
                var copy = Temp.Folder();
                // Every file is copied into a new temp folder under the same relative path; empty
                // folders are not recreated, since only files are enumerated.
                foreach (var file in Directory.EnumerateFiles(template, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(copy, Path.GetRelativePath(template, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                return copy;
            }
        }
    }
}
