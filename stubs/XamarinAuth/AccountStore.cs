// Stand-in for Xamarin.Auth's Account and AccountStore: accounts per service kept in accounts.json in the device data folder ($TELDANEX_DEVICE_DIR).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Accounts are written here as plain JSON to a file, unlike Xamarin.Auth, whose platform
    /// stores keep them in the Android KeyStore or the iOS Keychain.
    /// </summary>
    public class AccountStore
    {
        private static readonly object Sync = new object();

        public static AccountStore Create()
        {
            return new AccountStore();
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (Sync)
            {
                return Load().TryGetValue(serviceId, out var list) ? list : new List<Account>();
            }
        }

        public void Save(Account account, string serviceId)
        {
            lock (Sync)
            {
                var all = Load();
                if (!all.TryGetValue(serviceId, out var list))
                {
                    all[serviceId] = list = new List<Account>();
                }
                list.RemoveAll(a => a.Username == account.Username);
                list.Add(account);
                Store(all);
            }
        }

        public void Delete(Account account, string serviceId)
        {
            lock (Sync)
            {
                var all = Load();
                if (all.TryGetValue(serviceId, out var list) && list.RemoveAll(a => a.Username == account.Username) > 0)
                {
                    Store(all);
                }
            }
        }

        private static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("TELDANEX_DEVICE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "teldanex-device");
                }
                return Path.Combine(dir, "accounts.json");
            }
        }

        private static Dictionary<string, List<Account>> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(path)) ?? new Dictionary<string, List<Account>>()
                : new Dictionary<string, List<Account>>();
        }

        private static void Store(Dictionary<string, List<Account>> all)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(all));
        }
    }
}
