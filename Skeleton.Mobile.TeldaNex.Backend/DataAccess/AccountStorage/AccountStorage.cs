/*
 * Keeps a single login name and password in the Xamarin.Auth account store, using the project key
 * as the service id. SaveCredentials writes the account. UserName, Password and DeleteCredentials
 * each create a new store and act on the first account that the store returns for that service.
 */
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using System.Linq;
using Xamarin.Auth;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.AccountStorage
{
    public static class AccountStorage
    {
        /// <summary>
        /// Uloží přihlašovací jmého a heslo.
        /// </summary>
        public static void SaveCredentials(string userName, string password)
        {
            // A blank or whitespace name or password makes the call do nothing, so any account
            // saved earlier stays as it was.
            if (!string.IsNullOrWhiteSpace(userName) && !string.IsNullOrWhiteSpace(password))
            {
                Account account = new Account { Username = userName };
                // The password is stored in the account's property bag under the key "Password",
                // and the Password getter reads it back from there.
                account.Properties.Add("Password", password);
                AccountStore.Create().Save(account, BackendConfigurationFactory.ProjectKey);
            }
        }
        /// <summary>
        /// Smaže přihlašovací jmého a heslo.
        /// </summary>
        public static void DeleteCredentials()
        {
            Account account = AccountStore.Create().FindAccountsForService(BackendConfigurationFactory.ProjectKey).FirstOrDefault();
            if (account != null)
            {
                AccountStore.Create().Delete(account, BackendConfigurationFactory.ProjectKey);
            }
        }

        /// <summary>
        /// Vrací uložené uživatelské jméno.
        /// </summary>
        public static string UserName
        {
            get
            {
                Account account = AccountStore.Create().FindAccountsForService(BackendConfigurationFactory.ProjectKey).FirstOrDefault();
                // Returns null when nothing was saved or the credentials were deleted.
                if (account == null)
                {
                    return null;
                }
                return account.Username;
            }
        }


        /// <summary>
        /// Vrací uložené heslo.
        /// </summary>
        public static string Password
        {
            get
            {
                Account account = AccountStore.Create().FindAccountsForService(BackendConfigurationFactory.ProjectKey).FirstOrDefault();
                if (account == null)
                {
                    return null;
                }
                // Every account written by SaveCredentials has this key; the dictionary indexer
                // throws if the account lacks it.
                return account.Properties["Password"];
            }
        }
    }
}
