/*
 * Keeps track of which entry in a fixed list of web services is selected. It stores the chosen ID
 * in device settings under keys that end with the service type, so configurations for several
 * service types can exist side by side. The stored choice is tied to the app version: after a
 * version change the saved ID is ignored and the default is saved in its place. Every read and
 * write of the selection is checked against the list, which must hold exactly one entry with that
 * ID.
 */
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;
using Skeleton.Mobile.Framework.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService
{
    public class WebServiceConfiguration
    {
        private const string WebServiceIdKey = "SFM.WebServiceConfiguration.SelectedWebServiceKey";
        private const string AppVersionIdKey = "SFM.WebServiceConfiguration.CurrentAppVersionKey";

        private List<WebServiceModel> webServiceList;
        private string serviceTypeKey;
        /// <summary>
        /// This is the fallback ID, saved whenever no usable stored choice exists. It must be
        /// present in the list, or the SelectedWebServiceID getter throws.
        /// </summary>
        private readonly byte defaultId;

        internal WebServiceConfiguration(List<WebServiceModel> webServiceList, byte defaultId, string serviceTypeKey)
        {
            this.webServiceList = webServiceList;
            this.serviceTypeKey = serviceTypeKey;
            this.defaultId = defaultId;

            // On a first run or after an app update the default is stored straight away. The load
            // call also records the current app version as a side effect.
            if(LoadCurrentWebServiceId() == null)
            {
                SaveCurrentWebServiceId(defaultId);
            }
        }

        private string ServiceStorageKey { get { return WebServiceIdKey + "." + serviceTypeKey; } }
        private string AppVersionStorageKey { get { return AppVersionIdKey + "." + serviceTypeKey; } }
        public byte SelectedWebServiceID
        {
            get
            {
                // Loading on every read means a version change detected here also resets the
                // choice to defaultId.
                var serviceID = LoadCurrentWebServiceId();
                if (serviceID == null)
                {
                    SaveCurrentWebServiceId(defaultId);
                    serviceID = defaultId;
                }

                // This throws if the stored ID is no longer in the list, for example a saved 3
                // when the list holds only IDs 1 and 2.
                serviceID = ValidateWebServiceId((byte)serviceID);

                return (byte)serviceID;
            }
            set
            {
                // An ID missing from the list throws before anything is saved, so the stored
                // choice stays as it was.
                var validatedId = ValidateWebServiceId(value);
                SaveCurrentWebServiceId(validatedId);
            }
        }
        public WebServiceModel SelectedWebService
        {
            get
            {
                // SingleOrDefault would throw on duplicate IDs, but the SelectedWebServiceID
                // getter has already thrown in that case.
                return webServiceList.SingleOrDefault(item => item.ID == this.SelectedWebServiceID);
            }
        }

        public List<WebServiceModel> WebServiceList { get { return webServiceList; } }

        #region utilities
        private byte? LoadCurrentWebServiceId()
        {
            // When no version has been saved, or the saved one is from another build, the code
            // takes the else branch and the stored ID is treated as absent.
            string loadedVersion = Device.Device.Instance.Settings.GetVariable(AppVersionStorageKey, string.Empty);
            string currentVersion = Device.Device.Instance.CurrentAppManager.Version;

            if (currentVersion == loadedVersion)
            {
                // -1 marks a missing entry. Byte IDs stored as int range from 0 to 255, so they
                // never take that value.
                int loadedServiceId = Device.Device.Instance.Settings.GetVariable(ServiceStorageKey, -1);
                if (loadedServiceId != -1)
                {
                    return (byte)loadedServiceId;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // SetVariable takes the value first and the key second. Saving the current version
                // here makes the next load find a matching version.
                Device.Device.Instance.Settings.SetVariable(currentVersion, AppVersionStorageKey);
                return null;
            }
        }

        private void SaveCurrentWebServiceId(byte id)
        {
            // The ID is stored as an int so that -1 can mean "absent" when it is loaded.
            Device.Device.Instance.Settings.SetVariable((int)id, ServiceStorageKey);
        }

        /// <summary>
        /// This takes an int so that stored values and assigned values go through the same check.
        /// It returns the ID of the single matching entry.
        /// </summary>
        private byte ValidateWebServiceId(int value)
        {
            var foundedServices = webServiceList.Where(item => item.ID == value);

            if (foundedServices == null || foundedServices.Count() == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), string.Format("Selected ID ({0}) wasn't found in WebService list", value));
            }
            else if (foundedServices.Count() != 1)
            {
                throw new ArgumentException(string.Format("Invalid WebService list. There is two results for ID = {0}", value));
            }

            return foundedServices.First().ID;
        }
        #endregion
    }
}
