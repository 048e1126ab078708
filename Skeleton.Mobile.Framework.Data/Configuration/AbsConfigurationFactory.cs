/*
 * Builds the web service configurations for the app, notification and error report services, each
 * from a list of services, a selected id and a key string. Each configuration is created on first
 * access and kept in a static field. That field is shared by every factory instance and subclass,
 * so the first getter to run fixes the values for the rest of the process. Subclasses must supply
 * the app service list, its default id, the notification id and the IConfig; the notification and
 * error report lists and the error report id have virtual defaults.
 */
using Skeleton.Mobile.Framework.Data.Interfaces;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Data.Configuration {
    public abstract class AbsConfigurationFactory {
        private const string AppWebServiceKey = "AppWebService";

        private const string NotificationWebServiceKey = "NotificationWebServiceKey_1";
        /// <summary>
        /// Ids of the two entries in the default notification list; NotificationtWebServiceId
        /// selects between them unless the list is overridden.
        /// </summary>
        public const byte TestNotificationServiceId = 0;
        public const byte ProductionNotificationServiceId = 1;

        private const string ErrorReportWebServiceKey = "ErrorReportWebServiceKey";
        /// <summary>
        /// Id of the single default error report service, returned by default from
        /// ErrorReportWebServiceId.
        /// </summary>
        public const byte ErrorReportServiceId = 0;

        /// <summary>
        /// Static, so these caches outlive any factory instance and are never rebuilt once set.
        /// </summary>
        private static WebServiceConfiguration appWebServiceConfiguration;
        private static WebServiceConfiguration notificationWebServiceConfiguration;
        private static WebServiceConfiguration errorReportWebServiceConfiguration;

        protected abstract List<WebServiceModel> AppWebServiceList { get; }
        protected abstract byte AppDefaultWebServiceId { get; }
        
        protected abstract byte NotificationtWebServiceId { get; }
        
        public abstract Skeleton.Mobile.Framework.Data.Interfaces.IConfig SFMConfiguration { get; }

        /// <summary>
        /// AppWebServiceList and AppDefaultWebServiceId are read only on first access; later
        /// changes to what they return are not picked up.
        /// </summary>
        public WebServiceConfiguration AppWebServiceConfiguration {
            get {
                if (appWebServiceConfiguration == null)
                    appWebServiceConfiguration = new WebServiceConfiguration(AppWebServiceList, AppDefaultWebServiceId, AppWebServiceKey);

                return appWebServiceConfiguration;
            }
        }

        public WebServiceConfiguration NotificationServiceConfiguration {
            get {
                if (notificationWebServiceConfiguration == null)
                    notificationWebServiceConfiguration = new WebServiceConfiguration(NotificationWebServiceList, NotificationtWebServiceId, NotificationWebServiceKey);

                return notificationWebServiceConfiguration;
            }
        }

        public WebServiceConfiguration ErrorReportWebServiceConfiguration {
            get {
                if (errorReportWebServiceConfiguration == null)
                    errorReportWebServiceConfiguration = new WebServiceConfiguration(ErrorReportWebServiceList, ErrorReportWebServiceId, ErrorReportWebServiceKey);

                return errorReportWebServiceConfiguration;
            }
        }

        /// <summary>
        /// Builds a new list on every read, but the list is only read when the notification
        /// configuration is first created. It holds a test entry and a production entry.
        /// </summary>
        protected virtual List<Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models.WebServiceModel> NotificationWebServiceList => new List<WebServiceModel>() {
                                                                                                                                                                 new WebServiceModel(TestNotificationServiceId, "Test", "http://test.vendor.example/NotificationWebservice/ApplicationWebservice.svc?wsdl", "http://www.vendor.example/mobile-framework"),
                                                                                                                                                                 new WebServiceModel(ProductionNotificationServiceId, "Production", "http://notification.vendor.example/api/ApplicationWebservice.svc?wsdl", "http://www.vendor.example/mobile-framework")
                                                                                                                                                             };




        /// <summary>
        /// The single entry takes its id from the virtual ErrorReportWebServiceId. Overriding that
        /// id therefore also renumbers this entry, so the entry and the selected id stay equal.
        /// </summary>
        protected virtual List<Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models.WebServiceModel> ErrorReportWebServiceList => new List<WebServiceModel>() {
                                                                                                                                                                 new WebServiceModel(ErrorReportWebServiceId, "Test", "http://app.vendor.example/ReportError/ReportError.svc", "http://app.vendor.example/"),
                                                                                                                                                             };

        protected virtual byte ErrorReportWebServiceId {
            get {
                return ErrorReportServiceId;
            }
        }
    }
}
