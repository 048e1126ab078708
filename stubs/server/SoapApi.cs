// Stand-in for the app's web services: the SOAP 1.1 notification and error-report services (WCF BasicHttpBinding style).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    /// <summary>
    /// Serves SOAP posts on two paths, each bound by Map to its own table of operation names.
    /// Handle parses the envelope and turns the operation's non-nil children into a name-to-text
    /// map. It runs the matching action under one shared lock, then answers with a Result of true;
    /// an unparsable or unknown request gets a Client fault with status 500. Subscriptions are kept
    /// as JSON keyed by token in the state folder, while confirmations and error reports are
    /// written as files there.
    /// </summary>
    record Subscription(string AppId, string PlatformId, string UserId, string Token, DateTime Date);

    static class SoapApi
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly object stateLock = new object();

        public static void Map(WebApplication app)
        {
            app.MapPost("/{folder:regex(^(api|NotificationWebservice)$)}/ApplicationWebservice.svc", context => Handle(context, new Dictionary<string, Action<Dictionary<string, string>>>
            {
                ["SubscribeDevice"] = SubscribeDevice,
                ["UnsubscribeDevice"] = UnsubscribeDevice,
                ["ConfirmNotificationReceived"] = ConfirmNotificationReceived,
            }));
            app.MapPost("/ReportError/ReportError.svc", context => Handle(context, new Dictionary<string, Action<Dictionary<string, string>>>
            {
                ["SendErrorReport"] = SendErrorReport,
            }));
        }

        // The Body's first element names the operation; its children are the parameters (xsi:nil or absent = null).
        static async Task Handle(HttpContext context, Dictionary<string, Action<Dictionary<string, string>>> operations)
        {
            XElement operation = null;
            try
            {
                XDocument envelope = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
                // The SOAPAction header is never read here, unlike WCF, which dispatches on the
                // action by default.
                operation = envelope.Root?.Element(XName.Get("Body", SoapNs))?.Elements().FirstOrDefault();
            }
            catch (XmlException)
            {
            }

            string name = operation?.Name.LocalName;
            context.Response.ContentType = "text/xml; charset=utf-8";
            if (name == null || !operations.TryGetValue(name, out var handler))
            {
                context.Response.StatusCode = 500;
                await context.Response.WriteAsync($"<s:Envelope xmlns:s=\"{SoapNs}\"><s:Body><s:Fault><faultcode>s:Client</faultcode>"
                    + $"<faultstring xml:lang=\"cs-CZ\">Neznámá operace: {SecurityElement.Escape(name ?? "(žádná)")}</faultstring></s:Fault></s:Body></s:Envelope>");
                return;
            }

            XName nil = XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance");
            var parameters = operation.Elements().Where(x => (string)x.Attribute(nil) != "true").ToDictionary(x => x.Name.LocalName, x => x.Value);
            lock (stateLock)
            {
                handler(parameters);
            }

            string ns = operation.Name.NamespaceName;
            await context.Response.WriteAsync($"<s:Envelope xmlns:s=\"{SoapNs}\"><s:Body><{name}Response xmlns=\"{ns}\">"
                + $"<{name}Result>true</{name}Result></{name}Response></s:Body></s:Envelope>");
        }

        static string Get(Dictionary<string, string> parameters, string name)
        {
            return parameters.TryGetValue(name, out string value) && value != string.Empty ? value : null;
        }

        static string SubscriptionsFile => Path.Combine(Store.StateDir, "subscriptions.json");

        static Dictionary<string, Subscription> LoadSubscriptions()
        {
            return File.Exists(SubscriptionsFile)
                ? JsonSerializer.Deserialize<Dictionary<string, Subscription>>(File.ReadAllText(SubscriptionsFile))
                : new Dictionary<string, Subscription>();
        }

        static void SaveSubscriptions(Dictionary<string, Subscription> subscriptions)
        {
            File.WriteAllText(SubscriptionsFile, JsonSerializer.Serialize(subscriptions, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void SubscribeDevice(Dictionary<string, string> p)
        {
            var subscriptions = LoadSubscriptions();
            string token = Get(p, "token") ?? string.Empty;
            string oldToken = Get(p, "oldToken");
            if (oldToken != null && oldToken != token && subscriptions.Remove(oldToken))
            {
                Console.WriteLine($"  dropped subscription of old token {oldToken}");
            }
            subscriptions[token] = new Subscription(Get(p, "appId"), Get(p, "platformId"), Get(p, "userId"), token, Store.Seconds(DateTime.Now));
            SaveSubscriptions(subscriptions);
            Console.WriteLine($"  SubscribeDevice appId={Get(p, "appId")} platformId={Get(p, "platformId")} userId={Get(p, "userId")} token={token}; {subscriptions.Count} subscription(s)");
        }

        static void UnsubscribeDevice(Dictionary<string, string> p)
        {
            var subscriptions = LoadSubscriptions();
            string token = Get(p, "token") ?? string.Empty;
            bool removed = subscriptions.Remove(token);
            SaveSubscriptions(subscriptions);
            Console.WriteLine($"  UnsubscribeDevice userId={Get(p, "userId")} appId={Get(p, "appId")} token={token}: {(removed ? "removed" : "not subscribed")}; {subscriptions.Count} subscription(s)");
        }

        static void ConfirmNotificationReceived(Dictionary<string, string> p)
        {
            File.AppendAllText(Path.Combine(Store.StateDir, "confirmations.txt"), $"{DateTime.Now:o} {Get(p, "notificationId")}{Environment.NewLine}");
            Console.WriteLine($"  ConfirmNotificationReceived notificationId={Get(p, "notificationId")}");
        }

        static void SendErrorReport(Dictionary<string, string> p)
        {
            string folder = Path.Combine(Store.StateDir, "reports");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, $"report-{DateTime.Now:yyyyMMdd-HHmmss-fff}.txt");
            string text = $"appSignature: {Get(p, "appSignature")}\r\nemail: {Get(p, "email")}\r\ndescription: {Get(p, "description")}\r\nlog:\r\n{Get(p, "log")}\r\n";
            File.WriteAllText(file, text, new UTF8Encoding(false));
            Console.WriteLine($"  SendErrorReport saved to {file}");
            Console.WriteLine(text);
        }
    }
}
