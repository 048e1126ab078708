namespace Skeleton.Mobile.Framework.Controls.Resources {
    using System.Reflection;
    
    
    /// <summary>
    ///   Třída pro zápis testných a lokalizovaných zpráv na uživatelské rozhraní pro tuto andor knihovnu.
    ///   
    /// Tuto třídu vygeneroval nástroj StronglyTypedResourceBuilder
    /// třídy pomocí nástrojů, například ResGen nebo Visual Studia.
    /// Chcete-li přidat nebo odebrat člena, upravte svůj soubor. ResX a poté znovu spusťte ResGen
    /// s volbou /str nebo znovu sestavte svůj projekt VS.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Vrací v mezipaměti ResourceManager instanci používanou touto třídou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Skeleton.Mobile.Framework.Controls.Resources.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Přepíše vlastnost CurrentUICulture aktuálního vlákna pro všechna
        ///   vyhledávání prostředků pomocí této silně typované třídy prostředků.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný AboutApp_SendError.
        /// </summary>
        internal static string AboutApp_SendError {
            get {
                return ResourceManager.GetString("AboutApp_SendError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný AboutApp_Title.
        /// </summary>
        internal static string AboutApp_Title {
            get {
                return ResourceManager.GetString("AboutApp_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný AboutApp_Version.
        /// </summary>
        internal static string AboutApp_Version {
            get {
                return ResourceManager.GetString("AboutApp_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_AuthenticationChangePasswoordMessage.
        /// </summary>
        internal static string Assistant_AuthenticationChangePasswoordMessage {
            get {
                return ResourceManager.GetString("Assistant_AuthenticationChangePasswoordMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_AuthenticationChangePasswoordTitle.
        /// </summary>
        internal static string Assistant_AuthenticationChangePasswoordTitle {
            get {
                return ResourceManager.GetString("Assistant_AuthenticationChangePasswoordTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_AuthenticationErrorMessage.
        /// </summary>
        internal static string Assistant_AuthenticationErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_AuthenticationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_AuthenticationErrorTitle.
        /// </summary>
        internal static string Assistant_AuthenticationErrorTitle {
            get {
                return ResourceManager.GetString("Assistant_AuthenticationErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_BadLoginErrorMessage.
        /// </summary>
        internal static string Assistant_BadLoginErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_BadLoginErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_BadLoginInfoTitle.
        /// </summary>
        internal static string Assistant_BadLoginInfoTitle {
            get {
                return ResourceManager.GetString("Assistant_BadLoginInfoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_BluetoothErrorMessage.
        /// </summary>
        internal static string Assistant_BluetoothErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_BluetoothErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_BluetoothErrorTitle.
        /// </summary>
        internal static string Assistant_BluetoothErrorTitle {
            get {
                return ResourceManager.GetString("Assistant_BluetoothErrorTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_DatabaseErrorMessage.
        /// </summary>
        internal static string Assistant_DatabaseErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_DatabaseErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_NetworkErrorMessage.
        /// </summary>
        internal static string Assistant_NetworkErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_NetworkErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_NetworkNotAvailableMessage.
        /// </summary>
        internal static string Assistant_NetworkNotAvailableMessage {
            get {
                return ResourceManager.GetString("Assistant_NetworkNotAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_NetworkNotAvailableTitle.
        /// </summary>
        internal static string Assistant_NetworkNotAvailableTitle {
            get {
                return ResourceManager.GetString("Assistant_NetworkNotAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_UnknownErrorMessage.
        /// </summary>
        internal static string Assistant_UnknownErrorMessage {
            get {
                return ResourceManager.GetString("Assistant_UnknownErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Assistant_ValidationErrorTitle.
        /// </summary>
        internal static string Assistant_ValidationErrorTitle {
            get {
                return ResourceManager.GetString("Assistant_ValidationErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Cancel.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Confirm.
        /// </summary>
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Cancel.
        /// </summary>
        internal static string ErrorReport_Cancel {
            get {
                return ResourceManager.GetString("ErrorReport_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Database.
        /// </summary>
        internal static string ErrorReport_Database {
            get {
                return ResourceManager.GetString("ErrorReport_Database", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_DescriptionTitle.
        /// </summary>
        internal static string ErrorReport_DescriptionTitle {
            get {
                return ResourceManager.GetString("ErrorReport_DescriptionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_EmailTitle.
        /// </summary>
        internal static string ErrorReport_EmailTitle {
            get {
                return ResourceManager.GetString("ErrorReport_EmailTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Log.
        /// </summary>
        internal static string ErrorReport_Log {
            get {
                return ResourceManager.GetString("ErrorReport_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Send.
        /// </summary>
        internal static string ErrorReport_Send {
            get {
                return ResourceManager.GetString("ErrorReport_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Sending.
        /// </summary>
        internal static string ErrorReport_Sending {
            get {
                return ResourceManager.GetString("ErrorReport_Sending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Succeeded.
        /// </summary>
        internal static string ErrorReport_Succeeded {
            get {
                return ResourceManager.GetString("ErrorReport_Succeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný ErrorReport_Title.
        /// </summary>
        internal static string ErrorReport_Title {
            get {
                return ResourceManager.GetString("ErrorReport_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Login_AccountIsBlocked.
        /// </summary>
        internal static string Login_AccountIsBlocked {
            get {
                return ResourceManager.GetString("Login_AccountIsBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Login_InvalidUserName.
        /// </summary>
        internal static string Login_InvalidUserName {
            get {
                return ResourceManager.GetString("Login_InvalidUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný Send.
        /// </summary>
        internal static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný SendErrorDialog_DontSend.
        /// </summary>
        internal static string SendErrorDialog_DontSend {
            get {
                return ResourceManager.GetString("SendErrorDialog_DontSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný SendErroDialog_Message.
        /// </summary>
        internal static string SendErrorDialog_Message {
            get {
                return ResourceManager.GetString("SendErrorDialog_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný SendErrorDialog_Send.
        /// </summary>
        internal static string SendErrorDialog_Send {
            get {
                return ResourceManager.GetString("SendErrorDialog_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný SendErrorDialog_Title.
        /// </summary>
        internal static string SendErrorDialog_Title {
            get {
                return ResourceManager.GetString("SendErrorDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný User_AlreadyExists.
        /// </summary>
        internal static string User_AlreadyExists {
            get {
                return ResourceManager.GetString("User_AlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný User_PasswordIsShort.
        /// </summary>
        internal static string User_PasswordIsShort {
            get {
                return ResourceManager.GetString("User_PasswordIsShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný User_UsernameSameAsPassword.
        /// </summary>
        internal static string User_UsernameSameAsPassword {
            get {
                return ResourceManager.GetString("User_UsernameSameAsPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který je podobný User_WrongEmailPattern.
        /// </summary>
        internal static string User_WrongEmailPattern {
            get {
                return ResourceManager.GetString("User_WrongEmailPattern", resourceCulture);
            }
        }
    }
}
