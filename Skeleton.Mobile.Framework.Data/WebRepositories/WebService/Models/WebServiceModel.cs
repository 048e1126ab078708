/*
 * One selectable service endpoint. It holds the ID that WebServiceConfiguration selects by, a
 * display name, the URL the client is pointed at, and an optional XML namespace that is fixed at
 * construction.
 */
namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models
{
    public class WebServiceModel
    {
        public WebServiceModel(byte id, string displayName, string url, string xmlNamespace = "")
        {
            ID = id;
            DisplayName = displayName;
            URL = url;
            XmlNamespace = xmlNamespace;
        }

        public byte ID { get; set; }
        public string DisplayName { get; set; }
        public string URL { get; set; }
        public string XmlNamespace { get; }

        /// <summary>
        /// Returns the name and the URL separated by one space.
        /// </summary>
        public override string ToString()
        {
            return DisplayName + " " + URL;
        }
    }
}
