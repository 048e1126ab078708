/*
 * A validation message as the service returns it. The attributes fix its XML namespace so that
 * XmlSerializer matches the server's elements, and SkeletonValidation turns each message into
 * display text.
 */
using System.Xml.Serialization;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.SkeletonWebService
{
    [XmlType(AnonymousType = true, Namespace = "http://schemas.datacontract.org/2004/07/Skeleton.Framework.Utils")]
    [XmlRoot(Namespace = "http://schemas.datacontract.org/2004/07/Skeleton.Framework.Utils", IsNullable = false)]
    public class ValidateMessage
    {
        public string Property { get; set; }
        public string DisplayName { get; set; }
        public string ResourceName { get; set; }
        public string[] Args { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
