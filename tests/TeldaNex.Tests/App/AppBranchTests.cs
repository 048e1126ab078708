/*
 * Runs the less common paths of start, login, pages, language, search and push through the text
 * phone. Each test runs against the shared server or one whose data it changes first. Most tests
 * start from a copy of a device folder the app has already started on, so they skip the first
 * start's downloads.
 */
using System.IO;
using System.Linq;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.App
{
    /// <summary>
    /// The branches the app jobs rest on, run as the jobs are (see AppJobTests).
    /// </summary>
    [Collection("server")]
    public class AppBranchTests
    {
        private readonly ServerFixture server;

        public AppBranchTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void BlockedWithoutContinueOrUpdateOnlyShowsTheMessage()
        {
            // IsContinue and IsUpdate are both false, so the blocking page shows only the logo and
            // the message; A2, with both true, adds two buttons. Back then leaves the app.
            using var blocked = new OwnServer(data => File.WriteAllText(Path.Combine(data, "state.json"),
                "{ \"Message\": \"Probíhá údržba.\", \"ShowPage\": true, \"IsUpdate\": false, \"IsContinue\": false, \"Code\": null }"));
            using var phone = new Phone(blocked.Address);
            Assert.Equal("== BlockingPage ==\n[1] image: logo.png\n[2] label: Probíhá údržba.\n", phone.Screen);
            phone.Do("back");
            Assert.StartsWith("(home screen: the app is closed)", phone.Screen);
        }

        [Fact]
        public void EmptyLoginIsNotSent()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            phone.Tap("Přihlášení");
            phone.Tap("button: Přihlásit");
            // With both fields empty the dialog names both of them; once the user name is typed,
            // only the password remains.
            Assert.Contains("-- dialog: Chybí údaje --\nZadejte uživatelské jméno.\n    Zadejte heslo.\n", phone.Screen);
            phone.Tap("OK");
            phone.Type("E-mail", "jnovak");
            phone.Tap("button: Přihlásit");
            Assert.Contains("-- dialog: Chybí údaje --\nZadejte heslo.\n", phone.Screen);
        }

        [Fact]
        public void WrongLoginShowsTheServersMessage()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            phone.Tap("Přihlášení");
            phone.Type("E-mail", "jnovak");
            phone.Type("Heslo", "spatne");
            // No tap on the login button follows the typing, yet the error dialog is already on
            // screen, as in AppJobTests.LoggedIn.
            Assert.Contains("-- dialog: Chyba přihlášení --\n", phone.Screen);
            Assert.Contains("Neplatné uživatelské jméno nebo heslo.", phone.Screen);
            phone.Tap("OK");
            Assert.StartsWith("== Přihlášení ==", phone.Screen);
        }

        [Fact]
        public void PageNotYetDownloadedShowsNotFound()
        {
            // The server's home page item names a page that neither the bundled data nor the server holds.
            using var missing = new OwnServer(data =>
            {
                var xml = Path.Combine(data, "public", "cs-CZ.xml");
                // Replace rewrites every Data element holding the integer 1, which turns the home
                // page item's page 1 into page 99.
                File.WriteAllText(xml, File.ReadAllText(xml).Replace("<Data xsi:type=\"xsd:int\">1</Data>", "<Data xsi:type=\"xsd:int\">99</Data>"));
            });
            using var phone = new Phone(missing.Address, Devices.Warm(missing.Address));
            Assert.Contains("-- dialog: Stránka nenalezena --\nStránku se nepodařilo načíst. Zkuste to prosím později.\n[1] button: OK\n", phone.Screen);
        }

        [Fact]
        public void SavedLanguageNoLongerInTheDataFallsBackToTheDefault()
        {
            var device = Devices.Warm(server.Address);
            // Single requires the device's preferences folder to hold exactly one file.
            var preferences = Directory.GetFiles(Path.Combine(device, "shared_prefs")).Single();
            // The saved language becomes de-DE, which the data does not offer, yet the home page
            // still opens with its Czech title.
            File.WriteAllText(preferences, File.ReadAllText(preferences).Replace("[\"string\",\"cs-CZ\"]", "[\"string\",\"de-DE\"]"));
            using var phone = new Phone(server.Address, device);
            Assert.StartsWith("== Domů ==\n  Vítejte\n", phone.Screen);
        }

        [Fact]
        public void SearchWithoutHitsListsNothing()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            phone.Do("menu");
            phone.Tap("Hledat");
            phone.Type("search", "xyzzy");
            // Only the search field is left on screen, holding the typed text and no result rows.
            Assert.Equal("== Hledat ==\n[1] search \"\": xyzzy\n", phone.Screen);
        }

        [Fact]
        public void PushForAnUnknownNewsItemOpensTheNewsList()
        {
            using var phone = new Phone(server.Address, Devices.Warm(server.Address));
            // ObjectId 999 names no news item. Opening the notification therefore lands on the
            // news list, whereas A14 with ObjectId 1 opens the detail.
            phone.Do("push ID=42 Title=Novinka Message=Neznámá MessageType=Event ObjectId=999 ChannelId=0");
            phone.Do("open-notification 1");
            Assert.StartsWith("== Novinky ==\n", phone.Screen);
            Assert.Contains("item: image: png 8x8 | Nová pobočka v Brně", phone.Screen);
        }
    }
}
