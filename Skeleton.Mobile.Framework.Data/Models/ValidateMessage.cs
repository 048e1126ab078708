/*
 * A validation message with the same fields as the XML-mapped one, but without serialization
 * attributes. ToString shows only DisplayName.
 */
namespace Skeleton.Mobile.Framework.Data.Models
{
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
