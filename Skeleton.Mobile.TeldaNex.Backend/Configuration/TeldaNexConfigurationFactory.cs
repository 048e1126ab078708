/*
 * Feeds the framework configuration factory this app's settings: a new TeldaNexConfig on each
 * access, two web service entries and the default id. The web repositories create a new instance
 * of this factory and read SelectedWebService.URL from it for each request address.
 */
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Interfaces;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Backend.Configuration
{
    public class TeldaNexConfigurationFactory : AbsConfigurationFactory
    {
        public override IConfig SFMConfiguration
        {
            get { return new TeldaNexConfig(); }
        }

        protected override List<WebServiceModel> AppWebServiceList
        {
            get
            {
                return new List<WebServiceModel> {
                    new WebServiceModel(0, "Test", "https://test.vendor.example/TeldaNex/TeldaNexWebservice/api/", "http://www.vendor.example/vendor-framework"),
                    new WebServiceModel(1, "Production", "https://api.service.example/api/", "http://www.vendor.example/vendor-framework")
                };
            }
        }

        /// <summary>
        /// Id 1 is the id of the Production entry in AppWebServiceList.
        /// </summary>
        protected override byte AppDefaultWebServiceId { get { return 1; } }

        protected override byte NotificationtWebServiceId { get { return ProductionNotificationServiceId; } }
    }
}
