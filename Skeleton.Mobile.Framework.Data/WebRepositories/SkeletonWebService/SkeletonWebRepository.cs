/*
 * Holds the service URL, the XML namespace and one SkeletonValidation instance, and exposes them
 * read-only to derived repositories. It creates no client and makes no service calls itself.
 */
namespace Skeleton.Mobile.Framework.Data.WebRepositories.SkeletonWebService
{
    public class SkeletonWebRepository
    {
        private string webServiceURL;
        private string xmlNamespace;
        private SkeletonValidation validations;

        public SkeletonWebRepository(string webServiceURL, string xmlNamespace)
        {
            this.webServiceURL = webServiceURL;
            this.xmlNamespace = xmlNamespace;
            validations = new SkeletonValidation();
        }

        protected string WebServiceURL { get { return webServiceURL; } }
        protected string XmlNamespace { get { return xmlNamespace; } }
        protected SkeletonValidation Validations { get { return validations; } }
    }
}
